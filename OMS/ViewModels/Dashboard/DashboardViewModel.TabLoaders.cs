/*
 * Loads and refreshes the dashboard's onboarding, POS sales and QuickBooks tabs, and holds the
 * bindable state of the sales tab. The onboarding, POS and QuickBooks loaders each set their tab's
 * entry in _initializeTabState to true first, then build or refresh child block view models
 * resolved from the dependency container. POS loading works out which warehouses are selected from
 * three inputs: the user's default warehouse, the full warehouse list and a saved layout. It then
 * refreshes the existing POS blocks or builds new ones. QuickBooks commands send a process model
 * to one of two detail panels, and inventory adjustment journals are always sent to a month-wide
 * orders panel.
 */
using MireDex.Client.Commands;
using Microsoft.VisualStudio.Threading;
using OMS.Core;
using OMS.Models.Schedule;
using OMS.Models.Shared.Dashboard.BlockModels;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Enums.Onboarding;
using OMS.Models.Shared.LayoutManager;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.Reports.ARSummary;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.View.Core;
using OMS.View.Core.Enums;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Dashboard.DetailedPanels;
using OMS.ViewModels.Dashboard.Onboarding;
using OMS.ViewModels.Dashboard.Quickbooks;
using OMS.ViewModels.Dashboard.Quickbooks.Models;
using OMS.ViewModels.Dashboard.Sales;
using OMS.ViewModels.Notification;
using OMS.ViewModels.Reports;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels.Dashboard;

public partial class DashboardViewModel : BaseViewModel, ICustomerReportViewModel
{
    #region Onboarding method

    /// <summary>
    /// Builds four onboarding blocks in a fixed order: Case, Task, OrderImport, ScheduleShipping.
    /// Each is titled with its category's enum description and points back to this view model as
    /// its parent. The blocks are collected in a plain list and wrapped once at the end, so
    /// OnboardingBlocks is assigned a single time.
    /// </summary>
    public void InitOnboardingBlocks()
    {
        var onboardingBlocks = new List<OnboardingBlockViewModel>();

        OnboardingBlockViewModel firstCategoryBlock = DependencyLocatorBase.DependencyContainer.Resolve<OnboardingBlockViewModel>();
        firstCategoryBlock.Category = OnboardingCategory.Case;
        firstCategoryBlock.Title = OnboardingCategory.Case.GetEnumDescription();
        firstCategoryBlock.ParentViewModel = this;
        onboardingBlocks.Add(firstCategoryBlock);

        OnboardingBlockViewModel secondCategoryBlock = DependencyLocatorBase.DependencyContainer.Resolve<OnboardingBlockViewModel>();
        secondCategoryBlock.Category = OnboardingCategory.Task;
        secondCategoryBlock.Title = OnboardingCategory.Task.GetEnumDescription();
        secondCategoryBlock.ParentViewModel = this;
        onboardingBlocks.Add(secondCategoryBlock);

        OnboardingBlockViewModel thirdCategoryBlock = DependencyLocatorBase.DependencyContainer.Resolve<OnboardingBlockViewModel>();
        thirdCategoryBlock.Category = OnboardingCategory.OrderImport;
        thirdCategoryBlock.Title = OnboardingCategory.OrderImport.GetEnumDescription();
        thirdCategoryBlock.ParentViewModel = this;
        onboardingBlocks.Add(thirdCategoryBlock);

        OnboardingBlockViewModel fourthCategoryBlock = DependencyLocatorBase.DependencyContainer.Resolve<OnboardingBlockViewModel>();
        fourthCategoryBlock.Category = OnboardingCategory.ScheduleShipping;
        fourthCategoryBlock.Title = OnboardingCategory.ScheduleShipping.GetEnumDescription();
        fourthCategoryBlock.ParentViewModel = this;
        onboardingBlocks.Add(fourthCategoryBlock);

        OnboardingBlocks = new ObservableCollection<OnboardingBlockViewModel>(onboardingBlocks);
    }

    /// <summary>
    /// OnboardingBlocks must already exist, so InitOnboardingBlocks has to run first. The returned
    /// task is already complete, so callers resume before any block has finished refreshing.
    /// </summary>
    private Task ReloadOnboardingData()
    {
        _initializeTabState[DashboardTabMenu.Onboarding] = true;

        // ToList takes a snapshot, so each block is started from a copy of the collection rather
        // than the live one.
        OnboardingBlocks
            .ToList()
            .ForEach(x =>
            {
                x.RefreshData().Forget();
            });

        return Task.CompletedTask;
    }

    #endregion

    #region Pos

    /// <summary>
    /// Holds one block per selected warehouse that has an Id. LoadPosData compares its Count with
    /// SelectedWarehouses.Count to decide between refreshing these blocks and rebuilding them.
    /// </summary>
    public ObservableCollection<DashboardPosGroupBlockViewModel> PosBlocks
    {
        get => _posBlocks;
        private set
        {
            _posBlocks = value;
            RaisePropertyChanged(nameof(PosBlocks));
        }
    }

    /// <summary>
    /// Only replacing the whole collection goes through this setter; inserting into the existing
    /// collection does not.
    /// </summary>
    public ObservableRangeCollection<WarehouseDto> SelectedWarehouses
    {
        get => _selectedWarehouses;
        set
        {
            _selectedWarehouses = value;
            RaisePropertyChanged(nameof(SelectedWarehouses));

            // A user's pick (not LoadPosData's own fill) rebuilds the blocks and stores the choice.
            if (CanCheckWarehouseSelection)
            {
                UpdatePosBlocks().Forget();
            }
        }
    }

    /// <summary>
    /// Filled from the service on the first POS load and reused afterwards. It can be replaced by a
    /// one-item list holding the user's default warehouse, and it may gain the "All" entry.
    /// </summary>
    public ObservableCollection<WarehouseDto> Warehouses
    {
        get => _warehouses;
        private set
        {
            _warehouses = value;
            RaisePropertyChanged(nameof(Warehouses));
        }
    }

    /// <summary>
    /// The order of steps matters. The selection flag is cleared while the selection is rebuilt and
    /// set again only once it is final. The blocks are then matched to that final selection.
    /// </summary>
    private async Task LoadPosData()
    {
        _initializeTabState[DashboardTabMenu.PosSales] = true;
        // Turned off so that the SelectedWarehouses assignments below do not start
        // UpdatePosBlocks; it is turned back on once the selection is settled.
        CanCheckWarehouseSelection = false;

        var defaultWarehouses = await _warehouseService.GetDefaultByUser();

        // The full list is fetched only while Warehouses is still null. Later loads keep the
        // earlier list, including any narrowing to the default warehouse and the inserted "All"
        // entry.
        if (Warehouses == null)
        {
            var warehouses = await _warehouseService.GetAll(true);
            Warehouses = new ObservableCollection<WarehouseDto>(warehouses);
        }

        // The saved layout data is used as a set of warehouse ids, matched against each
        // warehouse's Id.
        var layoutData = await _layoutManagerService.GetData(LayoutManagerTableId);
        var preselectedWarehouseIds = layoutData;

        // Users who may not view other stores, and who have a default warehouse, see only that
        // warehouse, both in the list and as the selection. The saved layout is then ignored.
        if (CanViewOtherStoresOnPosSales == false && defaultWarehouses != null)
        {
            Warehouses = new ObservableRangeCollection<WarehouseDto>([defaultWarehouses]);
            SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>([defaultWarehouses]);
        }
        else if (preselectedWarehouseIds != null)
        {
            // Keeps the warehouses whose Id appears in the saved layout, one per Id. For example,
            // saved ids 3, 5 and 9 with only 3 and 5 in the list select those two; 9 is dropped.
            var preselectedWarehouses = Warehouses
                .Where(warehouse => warehouse.Id.HasValue && preselectedWarehouseIds.Contains(warehouse.Id.Value))
                .DistinctBy(x => x.Id).ToList();
            // With PrefillUserStore on, the default warehouse is appended if it is not already
            // selected. With a default of 7, the example above becomes 3, 5, 7.
            if (PrefillUserStore && defaultWarehouses != null && preselectedWarehouses.All(x => x.Id != defaultWarehouses.Id))
            {
                preselectedWarehouses.Add(defaultWarehouses);
            }

            SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>(preselectedWarehouses);
        }
        else
        {
            // With no saved layout, every listed warehouse is selected, held in a new collection
            // built from a copy of Warehouses.
            SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>(Warehouses.ToList());
        }

        if (CanViewOtherStoresOnPosSales)
        {
            // The "All" entry is a pseudo store with Id -1, placed first. It has an Id, so the
            // loop below also creates a POS block with WarehouseId -1 for it. The stores box lists
            // it too, so that a tick there keeps or drops it as it does a store.
            var all = Warehouses.FirstOrDefault(x => x.Id == -1);
            // Insertion happens only when no entry with Id -1 exists. Because Warehouses persists
            // across loads, the "All" entry is added once.
            if (all == null)
            {
                Warehouses.Insert(0, all = new WarehouseDto() { Id = -1, Name = "All" });
            }

            if (!this.SelectedWarehouses.Contains(all))
            {
                this.SelectedWarehouses.Insert(0, all);
            }
        }

        // Announces the final selection once, after the "All" entry may have been inserted into
        // the already assigned collection.
        RaisePropertyChanged(nameof(SelectedWarehouses));
        CanCheckWarehouseSelection = true;

        // Only the counts are compared. When they match, the existing blocks are refreshed in
        // parallel and kept as they are, and the method returns without rebuilding.
        if (PosBlocks.Count == SelectedWarehouses.Count)
        {
            var tasks = new List<Task>();

            foreach (DashboardPosGroupBlockViewModel block in PosBlocks)
            {
                var task = block.Refresh();

                tasks.Add(task);
            }

            await Task.WhenAll(tasks.ToArray());

            return;
        }

        var posGroupBlocks = new List<DashboardPosGroupBlockViewModel>();

        // Warehouses without an Id get no block. In that case PosBlocks ends up shorter than
        // SelectedWarehouses, so the next load rebuilds again.
        foreach (var warehouse in SelectedWarehouses)
        {
            if (warehouse.Id.HasValue)
            {
                var posGroupBlock = DependencyLocatorBase.Resolve<DashboardPosGroupBlockViewModel>();
                posGroupBlock.WarehouseId = warehouse.Id.Value;
                posGroupBlock.WarehouseName = warehouse.Name;
                posGroupBlocks.Add(posGroupBlock);
            }
        }

        // The block collection is replaced as a whole. New blocks are started with Initialize,
        // whereas kept blocks get Refresh, and all of them are awaited together.
        PosBlocks = new ObservableRangeCollection<DashboardPosGroupBlockViewModel>(posGroupBlocks);

        var posGroupTasks = new List<Task>();

        foreach (DashboardPosGroupBlockViewModel block in PosBlocks)
        {
            var task = block.Initialize();

            posGroupTasks.Add(task);
        }

        await Task.WhenAll(posGroupTasks.ToArray());
    }

    #endregion Pos

    #region Quickbooks

    /// <summary>
    /// Both panels are assigned from outside this code. The Show methods below call them without a
    /// null check, so they must be set before any QuickBooks command runs.
    /// </summary>
    public QuickbooksDetailedPanelViewModel QuickbooksDetailedPanelViewModel { get; set; }
    public QuickbooksOrdersDetailedPanelViewModel QuickbooksOrdersDetailedPanelViewModel { get; set; }

    public QuickbooksBlockViewModel QuickbooksBlockViewModel
    {
        get => _quickbooksBlockViewModel;
        private set
        {
            _quickbooksBlockViewModel = value;
            RaisePropertyChanged(nameof(QuickbooksBlockViewModel));
        }
    }

    /// <summary>
    /// Bound to the QuickBooks tab's refresh action, which runs ReloadQuickbooksData.
    /// </summary>
    public SimpleAsyncDelegateCommand RefreshQuickbooksData
    {
        get
        {
            return GetAsyncCommand(() => RefreshQuickbooksData, ReloadQuickbooksData);
        }
    }

    /// <summary>
    /// Replaces any current block with a new one, sets its parent and awaits its Initialize.
    /// ReloadQuickbooksData calls this only when no block exists yet.
    /// </summary>
    public async Task InitQuickbooksBlocks()
    {
        QuickbooksBlockViewModel = DependencyLocatorBase.DependencyContainer.Resolve<QuickbooksBlockViewModel>();
        QuickbooksBlockViewModel.ParentViewModel = this;
        await QuickbooksBlockViewModel.Initialize();
    }

    private async Task ReloadQuickbooksData()
    {
        // Like the other tab loaders, the QuickBooks tab is marked as initialized first; its block
        // is created on first use and reloaded afterwards.
        _initializeTabState[DashboardTabMenu.Quickbooks] = true;
        if (QuickbooksBlockViewModel == null)
        {
            await InitQuickbooksBlocks();
            return;
        }

        // A block that already exists is refreshed in place rather than rebuilt.
        await QuickbooksBlockViewModel.Refresh();
    }

    /// <summary>
    /// Each of these commands passes its DashboadQuickbooksProcessModel parameter to the matching
    /// Show method below.
    /// </summary>
    public DelegateCommand OpenExceptionDetailsCommand
    {
        get { return GetCommand<DelegateCommand, DashboadQuickbooksProcessModel>(() => OpenExceptionDetailsCommand, ShowExceptionDetailedPanel); }
    }

    public DelegateCommand OpenBalanceMismatchDetailsCommand
    {
        get { return GetCommand<DelegateCommand, DashboadQuickbooksProcessModel>(() => OpenBalanceMismatchDetailsCommand, ShowBalanceMismatchDetailedPanel); }
    }

    public DelegateCommand OpenNeedResyncDetailsCommand
    {
        get { return GetCommand<DelegateCommand, DashboadQuickbooksProcessModel>(() => OpenNeedResyncDetailsCommand, ShowNeedResyncDetailedPanel); }
    }

    public DelegateCommand OpenOrdersSyncDetailsCommand
    {
        get { return GetCommand<DelegateCommand, DashboadQuickbooksProcessModel>(() => OpenOrdersSyncDetailsCommand, ShowOrdersSyncDetailedPanel); }
    }

    public DelegateCommand OpenOrdersSyncQbToOmsDetailsCommand
    {
        get { return GetCommand<DelegateCommand, DashboadQuickbooksProcessModel>(() => OpenOrdersSyncQbToOmsDetailsCommand, ShowOrdersSyncQbToOmsDetailedPanel); }
    }

    public DelegateCommand OpenOrdersSyncOmsToQbDetailsCommand
    {
        get { return GetCommand<DelegateCommand, DashboadQuickbooksProcessModel>(() => OpenOrdersSyncOmsToQbDetailsCommand, ShowOrdersSyncOmsToQbDetailedPanel); }
    }
    /// <summary>
    /// Inventory adjustment journals always open the month-wide orders panel, whatever their lists
    /// hold. For any other type the detail panel opens only when Exceptions has items; an empty
    /// list leaves it closed.
    /// </summary>
    public void ShowExceptionDetailedPanel(DashboadQuickbooksProcessModel param)
    {
        if (TryShowAdjustmentJournalPanel(param))
        {
            return;
        }
        
        if (param.Exceptions.Any())
        {
            QuickbooksDetailedPanelViewModel.Show(param.Exceptions);
        }
    }

    /// <summary>
    /// Same routing as the exceptions handler, but it uses NeedResyncFromQbtoOMS.
    /// </summary>
    public void ShowNeedResyncDetailedPanel(DashboadQuickbooksProcessModel param)
    {
        if (TryShowAdjustmentJournalPanel(param))
        {
            return;
        }
        
        if (param.NeedResyncFromQbtoOMS.Any())
        {
            QuickbooksDetailedPanelViewModel.Show(param.NeedResyncFromQbtoOMS);
        }
    }

    /// <summary>
    /// Same routing as the exceptions handler, but it uses BalanceMismatch.
    /// </summary>
    public void ShowBalanceMismatchDetailedPanel(DashboadQuickbooksProcessModel param)
    {
        if (TryShowAdjustmentJournalPanel(param))
        {
            return;
        }
        
        if (param.BalanceMismatch.Any())
        {
            QuickbooksDetailedPanelViewModel.Show(param.BalanceMismatch);
        }
    }

    /// <summary>
    /// Opens the orders panel for the current UTC day, with SyncDirection left null. The range runs
    /// from 00:00:00 to 23:59:59, one second before the next midnight.
    /// </summary>
    public void ShowOrdersSyncDetailedPanel(DashboadQuickbooksProcessModel param)
    {
        if (TryShowAdjustmentJournalPanel(param))
        {
            return;
        }
        
        var startDate = DateTime.UtcNow.Date;
        QuickbooksOrdersDetailedPanelViewModel.Show(new QuickbooksOrdersDetailedPanelModel
        {
            EntityType = param.Type,
            ItemType = param.ItemType,
            SyncDirection = null,
            DateRange = new DateRange()
            {
                StartDate = startDate,
                EndDate = startDate.AddDays(1).AddSeconds(-1)
            }
        });
    }

    /// <summary>
    /// Returns true only for InventoryAdjustmentJournal, after opening its panel. Callers then
    /// stop, so their own panel is not opened as well.
    /// </summary>
    private bool TryShowAdjustmentJournalPanel(DashboadQuickbooksProcessModel param)
    {
        if (param.Type != BusinessObjectType.InventoryAdjustmentJournal)
        {
            return false;
        }
        
        ShowAdjustmentJournalMainPanel(param);
        return true;
    }

    /// <summary>
    /// The range runs from the start of the day one month back, in UTC, to the last second of
    /// today. AddMonths is applied before Date, so on the 31st after a 30-day month the start is
    /// the 30th of that month.
    /// </summary>
    private void ShowAdjustmentJournalMainPanel(DashboadQuickbooksProcessModel param)
    {
        var endDate = DateTime.UtcNow.Date.AddDays(1).AddSeconds(-1);
        var startDate = DateTime.UtcNow.AddMonths(-1).Date;

        QuickbooksOrdersDetailedPanelViewModel.Show(new QuickbooksOrdersDetailedPanelModel
        {
            EntityType = param.Type,
            ItemType = param.ItemType,
            SyncDirection = null,
            DateRange = new DateRange()
            {
                StartDate = startDate,
                EndDate = endDate
            },
        });
    }

    /// <summary>
    /// Unlike the panels above, this sets no DateRange, and adjustment journals are not sent to the
    /// month panel. It filters to the QuickBooks-to-OMS direction.
    /// </summary>
    public void ShowOrdersSyncQbToOmsDetailedPanel(DashboadQuickbooksProcessModel param)
    {
        QuickbooksOrdersDetailedPanelViewModel.Show(new QuickbooksOrdersDetailedPanelModel
        {
            EntityType = param.Type,
            ItemType = param.ItemType,
            SyncDirection = SyncDirection.FromQBToSquid
        });
    }

    /// <summary>
    /// Mirror of the previous method for the OMS-to-QuickBooks direction, again with no DateRange.
    /// </summary>
    public void ShowOrdersSyncOmsToQbDetailedPanel(DashboadQuickbooksProcessModel param)
    {
        QuickbooksOrdersDetailedPanelViewModel.Show(new QuickbooksOrdersDetailedPanelModel
        {
            EntityType = param.Type,
            ItemType = param.ItemType,
            SyncDirection = SyncDirection.FromSquidToQB
        });
    }

    #endregion

    #region Sales

    public DashboardRevenueDetailedPanelViewModel DashboardRevenueDetailedPanel { get; set; }

    /// <summary>
    /// These sales-tab flags and names only store the value and raise a change notification.
    /// </summary>
    public bool HideBrands { get => _hideBrands; set { _hideBrands = value; RaisePropertyChanged(nameof(HideBrands)); } }

    public bool HideCategories { get => _hideCategories; set { _hideCategories = value; RaisePropertyChanged(nameof(HideCategories)); } }

    public bool HideColors { get => _hideColors; set { _hideColors = value; RaisePropertyChanged(nameof(HideColors)); } }

    public string ColorDictionaryName { get => _colorDictionaryName; set { _colorDictionaryName = value; RaisePropertyChanged(nameof(ColorDictionaryName)); } }

    public bool HideSizes { get => _hideSizes; set { _hideSizes = value; RaisePropertyChanged(nameof(HideSizes)); } }

    public string SizeDictionaryName { get => _sizeDictionaryName; set { _sizeDictionaryName = value; RaisePropertyChanged(nameof(SizeDictionaryName)); } }

    public bool HideItemClasses { get => _hideItemClasses; set { _hideItemClasses = value; RaisePropertyChanged(nameof(HideItemClasses)); } }

    /// <summary>
    /// Has no setter and raises no change notification of its own; only the field holds its value.
    /// </summary>
    public bool HideDepartments => _hideDepartments;

    public bool HideAllDictionaries { get => _hideAllDictionaries; set { _hideAllDictionaries = value; RaisePropertyChanged(nameof(HideAllDictionaries)); } }

    public DashboardSalesByItemDictionariesViewModel SalesByItemClassBlock { get => _salesByItemClassBlock; set { _salesByItemClassBlock = value; RaisePropertyChanged(nameof(SalesByItemClassBlock)); } }
    public DashboardSalesByItemDictionariesViewModel SalesByDepartmentsBlock { get => _salesByDepartmentsBlock; set { _salesByDepartmentsBlock = value; RaisePropertyChanged(nameof(SalesByDepartmentsBlock)); } }
    public DashboardSalesByItemDictionariesViewModel SalesByBrandsBlock { get => _salesByBrandsBlock; set { _salesByBrandsBlock = value; RaisePropertyChanged(nameof(SalesByBrandsBlock)); } }
    public DashboardSalesByItemDictionariesViewModel SalesByCategoriesBlock { get => _salesByCategoriesBlock; set { _salesByCategoriesBlock = value; RaisePropertyChanged(nameof(SalesByCategoriesBlock)); } }
    public DashboardSalesByItemDictionariesViewModel SalesByColorBlock { get => _salesByColorBlock; set { _salesByColorBlock = value; RaisePropertyChanged(nameof(SalesByColorBlock)); } }
    public DashboardSalesByItemDictionariesViewModel SalesBySizeBlock { get => _salesBySizeBlock; set { _salesBySizeBlock = value; RaisePropertyChanged(nameof(SalesBySizeBlock)); } }
    public DashboardDailySalesOrdersViewModel DailyDraftSalesOrdersLast30Days { get => _dailyDraftSalesOrdersLast30Days; set { _dailyDraftSalesOrdersLast30Days = value; RaisePropertyChanged(nameof(DailyDraftSalesOrdersLast30Days)); } }
    public DashboardDailySalesOrdersViewModel DailyProcessedSalesOrdersLast30Days { get => _dailyProcessedSalesOrdersLast30Days; set { _dailyProcessedSalesOrdersLast30Days = value; RaisePropertyChanged(nameof(DailyProcessedSalesOrdersLast30Days)); } }
    public DashboardDailySalesViewModel DailySalesLast30Days { get => _dailySalesLast30Days; set { _dailySalesLast30Days = value; RaisePropertyChanged(nameof(DailySalesLast30Days)); } }
    public DashboardDailyPaymentsViewModel DailyPaymentsLast30Days { get => _dailyPaymentsLast30Days; set { _dailyPaymentsLast30Days = value; RaisePropertyChanged(nameof(DailyPaymentsLast30Days)); } }

    public IList<RevenueBlockViewModel> RevenueBlocks { get => _revenueBlocks; set { _revenueBlocks = value; RaisePropertyChanged(nameof(RevenueBlocks)); } }

    public DashboardBlockViewModel SelectedBlock { get => _selectedBlock; set { _selectedBlock = value; RaisePropertyChanged(nameof(SelectedBlock)); } }

    /// <summary>
    /// The setter is private, so only code in this class can change the secondary selection.
    /// </summary>
    public DashboardBlockViewModel SelectedSecondaryBlock
    {
        get => _selectedSecondaryBlock;
        private set
        {
            _selectedSecondaryBlock = value;
            RaisePropertyChanged(nameof(SelectedSecondaryBlock));
        }
    }

    public DashboardBlockViewModel<IList<DashboardOrderStatsItemDto>> OpenDraftSaleOrdersBlockViewModel { get => _openDraftSaleOrdersBlockViewModel; set { _openDraftSaleOrdersBlockViewModel = value; RaisePropertyChanged(nameof(OpenDraftSaleOrdersBlockViewModel)); } }
    public DashboardBlockViewModel<IList<DashboardOrderStatsItemDto>> OpenSaleOrdersBlockViewModel { get => _openSaleOrdersBlockViewModel; set { _openSaleOrdersBlockViewModel = value; RaisePropertyChanged(nameof(OpenSaleOrdersBlockViewModel)); } }
    public DashboardBlockViewModel<SaleOrderStatsModel> SaleOrderStatsBlockViewModel { get => _saleOrderStatsBlockViewModel; set { _saleOrderStatsBlockViewModel = value; RaisePropertyChanged(nameof(SaleOrderStatsBlockViewModel)); } }

    public DashboardBlockViewModel<ARSummaryInfoDtoTotals> ArAgingSummaryBlockViewModel { get => _arAgingSummaryBlockViewModel; set { _arAgingSummaryBlockViewModel = value; RaisePropertyChanged(nameof(ArAgingSummaryBlockViewModel)); } }

    /// <summary>
    /// Cancels the sales source only when one exists and has not already been cancelled. The
    /// reference is set to null in either case, so later code sees no source until a new one is
    /// assigned.
    /// </summary>
    public async Task CancelSalesToken()
    {
        if (SalesCancellationTokenSource is { IsCancellationRequested: false })
        {
            await SalesCancellationTokenSource.CancelAsync();
        }
        SalesCancellationTokenSource = null;
    }

    #endregion Sales
}
