/*
 * Tells the client to reload permissions when the server reports a permission change for a set of
 * users that includes the current one. The PermissionChanged handler reads the current user's id
 * and checks it against the broadcast ids. Only on a match does it send PermissionsChanged through
 * the messenger, under a notification flag of the same name.
 */
using System;
using Microsoft.AspNetCore.SignalR.Client;
using OMS.Core.Base.Security;
using OMS.Models.Shared.Base;
using OMS.Remote.Hubs.Base;
using OMS.Remote.Hubs.Interfaces;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;

namespace OMS.Remote.Hubs
{
    public class RefreshPermissionsHub : HubBase, IRefreshPermissionsHub
    {
        private readonly Messenger _messenger;

        public RefreshPermissionsHub(IAppConfig appConfig, LoggerFactory logger, SecurityManager securityManager, Messenger messenger)
            : base(appConfig, logger, securityManager)
        {
            _messenger = messenger;
        }

        public override string HubName => "RefreshPermissionsHub";

        protected override void Subscribe()
        {
            try
            {
                Connection.On<IdsModel>("PermissionChanged", idsModel =>
                {
                    if (GetNotificationState("PermissionChanged"))
                    {
                        return;
                    }

                    try
                    {
                        // Requires a signed-in user with an Id: a null CurrentUser or Id throws
                        // here, and the finally block still resets the flag.
                        var userId = SecurityManager.CurrentUser.Id.Value;
                        if (idsModel.Ids.Contains(userId))
                        {
                            // The flag is set to true only for a matching user, and finally resets
                            // it to false on every path.
                            AddNotificationState("PermissionChanged", true);
                            _messenger.Send(EventMessageTypes.PermissionsChanged, true);
                        }
                    }
                    finally
                    {
                        AddNotificationState("PermissionChanged", false);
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
