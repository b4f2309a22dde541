/*
 * Connects this terminal to a print-station group on the server, so that print jobs are sent to
 * and received by the station configured in the printer settings. Outgoing PrintMessage fills in
 * the local station id when none is given. Join and Leave use the same settings value to enter and
 * leave the group. Incoming PrintMessage pushes are dropped unless they target the configured
 * station; matching ones go to the messenger as a Print event under a per-station notification
 * flag. After an automatic reconnect the hub rejoins the group and announces ServerReconnected.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using OMS.Core.Base.Security;
using OMS.Models.Shared;
using OMS.Remote.Enums;
using OMS.Remote.Hubs.Base;
using OMS.Remote.Hubs.Interfaces;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Settings;

namespace OMS.Remote.Hubs
{
    public class PrintStationHub : HubBase, IPrintStationHub
    {
        private readonly Messenger _messenger;
        private readonly IDispatchInvoker _dispatchInvoker;
        private readonly PrinterSettingManager _printerSettingManager;
    
        public PrintStationHub(IAppConfig appConfig, LoggerFactory logger, Messenger messenger,
            SecurityManager securityManager, IDispatchInvoker dispatchInvoker,
            PrinterSettingManager printerSettingManager) : base(appConfig, logger, securityManager)
        {
            _messenger = messenger;
            _dispatchInvoker = dispatchInvoker;
            _printerSettingManager = printerSettingManager;
        }

        public override string HubName => "PrintStationHub";
    
        public async Task PrintMessage(PrintMessageDto message)
        {
            try
            {
                // Guid.Empty stands for this terminal's station; with no station configured, the
                // message is dropped without calling the server.
                if (message.PrintStationId == Guid.Empty)
                {
                    if (!_printerSettingManager.Settings.PrintStationId.HasValue)
                    {
                        return;
                    }

                    message.PrintStationId = _printerSettingManager.Settings.PrintStationId.Value;
                }
                
                await Connection.InvokeAsync("PrintMessage", message);
            }
            catch (Exception ex)
            {
                Logger.Logger.Error(ex);
            }
        }
        
        public async Task RegisterNewStationConnectionToPrinterSetting(TerminalType terminalType, Guid? printStationId, string printStationLabel,
            bool isPrintStation, bool isActive, bool isExistingStation)
        {
            try
            {
                // All six arguments go to the server in this order, which must match the parameter
                // list of the server method.
                await Connection.InvokeAsync("RegisterNewStationConnectionToPrinterSetting", terminalType, printStationId, printStationLabel,
                    isPrintStation, isActive, isExistingStation);
            }
            catch (Exception ex)
            {
                Logger.Logger.Error(ex);
            }
        }

        public async Task Join()
        {
            try
            {
                // The id is nullable and is sent as it is, so a terminal without a configured
                // station joins with null.
                await Connection.InvokeAsync("Join", _printerSettingManager.Settings.PrintStationId);
            }
            catch (Exception ex)
            {
                Logger.Logger.Error(ex);
            }
        }

        public async Task Leave()
        {
            try
            {
                await Connection.InvokeAsync("Leave", _printerSettingManager.Settings.PrintStationId);
            }
            catch (Exception ex)
            {
                Logger.Logger.Error(ex);
            }
        }

        public override async Task Start()
        {
            await base.Start();
            // Join needs the connection started by base.Start, so the two calls must stay in this
            // order.
            await Join();
        }

        public override async Task Stop()
        {
            await base.Stop();
            // Leave is invoked after base.Stop has run; any exception from it is caught and logged
            // inside Leave.
            await Leave();
        }

        protected override void Subscribe()
        {
            try
            {
                // Execute is bound directly, so it receives the PrintMessageDto as deserialised by
                // the SignalR client, which may be null.
                Connection.On<PrintMessageDto>("PrintMessage", Execute);

                // SignalR's WithAutomaticReconnect creates a new connection session on reconnect.
                // After reconnect, the old group membership is gone — must explicitly re-join.
                Connection.Reconnected += OnReconnectedRejoin;
            }
            catch (Exception ex)
            {
                Logger.Logger.Error(ex);
            }
        }

        private void Execute(PrintMessageDto model)
        {
            if (model == null)
            {
                return;
            }

            // This holds the configured print-station id, and its string form also serves as the
            // notification flag key.
            var userId = _printerSettingManager.Settings.PrintStationId;
            var notificationName = userId?.ToString();

            if (string.IsNullOrEmpty(notificationName))
            {
                return;
            }

            // With station A configured, a message for station B returns here; a missing
            // configured id has already returned above.
            if (userId != model.PrintStationId)
            {
                return;
            }

            /*=== The server might send the same notification twice, to avoid problems we check this.*/
            if (GetNotificationState(notificationName))
            {
                return;
            }

            // The flag key belongs to the station, not the message, and is true only for the
            // duration of one Send before finally resets it.
            try
            {
                AddNotificationState(notificationName, true);
                _messenger.Send(EventMessageTypes.Print, model);
            }
            finally
            {
                AddNotificationState(notificationName, false);
            }
        }

        private async Task OnReconnectedRejoin(string connectionId)
        {
            // Join catches its own exceptions, so ServerReconnected is sent even when rejoining
            // failed.
            await Join();
            try
            {
                _messenger.Send(EventMessageTypes.ServerReconnected, true);
            }
            catch (Exception ex)
            {
                Logger.Logger.Error(ex);
            }
        }
    }
}
