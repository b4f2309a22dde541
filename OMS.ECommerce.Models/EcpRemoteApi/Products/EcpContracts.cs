/*
 * Defines product contracts for the remote Ecp API: a product variant to create, a channel's batch
 * of listings, an inventory acknowledgement and a full product record. EcpProductDto combines
 * catalog identifiers, price, stock and dimensions with listing type, state and push-tracking
 * fields. None of these types holds logic; they only carry values.
 */
using OMS.ECommerce.Models.Enums;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Ecommerce;

namespace OMS.ECommerce.Models.EcpRemoteApi.Products;

public class EcpCreateProductVariantDto : BaseDto
{
    public string? Name { get; set; }
    public string? Sku { get; set; }
    public string? Description { get; set; }
    public string? Dimension { get; set; }
    public string? DimensionValue { get; set; }
    public decimal Price { get; set; }
    public string? Image { get; set; }
    /// <summary>
    /// Stock is a whole number here, whereas EcpProductDto.Qty is a decimal.
    /// </summary>
    public long AvailableInStock { get; set; }
    public string? Barcode { get; set; }
}
// 3.3 Listings Info
public class EcpListingsInfoModel : BaseDto
{
    public long? ChannelId { get; set; }
    public EcpCreateProductDto[]? Listings { get; set; }
}

// 3.4 Receive Product Qty Ack
public class EcpInventoryAcknowledgmentDto : BaseDto
{
    public long ChannelId { get; set; }
    public DateTime? QtyAdjustedDate { get; set; }
    /// <summary>
    /// Separate timestamps record single and bulk quantity adjustments, plus the time of the error
    /// message.
    /// </summary>
    public DateTime? QtyAdjustedDateByBulk { get; set; }
    public DateTime? QtyAdjustedErrorMessageDate { get; set; }
    public string? QtyAdjustedErrorMessage { get; set; }
}

public class EcpProductDto : BaseDto
{
    public string? Name { get; set; }

    public string? Sku { get; set; }

    public string? Upc { get; set; }

    public string? ExternalId { get; set; }

    public string? Asin { get; set; }

    public string? Description { get; set; }

    public decimal Price { get; set; }

    public decimal Qty { get; set; }

    public DateTime? QtyAdjustedDate { get; set; }

    public long? ChannelId { get; set; }

    public decimal? Weight { get; set; }

    public decimal? Height { get; set; }

    public decimal? Width { get; set; }

    public decimal? Length { get; set; }

    public ECommerceListingType ProductType { get; set; }

    public ECommerceListingState ListingState { get; set; }

    /// <summary>
    /// Push state, push time, error text and attempt count are all nullable, so a product can carry
    /// none of them.
    /// </summary>
    public EcpListingPushState? ListingPushState { get; set; }

    public DateTime? ListingPushedDate { get; set; }

    public string? ListingPushError { get; set; }

    public int? ListingPushAttempts { get; set; }

    public bool IsActive { get; set; }

    public string? MerchantSku { get; set; }

    public bool IsVariation { get; set; }

    public bool IsDeleted { get; set; }
}
