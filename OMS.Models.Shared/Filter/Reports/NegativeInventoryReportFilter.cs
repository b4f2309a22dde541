/*
 * Limits the negative inventory report to a list of item ids.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Reports
{
    public class NegativeInventoryReportFilter: BaseReportFilter
    {
        public IList<long> ItemIds { get; set; }
    }
}
