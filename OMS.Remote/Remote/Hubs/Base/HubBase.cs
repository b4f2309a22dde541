/*
 * Base for SignalR client hubs. Initialize builds a single HubConnection to BaseUrl plus HubName,
 * sends the SecurityManager token as a cookie, enables automatic reconnect, maps the reconnect and
 * close callbacks to ConnectionStateChanged, and then calls the subclass's Subscribe to register
 * message handlers. Start and Stop act on that connection, so Initialize must run first. If it has
 * not, their null-reference exception is caught: Start logs it and reports Disconnected, and Stop
 * ignores it. NotificationsState is shared with subclasses, which use it to skip a notification
 * whose key is already being handled.
 */
using OMS.Shared.Common.Helpers;
using Microsoft.AspNetCore.SignalR.Client;
using OMS.Utils;
using System.Collections.Concurrent;
using System.Net;
using OMS.Core.Base.Security;
using OMS.Models.Shared.Enums;

namespace OMS.Remote.Hubs.Base
{
    public abstract class HubBase
    {
        protected readonly LoggerFactory Logger;
        protected HubConnection Connection;
        protected readonly string BaseUrl;
        /// <summary>
        /// Maps a notification key to true while a message with that key is being handled. A key
        /// that is absent reads as false.
        /// </summary>
        protected readonly ConcurrentDictionary<string, bool> NotificationsState;
        protected readonly SecurityManager SecurityManager;

        protected HubBase(IAppConfig appConfig, LoggerFactory logger, SecurityManager securityManager)
        {
            BaseUrl = appConfig.BaseUrl;
            Logger = logger;
            NotificationsState = new ConcurrentDictionary<string, bool>();
            SecurityManager = securityManager;
        }

        public abstract string HubName { get; }

        public virtual void Initialize()
        {
            // Later calls keep the existing connection and its handlers, so Subscribe is
            // registered only once per instance. This also holds when Build succeeded but
            // Subscribe then threw.
            if (Connection != null)
            {
                return;
            }

            try
            {
                Uri uri = new Uri(BaseUrl);
                string domain = uri.Host;
                // The X-Valrabex cookie holds SecurityManager.Token, scoped to the host of BaseUrl
                // with path "/".
                Connection = new HubConnectionBuilder()
                    .WithUrl(Path.Combine(BaseUrl, HubName), options => { options.Cookies.Add(new Cookie("X-Valrabex", SecurityManager.Token, path: "/", domain: domain)); })
                    .WithAutomaticReconnect()
                    .Build();

                Connection.Reconnecting += OnReconnecting;
                Connection.Reconnected += OnReconnected;
                Connection.Closed += OnClosed;

                Subscribe();
            }
            catch (Exception ex)
            {
                Logger.Logger.Error($"Hub {HubName} initialize failed: {ex.Message}");
            }
        }

        public event EventHandler<InternetConnectionStatus> ConnectionStateChanged;

        public virtual async Task Start()
        {
            try
            {
                // StartAsync throws unless the connection is Disconnected, so stopping first lets
                // Start also restart a connection that is already running.
                await Connection.StopAsync();
                await Connection.StartAsync();
            }
            catch (Exception ex)
            {
                Logger.Logger.Error($"Hub {HubName} start failed: {ex.Message}");
                // A failed start is reported as Disconnected. A successful start raises no event
                // here; Connected is raised only by OnReconnected.
                ConnectionStateChanged?.Invoke(this, InternetConnectionStatus.Disconnected);
            }
        }

        public virtual async Task Stop()
        {
            try
            {
                // Skips StopAsync when the connection is already disconnected. Any exception,
                // including one from a connection that was never built, is swallowed.
                if (Connection.State != HubConnectionState.Disconnected)
                {
                    await Connection.StopAsync();
                }
            }
            catch (Exception)
            {
            }
        }

        protected abstract void Subscribe();

        /// <summary>
        /// Both branches end with methodName mapped to isRunning, so this always sets the flag,
        /// whether or not the key existed.
        /// </summary>
        protected virtual void AddNotificationState(string methodName, bool isRunning)
        {
            if (!NotificationsState.ContainsKey(methodName))
            {
                NotificationsState.TryAdd(methodName, isRunning);
            }
            else
            {
                NotificationsState[methodName] = isRunning;
            }
        }

        protected virtual bool GetNotificationState(string methodName)
        {
            // When the key is missing, TryGetValue leaves isRunning at its default of false, so
            // keys that have never been seen count as not running.
            NotificationsState.TryGetValue(methodName, out bool isRunning);
            return isRunning;
        }

        private Task OnReconnecting(Exception exception)
        {
            Logger.Logger.Warn($"Hub {HubName} reconnecting: {exception?.Message}");
            ConnectionStateChanged?.Invoke(this, InternetConnectionStatus.Reconnecting);
            return Task.CompletedTask;
        }

        private Task OnReconnected(string connectionId)
        {
            Logger.Logger.Info($"Hub {HubName} reconnected: {connectionId}");
            ConnectionStateChanged?.Invoke(this, InternetConnectionStatus.Connected);
            return Task.CompletedTask;
        }

        private Task OnClosed(Exception exception)
        {
            Logger.Logger.Error($"Hub {HubName} closed: {exception?.Message}");
            ConnectionStateChanged?.Invoke(this, InternetConnectionStatus.Disconnected);
            return Task.CompletedTask;
        }
    }
}
