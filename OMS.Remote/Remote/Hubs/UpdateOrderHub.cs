/*
 * Client for UpdateOrderHub. OrderUpdated sends a model to the server under the method name
 * "OrderUpdated". Subscribe listens for the server message of the same name and republishes each
 * model through the Messenger as OrderHasBeenUpdatedOutside, using the dispatch invoker. The base
 * class's per-key flag lets an incoming model be dropped while another model with the same key is
 * being handled. Errors while sending or subscribing are logged, not thrown.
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
    public class UpdateOrderHub : HubBase, IUpdateOrderHub
    {
        private readonly Messenger _messenger;
        private readonly IDispatchInvoker _dispatchInvoker;
        public UpdateOrderHub(IAppConfig appConfig,
            LoggerFactory logger,
            Messenger messenger,
            SecurityManager securityManager, IDispatchInvoker dispatchInvoker) : base(appConfig, logger, securityManager)
        {
            _messenger = messenger;
            _dispatchInvoker = dispatchInvoker;
        }

        public override string HubName => "UpdateOrderHub";

        public async Task OrderUpdated(UpdateOrderHubModel model)
        {
            try
            {
                // Exceptions, including those from a connection that is not started, are logged
                // and never reach the caller.
                await Connection.InvokeAsync("OrderUpdated", model);
            }
            catch (Exception e)
            {
                Logger.Logger.Error(e);
            }
        }


        protected override void Subscribe()
        {
            try
            {
                Connection.On<UpdateOrderHubModel>("OrderUpdated", model =>
                {
                    // The SignalR callback returns without awaiting this task, and the handling
                    // runs on the thread pool.
                    _ = Task.Run(() =>
                    {
                        string currentMethodKey = model.GetKey();
                        // A model whose key is flagged as running is dropped, not queued.
                        if (GetNotificationState(currentMethodKey))
                        {
                            return;
                        }

                        try
                        {
                            AddNotificationState(currentMethodKey, true);
                            // The flag covers only the time spent inside Invoke, so how long
                            // duplicates are blocked depends on whether Invoke waits for the Send.
                            _dispatchInvoker.Invoke(() =>
                            {
                                _messenger.Send(EventMessageTypes.OrderHasBeenUpdatedOutside, model);
                            });
                        }
                        finally
                        {
                            // Clearing the flag in finally releases the key even when Invoke
                            // throws.
                            AddNotificationState(currentMethodKey, false);
                        }
                    });
                });
            }
            catch (Exception e)
            {
                Logger.Logger.Error(e);
            }
        }
    }
}
