/*
 * Drives a paged list of synced records for one business object type, optionally narrowed by item
 * type, sync direction and date range. InitData copies these filters from a
 * QuickbooksOrdersDetailedPanelModel into private fields, raises change notifications for the
 * visibility flags and calls LoadOrdersData. LoadMoreCommand then appends further pages of 50 rows
 * using the same fields, and the summary totals are recomputed from whatever rows are loaded.
 * _currentSkip, _hasMoreData and _isLoading hold the paging state, which ClearDataInternal resets.
 * Cancel and DestroyInternal cancel CancellationTokenSource and release it.
 */
using System.Linq;
using MireDex.Client.Commands;
using Microsoft.VisualStudio.Threading;
using OMS.Remote.Services;
using OMS.ViewModels.Core.Validation;
using OMS.Utils;
using System.Threading;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.QuickBooks;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.DateRange;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Dashboard.Quickbooks.Models;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.Dashboard.Quickbooks;

public partial class QuickbooksOrdersDetailedPanelViewModel : DetailedPanelViewModel
{
    /// <summary>
    /// Cancel cancels this source at most once and then sets it to null, so it stays null until
    /// something assigns a new one.
    /// </summary>
    protected CancellationTokenSource CancellationTokenSource;
    private readonly SyncerProcessesService _syncerProcessesService;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private BusinessObjectType _currentEntityType;
    private ItemType? _currentItemType;
    private SyncDirection? _currentSyncDirection;
    private readonly DialogHelper _dialogHelper;
    /// <summary>
    /// Offset of the last page fetched by LoadMoreData; ClearDataInternal resets it to 0.
    /// </summary>
    private int _currentSkip = 0;
    private int _pageSize = 50;
    private bool _isLoading = false;
    /// <summary>
    /// Set to false once a page comes back null, empty or shorter than _pageSize; ClearDataInternal
    /// sets it back to true.
    /// </summary>
    private bool _hasMoreData = true;
    private DateRange? _searchDateRange;

    public QuickbooksOrdersDetailedPanelViewModel(
        IValidationManager validationManager, 
        ViewParams viewParams,
        NavigationManager navigationManager, 
        Messenger messenger,
        ITransactionNavigationHelper transactionNavigationHelper,
        SyncerProcessesService syncerProcessesService,
        DialogHelper dialogHelper) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _transactionNavigationHelper = transactionNavigationHelper;
        _syncerProcessesService = syncerProcessesService;
        _dialogHelper = dialogHelper;
    }

    public ObservableRangeCollection<SyncDto> OrderSyncItems { get; set; }

    /// <summary>
    /// Reads RowsCount from the first loaded row instead of counting the loaded rows; gives 0 when
    /// the collection is null or empty.
    /// </summary>
    public long TotalSynced => OrderSyncItems?.FirstOrDefault()?.RowsCount ?? 0;
    /// <summary>
    /// Null amounts count as 0: rows with AmountIn 10, null and 5.5 give 15.5, and a null
    /// collection gives 0.
    /// </summary>
    public decimal TotalAmountIn => OrderSyncItems?.Sum(x => x.AmountIn ?? 0) ?? 0;
    public decimal TotalAmountOut => OrderSyncItems?.Sum(x => x.AmountOut ?? 0) ?? 0;
    public decimal TotalNetChange => OrderSyncItems?.Sum(x => x.NetChange ?? 0) ?? 0;

    public bool IsLoading => _isLoading;
    
    /// <summary>
    /// True for journal entries and deposits; InitData raises its change notification after setting
    /// the entity type.
    /// </summary>
    public bool IsJournalEntryTypeVisible => 
        _currentEntityType is BusinessObjectType.JournalEntry 
        or BusinessObjectType.Deposit;
    public bool IsDetailPanelVisible => _currentEntityType is BusinessObjectType.Deposit;
    public DateRange? SearchDateRange => _searchDateRange;

    public SimpleAsyncDelegateCommand LoadMoreCommand =>
        GetAsyncCommand(() => LoadMoreCommand,
            LoadMoreData,
            () => CanLoadMore());

    /// <summary>
    /// Enables LoadMoreCommand only while no page is being fetched and the last page was full.
    /// </summary>
    private bool CanLoadMore()
    {
        return !_isLoading && _hasMoreData;
    }
    
    private async Task LoadMoreData()
    {
        // Repeats the CanLoadMore guard, so a second call made during an awaited load returns at
        // once instead of requesting the same page again.
        if (_isLoading || !_hasMoreData)
        {
            return;
        }

        _isLoading = true;

        try
        {
            // The next skip is one page past the current one, so the first call here fetches the
            // second page (skip 50 with page size 50); the first page is loaded elsewhere.
            var nextSkip = _currentSkip + _pageSize;

            var filter = new SyncCheckerFilter
            {
                EntityType = _currentEntityType, 
                ItemType = _currentItemType,
                DateFrom = _searchDateRange?.StartDate,
                DateTo = _searchDateRange?.EndDate,
                SyncDirection = _currentSyncDirection,
                Take = _pageSize,
                Skip = nextSkip
            };
            
            var newItems = await _syncerProcessesService.LoadOrders(filter);
            // Advanced only after the await returns, even when the page is empty. If LoadOrders
            // throws, _currentSkip keeps its old value and the finally block still clears
            // _isLoading, so the next call asks for the same page.
            _currentSkip = nextSkip;
            
            if (newItems is not null && newItems.Any())
            {
                var newItemsList = newItems.ToList();
                OrderSyncItems.AddRange(newItemsList);

                // AddRange changes the collection in place, so the computed totals are re-read
                // only because of these explicit notifications.
                RaisePropertyChanged(() => OrderSyncItems);
                RaisePropertyChanged(() => TotalSynced);
                RaisePropertyChanged(() => TotalAmountIn);
                RaisePropertyChanged(() => TotalAmountOut);
                RaisePropertyChanged(() => TotalNetChange);
                
                // With a page size of 50, a page of 20 rows stops further loads. A page of exactly
                // 50 allows one more request, which may return nothing.
                if (newItemsList.Count < _pageSize)
                {
                    _hasMoreData = false;
                }
            }
            else
            {
                _hasMoreData = false;
            }
        }
        finally
        {
            _isLoading = false;
        }
    }

    /// <summary>
    /// Any param that is not a QuickbooksOrdersDetailedPanelModel is ignored, leaving the earlier
    /// filters and rows unchanged.
    /// </summary>
    protected override async Task InitData(object param)
    {
        if (param is QuickbooksOrdersDetailedPanelModel model)
        {
            _currentEntityType = model.EntityType;
            _currentItemType = model.ItemType;
            _currentSyncDirection = model.SyncDirection;
            _searchDateRange = model.DateRange;
            
            RaisePropertyChanged(() => IsJournalEntryTypeVisible);
            RaisePropertyChanged(() => IsDetailPanelVisible);
            RaisePropertyChanged(() => SearchDateRange);
            
            await LoadOrdersData();
        }
    }

    /// <summary>
    /// Resets paging so that counting restarts from skip 0. The entity type, item type and sync
    /// direction keep their values.
    /// </summary>
    protected override void ClearDataInternal()
    {
        OrderSyncItems = null;
        _currentSkip = 0;
        _hasMoreData = true;
        _isLoading = false;
        _searchDateRange = null;
        RaisePropertyChanged(() => OrderSyncItems);
        RaisePropertyChanged(() => TotalSynced);
        RaisePropertyChanged(() => TotalAmountIn);
        RaisePropertyChanged(() => TotalAmountOut);
        RaisePropertyChanged(() => TotalNetChange);
    }

    public DelegateCommand OpenOrderCommand => GetCommand<DelegateCommand, SyncDto>(() => OpenOrderCommand, OpenOrder);
    
    public async Task Cancel()
    {
        // Cancels only if a source exists and is not already cancelled, but drops the reference in
        // both cases.
        if (CancellationTokenSource is not null && !CancellationTokenSource.IsCancellationRequested)
        {
            await CancellationTokenSource.CancelAsync();
        }

        CancellationTokenSource = null;
    }

    public SimpleAsyncDelegateCommand SearchCommand => GetAsyncCommand(() => SearchCommand,
        LoadOrdersData);

    public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand,
        ExportExcel);

    public DelegateCommand ClearFilterCommand => GetCommand(() => ClearFilterCommand, ClearFilter);

    /// <summary>
    /// Clears only the date range and leaves the rows that are already loaded as they are.
    /// </summary>
    private void ClearFilter()
    {
        _searchDateRange = null;
        RaisePropertyChanged(() => SearchDateRange);
    }
    
    protected override void DestroyInternal()
    {
        base.DestroyInternal();
        // Forget runs the cancellation without awaiting it, because DestroyInternal is
        // synchronous.
        Cancel().Forget();
    }
}
