/*
 * Listens for "NewNotification" messages and forwards each one whose UserId matches the signed-in
 * user to the Messenger as UserNotificationReceived. The Send runs directly in the SignalR
 * callback, with no dispatch invoker. While a model's key is flagged as running, another model
 * with the same key is dropped.
 */
using OMS.Remote.Hubs.Base;
using OMS.Remote.Hubs.Interfaces;
using OMS.Shared.Common.Helpers;
using Microsoft.AspNetCore.SignalR.Client;
using OMS.Models.Shared.Hubs;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.Core.Base.Security;

namespace OMS.Remote.Hubs
{
    public class UserNotificationHub : HubBase, IUserNotificationHub
    {
        private readonly Messenger _messenger;
        private readonly SecurityManager _securityManager;

        public UserNotificationHub(IAppConfig appConfig, LoggerFactory logger, SecurityManager securityManager, Messenger messenger) : base(appConfig, logger, securityManager)
        {
            _securityManager = securityManager;
            _messenger = messenger;
        }

        public override string HubName => "UserNotificationHub";

        protected override void Subscribe()
        {
            try
            {
                Connection.On<UserNotificationHubModel>("NewNotification", model =>
                {
                    string currentMethodKey = model.GetKey();
                    if (GetNotificationState(currentMethodKey))
                    {
                        return;
                    }

                    try
                    {
                        // Models addressed to another user are ignored, and no flag is set for
                        // them.
                        if (_securityManager.CurrentUser?.Id == model.UserId)
                        {
                            // The flag is set just before the synchronous Send, so it stays true
                            // only while Send runs.
                            AddNotificationState(currentMethodKey, true);
                            _messenger.Send(EventMessageTypes.UserNotificationReceived, model);
                        }
                    }
                    finally
                    {
                        // Runs for every model that passed the duplicate check, including ones for
                        // another user, so their key is left stored as false.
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
