/*
 * Picks the icon brush for a sale order line's quantity and purchase state from bound values,
 * found by type. The checks run top to bottom and the first match wins, so reordering them changes
 * which brush appears. Transfers come before everything else. Orders that are not yet processed,
 * have no id, are quotes, or have lines pending void or PO archiving only choose between the
 * in-stock, no-inventory and shipped icons. All other lines are sorted by item status and
 * available quantity.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Media;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Extensions.SaleOrder;

namespace OMS.Converters
{
    public class SaleOrderSaleOrderQtyAvailableMultiConverter : System.Windows.Data.IMultiValueConverter
    {
        public DrawingBrush NoInventory { get; set; }
        public DrawingBrush PartiallyShipped { get; set; }
        public DrawingBrush PoCreated { get; set; }
        public DrawingBrush PoRequestCreated { get; set; }
        public DrawingBrush RequestToCreatePo { get; set; }
        public DrawingBrush Shipped { get; set; }
        public DrawingBrush PartiallyInStock { get; set; }
        public DrawingBrush PartOfGoodPendingPO { get; set; }
        public DrawingBrush AllocatedAndPOInProgress { get; set; }
        public DrawingBrush Transfer { get; set; }
        public DrawingBrush PartialPoInProcessAndPendingPo { get; set; }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // The first bool is the non-inventory flag and the last bool is the transfer flag, so
            // when only one bool is bound both read that same value.
            var isNonInventory = (bool?)values.FirstOrDefault(x => x is bool);
            var saleOrderItemStatus = (SaleOrderItemStatus?)values.FirstOrDefault(x => x is SaleOrderItemStatus);
            var allocationType = (AllocationType?)values?.FirstOrDefault(x => x is AllocationType);
            var saleOrderStatus = (SaleOrderStatus?)values?.FirstOrDefault(x => x is SaleOrderStatus);
            var availableQty = (decimal?)values?.FirstOrDefault(x => x is decimal);
            var saleOrderId = (long?)values?.FirstOrDefault(x => x is long);
            var saleOrderType = (SaleOrderType?)values?.FirstOrDefault(x => x is SaleOrderType);
            var hasTransfer = (bool?)values?.LastOrDefault(x => x is bool);

            if (saleOrderItemStatus is SaleOrderItemStatus.TransferPending or SaleOrderItemStatus.TransferCreated)
            {
                return Transfer;
            }

            // A null saleOrderId, meaning no long was bound, sends the line into this early
            // branch.
            if (saleOrderStatus.IsNotProcessed() || saleOrderId == null || saleOrderType == SaleOrderType.Quote || saleOrderItemStatus == SaleOrderItemStatus.VoidPending || saleOrderItemStatus == SaleOrderItemStatus.VoidPendingIsPartOfPO || saleOrderItemStatus == SaleOrderItemStatus.VoidPendingSent || saleOrderItemStatus == SaleOrderItemStatus.ArchivingPO || saleOrderItemStatus == SaleOrderItemStatus.ArchivingPOForVoidPending)
            {
                if (allocationType == AllocationType.Preferred && availableQty > 0)
                    return PartiallyInStock;

                if (isNonInventory != true)
                    return NoInventory;

                return Shipped;
            }

            if (hasTransfer == true && saleOrderItemStatus == SaleOrderItemStatus.None)
                return PartialPoInProcessAndPendingPo;

            // A null quantity compares false with > 0, so these quantity branches are skipped when
            // no decimal was bound.
            if (availableQty > 0 && saleOrderItemStatus == SaleOrderItemStatus.None)
                return PartOfGoodPendingPO;

            // For example, POInProcess with 5 available gives AllocatedAndPOInProgress, while the
            // same status with 0 available falls past every later check to PoCreated.
            if (availableQty > 0)
            {
                if (saleOrderItemStatus == SaleOrderItemStatus.POInProcess || saleOrderItemStatus == SaleOrderItemStatus.ToCreatePO)
                    return AllocatedAndPOInProgress;
            }

            // None reaches this point only when the transfer flag is not true and the quantity is
            // not positive.
            if (saleOrderItemStatus == SaleOrderItemStatus.None || saleOrderItemStatus == SaleOrderItemStatus.PartiallyPoCreated)
            {
                return PoRequestCreated;
            }

            if (saleOrderItemStatus == SaleOrderItemStatus.ToCreatePO)
                return RequestToCreatePo;

            if (isNonInventory == true || saleOrderItemStatus == SaleOrderItemStatus.Void || saleOrderItemStatus == SaleOrderItemStatus.NA || saleOrderItemStatus == SaleOrderItemStatus.PartiallyVoid || saleOrderItemStatus == SaleOrderItemStatus.Delivered || saleOrderItemStatus == SaleOrderItemStatus.Sent || saleOrderItemStatus == SaleOrderItemStatus.PONotSent || saleOrderItemStatus == SaleOrderItemStatus.POSent)
            {
                return Shipped;
            }

            // A lifted comparison with a null quantity is true here, so a line with no quantity
            // bound shows PartiallyShipped rather than PoCreated.
            if (availableQty != 0)
                return PartiallyShipped;

            return PoCreated;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
