/*
 * Pairs a selling item with a vendor for purchase order suggestions.
 */
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Vendor;
using OMS.Shared.Common;

namespace OMS.Domain.Models.PurchaseOrders;

public class SuggestPurchaseOrderVendorItemModel
{
    public SellingItemModel Item { get; set; }

    public VendorListDto Vendor { get; set; }
}
