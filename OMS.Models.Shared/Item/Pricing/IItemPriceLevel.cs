/*
 * Describes one price level of an item: how it is priced, an optional discount bounded by optional
 * from and to dates, and an optional warehouse it is tied to.
 */
using System;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;

namespace OMS.Models.Shared.Item.Pricing
{
    public interface IItemPriceLevel
    {
        long? Id { get; set; }
        PriceLevelType PriceLevelType { get; set; }
        decimal Percent { get; set; }
        decimal SellingPrice { get; set; }
        decimal? Discount { get; set; }
        DateTime? DiscountPriceFrom { get; set; }
        DateTime? DiscountPriceTo { get; set; }
        PriceBase PriceBase { get; set; }
        long? WarehouseId { get; set; }
    }
}
