/*
 * Loads users who hold the active picker or active checker company role, in pages of 50, and shows
 * them in a dialog. Opening the dialog resets paging and loads the first page before the dialog is
 * shown. Each later load-more request asks the service for the next page, starting at the count
 * already held, and appends it. A page shorter than 50 stops further loading. Toggling absence
 * sends the inverse of an item's current flag to the service.
 */
using MireDex.Client.Commands;
using OMS.Models.Shared.User;
using OMS.Navigation;
using OMS.Remote.Services.Interfaces;
using OMS.Remote.Services.User;
using OMS.Server.ApiResponse.Shared.Models;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.Utils;
using OMS.UserControls.User;
using OMS.View.Core.Controls.Dialog;
using System;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.User.ActivePickersCheckers
{
	public class ActivePickersCheckersViewModel : BaseViewModel
	{
		private const int PageSize = 50;
		private readonly UserService _userService;

		private ObservableRangeCollection<ActivePickerCheckerItemViewModel> _users;
		/// <summary>
		/// Cleared once a page comes back with fewer than PageSize users, and reset to true each
		/// time the dialog opens.
		/// </summary>
		private bool _canLoadMore = true;

		public ActivePickersCheckersViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams, UserService userService) : base(navigationManager, messenger, viewParams)
		{
			_userService = userService;
		}

		public SimpleAsyncDelegateCommand OpenDialogCommand
		{
			get { return GetAsyncCommand(() => OpenDialogCommand, OpenDialog); }
		}

		public SimpleAsyncDelegateCommand LoadMoreCommand
		{
			get { return GetAsyncCommand(() => LoadMoreCommand, LoadMore); }
		}

		public AsyncDelegateCommand<ActivePickerCheckerItemViewModel> ToggleAbsentCommand
		{
			get { return GetAsyncCommand<AsyncDelegateCommand<ActivePickerCheckerItemViewModel>, ActivePickerCheckerItemViewModel>(() => ToggleAbsentCommand, ToggleAbsent); }
		}

		public DelegateCommand CloseDialogCommand
		{
			get { return GetCommand<DelegateCommand, BaseDialogContent>(() => CloseDialogCommand, CloseDialog); }
		}

		private static readonly UserCompanyRole[] Roles = new[] { UserCompanyRole.ActivePicker, UserCompanyRole.ActiveChecker };

		public ObservableRangeCollection<ActivePickerCheckerItemViewModel> Users => _users;

		private async Task OpenDialog()
		{
			_canLoadMore = true;
			await LoadData(false);
			await new DialogControl<object>(typeof(ActivePickersCheckersDialog))
				.ShowDialog(this);
		}

		private async Task LoadMore()
		{
			if (!_canLoadMore)
				return;

			await LoadData(concat: true);
		}

		private async Task LoadData(bool concat)
		{
			// When appending, the skip is the current count; after two full pages that is 100, so
			// the next request covers users 101 to 150. A fresh load starts at 0.
			var result = await _userService.LoadActiveByCompanyRoles(Roles, concat ? _users.Count : 0, PageSize);

			var users = new ObservableRangeCollection<ActivePickerCheckerItemViewModel>(result.Select(MapItem));

			if (concat)
				_users.AddRange(users);
			else
				_users = users;

			// A full page of 50 means more may follow. A page of 0 to 49 marks the end, so
			// LoadMore returns early until the dialog is reopened.
			_canLoadMore = users.Count == PageSize;

			// Raised after both appending and replacing, since replacing swaps in a new collection
			// instance that bindings must pick up.
			RaisePropertyChanged(() => Users);
		}

		private async Task<bool> ToggleAbsent(ActivePickerCheckerItemViewModel item)
		{
			// Sends the opposite of the item's current flag and returns the service's result.
			return await _userService.ToggleUserAbsent(item.Id.Value, !item.IsAbsent);
		}

		private void CloseDialog(BaseDialogContent dialog)
		{
			// A null dialog is ignored; otherwise its container's result is set to null.
			dialog?.DialogContainer.SetResult(null);
		}

		private static ActivePickerCheckerItemViewModel MapItem(OMS.Models.Shared.User.UserListItemDto dto)
		{
			return new ActivePickerCheckerItemViewModel { Model = dto };
		}
	}
}
