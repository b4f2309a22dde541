/*
 * Narrows the bills by vendor summary report to one vendor and can leave out in-review entries.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Reports.Vendor;

public class BillsByVendorSummaryFilter : BaseReportFilter
{
    public long? VendorId { get; set; }

    public bool ExcludeInReview { get; set; }
}
