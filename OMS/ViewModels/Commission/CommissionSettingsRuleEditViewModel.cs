/*
 * Edits the list of commission rules that match a filter of user groups, categories, users and
 * inventory items, which the user fills through picker panels. Searching loads the matching rules.
 * AddRules builds every combination of the chosen filter values and appends a row, seeded with the
 * bulk CommissionType, Value and CommissionBase, for each combination not already listed. Apply
 * copies those three bulk values onto the selected rows, deletions of stored rows are recorded in
 * DeletedItemIds, and Save hands this view model to the service and then reloads. Searching and
 * adding first offer to save or discard unsaved row edits, and InitializeInternal must run before
 * the filter collections are used.
 */
using System.Linq.Expressions;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.CommissionSettingsRules;
using OMS.Models.Shared.Filter.CommissionSettings;
using OMS.Navigation;
using OMS.Remote.Services.CommissionSettings;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.CommissionRules;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Commission.DetailedPanels;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Dictionary.Category.DetailedPanels;
using OMS.ViewModels.Dictionary.Category.Interfaces;
using OMS.ViewModels.Dictionary.UserGroup.DetailedPanels;
using OMS.ViewModels.Dictionary.UserGroup.Interfaces;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.Item.Interfaces;
using OMS.ViewModels.User.DetailedPanels;
using OMS.ViewModels.User.Interfaces;

namespace OMS.ViewModels.Commission;

/// <summary>
/// Acts as ParentViewModel for the four picker panels and the penalties panel, and implements each
/// picker interface so those panels can raise property notifications on it.
/// </summary>
public class CommissionSettingsRuleEditViewModel : ListViewModel<CommissionSettingsRuleDto, CommissionSettingsRulesFilter, CommissionSettingsRuleItemViewModel>,
    IHaveUsersViewModel,
    IHaveUserGroupsViewModel,
    IHaveCategoriesViewModel,
    IHaveItemsViewModel
{
    /// <summary>
    /// Kept with its concrete type because SaveAsync needs its AddRules call; the base class
    /// receives the same instance as its generic search service.
    /// </summary>
    private readonly CommissionService _commissionService;
    private readonly NavigationExplorer _navigationExplorer;
    /// <summary>
    /// Bulk values for CommissionType, Value and CommissionBase: Apply writes them to selected
    /// rows, AddRules seeds new rows with them, and CanApply needs all three set.
    /// </summary>
    private CommissionType? _commissionType;
    private decimal? _value;
    private CommissionBase? _commissionBase;

    /// <summary>
    /// Ids of stored rules removed since the last load. Rows without an Id are never added here.
    /// SearchAsync replaces the list and Reset clears it, so it only covers deletions made after
    /// the current list was loaded.
    /// </summary>
    public List<long> DeletedItemIds { get; set; } = new();

    /// <summary>
    /// Only wires the panels to this view model; none of them is initialized here, because that
    /// happens in InitializeInternal.
    /// </summary>
    public CommissionSettingsRuleEditViewModel(ViewParams viewParams,
        CommissionService service,
        NavigationManager navigationManager,
        Messenger messenger,
        UserListDetailedPanelViewModel userListDetailedPanelViewModel,
        UserGroupListDetailedPanelViewModel userGroupListDetailedPanelViewModel,
        CategoryListDetailedPanelViewModel categoryListDetailedPanelViewModel,
        ItemListDetailedPanelViewModel itemListDetailedPanelViewModel,
        CommissionPenaltiesDetailedPanelViewModel commissionPenaltiesDetailedPanel,
        NavigationExplorer navigationExplorer) : base(viewParams, service, navigationManager, messenger)
    {
        _commissionService = service;
        UserListDetailedPanelViewModel = userListDetailedPanelViewModel;
        UserListDetailedPanelViewModel.ParentViewModel = this;
        UserGroupListDetailedPanelViewModel = userGroupListDetailedPanelViewModel;
        UserGroupListDetailedPanelViewModel.ParentViewModel = this;
        CategoryListDetailedPanelViewModel = categoryListDetailedPanelViewModel;
        CategoryListDetailedPanelViewModel.ParentViewModel = this;
        ItemListDetailedPanelViewModel = itemListDetailedPanelViewModel;
        ItemListDetailedPanelViewModel.ParentViewModel = this;
        CommissionPenaltiesDetailedPanel = commissionPenaltiesDetailedPanel;
        _navigationExplorer = navigationExplorer;
        CommissionPenaltiesDetailedPanel.ParentViewModel = this;
    }

    #region commands

    /// <summary>
    /// Enabled only when CanApply holds, so Apply never runs with a missing bulk value or an empty
    /// selection.
    /// </summary>
    public DelegateCommand ApplyCommand => GetCommand(() => ApplyCommand, Apply, CanApply);

    /// <summary>
    /// The Remove commands take as their parameter the NameDto chip to drop from the matching
    /// filter collection.
    /// </summary>
    public DelegateCommand RemoveUserGroupCommand =>
        GetCommand<DelegateCommand, NameDto>(() => RemoveUserGroupCommand, RemoveUserGroup);

    public DelegateCommand RemoveCategoryCommand => GetCommand<DelegateCommand, NameDto>(() => RemoveCategoryCommand, RemoveCategory);

    public DelegateCommand RemoveUserCommand => GetCommand<DelegateCommand, NameDto>(() => RemoveUserCommand, RemoveUser);

    public DelegateCommand RemoveItemCommand => GetCommand<DelegateCommand, NameDto>(() => RemoveItemCommand, RemoveItem);

    public DelegateCommand OpenUserListCommand => GetCommand(() => OpenUserListCommand, () => OpenUserListAsync().Forget());

    public DelegateCommand OpenUserGroupListCommand =>
        GetCommand(() => OpenUserGroupListCommand, () => OpenUserGroupListAsync().Forget());

    public DelegateCommand OpenCategoryListCommand =>
        GetCommand(() => OpenCategoryListCommand, () => OpenCategoryListAsync().Forget());

    public DelegateCommand OpenItemListCommand => GetCommand(() => OpenItemListCommand, () => OpenItemListAsync().Forget());

    /// <summary>
    /// Shows the penalties panel for the focused row, and is enabled only while SelectedModel is
    /// set.
    /// </summary>
    public DelegateCommand OpenCommissionPenaltiesCommand =>
        GetCommand(() => OpenCommissionPenaltiesCommand, () => CommissionPenaltiesDetailedPanel.Show(SelectedModel), CanOpenCommissionRuleEdit);

    public DelegateCommand OpenCommissionRuleEditCommand => GetCommand(() => OpenCommissionRuleEditCommand, OpenCommissionRuleEdit,
        CanOpenCommissionRuleEdit);

    public SimpleAsyncDelegateCommand AddRulesCommand => GetAsyncCommand(() => AddRulesCommand, AddRules);

    public DelegateCommand DeleteRuleCommand => GetCommand(() => DeleteRuleCommand, DeleteRule, CanDeleteRule);

    public SimpleAsyncDelegateCommand SaveCommand =>
        GetAsyncCommand(() => SaveCommand, Save, CanSave);

    /// <summary>
    /// Hides the base SearchCommand so the button calls the overridden Search below, with the
    /// unsaved-changes check and forceLoader left false.
    /// </summary>
    public new SimpleAsyncDelegateCommand SearchCommand => GetAsyncCommand(() => SearchCommand, Search);

    #endregion

    public UserListDetailedPanelViewModel UserListDetailedPanelViewModel { get; set; }
    public UserGroupListDetailedPanelViewModel UserGroupListDetailedPanelViewModel { get; set; }
    public CategoryListDetailedPanelViewModel CategoryListDetailedPanelViewModel { get; set; }
    public ItemListDetailedPanelViewModel ItemListDetailedPanelViewModel { get; set; }
    public CommissionPenaltiesDetailedPanelViewModel CommissionPenaltiesDetailedPanel { get; set; }
    /// <summary>
    /// Changed only through CheckSelectAll. With no rows, All returns true, so SelectAll becomes
    /// true.
    /// </summary>
    public bool SelectAll { get; private set; }
    public CommissionType? CommissionType { get => _commissionType; set => SetProperty(() => CommissionType, ref _commissionType, value); }
    public decimal? Value { get => _value; set => SetProperty(() => Value, ref _value, value); }
    public CommissionBase? CommissionBase { get => _commissionBase; set => SetProperty(() => CommissionBase, ref _commissionBase, value); }
    /// <summary>
    /// These four filter collections stay null until InitializeInternal creates them.
    /// </summary>
    public ObservableRangeCollection<NameDto> UserGroups { get; set; }
    public ObservableRangeCollection<NameDto> Categories { get; set; }
    public ObservableRangeCollection<NameDto> Users { get; set; }
    public ObservableRangeCollection<NameDto> InventoryItems { get; set; }

    /// <summary>
    /// Loads without the unsaved-changes prompt, so callers must run CheckChanges first when edits
    /// matter. isSearch true means no loader is shown unless forceLoader is set. Afterwards the
    /// deletion list is reset, since the reloaded rows reflect the stored state.
    /// </summary>
    public async Task SearchAsync(bool forceLoader = false)
    {
        await LoadInternalAsync(isSearch: true, forceLoader: forceLoader);
        DeletedItemIds = new List<long>();
    }

    public void CheckSelectAll()
    {
        // Raised immediately so a bound select-all checkbox updates at once.
        SelectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll, forceImmediateExecute: true);
    }

    /// <summary>
    /// False when Items is null. True when Items is empty, because All over an empty sequence is
    /// true.
    /// </summary>
    public bool CanSave()
    {
        return Items?.All(x => x.IsValid()) == true;
    }

    /// <summary>
    /// Only OK proceeds; Cancel, or closing the box, leaves everything unchanged.
    /// </summary>
    public async Task Save()
    {
        var messageResult = MessageBox.Show("Are you sure you want to save the profitability settings? This may take a while.", "Saving", MessageBoxButton.OKCancel);
        if (messageResult == MessageBoxResult.OK)
        {
            await SaveAsync();
        }
    }

    /// <summary>
    /// Uses GetSelectedItems, so a focused row counts even when no checkbox is ticked.
    /// </summary>
    public bool CanDeleteRule()
    {
        return GetSelectedItems().Count != 0;
    }

    /// <summary>
    /// Removes the checked rows, or the focused row if none is checked, and records the Ids of
    /// those that were already stored.
    /// </summary>
    public void DeleteRule()
    {
        var toBeDeleted = GetSelectedItems();

        Items.RemoveRange(toBeDeleted);

        foreach (var id in toBeDeleted.Where(x => x.Id.HasValue))
        {
            DeletedItemIds.Add(id.Id!.Value);
        }
    }

    /// <summary>
    /// Single-row variant; a null argument is ignored, and an unstored row is just dropped from the
    /// list.
    /// </summary>
    public void DeleteRule(CommissionSettingsRuleItemViewModel vm)
    {
        if (vm == null) return;

        Items.Remove(vm);

        if (vm.Id.HasValue)
        {
            DeletedItemIds.Add(vm.Id.Value);
        }
    }

    /// <summary>
    /// Shows the loader for the whole operation, and the finally clears it even when CheckChanges
    /// cancels.
    /// </summary>
    public async Task AddRules()
    {
        Wait();

        try
        {
            var dontCancel = await CheckChanges();
            if (!dontCancel)
                return;

            // Reloads first so CombinationExists compares against the current server rows and not
            // against stale edits.
            await SearchAsync();

            // For example, groups {A, B}, no categories, users {U1, U2, U3} and no items give 6
            // combinations; those already present as rows are dropped, and the rest are sorted by
            // group, category, user and item name.
            var combinations = GetAllCombinations();
            var nonExistent = combinations
                .Where(c => !CombinationExists(c))
                .OrderBy(x => x.UserGroup?.Name)
                .ThenBy(x => x.Category?.Name)
                .ThenBy(x => x.User?.Name)
                .ThenBy(x => x.Item?.Name)
                .ToList();

            var newItems = new List<CommissionSettingsRuleItemViewModel>();
            foreach (var item in nonExistent)
            {
                // Map copies the empty fields of the fresh DTO, so the bulk values set next decide
                // the new row's settings. New rows have no Id.
                var model = Map(item);
                model.CommissionType = CommissionType;
                model.CommissionBase = CommissionBase;
                model.Value = Value;
                newItems.Add(model);
            }

            Items.AddRange(newItems);
        }
        finally
        {
            Wait(false);
        }
    }

    /// <summary>
    /// Clears rows, filter chips and recorded deletions without reloading or prompting.
    /// </summary>
    public void Reset()
    {
        Items.Clear();
        ClearFilterInternal();
        DeletedItemIds.Clear();
    }

    /// <summary>
    /// The panels are initialized one after another before the base initialization. The filter
    /// collections are created only afterwards, and ApplySearchParams uses null-conditional access
    /// so it tolerates them still being null.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        await UserListDetailedPanelViewModel.Initialize();
        await UserGroupListDetailedPanelViewModel.Initialize();
        await CategoryListDetailedPanelViewModel.Initialize();
        await ItemListDetailedPanelViewModel.Initialize();
        await CommissionPenaltiesDetailedPanel.Initialize();
        var result = await base.InitializeInternal();
        UserGroups = new ObservableRangeCollection<NameDto>();
        Categories = new ObservableRangeCollection<NameDto>();
        Users = new ObservableRangeCollection<NameDto>();
        InventoryItems = new ObservableRangeCollection<NameDto>();
        return result;
    }

    /// <summary>
    /// Each DTO becomes a new row view model through Map; ToList makes the mapping happen here
    /// rather than lazily.
    /// </summary>
    protected override IEnumerable<CommissionSettingsRuleItemViewModel> MapSearchResultToItems(IEnumerable<CommissionSettingsRuleDto> items)
    {
        return items.Select(Map).ToList();
    }

    /// <summary>
    /// Chips without an Id are skipped. An empty collection sends an empty id list, and a null
    /// collection sends null.
    /// </summary>
    protected override void ApplySearchParams()
    {
        Filter.UserGroupIds = UserGroups?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        Filter.CategoryIds = Categories?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        Filter.UserIds = Users?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        Filter.ItemIds = InventoryItems?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
    }

    /// <summary>
    /// Destroys each picker panel once and nulls the reference, so a repeated call skips it.
    /// </summary>
    protected override void DestroyInternal()
    {
        if (UserListDetailedPanelViewModel != null)
        {
            UserListDetailedPanelViewModel.Destroy();
            UserListDetailedPanelViewModel = null;
        }

        if (UserGroupListDetailedPanelViewModel != null)
        {
            UserGroupListDetailedPanelViewModel.Destroy();
            UserGroupListDetailedPanelViewModel = null;
        }

        if (CategoryListDetailedPanelViewModel != null)
        {
            CategoryListDetailedPanelViewModel.Destroy();
            CategoryListDetailedPanelViewModel = null;
        }

        if (ItemListDetailedPanelViewModel != null)
        {
            ItemListDetailedPanelViewModel.Destroy();
            ItemListDetailedPanelViewModel = null;
        }

        base.DestroyInternal();
    }

    /// <summary>
    /// The loader is shown only when forceLoader is set. If the user cancels the unsaved-changes
    /// prompt, nothing is reloaded.
    /// </summary>
    public override async Task Search(bool forceLoader = false)
    {
        if (forceLoader)
            Wait();

        try
        {
            var dontCancel = await CheckChanges();
            if (!dontCancel)
                return;

            await SearchAsync();
        }
        finally
        {
            if (forceLoader)
                Wait(false);
        }
    }

    /// <summary>
    /// The chips are cleared before Search, so if the user cancels the prompt the filter is empty
    /// while the old rows stay shown.
    /// </summary>
    protected override async Task ClearFilter()
    {
        ClearFilterInternal();
        await Search();
    }

    private bool CanApply()
    {
        // All three bulk values are required, so Apply never writes a partial rule.
        return GetSelectedItems().Count > 0 && CommissionType.HasValue && Value.HasValue && CommissionBase.HasValue;
    }

    /// <summary>
    /// Changes only the in-memory rows; nothing is stored until Save.
    /// </summary>
    private void Apply()
    {
        foreach (var item in GetSelectedItems())
        {
            item.CommissionType = CommissionType;
            item.Value = Value;
            item.CommissionBase = CommissionBase;
        }
    }

    /// <summary>
    /// Passes this view model itself to the service, then reloads, which also resets
    /// DeletedItemIds. If the service call throws, no reload happens, but the loader is still
    /// cleared.
    /// </summary>
    private async Task SaveAsync()
    {
        Wait();
        try
        {
            await _commissionService.AddRules(this);
            await SearchAsync();
        }
        finally
        {
            Wait(false);
        }
    }

    /// <summary>
    /// Checked rows take priority; if none are checked, the focused SelectedModel is used; if there
    /// is neither, the result is an empty list. A null Items also gives an empty list.
    /// </summary>
    private IList<CommissionSettingsRuleItemViewModel> GetSelectedItems()
    {
        var selected = Items?.Where(x => x.Selected).ToList() ?? new List<CommissionSettingsRuleItemViewModel>();
        if (selected.Count == 0 && SelectedModel != null)
        {
            selected.Add(SelectedModel);
        }

        return selected;
    }

    /// <summary>
    /// Initializes the panel lazily if that has not happened yet, then shows it with no input
    /// model. The command fires it with Forget, without waiting.
    /// </summary>
    private async Task OpenUserListAsync()
    {
        if (!UserListDetailedPanelViewModel.IsInitialized)
        {
            await UserListDetailedPanelViewModel.Initialize();
        }

        UserListDetailedPanelViewModel.Show(null);
    }

    /// <summary>
    /// Same lazy initialize-then-show sequence as the user list, for categories.
    /// </summary>
    private async Task OpenCategoryListAsync()
    {
        if (!CategoryListDetailedPanelViewModel.IsInitialized)
        {
            await CategoryListDetailedPanelViewModel.Initialize();
        }

        CategoryListDetailedPanelViewModel.Show(null);
    }

    /// <summary>
    /// Same lazy initialize-then-show sequence, for inventory items.
    /// </summary>
    private async Task OpenItemListAsync()
    {
        if (!ItemListDetailedPanelViewModel.IsInitialized)
        {
            await ItemListDetailedPanelViewModel.Initialize();
        }

        ItemListDetailedPanelViewModel.Show(null);
    }

    /// <summary>
    /// Same lazy initialize-then-show sequence, for user groups.
    /// </summary>
    private async Task OpenUserGroupListAsync()
    {
        if (!UserGroupListDetailedPanelViewModel.IsInitialized)
        {
            await UserGroupListDetailedPanelViewModel.Initialize();
        }

        UserGroupListDetailedPanelViewModel.Show(null);
    }

    /// <summary>
    /// A null parameter is ignored; removal uses the collection's Remove, so an entry that is
    /// absent changes nothing.
    /// </summary>
    private void RemoveUserGroup(NameDto userGroup)
    {
        if (userGroup == null) return;

        UserGroups.Remove(userGroup);
    }

    private void RemoveCategory(NameDto category)
    {
        if (category == null) return;

        Categories.Remove(category);
    }

    private void RemoveUser(NameDto user)
    {
        if (user == null) return;

        Users.Remove(user);
    }

    private void RemoveItem(NameDto item)
    {
        if (item == null) return;

        InventoryItems.Remove(item);
    }

    /// <summary>
    /// Each row gets a fresh instance from the locator and keeps the DTO as its Model.
    /// </summary>
    private CommissionSettingsRuleItemViewModel Map(CommissionSettingsRuleDto item)
    {
        var model = DependencyLocatorBase.Initialize<CommissionSettingsRuleItemViewModel>();
        model.Model = item;
        model.ParentViewModel = this;
        model.CommissionType = item.CommissionType;
        // The None value becomes null, so a rule stored without a base looks unset, like the
        // nullable bulk CommissionBase.
        model.CommissionBase = item.CommissionBase != global::OMS.Shared.Common.Enums.CommissionRules.CommissionBase.None ? item.CommissionBase : null;
        model.Value = item.Value;
        model.StartProfitPercent = item.StartProfitPercent;
        model.UpToProfitPercent = item.UpToProfitPercent;
        model.ExcludeMainSalesRepWithAltSalesRep = item.ExcludeMainSalesRepWithAltSalesRep;

        return model;
    }

    /// <summary>
    /// All four ids must match, and a null side matches only null. A combination with group 5 and
    /// nothing else matches a row with group 5 and no category, user or item, but not a row with
    /// group 5 and category 7.
    /// </summary>
    private bool CombinationExists(CommissionSettingsRuleDto combination)
    {
        var exists = Items.Any(x => x.UserGroup?.Id == combination.UserGroup?.Id &&
                                    x.Category?.Id == combination.Category?.Id &&
                                    x.User?.Id == combination.User?.Id &&
                                    x.Item?.Id == combination.Item?.Id);
        return exists;
    }

    /// <summary>
    /// Builds the cross product one dimension at a time, starting from a single empty DTO. Each
    /// non-empty collection replaces the list with every pairing of its values and the current
    /// combinations. If all four collections are empty, the result is that one DTO with every
    /// dimension null.
    /// </summary>
    private IList<CommissionSettingsRuleDto> GetAllCombinations()
    {
        List<CommissionSettingsRuleDto> combinations = new(){new CommissionSettingsRuleDto()};
        if (UserGroups.Count > 0)
        {
            var expanded = new List<CommissionSettingsRuleDto>();
            foreach (var userGroup in UserGroups)
            {
                // The first non-empty dimension replaces the empty seed DTO instead of pairing
                // with it.
                expanded.Add(new CommissionSettingsRuleDto() { UserGroup = userGroup});
            }
            combinations = expanded;
        }

        if (Categories.Count > 0)
        {
            var expanded = new List<CommissionSettingsRuleDto>();
            foreach (var category in Categories)
            {
                if (combinations.Count > 0)
                {
                    foreach (var combination in combinations)
                    {
                        // The new dimension is the outer loop, so results group by category;
                        // AddRules re-sorts them anyway.
                        expanded.Add(new CommissionSettingsRuleDto() {UserGroup = combination.UserGroup, Category = category});
                    }
                }
                else
                {
                    expanded.Add(new CommissionSettingsRuleDto() {Category = category});
                }
            }
            combinations = expanded;
        }

        if (Users.Count > 0)
        {
            var expanded = new List<CommissionSettingsRuleDto>();
            foreach (var user in Users)
            {
                if (combinations.Count > 0)
                {
                    foreach (var combination in combinations)
                    {
                        // Carries over the group and category chosen so far; for example, 2
                        // earlier combinations and 3 users give 6.
                        expanded.Add(new CommissionSettingsRuleDto()
                            {UserGroup = combination.UserGroup, Category = combination.Category, User = user});
                    }
                }
                else
                {
                    expanded.Add(new CommissionSettingsRuleDto() {User = user});
                }
            }
            combinations = expanded;
        }

        if (InventoryItems.Count > 0)
        {
            var expanded = new List<CommissionSettingsRuleDto>();
            foreach (var item in InventoryItems)
            {
                if (combinations.Count > 0)
                {
                    foreach (var combination in combinations)
                    {
                        // The last dimension copies all three earlier ones, so each DTO ends up
                        // with up to four filled dimensions.
                        expanded.Add(new CommissionSettingsRuleDto()
                            {UserGroup = combination.UserGroup, Category = combination.Category, User = combination.User, Item = item});
                    }
                }
                else
                {
                    expanded.Add(new CommissionSettingsRuleDto(){Item = item});
                }
            }
            combinations = expanded;
        }

        return combinations;
    }

    /// <summary>
    /// Returns true when the caller may go on and reload. No changes, or answering No, returns
    /// true, and the reload then discards the edits. Cancel returns false. Yes with invalid rows
    /// shows an error and returns false.
    /// </summary>
    private async Task<bool> CheckChanges()
    {
        var changed = Items.Any(x => x.IsChanged());
        if (changed)
        {
            var result = MessageBox.Show("You've got unsaved changes. Save them?", "Unsaved changes", MessageBoxButton.YesNoCancel,
                MessageBoxImage.Warning);
            if (result == MessageBoxResult.Cancel)
                return false;

            if (result == MessageBoxResult.Yes)
            {
                if (!CanSave())
                {
                    MessageBox.Show("Errors detected. Could not save settings", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                    return false;
                }

                // The save that follows reloads the list.
                await SaveAsync();
            }
        }

        return true;
    }

    /// <summary>
    /// CanLoad blocks re-entry. A call arriving during a load only records whether it was a search
    /// in RefreshSearch and returns.
    /// </summary>
    protected override async Task LoadInternalAsync(bool concat = false, bool isSearch = false, bool forceLoader = false)
    {
        if (!CanLoad)
        {
            RefreshSearch = isSearch;
            return;
        }

        try
        {
            CanLoad = false;

            // In the Default, Search and Edit modes the filter comes from the chips, and the
            // counters are refreshed without waiting. Other modes use the linked-info filter.
            if (ViewMode is ViewMode.Default or ViewMode.Search or ViewMode.Edit)
            {
                ApplySearchParams();
                RefreshCountersEx(Filter).Forget();
            }
            else
            {
                ApplyLinkedInfoFilterParams();
            }

            IsFilterEmpty = Filter.IsEmpty;

            // The loader shows for a plain first load or when forced; search and paging loads run
            // without it.
            if (!concat && !isSearch || forceLoader)
                Wait();

            await ActionBeforeLoad(concat);

            var result = await Service.Search(Filter);
            var items = MapSearchResults(result).ToList();

            // A fresh load replaces all rows. A paging load inserts at Filter.Skip when the total
            // count differs from the loaded row count, and otherwise appends.
            if (!concat)
            {
                Items.ReplaceRange(items);
            }
            else if (GetItemsCount() != Items.Count)
            {
                Items.InsertRange(items, (int)Filter.Skip);
            }
            else
            {
                Items.AddRange(items);
            }

            NoItems = Items.Count == 0;

            await ActionAfterLoad(concat);
        }
        catch (Exception)
        {
            throw;
        }
        finally
        {
            // Runs even when the loader was never shown, and reopens CanLoad for the next call.
            Wait(false);
            CanLoad = true;
        }

        // Placed after the finally so CanLoad is true again and the queued SearchAsync passes the
        // guard; it runs once however many calls were blocked.
        if (RefreshSearch)
        {
            RefreshSearch = false;
            await SearchAsync();
        }
    }

    /// <summary>
    /// Requires InitializeInternal to have created the four collections.
    /// </summary>
    private void ClearFilterInternal()
    {
        UserGroups.Clear();
        Categories.Clear();
        Users.Clear();
        InventoryItems.Clear();
    }

    private bool CanOpenCommissionRuleEdit()
    {
        return SelectedModel != null;
    }

    private void OpenCommissionRuleEdit()
    {
        // The focused row is put into the shared ViewParams under InputModel before the edit
        // dialog opens.
        ViewParams["InputModel"] = SelectedModel;
        _navigationExplorer.ShowEditCommissionRuleDialog();
    }

    /// <summary>
    /// Each picker interface declares its own RaisePropertyChanged. These explicit implementations
    /// forward all four to the inherited method, so the panels can notify through this view model.
    /// </summary>
    void IHaveUsersViewModel.RaisePropertyChanged<T>(Expression<Func<T>> property, bool skipCanExecuteRaise, bool forceImmediateExecute) => RaisePropertyChanged(property, skipCanExecuteRaise, forceImmediateExecute);

    void IHaveUserGroupsViewModel.RaisePropertyChanged<T>(Expression<Func<T>> property, bool skipCanExecuteRaise, bool forceImmediateExecute) => RaisePropertyChanged(property, skipCanExecuteRaise, forceImmediateExecute);

    void IHaveCategoriesViewModel.RaisePropertyChanged<T>(Expression<Func<T>> property, bool skipCanExecuteRaise, bool forceImmediateExecute) => RaisePropertyChanged(property, skipCanExecuteRaise, forceImmediateExecute);

    void IHaveItemsViewModel.RaisePropertyChanged<T>(Expression<Func<T>> property, bool skipCanExecuteRaise, bool forceImmediateExecute) => RaisePropertyChanged(property, skipCanExecuteRaise, forceImmediateExecute);
}
