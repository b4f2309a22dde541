/*
 * Holds one user chosen for notification, with a required-value rule on that user and a weak
 * reference to a parent view model.
 */
using OMS.Models.Shared.User;
using OMS.Shared.Common;
using MireDex.Client.Utils;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
namespace OMS.ViewModels.Settings.Notifications
{
    public class UserToNotifyViewModel : ValidationViewModel
    {
        /// <summary>
        /// A weak reference, so this child does not keep its parent alive; the getter returns null
        /// if no parent was set or the parent was collected.
        /// </summary>
        private WeakReferenceEx<BaseViewModel> _parentViewModel;
        private UserDto _selectedUser;

        public UserToNotifyViewModel(IValidationManager validationManager, NavigationManager navigationManager, OMS.Utils.Helpers.Messenger.Messenger messenger, ViewParams viewParams) 
            : base(validationManager, navigationManager, messenger, viewParams)
        {

        }

		public BaseViewModel ParentViewModel
		{
			get => _parentViewModel?.Target;
			set => _parentViewModel = new WeakReferenceEx<BaseViewModel>(value);
		}

        [RequiredRule]
		public UserDto SelectedUser { get => _selectedUser; set => SetProperty(() => SelectedUser, ref _selectedUser, value); }

		/// <summary>
		/// True only when validation reports neither errors nor unhandled errors.
		/// </summary>
		public bool IsValid()
		{
            return !HasErrors && !HasUnhandledErrors;
		}
    }
}
