/*
 * Carries the settings for the bills by vendor detail report: a vendor, an in-review exclusion, id
 * pairs and an order type.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Filter.Reports.Vendor;

public class BillsByVendorDetailFilter : BaseReportFilter
{
    public long? VendorId { get; set; }
    public bool ExcludeInReview { get; set; }
    /// <summary>
    /// Each pair joins a long id with an int.
    /// </summary>
    public IList<KeyValuePair<long, int>> IdPairs { get; set; }
    public BusinessObjectType? OrderType { get; set; }
}
