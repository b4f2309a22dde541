/*
 * Implements IItemPriceLevel for an item and price level, optionally scoped to a warehouse.
 * Percent, SellingPrice and both net costs are non-nullable here and read 0 when unset. Discount
 * carries an optional date range.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;

namespace OMS.Models.Shared.Item.Pricing;

public class ItemPriceLevelContract : IItemPriceLevel
{
    public long? Id { get; set; }
    public long? ItemId { get; set; }
    public long? PriceLevelId { get; set; }
    public PriceLevelType PriceLevelType { get; set; }
    public decimal Percent { get; set; }
    public decimal SellingPrice { get; set; }
    public decimal NetLastCost { get; set; }
    public decimal NetAvgCost { get; set; }
    public PriceBase PriceBase { get; set; }
    public decimal? Discount { get; set; }
    public DateTime? DiscountPriceFrom { get; set; }
    public DateTime? DiscountPriceTo { get; set; }
    public long? WarehouseId { get; set; }
}
