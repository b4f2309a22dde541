/*
 * Paging filter for sale order line items by item, customer, description, warehouse, line and
 * order ids, item types, buckets, order number and order date range. It also carries access scope
 * through ViewAll and UserId, plus flags for landed-cost exclusion and extra loading.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using System;

namespace OMS.Models.Shared.Filter.SaleOrder;

/// <summary>
/// SaleOrderItem filter for landed costs
/// </summary>
public class SaleOrderItemFilter : BaseFilter
{
    public long? ItemId { get; set; }

    public long? CustomerId { get; set; }

    public string ItemDescription { get; set; }

    public long? WarehouseId { get; set; }

    public IList<long> Ids { get; set; }

    public IList<long> SaleOrderIds { get; set; }

    public IList<ItemType> ItemTypes { get; set; }

    public IList<SaleOrderBucket> Buckets { get; set; }

    public string OrderNumber { get; set; }

    public DateTime? OrderDateFrom { get; set; }

    public DateTime? OrderDateTo { get; set; }

    public bool RequiredOrderDate { get; set; }

    public bool ViewAll { get; set; }

    /// <summary>
    /// Newtonsoft.Json skips UserId when reading or writing the filter, so it is filled in code
    /// rather than from the request body.
    /// </summary>
    [JsonIgnore]
    public long? UserId { get; set; }
    public bool ExcludeNotLandedCostItems { get; set; }
    public bool LoadAdditionalInfo { get; set; }
}
