/*
 * Wraps a user model as one row of the user list. It passes the model's id, name, email, type,
 * active flag and warehouse through read-only for binding, and tracks whether the row is selected.
 * Selection through the public property and through the interface both go through SelectInternal,
 * so each change raises a notification. The row also holds a reference to its owning list view
 * model.
 */
using MireDex.Client.Utils;
using OMS.Domain.Models.User;
using OMS.Models.Shared.Base;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;

namespace OMS.ViewModels.User
{
	public class UserListItemViewModel : EditViewModel<OMS.Domain.Models.User.UserModel>, OMS.Shared.Common.Models.IBaseListItemModel, OMS.Shared.Common.Models.IIdModel, OMS.Shared.Common.Models.ISelectableItemViewModel
	{
		private OMS.Shared.Common.WeakReferenceEx<UserListViewModel> _parentViewModel;

		public UserListItemViewModel(IValidationManager validationManager, ViewParams viewParams, Messenger messenger, NavigationManager navigationManager) :
			base(validationManager, viewParams, navigationManager, messenger)
		{
		}

		public UserListViewModel ParentViewModel
		{
			get { return _parentViewModel?.Target; }
			set { _parentViewModel = new OMS.Shared.Common.WeakReferenceEx<UserListViewModel>(value); }
		}

		public bool Selected
		{
			get
			{
				return this._selected;
			}
			set => SelectInternal(value);
		}
		bool OMS.Shared.Common.Models.ISelectableItemViewModel.Selected { get => this._selected; set => SelectInternal(value); }

		public long? Id
		{
			get { return Model.Id; }
		}
		/// <summary>
		/// Through the interface the id can also be set, which writes straight into the model.
		/// </summary>
		long? OMS.Shared.Common.Models.IIdModel.Id { get => Id; set => Model.Id = value; }

		public string Name
		{
			get { return Model.Name; }
		}

		public string Email
		{
			get { return Model.Email; }
		}

		public string UserName
		{
			// Falls back to the display name when the model has no user name.
			get { return Model.UserName ?? Model.Name; }
		}

		public UserType? Type
		{
			get { return Model.Type; }
		}

		public bool Active
		{
			get { return Model.Active; }
		}

		public NameDto Warehouse
		{
			get { return Model.Warehouse; }
		}

		private bool _selected;

		/// <summary>
		/// Selection changes go through here (Selected's setter too) so the PropertyChanged
		/// notification is always raised.
		/// </summary>
		public void SelectInternal(bool value)
		{
			this._selected = value;
			base.RaisePropertyChanged(() => Selected);
		}
	}
}
