/*
 * Carries pairs of ids and business object types, and an optional vendor, for the detail report.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Filter.Reports.Vendor;

public class SltDetailReportFilter : BaseReportFilter
{
    public IList<KeyValuePair<long, BusinessObjectType>> IdTypes { get; set; }
    public long? VendorId { get; set; }
}
