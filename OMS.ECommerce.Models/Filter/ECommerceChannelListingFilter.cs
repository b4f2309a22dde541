/*
 * Filters a channel's listings by identifiers (item, warehouse, SKU, merchant SKU, ASIN and UPC),
 * mapping mode, listing type and deletion state. It also filters by ranges of quantity, stock
 * quantity and price, and by switches for inactive listings, unmapped UOM and variations. Each
 * range is a From and To pair of nullable decimals, so either bound can be left null.
 */
using OMS.ECommerce.Models.Enums;
using OMS.Models.Shared.Base.Filter;

namespace OMS.ECommerce.Models.Filter;

public class ECommerceChannelListingFilter : BaseFilter
{
    public long? ChannelId { get; set; }
    public long? ItemId { get; set; }
    public long? WarehouseId { get; set; }
    public string? Sku { get; set; }
    public string? MerchantSku { get; set; }
    public string? Asin { get; set; }
    public ECommerceItemMappingMode MappingMode { get; set; }
    public decimal? QtyFrom { get; set; }
    public decimal? QtyTo { get; set; }
    public decimal? QtyInStockFrom { get; set; }
    public decimal? QtyInStockTo { get; set; }
    public decimal? PriceFrom { get; set; }
    public decimal? PriceTo { get; set; }
    public bool ShowInActive { get; set; }
    public ECommerceListingType? ListingType { get; set; }
    public bool OnlyNotMappedUom { get; set; }
    public bool OnlyVariations { get; set; }
    public ECommerceDeletedType IsDeletedType { get; set; }
    public string? Upc { get; set; }
}
