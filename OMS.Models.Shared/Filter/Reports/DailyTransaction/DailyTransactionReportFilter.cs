/*
 * Derives from BaseReportFilter and adds no members of its own.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Reports.DailyTransaction
{
    public class DailyTransactionReportFilter: BaseReportFilter
    {
    }
}
