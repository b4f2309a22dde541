/*
 * Paging filter for sale orders by line item, order number, warehouse, order date range, customer,
 * brands and categories, with a ViewAll flag and a user id.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base.Filter;
using System;

namespace OMS.Models.Shared.Filter.SaleOrder;

public class LandedCostSaleOrderFilter : BaseFilter
{
    /// <summary>
    /// Line item should have the item
    /// </summary>
    public long? ItemId { get; set; }

    public string SaleOrderNumber { get; set; }

    public long? WarehouseId { get; set; }

    public DateTime? SaleOrderDateFrom { get; set; }

    public DateTime? SaleOrderDateTo { get; set; }

    public long? CustomerId { get; set; }

    public IList<long> BrandIds { get; set; }

    public IList<long> CategoryIds { get; set; }

    public bool ViewAll { get; set; }

    /// <summary>
    /// Newtonsoft.Json skips UserId, so a value sent in request JSON is ignored and the property
    /// has to be set in code.
    /// </summary>
    [JsonIgnore]
    public long? UserId { get; set; }
}
