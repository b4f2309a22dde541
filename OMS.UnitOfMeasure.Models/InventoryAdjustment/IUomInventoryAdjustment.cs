/*
 * Declares inventory adjustment quantities and costs on top of IUomObject. Only TotalQtyInStock is
 * nullable, so it alone can be left unset.
 */
using OMS.UnitOfMeasure.Models.PurchaseOrder;

namespace OMS.UnitOfMeasure.Models.InventoryAdjustment;

public interface IUomInventoryAdjustment : IUomObject
{
    decimal? TotalQtyInStock { get; set; }
    decimal QtyOnHand { get; set; }
    decimal NewQty { get; set; }
    decimal Allocated { get; set; }
    decimal OriginalValue { get; set; }
    decimal OriginalAvarageItemCost { get; set; }
}
