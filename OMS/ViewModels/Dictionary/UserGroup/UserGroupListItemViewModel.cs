/*
 * Wraps one user group DTO as a row of the group list and keeps the row's selection flag. The
 * parent list is held through a weak reference. Both the public Selected and the
 * ISelectableItemViewModel Selected route through SelectInternal.
 */
using OMS.Models.Shared.Dictionaries.UserGroup;
using OMS.Models.Shared.User;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using MireDex.Client.ViewModels;

namespace OMS.ViewModels.Dictionary.UserGroup
{
    public class UserGroupListItemViewModel : NotificationObject<UserGroupDto>, IBaseListItemModel, ISelectableItemViewModel
    {
        private WeakReferenceEx<UserGroupListViewModel> _parentViewModel;
        private bool _selected;

        public UserGroupListViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            // The getter returns null when no parent was ever set.
            set => _parentViewModel = new WeakReferenceEx<UserGroupListViewModel>(value);
        }

        public long? Id
        {
            get => Model.Id;
            set => SetProperty(() => Id, () => Model.Id, Model, value);
        }

        public bool Selected { get => _selected; set => SelectInternal(value); }
        bool ISelectableItemViewModel.Selected { get => _selected; set => SelectInternal(value); }

        /// <summary>
        /// Each of these returns null while no Model is assigned.
        /// </summary>
        public string Name => Model?.Name;
        public string Description => Model?.Description;
        public IList<UserDto> Users => Model?.Users;

        public void SelectInternal(bool value)
        {
            _selected = value;
            // Raises the change even when the value did not change.
            RaisePropertyChanged(() => Selected);
        }
    }
}
