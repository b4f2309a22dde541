/*
 * Shows an item's price at one price level, optionally for a warehouse. It holds base, percent,
 * selling price, net costs and a discount with its date range. It also says whether the price is
 * inherited from a customer, the effective values in force and any parent values. Every numeric
 * field is nullable.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Pricing;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;

namespace OMS.Models.Shared.Item.Pricing;

public class ItemPriceLevelDto : BaseDto, IDiscountDateRangeModel, IPriceLevelDisplay
{
    public long? ItemId { get; set; }
    public long? PriceLevelId { get; set; }
    public PriceLevelType PriceLevelType { get; set; }
    public string? PriceLevelName { get; set; }
    public string? PriceLevelCode { get; set; }
    public PriceBase PriceBase { get; set; }
    public decimal? Percent { get; set; }
    public decimal? SellingPrice { get; set; }
    public decimal? NetLastCost { get; set; }
    public decimal? NetAvgCost { get; set; }
    public decimal? Discount { get; set; }
    public DateTime? DiscountPriceFrom { get; set; }
    public DateTime? DiscountPriceTo { get; set; }
    /// <summary>
    /// Newtonsoft ignores ParentId in JSON, so it is never sent to or read from clients.
    /// </summary>
    [JsonIgnore]
    public long? ParentId { get; set; }
    public long? WarehouseId { get; set; }
    public string? WarehouseSystemName { get; set; }

    /// <summary>
    /// This is true only when PriceLevelType equals PriceLevelCustom; having no setter, it is
    /// written to JSON but never read back.
    /// </summary>
    public bool IsCustomPrice => PriceLevelType == PriceLevelType.PriceLevelCustom;

    public bool IsInherited { get; set; }
    public long? InheritedFromCustomerId { get; set; }
    public string? InheritedFromCustomerName { get; set; }

    /// <summary>
    /// The effective values are kept apart from SellingPrice, Discount and Percent, and nothing in
    /// this class computes them.
    /// </summary>
    public decimal? EffectiveSellingPrice { get; set; }
    public decimal? EffectiveDiscount { get; set; }
    public decimal? EffectivePercent { get; set; }

    /// <summary>
    /// HasParentValue is a separate flag, so a null ParentSellingPrice does not by itself show
    /// whether a parent value exists.
    /// </summary>
    public bool HasParentValue { get; set; }
    public decimal? ParentSellingPrice { get; set; }
    public decimal? ParentDiscount { get; set; }
}
