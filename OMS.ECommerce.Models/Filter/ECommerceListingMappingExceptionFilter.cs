/*
 * Filters listing mapping exceptions by channel, SKU, ASIN, exception number, listing, creation
 * date range and status; Status is not nullable.
 */
using OMS.ECommerce.Models.Enums;
using OMS.Models.Shared.Base.Filter;

namespace OMS.ECommerce.Models.Filter;

public class ECommerceListingMappingExceptionFilter : BaseFilter
{
    public long? ChannelId { get; set; }
    public string? Sku { get; set; }
    public string? Asin { get; set; }

    public string? ExceptionNumber { get; set; }

    public DateTime? CreateDateFrom { get; set; }

    public DateTime? CreateDateTo { get; set; }

    public ECommerceMappingExceptionStatus Status { get; set; }

    public long? ListingId { get; set; }
}
