/*
 * Polls the number of open transfer orders for a filter and raises CounterUpdated only when that
 * number changes. Start sets the filter and, when polling is not already running, resets the
 * remembered count and starts polling with an immediate check. Stop ends polling, clears the
 * counts and runs one last check. Service failures are ignored until the next tick.
 */
using OMS.Core.Providers.TransferOrder.Models;
using OMS.Models.Shared.Filter.Transfer;
using OMS.Remote.Services.Orders.TransferOrder;
using OMS.Shared.Common.Weak;
using OMS.Utils;
using System;
using System.Timers;
using Timer = System.Timers.Timer;
namespace OMS.Core.Providers.TransferOrder
{
    public class OpenTransferOrdersAlertProvider
    {
        #region Fields

        private readonly Timer _timer;
        private OpenTransferCounterFilter _filter;
        protected string CurrentClientVersion { get; set; }
        private readonly TransferOrderService _transferOrderService;
        /// <summary>
        /// _lastCount holds the value last raised and _currentCount the latest service result;
        /// while _lastCount is null, the next non-null result is always raised.
        /// </summary>
        private long? _lastCount, _currentCount;

        #endregion

        #region Properties

        public FastSmartWeakEvent<EventHandler<OpenTransferOrdersAlertEventArgs>> CounterUpdated { get; } = new();

        #endregion

        #region Ctor

        public OpenTransferOrdersAlertProvider(IAppConfig appConfig, TransferOrderService transferOrderService)
        {
            // Uses its own interval, CheckOpenTransferOrdersInterval, rather than the one the
            // other pollers use.
            _timer = new Timer
            {
                Interval = appConfig.CheckOpenTransferOrdersInterval
            };
            _transferOrderService = transferOrderService;
        }

        #endregion

        #region Methods

        public void Start(OpenTransferCounterFilter filter)
        {
            // Replaced on every call, so a running poll switches to the new filter on its next
            // tick.
            _filter = filter;
            if (_timer.Enabled)
            {
                return;
            }

            // Reset only when polling starts fresh, so the first count after Start is raised even
            // if it equals the last count seen before.
            _currentCount = default;
            _lastCount = default;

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

            _currentCount = default;
            _lastCount = default;

            // The counts were just cleared and the filter is kept, so this check raises the
            // current count whenever the service returns one.
            CheckState();
        }

        private void OnTimerElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            CheckState();
        }

        #endregion

        #region Private Methods

        private async void CheckState()
        {
            if (_filter == null)
            {
                return;
            }

            try
            {
                _currentCount = await _transferOrderService.OpenTransferCounter(_filter);

                // A null result raises nothing and keeps _lastCount; for example, results 3, 3, 5
                // raise for 3 and then for 5.
                if (_currentCount.HasValue && _currentCount != _lastCount)
                {
                    _lastCount = _currentCount.Value;
                    InvokeAlert();
                }
            }
            catch
            {
            }
        }

        private void InvokeAlert()
        {
            if (!_currentCount.HasValue)
            {
                return;
            }

            var eventArgs = new OpenTransferOrdersAlertEventArgs(_currentCount.Value);
            CounterUpdated?.Raise(this, eventArgs);
        }
        #endregion
    }
}
