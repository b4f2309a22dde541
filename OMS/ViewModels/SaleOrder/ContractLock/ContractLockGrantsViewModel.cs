/*
 * Holds the role group and user pickers that assign contract lock rights in three categories,
 * view, edit and lock removal, each split into role groups and users. Initialize loads the full
 * role group and user lists on first use, then turns existing grant records into selections by
 * matching ids against those lists. BuildGrants turns the current selections back into grant
 * records through the helper. A later Initialize call for another order resets only the order id
 * and selections and keeps the loaded lists.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter.Security;
using OMS.Models.Shared.SaleOrder.ContractLock;
using OMS.Models.Shared.Security;
using OMS.Models.Shared.User;
using OMS.Remote.Services.User;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.ViewModels.SaleOrder.ContractLock.Helpers;

namespace OMS.ViewModels.SaleOrder.ContractLock;

public class ContractLockGrantsViewModel : NotificationObject
{
    private readonly RoleGroupsService _roleGroupsService;

    private readonly UserService _userService;

    private readonly IContractLockGrantsHelper _grantsHelper;

    /// <summary>
    /// Full lists from the services; the six selection lists below hold items taken from these, so
    /// selected objects are the same instances the pickers show.
    /// </summary>
    private ObservableRangeCollection<RoleGroupDto> _roleGroups = new();

    private ObservableRangeCollection<UserListItemDto> _users = new();

    private IList<RoleGroupDto> _viewRoleGroups = new List<RoleGroupDto>();

    private IList<UserListItemDto> _viewUsers = new List<UserListItemDto>();

    private IList<RoleGroupDto> _editRoleGroups = new List<RoleGroupDto>();

    private IList<UserListItemDto> _editUsers = new List<UserListItemDto>();

    private IList<RoleGroupDto> _removeRoleGroups = new List<RoleGroupDto>();

    private IList<UserListItemDto> _removeUsers = new List<UserListItemDto>();

    /// <summary>
    /// Passed on to the helper in BuildGrants.
    /// </summary>
    private long _saleOrderId;

    /// <summary>
    /// Guards the one-time load so repeated Initialize calls keep the lists already fetched.
    /// </summary>
    private bool _isLoaded;

    public ContractLockGrantsViewModel(
        RoleGroupsService roleGroupsService,
        UserService userService,
        IContractLockGrantsHelper grantsHelper)
    {
        _roleGroupsService = roleGroupsService;
        _userService = userService;
        _grantsHelper = grantsHelper;
    }

    public ObservableRangeCollection<RoleGroupDto> RoleGroups => _roleGroups;

    public ObservableRangeCollection<UserListItemDto> Users => _users;

    public IList<RoleGroupDto> ViewRoleGroups
    {
        get => _viewRoleGroups;
        set => _viewRoleGroups = value;
    }

    public IList<UserListItemDto> ViewUsers
    {
        get => _viewUsers;
        set => _viewUsers = value;
    }

    public IList<RoleGroupDto> EditRoleGroups
    {
        get => _editRoleGroups;
        set => _editRoleGroups = value;
    }

    public IList<UserListItemDto> EditUsers
    {
        get => _editUsers;
        set => _editUsers = value;
    }

    public IList<RoleGroupDto> RemoveRoleGroups
    {
        get => _removeRoleGroups;
        set => _removeRoleGroups = value;
    }

    public IList<UserListItemDto> RemoveUsers
    {
        get => _removeUsers;
        set => _removeUsers = value;
    }

    public async Task Initialize(long saleOrderId, IList<ContractLockGrantDto>? grants = null)
    {
        _saleOrderId = saleOrderId;

        // The lists must be filled before RestoreSelections runs, since matching only finds ids
        // present in them; a grant naming a role group or user missing from these lists drops out
        // of the selections.
        if (!_isLoaded)
        {
            RoleGroups.ReplaceRange(await _roleGroupsService.Search(new RoleGroupFilter()));
            Users.ReplaceRange(await _userService.SearchDtoByName(string.Empty, true, true, 0));
            _isLoaded = true;
        }

        RestoreSelections(grants);
    }

    /// <summary>
    /// Each selection is reduced to the ids of its items, skipping items without an id; these LINQ
    /// sequences are deferred and are read when the helper enumerates them.
    /// </summary>
    public IList<ContractLockGrantDto> BuildGrants()
    {
        return _grantsHelper.BuildGrants(
            _saleOrderId,
            Ids(ViewRoleGroups),
            Ids(ViewUsers),
            Ids(EditRoleGroups),
            Ids(EditUsers),
            Ids(RemoveRoleGroups),
            Ids(RemoveUsers));
    }

    /// <summary>
    /// Assigns six new lists, so any earlier selections are discarded, also when grants is null.
    /// </summary>
    private void RestoreSelections(IList<ContractLockGrantDto>? grants)
    {
        ViewRoleGroups = MatchRoleGroups(grants, ContractLockRights.View);
        ViewUsers = MatchUsers(grants, ContractLockRights.View);
        EditRoleGroups = MatchRoleGroups(grants, ContractLockRights.Edit);
        EditUsers = MatchUsers(grants, ContractLockRights.Edit);
        RemoveRoleGroups = MatchRoleGroups(grants, ContractLockRights.RemoveLock);
        RemoveUsers = MatchUsers(grants, ContractLockRights.RemoveLock);
    }

    /// <summary>
    /// Example: if the helper returns ids {4, 9} for a right and the loaded list holds groups 4 and
    /// 7, only group 4 is selected; a group without an id never matches.
    /// </summary>
    private IList<RoleGroupDto> MatchRoleGroups(IList<ContractLockGrantDto>? grants, ContractLockRights right)
    {
        var ids = _grantsHelper.SelectRoleGroupIds(grants, right);

        return RoleGroups
            .Where(x => x.Id.HasValue && ids.Contains(x.Id.Value))
            .ToList();
    }

    private IList<UserListItemDto> MatchUsers(IList<ContractLockGrantDto>? grants, ContractLockRights right)
    {
        var ids = _grantsHelper.SelectUserIds(grants, right);

        return Users
            .Where(x => x.Id.HasValue && ids.Contains(x.Id.Value))
            .ToList();
    }

    /// <summary>
    /// Copies the selection and appends edit items whose id is present and not yet in the result.
    /// Example: selection ids {1, 2} with edit items {2, 3, no id} gives {1, 2, 3}; a null
    /// selection starts from an empty list.
    /// </summary>
    private IList<T> UnionWithEdit<T>(IList<T>? selection, IEnumerable<T>? edit)
        where T : NameDto
    {
        var result = selection?.ToList() ?? new List<T>();

        var ids = new HashSet<long>(result.Where(x => x.Id.HasValue).Select(x => x.Id!.Value));

        foreach (var item in edit ?? Enumerable.Empty<T>())
        {
            if (item.Id == null || !ids.Add(item.Id.Value))
            {
                continue;
            }

            result.Add(item);
        }

        return result;
    }

    private IEnumerable<long> Ids<T>(IEnumerable<T> selection)
        where T : NameDto
    {
        return selection.Where(x => x.Id.HasValue).Select(x => x.Id!.Value);
    }
}
