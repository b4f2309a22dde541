using System;
using Microsoft.AspNetCore.SignalR.Client;
using OMS.Core.Base.Security;
using OMS.Models.Shared.Reports.ReportChecker;
using OMS.Remote.Hubs.Base;
using OMS.Remote.Hubs.Interfaces;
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
                    var notificationKey = model.GetKey();
                    if (GetNotificationState(notificationKey))
                    {
                        return;
                    }

                    try
                    {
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
                Logger.Logger.Error(ex);
            }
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
