/*
 * Polls the unread sale order count on a timer and raises Alert with the count and whether it is
 * above zero. Start sets the service and starts polling with an immediate check.
 * UnReadSaleOrdersChanged and Stop each force one extra check. No check runs without a current
 * user or a service, or for a locked user.
 */
using OMS.Core.Base.Security;
using OMS.Core.Providers.SaleOrder.Models;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Utils;
using OMS.Utils.Constants;
using OMS.Shared.Common.Weak;
using System;
using System.Timers;
using Timer = System.Timers.Timer;

namespace OMS.Core.Providers.SaleOrder
{
    public class SaleOrderAlertProvider
    {
        #region Fields

        private readonly Timer _timer;
        private int _unReadSaleOrderCount;
        private readonly SecurityManager _securityManager;
        private SaleOrderService _saleOrderService;

        #endregion
        
        #region Properties

        public FastSmartWeakEvent<EventHandler<SaleOrderAlertEventArgs>> Alert { get; } = new();

        #endregion

        #region Ctor

        public SaleOrderAlertProvider(IAppConfig appConfig, SecurityManager securityManager)
        {
            _securityManager = securityManager;
            _timer = new Timer
            {
                Interval = appConfig.UserTaskPoolInterval
            };
        }

        #endregion

        #region Methods

        public void Start(SaleOrderService saleOrderService)
        {
            // Stored on every call, so a later Start changes the service even while polling is
            // running.
            _saleOrderService = saleOrderService;

            if (_timer.Enabled)
            {
                return;
            }

            _timer.Enabled = true;
            // Hooked only when the timer is switched on, so repeated Start calls add no duplicate
            // handlers.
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
            
            // One final check after polling ends, so listeners still receive a fresh count.
            CheckState();
        }

        /// <summary>
        /// Lets callers refresh the count at once instead of waiting for the next tick.
        /// </summary>
        public void UnReadSaleOrdersChanged()
        {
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
            if (_securityManager.CurrentUser == null || _saleOrderService == null)
            {
                return;
            }
            
            if (_securityManager.CurrentUser.IsLockedUser)
            {
                return;
            }
            
            try
            {
                // A failed call leaves the previous count in place.
                _unReadSaleOrderCount = await _saleOrderService.GetUnReadSaleOrderCount();
            }
            catch
            {
            }

            // Raised after every check that passes the guards, even when the count is unchanged or
            // the call failed; for example, a count of 0 gives NeedAlert false and a count of 3
            // gives true.
            InvokeAlert();
        }
        
        private void InvokeAlert()
        {
            if (Alert == null)
            {
                return;
            }

            var eventArgs = new SaleOrderAlertEventArgs(_unReadSaleOrderCount, _unReadSaleOrderCount > 0);
            Alert.Raise(this, eventArgs);
        }
        #endregion
    }
}
