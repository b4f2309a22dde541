/*
 * Makes Qty nullable too and adds the purchase order item's quantity and received quantity. All
 * five members are optional.
 */
using OMS.UnitOfMeasure.Models.PurchaseOrder;

namespace OMS.UnitOfMeasure.Models.ItemReceipt;

public interface IUomItemReceiptItemEx : IUomObject
{
    decimal? Qty { get; set; }
    decimal? ItemCost { get; set; }
    decimal? Amount { get; set; }
    decimal? PurchaseOrderItemQty { get; set; }
    decimal? PurchaseOrderItemReceivedQty { get; set; }
}
