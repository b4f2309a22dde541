using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Filter.Vendor;

/// <summary>
/// Adds contact, balance and bill inclusion switches to the base vendor criteria.
/// </summary>
public class VendorFilter : VendorBaseFilter
{
    public string Location { get; set; }
    public string Email { get; set; }
    public string PhoneNumber { get; set; }
    public bool ShowOnlyInternal { get; set; }
    public bool OnlyOpenBalance { get; set; }
    public bool ExcludeInReview { get; set; }
    public IList<long> Ids { get; set; }
    public bool LoadCashPayoutVendor { get; set; }
    public bool IncludeProformaBills { get; set; }
    public bool IncludeInReviewBills { get; set; }

    /// <summary>
    /// True when the list is searched by the common search text alone, so the field filters are
    /// not applied.
    /// </summary>
    public bool IsCommonSearch { get; set; }

    /// <summary>
    /// The common search text under the name the vendor list reads; the same value as Query.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public string SearchQuery
    {
        get => Query;
        set => Query = value;
    }

    /// <summary>
    /// Sort direction as a flag: true is OrderDirection.Ascending, false is Descending.
    /// </summary>
    [Newtonsoft.Json.JsonIgnore]
    public bool IsOrderByAsc
    {
        get => OrderDirection == OrderDirection.Ascending;
        set => OrderDirection = value ? OrderDirection.Ascending : OrderDirection.Descending;
    }
}
