/*
 * Polls the open user task count on a timer and raises Alert with the count and whether it exceeds
 * the count last marked viewed. Start supplies the service, begins polling and checks at once.
 * Stop ends polling, then runs one last check. UserTasksViewed marks the current count as seen. No
 * request is made while no user is signed in, the user is locked, or no service has been given.
 */
namespace OMS.Core.Providers.UserTask
{
	using OMS.Core.Base.Security;
	using OMS.Core.Providers.UserTask.Models;
	using OMS.Remote.Services.User;
	using OMS.Shared.Common.Weak;
	using OMS.Utils;
	using System;
	using System.Timers;

	public class UserTaskAlertProvider
	{
		private readonly Timer _timer;
		private int _viewedTasksCount;
		private int _userTaskCount;
		private UserTaskService _userTaskService;
		private readonly SecurityManager _securityManager;

		public FastSmartWeakEvent<EventHandler<UserTaskAlertEventArgs>> Alert { get; } = new ();

		public UserTaskAlertProvider(IAppConfig appConfig, SecurityManager securityManager)
		{
			this._securityManager = securityManager;
			this._timer = new Timer
			{
				Interval = appConfig.UserTaskPoolInterval
			};
		}

		public void Start(UserTaskService userTaskService)
		{
			// The service is replaced on every call, even when the timer is already running.
			this._userTaskService = userTaskService;

			if (this._timer.Enabled)
			{
				return;
			}

			this._timer.Enabled = true;
			this._timer.Elapsed += this.OnTimerElapsed;

			this.CheckState();
		}

		public void Stop()
		{
			if (!this._timer.Enabled)
			{
				return;
			}

			this._timer.Elapsed -= this.OnTimerElapsed;
			this._timer.Enabled = false;

			this.CheckState();
		}

		public void UserTasksViewed()
		{
			// For example, with 3 tasks marked viewed, a later poll returning 4 raises NeedAlert
			// true, while 3 or fewer raises it false.
			this._viewedTasksCount = this._userTaskCount;
			this.CheckState();
		}

		private void OnTimerElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
		{
			this.CheckState();
		}

        public async void CheckState()
		{
			if ((this._securityManager.CurrentUser == null) || (this._userTaskService == null))
			{
				return;
			}

            //Do not check for locked user
            if (this._securityManager.CurrentUser.IsLockedUser)
            {
                return;
            }

            try
            {
                // A failed request is ignored and the last fetched count is kept, so the alert is
                // still raised with the old count.
                this._userTaskCount = await this._userTaskService.GetOpenUserTasksCount();
            }
			catch
            {
            }

            this.InvokeAlert();
		}

		private void InvokeAlert()
		{
			if (this.Alert == null)
			{
				return;
			}

			UserTaskAlertEventArgs args = new (this._userTaskCount, this._userTaskCount > this._viewedTasksCount);
			this.Alert.Raise(this, args);
		}
	}
}
