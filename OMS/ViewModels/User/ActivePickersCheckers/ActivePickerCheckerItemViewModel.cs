/*
 * Wraps a user list item for binding, passing through its id, name and absent flag, with null or
 * false when no model is set.
 */
using MireDex.Client.ViewModels;
using OMS.Models.Shared.User;

namespace OMS.ViewModels.User.ActivePickersCheckers
{
	public class ActivePickerCheckerItemViewModel : NotificationObject<UserListItemDto>
	{
		public long? Id => Model?.Id;

		public string Name => Model?.Name;

		public bool IsAbsent => Model?.IsAbsent ?? false;
	}
}
