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
}
