/*
 * Drives the user group list: filtering by group name and by one member user, a paged lookup for
 * picking that user, row wrappers with select-all tracking, and create and delete actions. Before
 * each search, ApplySearchParams copies Name and the selected user's Id into the filter.
 * ClearFilter blanks both fields and reloads. After base initialization the list subscribes to
 * AddedUserGroup, which the edit window sends on save, and reloads in the background on each
 * message.
 */
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Dictionaries.UserGroup;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.User;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.User;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using MireDex.Client.Commands;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Dictionary.UserGroup
{
    public class UserGroupListViewModel : ListViewModel<UserGroupDto, UserGroupFilter, UserGroupListItemViewModel>
    {
        private readonly UserService _userService;
        private readonly UserGroupService _userGroupService;
        private readonly MessageDialog _messageDialog;
        private readonly NavigationExplorer _navigationExplorer;

        /// <summary>
        /// Changes only through CheckSelectAll; SelectAll has no setter.
        /// </summary>
        private bool _selectAll;
        private string _name;
        private UserDto _selectedUser;
        private ObservableRangeCollection<UserDto> _users;

        public UserGroupListViewModel(ViewParams viewParams, UserGroupService service,
            NavigationManager navigationManager, Messenger messenger, UserService userService,
            NavigationExplorer navigationExplorer, MessageDialog messageDialog)
            : base(viewParams, service, navigationManager, messenger)
        {
            _userService = userService;
            _userGroupService = service;
            _messageDialog = messageDialog;
            _navigationExplorer = navigationExplorer;
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchUsersByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(
            () => SearchUsersByNameCommand, SearchUsersByName);

        public bool SelectAll => _selectAll;

        /// <summary>
        /// Setting Name only raises the change; the new value takes effect at the next search.
        /// </summary>
        public string Name { get => _name; set { _name = value; RaisePropertyChanged(() => Name); } }

        public UserDto SelectedUser { get => _selectedUser; set { _selectedUser = value; RaisePropertyChanged(() => SelectedUser); } }

        public ObservableRangeCollection<UserDto> Users => _users;

        /// <summary>
        /// Clears the filter fields without searching. ClearFilter calls this and then reloads.
        /// </summary>
        public void ExternalClearFilter()
        {
            _name = null;
            RaisePropertyChanged(() => Name);
            _selectedUser = null;
            RaisePropertyChanged(() => SelectedUser);
        }

        public void CheckSelectAll()
        {
            // All returns true for an empty sequence, so SelectAll reads true when the list has no
            // rows.
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
        }

        /// <summary>
        /// This is a lazy iterator, so rows are built only when the sequence is enumerated, and
        /// enumerating it twice builds new rows. Each row is resolved from the container, given
        /// this list as its parent, and then given the DTO as its Model.
        /// </summary>
        protected override IEnumerable<UserGroupListItemViewModel> MapSearchResultToItems(IEnumerable<UserGroupDto> items)
        {
            foreach (var item in items)
            {
                UserGroupListItemViewModel itemViewModel = DependencyLocatorBase.Resolve<UserGroupListItemViewModel>();
                itemViewModel.ParentViewModel = this;
                itemViewModel.Model = item;
                yield return itemViewModel;
            }
        }

        protected override async Task ClearFilter()
        {
            ExternalClearFilter();
            await RefreshData();
        }

        protected override void ApplySearchParams()
        {
            // A cleared user lookup leaves UserId null.
            Filter.UserId = SelectedUser?.Id;
            Filter.Name = Name;
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            // Registered with this instance as the recipient, after base initialization has
            // finished.
            Messenger.Register<UserGroupDto>(EventMessageTypes.AddedUserGroup, AddedNewModel, this);

            return true;
        }

        protected override void ShowEditDialog()
        {
            _navigationExplorer.ShowUserGroupEdit();
        }

        protected override async Task Delete()
        {
            // Does nothing when no row is selected or the selected group has no Id.
            if (SelectedModel?.Id == null)
                return;

            // Deletes and reloads only when the answer is Yes.
            if (_messageDialog.Show(OMS.Resources.Dictionary.m_ShureWantToDelete, OMS.Shared.Common.Enums.MessageType.Question, System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
            {
                await _userGroupService.Delete(SelectedModel.Id.Value);
                await RefreshData();
            }
        }

        private void AddedNewModel(UserGroupDto value)
        {
            // The handler returns at once; Forget from Microsoft.VisualStudio.Threading lets the
            // reload run without awaiting it.
            RefreshData().Forget();
        }

        private async Task<bool> SearchUsersByName(SearchFilterModel filter)
        {
            var result = await _userService.SearchDto(new UserFilter
            {
                Name = filter.Search,
                Take = filter.Take,
                Skip = filter.Skip,
                OrderDirection = filter.OrderDirection,
                OrderBy = filter.OrderBy,
                Query = filter.Query,
                UserBucket = UserBucket.InternalUsers
            });
            // Materializes the result once, so Any and AddRange do not enumerate the search result
            // again. An array result is reused as it is.
            var resultArray = result as UserDto[] ?? result.ToArray();

            // Skip 0 marks a new search, which replaces Users; later pages are appended.
            if (filter.Skip == 0)
            {
                _users = new ObservableRangeCollection<UserDto>(resultArray);
                RaisePropertyChanged(() => Users);
            }
            else
                Users.AddRange(resultArray);

            return resultArray.Any();
        }
    }
}
