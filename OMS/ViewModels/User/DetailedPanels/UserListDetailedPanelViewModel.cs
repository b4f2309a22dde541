/*
 * Embeds a user list inside a detailed panel so users can be picked and added to a parent view
 * model's user collection. The embedded list is created on the first init, in embedded view mode,
 * and every init runs a search on it. Clearing the panel resets the list's filter, and destroying
 * the panel tears the list down. Saving copies the selected items that have ids into NameDto
 * entries and appends those whose id the parent does not already hold. It then notifies the parent
 * and runs the base save.
 */
using System.Threading.Tasks;
using OMS.Domain.Models.User;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Base;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.User.Interfaces;
using System.Collections.Generic;
using System.Linq;
using MireDex.Client.Utils;
using OMS.Shared.Common;
using OMS.Resources;
using OMS.ViewModels.Core;
using System;

namespace OMS.ViewModels.User.DetailedPanels
{
	public class UserListDetailedPanelViewModel : OMS.ViewModels.Core.Base.DetailedPanelViewModel
	{
		private OMS.Shared.Common.WeakReferenceEx<OMS.ViewModels.User.Interfaces.IHaveUsersViewModel> _parentViewModel;

		public UserListDetailedPanelViewModel(OMS.ViewModels.Core.Validation.IValidationManager validationManager, MireDex.Client.Utils.ViewParams viewParams, OMS.ViewModels.Core.Navigation.NavigationManager navigationManager, OMS.Utils.Helpers.Messenger.Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
		{
		}

		public OMS.ViewModels.User.Interfaces.IHaveUsersViewModel ParentViewModel
		{
			get { return _parentViewModel?.Target; }
			set { _parentViewModel = new OMS.Shared.Common.WeakReferenceEx<OMS.ViewModels.User.Interfaces.IHaveUsersViewModel>(value); }
		}

		public OMS.ViewModels.User.UserListViewModel ViewModel
		{
			get
			{
				return this._viewModel;
			}
			set
			{
				this._viewModel = value;
				base.RaisePropertyChanged(() => ViewModel);
			}
		}

		private OMS.ViewModels.User.UserListViewModel _viewModel;

		protected override void ClearDataInternal()
		{
			ViewModel?.ExternalClearFilter();
		}

		protected override async Task InitData(object param)
		{
			// Later inits reuse the existing list and only search again.
			if (ViewModel == null)
			{
				ViewModel = DependencyLocatorBase.Initialize<OMS.ViewModels.User.UserListViewModel>();
				ViewModel.ViewMode = OMS.ViewModels.Core.Base.Enums.ViewMode.Embedded;
			}

			await ViewModel.Search();
		}

		protected override async Task Save()
		{
			// With no parent or no parent list there is nothing to merge into, so only the base
			// save runs.
			if (ParentViewModel?.Users == null)
			{
				await base.Save();
				return;
			}

			var selectedUsers = ViewModel
				.Items
				?.Where(x => x.Id.HasValue && x.Selected)
				.Select(x => new NameDto
				{
					Id = x.Model.Id,
					BusinessObjectType = x.Model.BusinessObjectType,
					Name = x.Model.Name,
					ExtendedName = x.Model.ExtendedName
				})
				.ToList();

			// Keeps only ids the parent lacks. If the parent holds 3 and 5 and the selection has
			// 3, 4 and 5, only 4 is added. Repeats within the selection itself are not filtered
			// here.
			var newUsers = selectedUsers?.Where(s => ParentViewModel.Users.All(x => x.Id != s.Id)).ToList();

			if (newUsers?.Count > 0)
			{
				ParentViewModel.Users.AddRange(newUsers);
				// Raised on the parent only when something was added.
				ParentViewModel.RaisePropertyChanged(() => ParentViewModel.Users);
			}
			
			await base.Save();
		}

		protected override void DestroyInternal()
		{
			ViewModel?.Destroy();
			base.DestroyInternal();
		}
	}
}
