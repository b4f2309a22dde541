/*
 * Declares per-line adjustment values, using Qty in place of QtyOnHand and NewQty and adding
 * LastItemCost. Every member is a non-nullable decimal, so none can hold null.
 */
using OMS.UnitOfMeasure.Models.PurchaseOrder;

namespace OMS.UnitOfMeasure.Models.InventoryAdjustment;

public interface IUomInventoryAdjustmentItem : IUomObject
{
    decimal ItemCost { get; set; }
    decimal TotalQtyInStock { get; set; }
    decimal Qty { get; set; }
    decimal Allocated { get; set; }
    decimal LastItemCost { get; set; }
    decimal OriginalAvarageItemCost{ get; set; }
    decimal OriginalValue { get; set; }
}
