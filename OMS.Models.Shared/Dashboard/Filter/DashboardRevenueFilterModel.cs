/*
 * Extends the base report filter with an optional sales rep id and a draft flag.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Dashboard.Filter;

public class DashboardRevenueFilterModel : BaseReportFilter
{
    public long? SaleRepId { get; set; }
    public bool FilterByDraft { get; set; }
}
