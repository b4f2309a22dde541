/*
 * Polls on a timer whether the running client version is the latest one. When it is not, it raises
 * NewVersionAvailable with the URI the service returns for the latest version. Start sets the
 * version and service and starts polling with an immediate check, and Stop ends polling. Checks
 * run from timer callbacks, and any failure is ignored until the next tick.
 */
using OMS.Core.Providers.CheckLastVersion.Models;
using OMS.Remote.Services;
using OMS.Utils;
using OMS.Utils.Constants;
using System;

using System.Timers;
using Timer = System.Timers.Timer;
using OMS.Shared.Common.Weak;

namespace OMS.Core.Providers.CheckLastVersion
{
    public class CheckLastVersionProvider
    {
        #region Fields

        private readonly Timer _timer;
        private bool _isLastVersion;
        private string _lastVersionUri;
        protected string CurrentClientVersion { get; set; }
        private VersionsService _versionsService;

        #endregion

        #region Properties

        public FastSmartWeakEvent<EventHandler<LastVersionAlertEventArgs>> NewVersionAvailable { get; } = new();

        #endregion
        
        #region Ctor

        public CheckLastVersionProvider(IAppConfig appConfig)
        {
            // The interval comes from UserTaskPoolInterval; the timer is not started here.
            _timer = new Timer
            {
                Interval = appConfig.UserTaskPoolInterval
            };
        }

        #endregion

        #region Methods

        public void Start(string currentClientVersion, VersionsService versionsService)
        {
            // Version and service are replaced on every call, even while polling is already
            // running, so the next tick uses the new values.
            CurrentClientVersion = currentClientVersion;
            _versionsService = versionsService;
            if (_timer.Enabled)
            {
                return;
            }

            // Elapsed is hooked only when the timer is switched on, which keeps repeated Start
            // calls from adding duplicate handlers.
            _timer.Enabled = true;
            _timer.Elapsed += OnTimerElapsed;
            CheckState();
        }

        public void Stop()
        {
            if (!_timer.Enabled)
            {
                return;
            }

            _timer.Elapsed -= OnTimerElapsed;
            _timer.Enabled = false;
        }

        private void OnTimerElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            CheckState();
        }

        #endregion

        #region Private Methods

        private async void CheckState()
        {
            // With no version set there is nothing to compare, so no call is made.
            if (string.IsNullOrEmpty(CurrentClientVersion))
            {
                return;
            }
            
            try
            {
                _isLastVersion = await _versionsService.CheckVersion(CurrentClientVersion);
                // The URI is fetched and the alert raised only for an outdated client; an
                // up-to-date client raises nothing.
                if (!_isLastVersion)
                {
                    _lastVersionUri = await _versionsService.GetLastVersionUri();
                    InvokeAlert();
                }
            }
            catch
            {
            }
        }

        private void InvokeAlert()
        {
            if (NewVersionAvailable == null)
            {
                return;
            }

            var eventArgs = new LastVersionAlertEventArgs(_lastVersionUri, _isLastVersion);
            NewVersionAvailable.Raise(this, eventArgs);
        }
        #endregion
    }
}
