/*
 * Carries an open user task count and whether that count is higher than the count the user last
 * marked as viewed.
 */
namespace OMS.Core.Providers.UserTask.Models
{
	using System;

	public class UserTaskAlertEventArgs : EventArgs
	{
		public UserTaskAlertEventArgs(int userTasksCount, bool needAlert)
		{
			this.UserTasksCount = userTasksCount;
			this.NeedAlert = needAlert;
		}

		public int UserTasksCount { get; }

		public bool NeedAlert { get; }
	}
}
