/*
 * Stock planning figures for an item, on hand, safety stock, refill and replenishment quantities,
 * all nullable and expressed in one unit.
 */
namespace OMS.UnitOfMeasure.Models.Item
{
    public class UomStockInventoryItem : IUomStockInventoryItem
    {
        public long? UnitOfMeasureId { get; set; }

        public decimal? OnHand { get; set; }

        public decimal? SafetyStock { get; set; }

        public decimal? ReFillStockQty { get; set; }

        public decimal? ReplenishmentQty { get; set; }
    }
}
