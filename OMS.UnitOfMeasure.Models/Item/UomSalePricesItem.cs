/*
 * Sale price set for an item: item and average cost plus three sale price tiers, all nullable,
 * with an optional WarehouseId, under one unit.
 */
namespace OMS.UnitOfMeasure.Models.Item
{
    public class UomSalePricesItem : IUomSalePricesItem
    {
        public long? UnitOfMeasureId { get; set; }

        public decimal? ItemCost { get; set; }

        public decimal? AvgCost { get; set; }

        public decimal? SalesPriceA { get; set; }

        public decimal? SalesPriceB { get; set; }

        public decimal? SalesPriceC { get; set; }

        public long? WarehouseId { get; set; }
    }
}
