/*
 * A dialog view model that looks up users by name through the user service and closes its window
 * with the chosen user's Id. Each search replaces the whole Users collection rather than adding to
 * it. The Apply command stays disabled until SelectedUser is set.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.User;
using OMS.Remote.Services.User;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
namespace OMS.ViewModels.ItemReceipt.UserDialog;

public class AttentionItemReceiptUserViewModel : BaseViewModel
{
    private readonly UserService _userService;

    private UserListItemModel _selectedUser;
    private ObservableRangeCollection<UserListItemModel> _users;

    public AttentionItemReceiptUserViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams, UserService userService)
      : base(navigationManager, messenger, viewParams)
    {
        _userService = userService;
    }

    //Commands

    public AsyncDelegateCommand<SearchFilterModel> SearchUsersByNameCommand
    {
        get
        {
            return GetAsyncCommand(() => SearchUsersByNameCommand, SearchUsersByName);
        }
    }

    public DelegateCommand ApplyCommand
    {
        get
        {
            return GetCommand<BaseChildControl>(() => ApplyCommand, Apply, CanApply);
        }
    }

    //Properties

    public UserListItemModel SelectedUser { get => _selectedUser; set { _selectedUser = value; RaisePropertyChanged(() => SelectedUser); } }

    public ObservableRangeCollection<UserListItemModel> Users
    {
        get => _users;
        // The setter raises no change notification, so code that assigns Users must raise it
        // itself, as SearchUsersByName does.
        set => _users = value;
    }

    //Command methods

    private async Task<bool> SearchUsersByName(SearchFilterModel filter)
    {
        var users = await _userService.SearchByName(filter.Search);

        // A new collection is built for each search, so results from an earlier search never mix
        // with the new ones.
        Users = new ObservableRangeCollection<UserListItemModel>(users);
        RaisePropertyChanged(() => Users);

        // The command's result is true only when at least one user matched the search text.
        return Users.Any();
    }

    private void Apply(BaseChildControl window)
    {
        // IsCancel false marks this as a confirmed choice, and the caller reads the picked user's
        // Id from Result.
        NavigationManager.CloseWindow(window, new CloseParameter { IsCancel = false, Result = SelectedUser?.Id });
    }

    private bool CanApply(BaseChildControl window)
    {
        // This check keeps Apply disabled while nothing is selected.
        return SelectedUser != null;
    }
}
