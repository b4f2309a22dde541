/*
 * Exposes nullable on-hand, safety stock, refill and replenishment quantities on top of
 * IUomObject.
 */
using OMS.UnitOfMeasure.Models.PurchaseOrder;

namespace OMS.UnitOfMeasure.Models.Item;

public interface IUomStockInventoryItem : IUomObject
{
    decimal? OnHand { get; set; }
    decimal? SafetyStock { get; set; }
    decimal? ReFillStockQty { get; set; }
    decimal? ReplenishmentQty { get; set; }
}
