/*
 * Drives the searchable user list. It holds filter text for names, vendors and customers, plus a
 * bucket choice and an inactive toggle, and copies them into the shared filter before each search;
 * pages are taken 100 at a time. After base initialization it registers for user-changed messages,
 * which reload the whole list, and hooks the security manager's logged-info event, which it
 * unhooks on destroy. It also sets up four picker columns, builds row view models from search
 * results and loads counters for the current filter. It deletes the selected user after a yes/no
 * prompt, removing the row only when the service reports success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Commands;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Base.Security;
using OMS.Domain.Models.User;
using OMS.Models.Shared.User;
using OMS.Models.Shared.Filter;
using OMS.Navigation;
using OMS.Utils;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.Remote.Services.User;
using OMS.ViewModels.Core.Helpers;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base.Enums;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Locators;
using OMS.Resources;
using OMS.Server.ApiResponse.Shared.Models;

namespace OMS.ViewModels.User
{
	public class UserListViewModel : ListViewModel<OMS.Domain.Models.User.UserModel, OMS.Models.Shared.Filter.UserFilter, UserListItemViewModel>
	{
		private readonly OMS.Navigation.NavigationExplorer _explorer;
		private readonly OMS.Core.Base.Security.SecurityManager _securityManager;
		private readonly OMS.Remote.Services.User.UserService _userService;
		private readonly OMS.ViewModels.Core.Helpers.MessageDialog _messageDialog;

		private OMS.Shared.Common.Enums.UserBucket _selectedBucket;
		private OMS.Domain.Models.User.UserCountersModel _counters;
		private string _name;
		private string _vendorName;
		private string _customerName;
		private bool _selectAll;
		private bool _showInactive;

		public UserListViewModel(MireDex.Client.Utils.ViewParams viewParams, OMS.Remote.Services.User.UserService userService, OMS.Navigation.NavigationExplorer explorer, OMS.Core.Base.Security.SecurityManager securityManager, OMS.Utils.Helpers.Messenger.Messenger messenger, OMS.ViewModels.Core.Navigation.NavigationManager navigationManager, OMS.ViewModels.Core.ColumnPicker.ColumnSelectorViewModel columnSelector, OMS.ViewModels.Core.Helpers.MessageDialog messageDialog) : base(viewParams, userService, navigationManager, messenger)
		{
			_explorer = explorer;
			_securityManager = securityManager;
			_userService = userService;
			ColumnSelector = columnSelector;
			_messageDialog = messageDialog;
		}

		public override string NoItemsMessage
		{
			get
			{
				return OMS.Resources.Dictionary.l_usersNotFound;
			}
		}

		public MireDex.Client.Commands.SimpleAsyncDelegateCommand SearchCommand
		{
			get
			{
				// Passes false to Search, while ClearFilter passes true; the flag's meaning comes
				// from the base class.
				return base.GetAsyncCommand(() => SearchCommand, () => Search(false), null);
			}
		}

		protected override long Take
		{
			get
			{
				return 100;
			}
		}

		/// <summary>
		/// Read-only; only CheckSelectAll changes it.
		/// </summary>
		public bool SelectAll
		{
			get
			{
				return _selectAll;
			}
		}

		public bool ShowInactive
		{
			get
			{
				return _showInactive;
			}
			set
			{
				_showInactive = value;
				base.RaisePropertyChanged(() => ShowInactive);
			}
		}

		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
				base.RaisePropertyChanged(() => Name);
			}
		}

		public string VendorName
		{
			get
			{
				return _vendorName;
			}
			set
			{
				_vendorName = value;
				base.RaisePropertyChanged(() => VendorName);
			}
		}

		public string CustomerName
		{
			get
			{
				return _customerName;
			}
			set
			{
				_customerName = value;
				base.RaisePropertyChanged(() => CustomerName);
			}
		}

		public OMS.Shared.Common.Enums.UserBucket SelectedBucket
		{
			get
			{
				return _selectedBucket;
			}
			set => SetProperty(() => SelectedBucket, ref _selectedBucket, value);
		}

		public OMS.Domain.Models.User.UserCountersModel Counters
		{
			get
			{
				return _counters;
			}
			set
			{
				_counters = value;
				base.RaisePropertyChanged(() => Counters);
			}
		}

		/// <summary>
		/// Resets the four inputs but leaves SelectedBucket as it is. Both ClearFilter and the
		/// detailed panel's clear come through here.
		/// </summary>
		public void ExternalClearFilter()
		{
			Name = null;
			VendorName = null;
			CustomerName = null;
			ShowInactive = false;
		}

		public void CheckSelectAll()
		{
			// True when every row is selected, and also when the list is empty, since All returns
			// true for an empty sequence.
			this._selectAll = Items.All(x => x.Selected);
			base.RaisePropertyChanged(() => SelectAll);
		}

		protected override async Task<bool> InitializeInternal()
		{
			await base.InitializeInternal();

			// A user saved in the editor anywhere in the app triggers a full reload of this list.
			Messenger.Register(EventMessageTypes.UserChanged, new Action<UserModel>(AddedNewModel), this);

			// Removed again in DestroyInternal.
			_securityManager.LoggedInfoChanged.Add(LoggedInfoChanged);

			return true;
		}

		protected override async Task<bool> InitColumnPicker()
		{
			var items = new List<OMS.ViewModels.Core.ColumnPicker.ColumnSelectorItemViewModel>();

			// Each column gets its own resolved item mapped by property name, and the set is
			// registered under the key UserList.
			var item = DependencyLocatorBase.DependencyContainer.Resolve<OMS.ViewModels.Core.ColumnPicker.ColumnSelectorItemViewModel>();
			item.Map("Name");
			items.Add(item);

			item = DependencyLocatorBase.DependencyContainer.Resolve<OMS.ViewModels.Core.ColumnPicker.ColumnSelectorItemViewModel>();
			item.Map("Email");
			items.Add(item);

			item = DependencyLocatorBase.DependencyContainer.Resolve<OMS.ViewModels.Core.ColumnPicker.ColumnSelectorItemViewModel>();
			item.Map("Active");
			items.Add(item);

			item = DependencyLocatorBase.DependencyContainer.Resolve<OMS.ViewModels.Core.ColumnPicker.ColumnSelectorItemViewModel>();
			item.Map("Type");
			items.Add(item);

			return await base.ColumnSelector.Init(items, "UserList");
		}

		protected override void InitCounters()
		{
			Counters = new UserCountersModel();
		}

		protected void AddedNewModel(UserModel value)
		{
			// Ignores the message payload and reloads the whole list. The task is not awaited, so
			// the handler returns at once.
			RefreshData().Forget();
		}

		protected override IEnumerable<UserListItemViewModel> MapSearchResultToItems(IEnumerable<OMS.Domain.Models.User.UserModel> items)
		{
			var result = new List<UserListItemViewModel>();

			foreach (var userModel in items)
			{
				// Each result model is set on a row view model taken from the locator.
				var vm = DependencyLocator.UserListItem;
				vm.Model = userModel;
				result.Add(vm);
			}

			return result;
		}

		protected override void DestroyInternal()
		{
			_securityManager.LoggedInfoChanged.Remove(LoggedInfoChanged);
			base.DestroyInternal();
		}

		protected override void ShowEditDialog()
		{
			_explorer.ShowUserEdit();
		}

		private void LoggedInfoChanged(object sender, EventArgs e)
		{
		}

		protected override async Task ClearFilter()
		{
			ExternalClearFilter();
			await Search(true);
		}

		protected override void ApplySearchParams()
		{
			base.ApplySearchParams();

			// All three name fields are cleared first so only the active bucket's text is sent.
			// For example, with bucket Vendors and both Name and VendorName typed, only VendorName
			// reaches the filter. Any bucket not listed leaves all three null.
			Filter.Name = null;
			Filter.VendorName = null;
			Filter.CustomerName = null;

			switch (SelectedBucket)
			{
				case UserBucket.All:
				case UserBucket.InternalUsers:
					Filter.Name = Name;
					break;
				case UserBucket.Customers:
					Filter.CustomerName = CustomerName;
					break;
				case UserBucket.Vendors:
					Filter.VendorName = VendorName;
					break;
			}

			Filter.UserBucket = SelectedBucket;
			Filter.ShowInactive = ShowInactive;
		}

		protected override async Task RefreshCounters()
		{
			// Unlike a search, counters are loaded with all three names at once, and null inputs
			// are sent as empty strings rather than null.
			Filter.Name = Name ?? "";
			Filter.CustomerName = CustomerName ?? "";
			Filter.VendorName = VendorName ?? "";

			// Filter is the same object searches use, so these values remain on it until
			// ApplySearchParams overwrites them.
			Counters = await _userService.LoadCounters(Filter);
		}

		protected override async Task Delete()
		{
			// The prompt names the user and its type's enum description in lower case.
			var dialogResult = _messageDialog.Show($"Are you sure you want to delete {SelectedModel.Name} {SelectedModel.Type.GetEnumDescription().ToLower()}?", MessageType.Info, MessageBoxButton.YesNo);

			if (dialogResult == MessageBoxResult.Yes)
			{
				// The row leaves the list only when the service confirms the delete. Otherwise an
				// error dialog names the user and the list is left unchanged.
				var result = await _userService.TryDeleteUser(SelectedModel.Id.Value);

				if (result)
				{
					Items.Remove(SelectedModel);
				}
				else
				{
					_messageDialog.Show("User " + SelectedModel.Name + " can`t be deleted!", MessageType.Error);
				}
			}
		}
	}
}
