/*
 * Chooses the status text shown for a sale order from several bound values, checked in a fixed
 * priority order where the first matching rule wins. Most inputs are found by their type. The
 * quantity-available flag and the show-available flag are read by position, at indices 3 and 6, so
 * the binding's order matters for those two.
 */
using System;
using System.Globalization;
using System.Linq;

using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Extensions.SaleOrder;

namespace OMS.Converters;

public class SaleOrderDisplayStatusConverter : System.Windows.Data.IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        var saleOrderQuotingStatus = (SaleOrderQuotingStatus?)values.FirstOrDefault(x => x is SaleOrderQuotingStatus);

        var QuotingOpenStatus = (SaleOrderSubStatus?)values.FirstOrDefault(x => x is SaleOrderSubStatus);

        var saleOrderStatus = (SaleOrderStatus?)values.FirstOrDefault(x => x is SaleOrderStatus?);

        var isQtyAvailable = values.ElementAtOrDefault(3) as bool?;

        var requestedSubStatus = (SaleOrderRequestedSubStatus?)values.FirstOrDefault(x => x is SaleOrderRequestedSubStatus?);

        var approvalStatus = (SaleOrderPublicPageApprovalStatus?)values.FirstOrDefault(x => x is SaleOrderPublicPageApprovalStatus);

        var showAvailableStatus = (values.ElementAtOrDefault(6) as bool?).GetValueOrDefault();

        // Without an order status, or without a bool at index 3, there is nothing to show, so the
        // binding gets null.
        if (saleOrderStatus == null || isQtyAvailable == null)
            return null;

        // A declined approval only overrides the text while the order is not processed or still
        // open; otherwise evaluation goes on below.
        if (approvalStatus == SaleOrderPublicPageApprovalStatus.Declined)
        {
            if (saleOrderStatus.IsNotProcessed() || saleOrderStatus.IsOpen())
                return approvalStatus.GetEnumDescription();
        }

        if (requestedSubStatus is SaleOrderRequestedSubStatus.PricingRequested)
            return requestedSubStatus.GetEnumDescription();

        // A missing sub-status is skipped here, the same as None.
        if (QuotingOpenStatus != null && QuotingOpenStatus != SaleOrderSubStatus.None)
            return QuotingOpenStatus.GetEnumDescription();

        // These statuses show their own description ahead of any quoting status. An InQueue order
        // whose flag is false stops at the next check. An InQueue order with stock available falls
        // through to the quoting checks.
        if (saleOrderStatus.IsShipped() || saleOrderStatus is SaleOrderStatus.InProcess or SaleOrderStatus.Completed or SaleOrderStatus.Pending)
            return saleOrderStatus.GetEnumDescription();

        if (saleOrderStatus == SaleOrderStatus.InQueue && !isQtyAvailable.Value)
            return saleOrderStatus.GetEnumDescription();

        if (saleOrderQuotingStatus is SaleOrderQuotingStatus.Open or SaleOrderQuotingStatus.Sent or SaleOrderQuotingStatus.SendingQuote)
            return saleOrderQuotingStatus.GetEnumDescription();

        // Orders available for picking borrow the ship-order ReadyForPick description only when
        // the bool at index 6 is true.
        if (showAvailableStatus && saleOrderStatus == SaleOrderStatus.AvlForPicking)
            return OMS.Shared.Common.Enums.ShipOrders.ShipOrderStatus.ReadyForPick.GetEnumDescription();

        return saleOrderStatus.GetEnumDescription();
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
