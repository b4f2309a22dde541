/*
 * Backs the window that creates or edits a user group: its name, and the internal users who belong
 * to it. InitializeInternal loads the group when an Id came in the view parameters, seeds
 * SelectedUsers from its members and starts the server name check. Every later Name edit repeats
 * that check, and the answer reaches the ServerUniqueRule through IsNameUnique. A paged lookup
 * fills Users through SearchUsersByNameCommand; picking a user sets UserToAdd, which adds a
 * member, and RemoveUserCommand drops one. Save copies SelectedUsers onto the model, stores it,
 * sends AddedUserGroup and closes the window with the model as its result.
 */
using OMS.Attributes;
using OMS.Domain.Models.Filter;
using OMS.Extensions;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.UserGroup;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.User;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.User;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Dictionary.UserGroup
{
    public class UserGroupEditViewModel : EditViewModel<UserGroupDto>
    {
        private readonly UserGroupService _userGroupService;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly UserService _userService;
        /// <summary>
        /// Holds the last server answer for the current name. It stays false until
        /// ValidateNameUnique first sets it.
        /// </summary>
        private bool _isNameUnique;
        /// <summary>
        /// Holds the lookup's results. The first page replaces the collection and later pages are
        /// appended to it.
        /// </summary>
        private ObservableRangeCollection<UserDto> _users;
        private UserDto _userToAdd;
        /// <summary>
        /// Null until InitializeInternal creates it, so UserToAdd and RemoveUser depend on
        /// initialization having run.
        /// </summary>
        private ObservableRangeCollection<UserDto> _selectedUsers;

        public UserGroupEditViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Messenger messenger, UserGroupService userGroupService,
            NavigationExplorer navigationExplorer, UserService userService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _userGroupService = userGroupService;
            _navigationExplorer = navigationExplorer;
            _userService = userService;
        }

        /// <summary>
        /// Bound to the user lookup. Each page request arrives as a SearchFilterModel carrying Skip
        /// and Take.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchUsersByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(
            () => SearchUsersByNameCommand, SearchUsersByName);

        public DelegateCommand RemoveUserCommand => GetCommand<DelegateCommand, UserDto>(() => RemoveUserCommand, RemoveUser);

        public bool IsNameUnique => _isNameUnique;

        /// <summary>
        /// The rules run in Order 0 to 2: required, then the server uniqueness flag named by
        /// IsUniqueProperty, then a limit of 255 characters.
        /// </summary>
        [RequiredRule(Order = 0)]
        [ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(IsNameUnique), ErrorMessage = "Name is not unique.")]
        [StringLengthRule(255, Order = 2)]
        public string Name
        {
            get => Model.Name;
            set
            {
                SetProperty(() => Name, () => Model.Name, Model, value);
                // Called after every set, so each edit starts a fresh server check.
                ValidateNameUnique();
            }
        }

        public string Description => Model.Description;
        public ObservableRangeCollection<UserDto> Users => _users;

        /// <summary>
        /// The user picked in the users lookup joins the members, once.
        /// </summary>
        public UserDto UserToAdd
        {
            get => _userToAdd;
            set
            {
                SetProperty(() => UserToAdd, ref _userToAdd, value);
                // Users are matched by Id, not by reference, so an equal user from another search
                // page is not added twice. A null value, such as a cleared lookup, adds nothing.
                if (value != null && SelectedUsers.All(x => x.Id != value.Id))
                    SelectedUsers.Add(value);
            }
        }
        public ObservableRangeCollection<UserDto> SelectedUsers => _selectedUsers;

        protected override void InitViewParamsInternal()
        {
            // A missing Id means a new group.
            Id = ViewParams.Get<long?>("Id");
        }

        protected override async Task<bool> InitializeInternal()
        {
            // Only an existing group is fetched; for a new group nothing is loaded here.
            if (Id.HasValue)
                Model = await _userGroupService.Get(Id.Value);

            var result = await base.InitializeInternal();
            // The group's members, which Save sends back as the model's users.
            _selectedUsers = new ObservableRangeCollection<UserDto>(Model.Users ?? []);
            // Checks the loaded name when the window opens. Because the method is async void,
            // initialization returns before the server answers.
            ValidateNameUnique();

            return result;
        }

        protected override async Task<bool> Save(BaseChildControl window)
        {
            // The collection itself is assigned, so the adds and removals made so far are what
            // gets saved.
            Model.Users = SelectedUsers;
            await _userGroupService.Save(Model);

            // Sent for edits as well as new groups; the group list reloads when it receives this
            // message.
            Messenger.Send(EventMessageTypes.AddedUserGroup, Model);

            _navigationExplorer
                .CloseWindow(window, new CloseParameter { IsCancel = false, Result = Model });
            return true;
        }

        /// <summary>
        /// An empty name counts as unique without a server call, which leaves RequiredRule to
        /// report it. After the answer arrives, the method announces IsNameUnique, revalidates Name
        /// and re-evaluates command availability.
        /// </summary>
        private async void ValidateNameUnique()
        {
            if (string.IsNullOrEmpty(Name))
            {
                _isNameUnique = true;
            }
            else
            {
                _isNameUnique = await _userGroupService.IsNameUnique(Id, Name);
            }

            RaisePropertyChanged(() => IsNameUnique);
            Validate(() => Name);
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Maps the lookup's paging filter onto a UserFilter limited to internal users, and returns
        /// whether this page had any results.
        /// </summary>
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

            if (filter.Skip == 0)
            {
                // A new collection replaces the old one instead of being cleared, which is why the
                // property change must be raised.
                _users = new ObservableRangeCollection<UserDto>(result);
                RaisePropertyChanged(() => Users);
            }
            else
                Users.AddRange(result);

            return result.Any();
        }

        /// <summary>
        /// Removes by the collection's own equality, not by Id as UserToAdd does.
        /// </summary>
        private void RemoveUser(UserDto userToRemove)
        {
            SelectedUsers.Remove(userToRemove);
        }
    }
}
