/*
 * Drives the store valuation summary report screen. Initialization loads sales reps and a
 * warehouse list that depends on a company setting, then runs the base class setup. Before each
 * search, ApplySearchParams copies the warehouse selection and the two checkbox options into
 * Filter. RefreshCounters fetches totals for that same Filter. Rows are item view models resolved
 * from the container and linked back to this view model. Excel export reuses Filter, while the
 * drill-down builds its own filter from the current screen state and passes it through ViewParams
 * before navigating.
 */
using Microsoft.Win32;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Reports;
using OMS.Models.Shared.Reports.Inventory;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.User;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
namespace OMS.ViewModels.Reports.StoreValuationSummaryReport;

public class StoreValuationSummaryReportViewModel :
    BaseSalesRepReportViewModel<StoreValuationReportDto, StoreValuationReportFilter,
        StoreValuationSummaryReportItemViewModel>
{
    private readonly ReportDataSourceService _reportService;
    private readonly WarehouseService _warehouseService;
    private readonly DialogHelper _dialogHelper;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
    private readonly CompanySettingsProvider _companySettingsProvider;
    /// <summary>
    /// Warehouses is the full list of choices and SelectedWarehouses is the user's subset.
    /// SelectedWarehouses stays null until it is set or the filter is cleared.
    /// </summary>
    private ObservableRangeCollection<WarehouseDto>? _warehouses;
    private ObservableRangeCollection<WarehouseDto>? _selectedWarehouses;
    private bool _onlyItemsWithNotZeroQty;
    private bool _includeInactiveItems;
    private bool _showCost;
    private decimal _totalInStock;
    private decimal _totalAssetValue;
    private bool _selectAll;
    private decimal _totalLandedValue;

    public StoreValuationSummaryReportViewModel(ViewParams viewParams, ReportDataSourceService service,
        WarehouseService warehouseService, NavigationManager navigationManager, Messenger messenger,
        SalesRepresentativeService salesRepService, SecurityManager securityManager, DialogHelper dialogHelper,
        ColumnSelectorViewModel columnSelector, ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
        NavigationExplorer navigationExplorer, ECommerceChannelService eCommerceChannelService,
        ICheckAdminVerificationManager checkAdminVerificationManager, DynamicDictionaryService dynamicDictionaryService, UserService userService, CompanySettingsProvider companySettingsProvider)
        : base(viewParams, service, navigationManager, messenger, salesRepService, securityManager,
            eCommerceChannelService, dynamicDictionaryService, listFilterDateRangeRequiredViewModel, userService, navigationExplorer)
    {
        _reportService = service;
        _warehouseService = warehouseService;
        _dialogHelper = dialogHelper;
        _checkAdminVerificationManager = checkAdminVerificationManager;
        ColumnSelector = columnSelector;
        _navigationExplorer = navigationExplorer;
        _companySettingsProvider = companySettingsProvider;
    }

    public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);
    public DelegateCommand OpenDetailReportCommand => GetCommand(() => OpenDetailReportCommand, OpenDetailReport);

    public ObservableRangeCollection<WarehouseDto>? Warehouses
    {
        get => _warehouses;
        set
        {
            _warehouses = value;
            RaisePropertyChanged(() => Warehouses);
        }
    }

    public ObservableRangeCollection<WarehouseDto>? SelectedWarehouses
    {
        get => _selectedWarehouses;
        set
        {
            _selectedWarehouses = value;
            RaisePropertyChanged(() => SelectedWarehouses);
        }
    }

    public bool OnlyItemsWithNotZeroQty
    {
        get => _onlyItemsWithNotZeroQty;
        set
        {
            _onlyItemsWithNotZeroQty = value;
            RaisePropertyChanged(() => OnlyItemsWithNotZeroQty);
        }
    }

    public bool IncludeInactiveItems
    {
        get => _includeInactiveItems;
        set
        {
            _includeInactiveItems = value;
            RaisePropertyChanged(() => IncludeInactiveItems);
        }
    }

    public decimal TotalInStock
    {
        get => _totalInStock;
        set
        {
            _totalInStock = value;
            RaisePropertyChanged(() => TotalInStock);
        }
    }

    public decimal TotalAssetValue
    {
        get => _totalAssetValue;
        set
        {
            _totalAssetValue = value;
            RaisePropertyChanged(() => TotalAssetValue);
        }
    }

    public decimal TotalLandedValue
    {
        get => _totalLandedValue;
        set
        {
            _totalLandedValue = value;
            RaisePropertyChanged(() => TotalLandedValue);
        }
    }

    /// <summary>
    /// The three value columns in the column picker read this flag, and the drill-down filter
    /// passes it on.
    /// </summary>
    public bool ShowCost => _showCost;

    public bool SelectAll => _selectAll;

    /// <summary>
    /// SelectAll becomes true only when every row is selected, so three rows with two selected
    /// gives false. With no rows, All returns true.
    /// </summary>
    public void SelectionChanged()
    {
        _selectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll);
        RaiseCanExecuteChanged();
    }

    #region Protected Methods

    /// <summary>
    /// Sales reps load first, and the non-zero quantity default is set before the warehouse lookup
    /// and the base initialization run.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        await InitializeSalesRepsInternal();
        
        OnlyItemsWithNotZeroQty = true;

        var companySettings = await _companySettingsProvider.Get();

        // When the company setting is on, null is passed so no allocation type is given. Otherwise
        // SalesTypeStore is passed as the allocation type.
        var warehouses = await _warehouseService.GetAllByAllocationType(
            companySettings.ShowSalesTypeStoreInAllocationStoreDropdown ? null : WarehouseAllocationType.SalesTypeStore);
        
        Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);

        return await base.InitializeInternal();
    }

    protected override IEnumerable<StoreValuationSummaryReportItemViewModel> MapSearchResultToItems(
        IEnumerable<StoreValuationReportDto> items)
    {
        // Select is deferred, so each enumeration of the result resolves fresh item view models.
        // Each row gets its parent before its model.
        return items.Select(x =>
        {
            var m = DependencyLocatorBase.DependencyContainer.Resolve<StoreValuationSummaryReportItemViewModel>();

            m.ParentViewModel = this;
            m.Model = x;

            return m;
        });
    }


    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();

        // Selected warehouses without an Id are skipped, so Ids 3, null and 7 give [3, 7]. A null
        // selection sends null instead of an empty list.
        Filter.WarehouseIds = SelectedWarehouses?
            .Where(x => x.Id != null)
            .Select(x => x.Id!.Value).ToList();
        Filter.DontShowZeroQty = OnlyItemsWithNotZeroQty;
        Filter.IncludeInactive = IncludeInactiveItems;
    }

    /// <summary>
    /// Restores the same defaults as initialization: no warehouses, non-zero quantities only and
    /// inactive items excluded. SelectAll is reset directly instead of through SelectionChanged,
    /// and the data is then reloaded with the cleared filter.
    /// </summary>
    protected override async Task ClearFilter()
    {
        await base.ClearFilter();
        
        SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
        OnlyItemsWithNotZeroQty = true;
        IncludeInactiveItems = false;

        _selectAll = false;
        RaisePropertyChanged(nameof(SelectAll));

        await RefreshData();
    }

    /// <summary>
    /// If the service returns no totals, the three totals keep their previous values instead of
    /// being zeroed.
    /// </summary>
    protected override async Task RefreshCounters()
    {
        var totals = await _reportService.LoadStoreValuationStoreSummaryReportTotals(Filter);

        if (totals == null)
        {
            return;
        }

        TotalInStock = totals.TotalInStockQty;
        TotalAssetValue = totals.TotalAssetValue;
        TotalLandedValue = totals.TotalLandedValue;
    }

    /// <summary>
    /// Five columns are registered in a fixed order. The three value columns get a show action tied
    /// to ShowCost, and the column setup is kept under the given key.
    /// </summary>
    protected override async Task<bool> InitColumnPicker()
    {
        var items = new List<ColumnSelectorItemViewModel>();

        var vm = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        vm.Map("Name", true);
        items.Add(vm);

        vm = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        vm.Map("In Stock", true);
        items.Add(vm);

        vm = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        vm.Map("Stock Value", true, showAction: () => ShowCost);
        items.Add(vm);

        vm = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        vm.Map("Landed Value", true, showAction: () => ShowCost);
        items.Add(vm);

        vm = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        vm.Map("Total Value", true, showAction: () => ShowCost);
        items.Add(vm);

        return await ColumnSelector.Init(items, "StoreValuationSummaryReportColumns");
    }

    /// <summary>
    /// The column selector is destroyed only after the base teardown has run, and only if one was
    /// set.
    /// </summary>
    protected override void DestroyInternal()
    {
        base.DestroyInternal();

        ColumnSelector?.Destroy();
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Searching is refused when there is no date range filter view model.
    /// </summary>
    private bool CanSearch()
    {
        return ListFilterDateRange?.CanSearch() ?? false;
    }

    /// <summary>
    /// The suggested file name carries today's date in the shared file date format.
    /// </summary>
    private async Task ExportExcel()
    {
        var saveFile = new SaveFileDialog
        {
            FileName = $"StoreValuationReport_{DateTime.Today.ToString(BaseDataHandler.FileFormattedDateTime)}.xlsx"
        };

        var stream = await _dialogHelper.ShowWindowsSaveFileDialog(saveFile, OMS.Resources.Dictionary.ExcelFiles);

        // A null stream, as when the save dialog is cancelled, ends the export before the report
        // is requested.
        if (stream == null)
        {
            return;
        }

        try
        {
            var bytes = await _reportService.ExportStoreValuationStoreSummaryReport(Filter);

            await stream.WriteAsync(bytes, 0, bytes.Length);
        }
        finally
        {
            stream.Close();
        }
    }

    /// <summary>
    /// The selected row only gates the action, and none of its data goes into the filter. Date
    /// range, warehouses and options are read from the screen as they are now, which may differ
    /// from the last applied search.
    /// </summary>
    private void OpenDetailReport()
    {
        if (SelectedModel == null)
        {
            return;
        }

        ViewParams["InputFilterParams"] = new InventoryValuationReportFilter()
        {
            DateFrom = ListFilterDateRange?.DateRange?.StartDate,
            DateTo = ListFilterDateRange?.DateRange?.EndDate,
            WarehouseIds = SelectedWarehouses?
                .Where(x => x.Id != null)
                .Select(x => x.Id!.Value).ToList(),
            OnlyItemsWithNotZeroQty = OnlyItemsWithNotZeroQty,
            IncludeInactiveItems = IncludeInactiveItems,
            ShowCost = ShowCost
        };

        _navigationExplorer.ShowInventoryValuationSummaryReport();
    }

    #endregion
}
