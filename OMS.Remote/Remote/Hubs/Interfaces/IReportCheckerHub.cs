/*
 * Hub contract for report checks. One call compares an expected report type against several actual
 * types over a date range. The other compares a single actual type with an expected type day by
 * day. Both can be cancelled, and the connection id is exposed.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using OMS.Remote.Hubs.Base;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums.Reports.ReportChecker;

namespace OMS.Remote.Hubs.Interfaces
{
    public interface IReportCheckerHub : IHub
    {
        string GetConnectionId();

        Task StartReportChecker(ReportCheckerTypes expected, IEnumerable<ReportCheckerTypes> actuals, DateRange dateRange, CancellationToken cancellationToken);

        Task StartReportCheckerCompareDayByDay(ReportCheckerTypes actual, ReportCheckerTypes expected, DateRange dateRange, CancellationToken cancellationToken);
    }
}
