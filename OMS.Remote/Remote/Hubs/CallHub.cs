/*
 * Listens on the "callhub" SignalR connection for call updates addressed to the signed-in user,
 * and forwards ringing calls to the rest of the client through the messenger. After the base
 * connection starts, the hub asks the server to "Subscribe" it. It repeats that request after
 * every automatic reconnect, because group membership on the server is tied to the connection.
 * Each incoming CallEvent is checked against a per-call, per-status key and matched against the
 * current user; only a Ringing status produces an IncomingCallReceived message. Stop asks the
 * server to "Unsubscribe" before the base connection is torn down.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using OMS.Core.Base.Security;
using OMS.Models.Shared.Hubs;
using OMS.Remote.Hubs.Base;
using OMS.Remote.Hubs.Interfaces;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;

namespace OMS.Remote.Hubs
{
    public class CallHub : HubBase, ICallHub
    {
        /// <summary>
        /// Target for IncomingCallReceived, which carries the whole CallHubModel as its payload.
        /// </summary>
        private readonly Messenger _messenger;
        /// <summary>
        /// Kept here so the event handler can compare model.UserId with the current user's Id.
        /// </summary>
        private readonly SecurityManager _securityManager;

        public CallHub(IAppConfig appConfig, LoggerFactory logger, SecurityManager securityManager, Messenger messenger)
            : base(appConfig, logger, securityManager)
        {
            _securityManager = securityManager;
            _messenger = messenger;
        }

        public override string HubName => "callhub";

        /// <summary>
        /// Override Start to subscribe to the user-scoped call group after the connection is
        /// established.
        /// </summary>
        public override async Task Start()
        {
            // The server call below needs a live connection, so the base start must finish first.
            await base.Start();

            try
            {
                // A failure here is logged and swallowed: Start still completes and the connection
                // stays open, but no CallEvent pushes arrive until a reconnect re-subscribes.
                await Connection.InvokeAsync("Subscribe");
                Logger.Logger.Info("[CallHub] Subscribed to per-user call group; ready for CallEvent pushes.");
            }
            catch (Exception ex)
            {
                Logger.Logger.Error(ex);
            }
        }

        public override async Task Stop()
        {
            try
            {
                // Unsubscribe is sent only while the connection is Connected; base.Stop runs in
                // every case.
                if (Connection?.State == HubConnectionState.Connected)
                {
                    await Connection.InvokeAsync("Unsubscribe");
                }
            }
            catch (Exception ex)
            {
                Logger.Logger.Error(ex);
            }

            await base.Stop();
        }

        protected override void Subscribe()
        {
            try
            {
                // Group membership does not survive a reconnect, so Subscribe is sent again each
                // time the connection comes back.
                Connection.Reconnected += async _ =>
                {
                    try
                    {
                        await Connection.InvokeAsync("Subscribe");
                        Logger.Logger.Info("[CallHub] Re-subscribed to per-user call group after reconnect.");
                    }
                    catch (Exception ex)
                    {
                        Logger.Logger.Error(ex);
                    }
                };

                Connection.On<CallHubModel>("CallEvent", model =>
                {
                    Logger.Logger.Info($"[CallHub] CallEvent received: callId={model.Call?.Id}, status={model.Call?.Status}, payloadUserId={model.UserId}, currentUserId={_securityManager.CurrentUser?.Id}");

                    // A call with Id 42 in Ringing status gives the key "CallEvent_42_Ringing"; a
                    // null Call gives "CallEvent__", so all such events share one key.
                    var notificationKey = $"CallEvent_{model.Call?.Id}_{model.Call?.Status}";
                    if (GetNotificationState(notificationKey))
                    {
                        Logger.Logger.Info($"[CallHub] Skipping duplicate event {notificationKey}");
                        return;
                    }

                    try
                    {
                        // Both sides may be null; a null current user matches only a payload whose
                        // UserId is also null.
                        if (_securityManager.CurrentUser?.Id == model.UserId)
                        {
                            // True is stored for the key only on a user match, and the finally
                            // block resets it to false, so the key is set only while this one
                            // event is being handled.
                            AddNotificationState(notificationKey, true);
                            if (model.Call?.Status == OMS.Models.Shared.Enums.Call.CallStatus.Ringing)
                            {
                                Logger.Logger.Info("[CallHub] Broadcasting IncomingCallReceived to MainViewModel");
                                _messenger.Send(EventMessageTypes.IncomingCallReceived, model);
                            }
                            else
                            {
                                Logger.Logger.Info($"[CallHub] Status is {model.Call?.Status}, not Ringing — skipping broadcast");
                            }
                        }
                        else
                        {
                            Logger.Logger.Warn($"[CallHub] User mismatch: payload.UserId={model.UserId}, currentUser.Id={_securityManager.CurrentUser?.Id}");
                        }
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
    }
}
