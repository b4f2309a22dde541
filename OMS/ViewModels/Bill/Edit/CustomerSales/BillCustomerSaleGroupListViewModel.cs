/*
 * Loads the by-item customer-sale groups for one bill and lets the user drill into one group at a
 * time. ApplySearchParams scopes the search to BillId, MapSearchResultToItems wraps each DTO in a
 * collapsed group view model and records the server total, and ActionAfterLoad compares that total
 * with the loaded count to set HasMoreGroups. Expanding a group first collapses every open one,
 * then gives it a fresh BillCustomerSaleRowListViewModel scoped to its BillItemId and searches it,
 * while collapsing destroys that row list. A group counts as open whenever its Rows is non-null,
 * and cancel, clear and destroy all walk over those groups.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Bill.RelatedDocuments;
using OMS.Remote.Services.Interfaces;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Weak;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Bill.Edit.CustomerSales;

public class BillCustomerSaleGroupListViewModel : ListViewModel<BillInventorySourcedCustomerSaleItemGroupDto, BillInventorySourcedCustomerSaleFilter, BillCustomerSaleGroupItemViewModel>
{
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private bool _hasMoreGroups;
    /// <summary>
    /// Total group count reported by the server on the last mapped page; it is 0 when that page was
    /// empty.
    /// </summary>
    private long _serverGroupCount;

    /// <summary>
    /// Raised after a group's rows have been searched, and only when that search did not throw.
    /// </summary>
    public FastSmartWeakEvent<EventHandler<EventArgs>> GroupExpanded { get; } = new();

    public BillCustomerSaleGroupListViewModel(ViewParams viewParams,
                                              ISearchService<BillInventorySourcedCustomerSaleItemGroupDto, BillInventorySourcedCustomerSaleFilter> service,
                                              NavigationManager navigationManager,
                                              Messenger messenger,
                                              ITransactionNavigationHelper transactionNavigationHelper) : base(viewParams, service, navigationManager, messenger)
    {
        _transactionNavigationHelper = transactionNavigationHelper;
    }

    /// <summary>
    /// The panel calls Search itself the first time the by-item tab is requested.
    /// </summary>
    public override bool AutoLoadOnInit => false;

    public AsyncDelegateCommand<BillCustomerSaleGroupItemViewModel> ToggleGroupCommand
        => GetAsyncCommand(() => ToggleGroupCommand, ToggleGroup);

    public AsyncDelegateCommand<BillCustomerSaleGroupItemViewModel> ExpandGroupCommand
        => GetAsyncCommand(() => ExpandGroupCommand, ExpandGroup);

    public DelegateCommand CollapseGroupCommand
        => GetCommand<DelegateCommand, BillCustomerSaleGroupItemViewModel>(() => CollapseGroupCommand, CollapseGroup);

    public AsyncDelegateCommand<BillCustomerSaleRowItemViewModel> OpenSaleOrderCommand
        => GetAsyncCommand(() => OpenSaleOrderCommand, OpenSaleOrder);

    public bool HasMoreGroups { get => _hasMoreGroups; set => SetProperty(() => HasMoreGroups, ref _hasMoreGroups, value); }

    public long BillId { get; set; }

    /// <summary>
    /// Open groups are collapsed before Items is cleared, so their row lists are destroyed rather
    /// than removed along with the groups.
    /// </summary>
    public void ClearAll()
    {
        RefreshSearch = false;
        CollapseEverything();
        SelectedModel = null;
        Items?.Clear();
    }

    /// <summary>
    /// Cancels the group search and the row search of every open group; items that are already
    /// loaded stay in place.
    /// </summary>
    public void CancelPendingSearch()
    {
        RefreshSearch = false;
        Filter?.GetSearchCancellationToken()?.Cancel();
        foreach (BillCustomerSaleGroupItemViewModel group in OpenGroups())
        {
            group.Rows?.CancelPendingSearch();
        }
    }

    protected override void ApplySearchParams()
    {
        // BillItemId is cleared so that the group search covers every item of the bill; each row
        // list sets it for its own group instead.
        Filter.BillId = BillId;
        Filter.BillItemId = null;
    }

    protected override IEnumerable<BillCustomerSaleGroupItemViewModel> MapSearchResultToItems(IEnumerable<BillInventorySourcedCustomerSaleItemGroupDto> items)
    {
        List<BillCustomerSaleGroupItemViewModel> result = new List<BillCustomerSaleGroupItemViewModel>();
        // Each DTO carries the overall total, so the value kept is the one from the last DTO read;
        // an empty page leaves 0.
        _serverGroupCount = 0;
        foreach (BillInventorySourcedCustomerSaleItemGroupDto dto in items)
        {
            _serverGroupCount = dto.TotalCount;
            BillCustomerSaleGroupItemViewModel viewModel = DependencyLocatorBase.DependencyContainer.Resolve<BillCustomerSaleGroupItemViewModel>();
            viewModel.SetModel(dto);
            viewModel.IsExpanded = false;
            result.Add(viewModel);
        }

        return result;
    }

    protected override void DestroyInternal()
    {
        CollapseEverything();
        base.DestroyInternal();
    }

    protected override async Task ActionAfterLoad(bool concat, IEnumerable<BillCustomerSaleGroupItemViewModel> concatItems)
    {
        await base.ActionAfterLoad(concat, concatItems);
        // With 20 groups loaded and a server total of 45, HasMoreGroups is true; once all 45 are
        // loaded it becomes false.
        HasMoreGroups = Items.Count < _serverGroupCount;
    }

    /// <summary>
    /// Collapses an expanded group and reports true; otherwise it delegates to ExpandGroup. A null
    /// group returns false.
    /// </summary>
    private async Task<bool> ToggleGroup(BillCustomerSaleGroupItemViewModel group)
    {
        if (group == null)
        {
            return false;
        }

        if (group.IsExpanded)
        {
            CollapseGroup(group);
            return true;
        }

        return await ExpandGroup(group);
    }

    private async Task<bool> ExpandGroup(BillCustomerSaleGroupItemViewModel group)
    {
        if (group == null || group.IsExpanded)
        {
            return false;
        }

        // Only one group holds rows at a time, so every other open group is collapsed and its row
        // list is destroyed first.
        CollapseEverything();

        // Each expansion gets a new row list scoped to this bill and item, and Initialize runs
        // before the first search.
        BillCustomerSaleRowListViewModel rows = DependencyLocatorBase.DependencyContainer.Resolve<BillCustomerSaleRowListViewModel>();
        rows.BillId = BillId;
        rows.BillItemId = group.BillItemId;
        if (!rows.IsInitialized)
        {
            await rows.Initialize();
        }

        group.Rows = rows;
        group.IsExpanded = true;
        // The state is set before awaiting, so the view shows the group as expanded and loading
        // while the search runs.
        group.AreRowsEmpty = false;
        group.IsRowsLoading = true;
        try
        {
            await rows.Search(true);
        }
        finally
        {
            // The finally block clears the loading flag even if the search throws. AreRowsEmpty is
            // true only when Items exists and has no entries; a null Items leaves it false.
            group.IsRowsLoading = false;
            group.AreRowsEmpty = rows.Items?.Count == 0;
        }

        GroupExpanded?.Raise(this, EventArgs.Empty);

        return true;
    }

    private async Task<bool> OpenSaleOrder(BillCustomerSaleRowItemViewModel row)
    {
        // A row without a sale order id (0) is ignored and reports false.
        if (row == null || row.SaleOrderId == 0)
        {
            return false;
        }

        await _transactionNavigationHelper.OpenTransaction(BusinessObjectType.SaleOrder, row.SaleOrderId, null, null);
        return true;
    }

    private void CollapseGroup(BillCustomerSaleGroupItemViewModel group)
    {
        if (group == null)
        {
            return;
        }

        group.IsExpanded = false;
        group.IsRowsLoading = false;
        group.AreRowsEmpty = false;
        // Destroy is called before the reference is dropped, so it still reaches the row list.
        group.Rows?.Destroy();
        group.Rows = null;
    }

    private void CollapseEverything()
    {
        foreach (BillCustomerSaleGroupItemViewModel group in OpenGroups())
        {
            CollapseGroup(group);
        }
    }

    /// <summary>
    /// A group is open exactly when it has a Rows list. The snapshot list lets callers collapse
    /// groups while iterating over it, and a null Items yields an empty list.
    /// </summary>
    private List<BillCustomerSaleGroupItemViewModel> OpenGroups()
        => Items?.Where(x => x?.Rows != null).ToList() ?? new List<BillCustomerSaleGroupItemViewModel>();
}
