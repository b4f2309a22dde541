/*
 * Manages the client's eight SignalR hubs as one group, initializing, starting and stopping them
 * in a fixed list order. Initialization and start are skipped while the offline manager reports
 * offline. For each hub that derives from HubBase, it keeps the last reported connection state by
 * HubName. On every change it folds all states into one status and passes it to the
 * lost-server-connection helper. The permissions hub can also be initialized and started on its
 * own. Stop detaches the state handlers before stopping each hub, then forgets all stored states.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Core.Base.Helpers;
using OMS.Core.Base.Offline;
using OMS.Models.Shared.Enums;
using OMS.Remote.Hubs.Base;
using OMS.Remote.Hubs.Interfaces;

namespace OMS.Remote.Hubs
{
    public class HubManager : IHubManager
    {
        /// <summary>
        /// List order is the start and stop order, so the print-station hub always comes first.
        /// </summary>
        private readonly IList<IHub> _hubs;
        private readonly IOfflineManager _offlineManager;
        private readonly ILostServerConnectionHelper _lostServerConnectionHelper;
        /// <summary>
        /// Keyed by HubName, so two hubs reporting the same name would share one entry.
        /// </summary>
        private readonly Dictionary<string, InternetConnectionStatus> _hubStates;

        public HubManager(IUpdateOrderHub updateOrderHub, IClearCompanySettingsHub clearCompanySettingsHub,
            IReportCheckerHub reportCheckerHub, IRefreshPermissionsHub refreshPermissionsHub,
            IPrintStationHub printStationHub, IUserTaskHub userTaskHub,
            IUserNotificationHub userNotificationHub, ICallHub callHub, IOfflineManager offlineManager, ILostServerConnectionHelper lostServerConnectionHelper)
        {
            _hubs = new List<IHub>
            {
                printStationHub,
                updateOrderHub,
                clearCompanySettingsHub,
                reportCheckerHub,
                refreshPermissionsHub,
                userTaskHub,
                userNotificationHub,
                callHub
            };
            _offlineManager = offlineManager;
            _lostServerConnectionHelper = lostServerConnectionHelper;
            _hubStates = new Dictionary<string, InternetConnectionStatus>();
        }

        public void Initialize()
        {
            // While offline no hub is initialized and no state handler is attached, so no status
            // reaches the helper.
            if (_offlineManager.IsOffline)
            {
                return;
            }

            foreach (var hub in _hubs)
            {
                hub.Initialize();
                if (hub is HubBase hubBase)
                {
                    // Each tracked hub begins as Unknown, so it appears in the aggregate before
                    // its first report without counting as connected or disconnected.
                    _hubStates[hubBase.HubName] = InternetConnectionStatus.Unknown;
                    hubBase.ConnectionStateChanged += OnHubConnectionStateChanged;
                }
            }
        }

        public async Task Start()
        {
            if(_offlineManager.IsOffline)
            {
                return;
            }

            // Hubs start one after another; a slow Start delays every later hub, and an exception
            // escaping one Start leaves the remaining hubs unstarted.
            foreach (var hub in _hubs)
            {
                await hub.Start();
            }
        }

        public async Task Stop()
        {
            // Stop runs even while offline, and the handler is detached before each hub stops, so
            // that hub's own shutdown is not reported to the helper.
            foreach (var hub in _hubs)
            {
                if (hub is HubBase hubBase)
                {
                    hubBase.ConnectionStateChanged -= OnHubConnectionStateChanged;
                }

                await hub.Stop();
            }

            _hubStates.Clear();
        }

        public void InitializePermissionHub()
        {
            if (_offlineManager.IsOffline)
            {
                return;
            }

            // Takes the first hub implementing IRefreshPermissionsHub; the null-conditional call
            // does nothing if the list holds none.
            _hubs.FirstOrDefault(x => x is IRefreshPermissionsHub)?.Initialize();
        }

        public async Task StartPermissionHub()
        {
            if (_offlineManager.IsOffline)
            {
                return;
            }

            var hub = _hubs.FirstOrDefault(x => x is IRefreshPermissionsHub);
            if (hub != null)
            {
                await hub.Start();
            }
        }

        /// <summary>
        /// Called when any child hub's connection state changes.
        /// Aggregates all hub states and reports to the lost server connection helper.
        /// </summary>
        private void OnHubConnectionStateChanged(object sender, InternetConnectionStatus status)
        {
            if (sender is HubBase hubBase)
            {
                // A sender that is not a HubBase updates no entry, but the aggregate is still
                // recomputed and reported.
                _hubStates[hubBase.HubName] = status;
            }

            var aggregated = GetAggregatedStatus();
            _lostServerConnectionHelper.ServerConnectionLost(aggregated);
        }

        /// <summary>
        /// Priority: if ANY hub is Connected → Connected. Else if ANY hub is Disconnected → Disconnected.
        /// Else if ANY hub is Reconnecting → Reconnecting. Default: Unknown (initial state).
        /// </summary>
        private InternetConnectionStatus GetAggregatedStatus()
        {
            if (!_hubStates.Any())
            {
                return InternetConnectionStatus.Unknown;
            }

            // For states {Reconnecting, Disconnected, Unknown} the result is Disconnected; one
            // Connected hub added to that set turns the result into Connected.
            if (_hubStates.Values.Any(s => s == InternetConnectionStatus.Connected))
            {
                return InternetConnectionStatus.Connected;
            }

            if (_hubStates.Values.Any(s => s == InternetConnectionStatus.Disconnected))
            {
                return InternetConnectionStatus.Disconnected;
            }

            if (_hubStates.Values.Any(s => s == InternetConnectionStatus.Reconnecting))
            {
                return InternetConnectionStatus.Reconnecting;
            }

            return InternetConnectionStatus.Unknown;
        }
    }
}
