/*
 * Starts report comparisons on the server through a SignalR connection and passes the results back
 * to the app through the messenger. Both start methods build one request shape holding the
 * expected report type, the actual types, a date filter and this connection's id, which the
 * results are tied to. Results arrive on two handlers, one per comparison kind, and each is sent
 * on as its own event message type. Every server call catches and logs its exceptions, so callers
 * never see a failed or cancelled start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using OMS.Core.Base.Security;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Reports.ReportChecker;
using OMS.Remote.Hubs.Base;
using OMS.Remote.Hubs.Interfaces;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums.Reports.ReportChecker;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;

namespace OMS.Remote.Hubs
{
    public class ReportCheckerHub : HubBase, IReportCheckerHub
    {
        private readonly Messenger _messenger;

        public ReportCheckerHub(IAppConfig appConfig, LoggerFactory logger, Messenger messenger, SecurityManager securityManager) : base(appConfig, logger, securityManager)
        {
            _messenger = messenger;
        }

        public override string HubName => "ReportCheckerHub";

        protected override void Subscribe()
        {
            try
            {
                // Both responses go through the same GetKey scheme, so one key can be in flight on
                // only one of them at a time.
                Connection.On<ReportCheckerComparisonResponseDto>("CompareDayByDayResponse", (model) =>
                {
                    // The key comes from the response itself, so two different comparisons can be
                    // handled at once while a repeat of the same one is dropped.
                    var notificationKey = model.GetKey();
                    if (GetNotificationState(notificationKey))
                    {
                        return;
                    }

                    try
                    {
                        // The flag is set before sending and cleared in the finally block, so a
                        // handler that throws during Send does not leave the key blocked for later
                        // responses.
                        AddNotificationState(notificationKey, true);
                        _messenger.Send(EventMessageTypes.ReportCheckerGeneratedNewDayByDayReport, model);
                    }
                    finally
                    {
                        AddNotificationState(notificationKey, false);
                    }
                });
                
                Connection.On<ReportCheckerComparisonResponseDto>("CompareResponse", (model) =>
                {
                    var notificationKey = model.GetKey();
                    if (GetNotificationState(notificationKey))
                    {
                        return;
                    }

                    try
                    {
                        AddNotificationState(notificationKey, true);
                        _messenger.Send(EventMessageTypes.ReportCheckerGeneratedNewReport, model);
                    }
                    finally
                    {
                        AddNotificationState(notificationKey, false);
                    }
                });
            }
            catch (Exception ex)
            {
                // Only errors raised while registering the handlers land here; errors inside a
                // handler surface when it runs.
                Logger.Logger.Error(ex);
            }
        }
        
        /// <summary>
        /// Starts a comparison of the actual reports against the expected one; results come back through "CompareResponse".
        /// </summary>
        public async Task StartReportChecker(ReportCheckerTypes expected, IEnumerable<ReportCheckerTypes> actuals, DateRange dateRange, CancellationToken cancellationToken)
        {
            try
            {
                // Cancelling the token ends the call with an exception that is caught and logged
                // like any other failure.
                await Connection.InvokeAsync("StartReportChecker", CreateRequest(expected, actuals, dateRange), cancellationToken);
            }
            catch (Exception ex)
            {
                Logger.Logger.Error(ex);
            }
        }

        /// <summary>
        /// Starts a day-by-day comparison of one actual report against the expected one; results come back through "CompareDayByDayResponse".
        /// </summary>
        public async Task StartReportCheckerCompareDayByDay(ReportCheckerTypes actual, ReportCheckerTypes expected, DateRange dateRange, CancellationToken cancellationToken)
        {
            try
            {
                // The single actual type is wrapped in a one-element array; note that this method
                // takes actual before expected, while CreateRequest takes expected first.
                await Connection.InvokeAsync("StartReportCheckerCompareDayByDay", CreateRequest(expected, new[] { actual }, dateRange), cancellationToken);
            }
            catch (Exception ex)
            {
                Logger.Logger.Error(ex);
            }
        }

        private ReportCheckerComparisonRequestDto CreateRequest(ReportCheckerTypes expected, IEnumerable<ReportCheckerTypes> actuals, DateRange dateRange)
        {
            // A null date range gives a filter with both dates null. Actuals is copied into an
            // array here, so a null sequence throws inside the caller's try and is only logged.
            return new ReportCheckerComparisonRequestDto
            {
                Expected = expected,
                Actuals = actuals.ToArray(),
                Filter = new BaseReportFilter { DateFrom = dateRange?.StartDate, DateTo = dateRange?.EndDate },
                ClientId = GetConnectionId()
            };
        }

        /// <summary>
        /// Returns null until a connection has been established.
        /// </summary>
        public string GetConnectionId()
        {
            return Connection.ConnectionId;
        }
    }
}
