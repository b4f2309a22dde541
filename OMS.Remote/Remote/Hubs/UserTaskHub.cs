/*
 * Listens for "Updated" task messages and republishes each one whose AssignedUserId matches the
 * signed-in user's Id as UserTaskUpdatedNotificationReceived, through the dispatch invoker. The
 * base class's per-key flag drops an incoming model while another with the same key is being
 * handled. Any exception from registering the handler is logged.
 */
using OMS.Remote.Hubs.Base;
using OMS.Remote.Hubs.Interfaces;
using OMS.Shared.Common.Helpers;
using Microsoft.AspNetCore.SignalR.Client;
using OMS.Models.Shared.Hubs;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.Core.Base.Security;

namespace OMS.Remote.Hubs
{
    public class UserTaskHub : HubBase, IUserTaskHub
    {
        private readonly IDispatchInvoker _dispatchInvoker;
        private readonly Messenger _messenger;
        private readonly SecurityManager _securityManager;

        public UserTaskHub(IAppConfig appConfig, LoggerFactory logger, SecurityManager securityManager, IDispatchInvoker dispatchInvoker, Messenger messenger) : base(appConfig, logger, securityManager)
        {
            _securityManager = securityManager;
            _dispatchInvoker = dispatchInvoker;
            _messenger = messenger;
        }

        public override string HubName => "UserTaskHub";

        protected override void Subscribe()
        {
            try
            {
                Connection.On<UserTaskHubModel>("Updated", model =>
                {
                    // The key comes from the model itself, so two models with equal keys are
                    // treated as the same notification for duplicate checks.
                    string currentMethodKey = model.GetKey();
                    if (GetNotificationState(currentMethodKey))
                    {
                        return;
                    }

                    try
                    {
                        // Only tasks assigned to the current user are forwarded. Other models fall
                        // through to the finally block without setting the flag.
                        if (_securityManager.CurrentUser?.Id == model.AssignedUserId)
                        {
                            // Set before Invoke, so a same-key message that arrives while Invoke
                            // is running is skipped.
                            AddNotificationState(currentMethodKey, true);
                            // Subscribers receive UserTaskUpdatedNotificationReceived through the dispatch invoker
                            // rather than on the SignalR callback thread.
                            _dispatchInvoker.Invoke(() =>
                            {
                                _messenger.Send(EventMessageTypes.UserTaskUpdatedNotificationReceived, model);
                            });
                        }
                    }
                    finally
                    {
                        // Always clears the flag, even when Invoke throws or the model belonged to
                        // another user. A key therefore blocks duplicates only for the duration of
                        // Invoke.
                        AddNotificationState(currentMethodKey, false);
                    }
                });
            }
            catch (Exception e)
            {
                Logger.Logger.Error(e);
            }
        }
    }
}
