/*
 * Carries pairs of vendor and warehouse ids, and an optional vendor, for the summary report.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Reports.Vendor;

public class SltSummaryReportFilter : BaseReportFilter
{
    public IList<KeyValuePair<long, long>> VendorWarehouseIds { get; set; }
    public long? VendorId { get; set; }
}
