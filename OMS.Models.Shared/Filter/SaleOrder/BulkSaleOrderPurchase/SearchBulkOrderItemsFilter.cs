/*
 * Two paging filters built on BaseFilter for looking up order items to purchase in bulk.
 * SearchBulkOrderItemsFilter narrows line items by warehouse, customer, item, requested ship date,
 * price, order numbers, price level, available quantity and availability bucket.
 * SearchBulkOrderItemsSummaryFilter narrows a summary by warehouse, item, ship date, vendor and
 * available quantity, and adds a server-side TodayTo date.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Filter.SaleOrder.BulkSaleOrderPurchase;

public class SearchBulkOrderItemsFilter : BaseFilter
{
    public IList<long> WarehouseIds { get; set; }
    public IList<long> CustomerIds { get; set; }
    public string ItemName { get; set; }
    public string ItemInitial { get; set; }

    public IList<long> ItemIds { get; set; }
    /// <summary>
    /// Both ship date bounds are nullable, so either side of the range can be left unset.
    /// </summary>
    public DateTime? RequestedShipDateFrom { get; set; }
    public DateTime? RequestedShipDateTo { get; set; }

    public decimal? PriceFrom { get; set; }
    public decimal? PriceTo { get; set; }

    public IList<long> OrderItemIds { get; set; }
    public IList<long> ShipOrderIds { get; set; }
    public string SaleOrderNumber { get; set; }
    public string ShipOrderNumber { get; set; }
    public IList<PriceLevelType> PriceLevelTypes { get; set; }

    /// <summary>
    /// The shipped-item and zero-quantity settings are plain booleans, so each is false unless a
    /// caller turns it on.
    /// </summary>
    public bool IncludeShipped { get; set; }
    public decimal? AvailableQtyFrom { get; set; }
    public decimal? AvailableQtyTo { get; set; }
    public IList<AvailabilityBucket> AvailabilityBuckets { get; set; }
    public bool ShowOnlyZeroQty { get; set; }
}

public class SearchBulkOrderItemsSummaryFilter : BaseFilter
{
    public IList<long> WarehouseIds { get; set; }
    public IList<long> ItemIds { get; set; }

    //Skip Ids
    public IList<long> ShipOrderIds { get; set; }
    public string ItemName { get; set; }

    public DateTime? RequestedShipDateFrom { get; set; }
    public DateTime? RequestedShipDateTo { get; set; }

    /// <summary>
    /// Newtonsoft.Json skips TodayTo when it reads or writes this filter, so it never comes from
    /// request JSON and has to be assigned in code.
    /// </summary>
    [JsonIgnore]
    public DateTime TodayTo { get; set; }
    public long? VendorId { get; set; }
    public bool OnlyWithRemaining { get; set; }
    public decimal? AvailableQtyFrom { get; set; }
    public decimal? AvailableQtyTo { get; set; }
}
