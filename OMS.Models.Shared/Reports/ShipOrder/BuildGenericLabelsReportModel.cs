/*
 * Carries one generic label's data: customer and shipping text, sale order and ship order
 * references, barcode, memo, counts, label size, location tag values and print settings.
 */
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Enums.LabelSize;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Reports.ShipOrder
{
    public class BuildGenericLabelsReportModel
    {
        public CustomerLabelPrintSettingsDto LabelPrintSettings { get; set; }
        public string ShippingAddress { get; set; }
        public string CustomerName { get; set; }
        public string CustomerDisplayName { get; set; }
        public string MainPhone { get; set; }
        public string CustomerPONumber { get; set; }
        public string ShippingMethodName { get; set; }
        public string SaleOrderNumber { get; set; }
        public long? SaleOrderId { get; set; }
        public long? ShipOrderId { get; set; }
        public string ShipOrderNumber { get; set; }
        public string Barcode { get; set; }
        public string Memo { get; set; }
        /// <summary>
        /// Count and PalletCount are non-nullable ints, so unset values read 0.
        /// </summary>
        public int Count { get; set; }
        public int PalletCount { get; set; }
        /// <summary>
        /// These two flags say whether ship order and sale order details are wanted on the label.
        /// The matching ids are nullable, so either may be set without the other.
        /// </summary>
        public bool NeedShipOrderInfo { get; set; }
        public bool NeedSaleOrderInfo { get; set; }
        public GenericLabelSize GenericLabelSize { get; set; }
        public string LocationTagName { get; set; }
        public decimal? LocationTagBoxes { get; set; }
        public string LocationTagNote { get; set; }
        /// <summary>
        /// Nullable, unlike Count, so null means no copies value was given.
        /// </summary>
        public int? CopiesPerLabel { get; set; }
        public GenericLabelSource Source { get; set; }
        /// <summary>
        /// A bool flag carried with the rest of the label data and defaulting to false.
        /// </summary>
        public bool BlindShipping { get; set; }
    }
}
