/*
 * Drives a dialog for creating a packing task. SearchUsersByName fills Users with the users found
 * for a name filter, and the user then picks one and may enter a description. Apply closes the
 * window with a CreatePackingTaskDto built from the selected user's id and the description.
 * ApplyCommand is enabled only while a user is selected.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.User;
using OMS.Models.Shared.ShipOrder.Save;
using OMS.Remote.Services.User;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace OMS.ViewModels.Packing.CreateTaskDialog
{
    public class CreatePackingTaskDialogViewModel : BaseViewModel
    {
        #region Variables

        private readonly UserService _userService;
        private UserListItemModel _selectedUser;
        private ObservableRangeCollection<UserListItemModel> _users;
        private string _description;

        #endregion Variables

        #region Constructors

        public CreatePackingTaskDialogViewModel(NavigationManager navigationManager,
            Messenger messenger,
            ViewParams viewParams,
            UserService userService) : base(navigationManager, messenger, viewParams)
        {
            _userService = userService;
        }

        #endregion Constructors

        #region Commands

        public AsyncDelegateCommand<SearchFilterModel> SearchUsersByNameCommand => GetAsyncCommand(() => SearchUsersByNameCommand, SearchUsersByName);

        public DelegateCommand ApplyCommand => GetCommand<DelegateCommand, BaseChildControl>(() => ApplyCommand, Apply, CanApply);
        /// <summary>
        /// Each search replaces Users with a new collection instead of refilling the old one. The
        /// command result is true only when at least one user was found.
        /// </summary>
        private async Task<bool> SearchUsersByName(SearchFilterModel filter)
        {
            var users = await _userService.SearchByName(filter.Search, null, true);
            Users = new(users);

            return Users.Any();
        }

        /// <summary>
        /// Id.Value is read without a check, so the selected user must have an id; otherwise
        /// creating the result throws InvalidOperationException.
        /// </summary>
        private void Apply(BaseChildControl window)
        {
            NavigationManager.CloseWindow(window,
                new CloseParameter
                {
                    IsCancel = false,
                    Result = new CreatePackingTaskDto
                    {
                        UserId = SelectedUser.Id.Value,
                        Description = Description
                    }
                });
        }

        private bool CanApply(BaseChildControl window)
        {
            return SelectedUser != null;
        }

        #endregion Commands

        #region Properties

        /// <summary>
        /// CanApply checks the same condition as this rule, so the command cannot run without a
        /// selected user.
        /// </summary>
        [RequiredRule]
        public UserListItemModel SelectedUser { get => _selectedUser; set => SetProperty(() => SelectedUser, ref _selectedUser, value); }

        /// <summary>
        /// Optional and not validated, so the result may carry a null or empty description.
        /// </summary>
        public string Description { get => _description; set { _description = value; RaisePropertyChanged(() => Description); } }

        public ObservableRangeCollection<UserListItemModel> Users { get => _users; set { _users = value; RaisePropertyChanged(() => Users); } }

        #endregion Properties
    }
}
