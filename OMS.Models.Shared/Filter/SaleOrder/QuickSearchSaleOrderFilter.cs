/*
 * Name filter for a quick sale order lookup by warehouse, buckets, ids to include or exclude, and
 * in-transit options.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.SaleOrder;
using System.Collections.Generic;

namespace OMS.Models.Shared.Filter.SaleOrder;

public class QuickSearchSaleOrderFilter : NameFilter
{
    public QuickSearchSaleOrderFilter()
    {
        // Buckets starts as an empty list so callers can add to it without a null check, though
        // the setter can still replace it with null.
        Buckets = new List<SaleOrderBucket>();
    }

    public long? WarehouseId { get; set; }

    public IList<SaleOrderBucket> Buckets { get; set; }

    public IList<long> ExcludeSaleOrderIds { get; set; }

    public IList<long> Ids { get; set; }
    public bool ExcludeFullyInTransit { get; set; }
    public bool LoadPartiallyInTransitInfo { get; set; }
}
