/*
 * Report filter that extends BaseReportFilter with a vendor chosen by id or name and flags for
 * open balances and for in-review or proforma bills.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Reports;

public class APSummaryFilter : BaseReportFilter
{
    public long? VendorId { get; set; }
    public string VendorName { get; set; }
    public bool OnlyOpenBalance { get; set; }
    public bool ExcludeInReview { get; set; }
    public bool IncludeProformaBills { get; set; }
    public bool IncludeInReviewBills { get; set; }
}
