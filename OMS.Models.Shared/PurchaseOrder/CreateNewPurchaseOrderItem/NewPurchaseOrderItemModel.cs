/*
 * Draft purchase order line: an optional selling item, a description, a quantity, a cost and tags.
 * All of them are nullable.
 */
using OMS.Models.Shared.Item.SellingItem;

namespace OMS.Models.Shared.PurchaseOrder.CreateNewPurchaseOrderItem;

public class NewPurchaseOrderItemModel
{
    public SellingItemModel? Item { get; set; }

    public string? Description { get; set; }

    public decimal? Qty { get; set; }

    public decimal? Cost { get; set; }

    public IList<string>? Tags { get; set; }
}
