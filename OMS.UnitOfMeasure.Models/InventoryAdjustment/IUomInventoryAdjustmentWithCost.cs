/*
 * Has the same members as IUomInventoryAdjustment plus ItemCost. Here TotalQtyInStock is
 * non-nullable, so implementers cannot leave it null.
 */
using OMS.UnitOfMeasure.Models.PurchaseOrder;

namespace OMS.UnitOfMeasure.Models.InventoryAdjustment;

public interface IUomInventoryAdjustmentWithCost : IUomObject
{
    decimal TotalQtyInStock { get; set; }
    decimal QtyOnHand { get; set; }
    decimal NewQty { get; set; }
    decimal Allocated { get; set; }
    decimal OriginalValue { get; set; }
    decimal OriginalAvarageItemCost { get; set; }
    decimal ItemCost { get; set; }
}
