/*
 * Adds a nullable QtyDifference and an ItemCost to the adjustment fields. It inherits only
 * IUomObject, not IUomInventoryAdjustment, so both interfaces declare their shared members
 * separately.
 */
using OMS.UnitOfMeasure.Models.PurchaseOrder;

namespace OMS.UnitOfMeasure.Models.InventoryAdjustment;

public interface IUomInventoryAdjustmentEx : IUomObject
{
    decimal? TotalQtyInStock { get; set; }
    decimal QtyOnHand { get; set; }
    decimal NewQty { get; set; }
    decimal? QtyDifference { get; set; }
    decimal Allocated { get; set; }
    decimal OriginalValue { get; set; }
    decimal OriginalAvarageItemCost { get; set; }
    decimal ItemCost { get; set; }
}
