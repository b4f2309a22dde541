/*
 * Lists negative inventory rows filtered by an optional item, a date range and a set of stores,
 * and lets the user act on the rows they tick. Initialization loads company settings, preselects
 * the user's default store, loads the store list and initializes the date range before the base
 * setup runs. Before each load, ApplySearchParams copies the item, dates and store ids into the
 * filter. Ticked rows can be exported to an Excel template, resolved on the server per store, or
 * opened as one inventory adjustment window per store. ClearFilter and the adjustment action
 * always reload the list afterwards; the resolve action reloads only after it sent a request.
 */
using MireDex.Client.Commands;
using Microsoft.Win32;
using OMS.Core.Providers;
using OMS.Domain.Models.InventoryAdjustment;
using OMS.Models.Shared.Filter.Reports;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.Reports.Inventory;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Reports;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.Reports.Client.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.VisualStudio.Threading;
using MireDex.Client.Utils;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Item;
using OMS.Shared.Common.Extensions;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Extensions;

namespace OMS.ViewModels.Reports.NegativeInventoryReport;

public partial class NegativeInventoryReportViewModel : ListViewModel<NegativeInventoryReportListItemDto, NegativeInventoryReportFilter, NegativeInventoryReportItemViewModel>
{
    private readonly ReportDataSourceService _reportService;
    private readonly InventoryService _inventoryService;
    private readonly WarehouseService _warehouseService;
    private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly CompanySettingsProvider _companySettingsProvider;
    #region Fields

    private readonly DialogHelper _dialogHelper;
    private readonly MessageDialog _messageDialog;

    private ObservableRangeCollection<WarehouseDto> _warehouses;
    private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;
    /// <summary>
    /// Whether every row was ticked as of the last SelectionChanged call; ClearFilter resets it to
    /// false.
    /// </summary>
    private bool _selectAll;

    #endregion

    #region Properties

    public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);

    /// <summary>
    /// This command has no can-execute check, so it can run with nothing ticked and then returns
    /// without doing anything.
    /// </summary>
    public SimpleAsyncDelegateCommand AllocateItemsCommand => GetAsyncCommand(() => AllocateItemsCommand, AllocateItems);
    /// <summary>
    /// Enabled only while at least one row is ticked, through CanOpenInventoryAdjustment.
    /// </summary>
    public SimpleAsyncDelegateCommand OpenInventoryAdjustmentCommand => GetAsyncCommand(() => OpenInventoryAdjustmentCommand, OpenInventoryAdjustment, CanOpenInventoryAdjustment);

    public SearchItemViewModel SearchItemViewModel { get; set; }

    public ListFilterDateRangeRequiredViewModel ListFilterDateRange { get; set; }

    public ObservableRangeCollection<WarehouseDto> Warehouses
    {
        get => _warehouses;
        set
        {
            _warehouses = value;
            RaisePropertyChanged(() => Warehouses);
        }
    }

    public ObservableRangeCollection<WarehouseDto> SelectedWarehouses
    {
        get => _selectedWarehouses;
        set
        {
            _selectedWarehouses = value;
            RaisePropertyChanged(() => SelectedWarehouses);
        }
    }

    public bool SelectAll => _selectAll;

    public void SelectionChanged()
    {
        // All returns true on an empty list, so with no rows loaded SelectAll becomes true.
        _selectAll = Items.All(x => x.Selected);

        RaisePropertyChanged(() => SelectAll);
        // Makes the commands re-query their can-execute checks, so OpenInventoryAdjustmentCommand
        // follows the current ticks.
        RaiseCanExecuteChanged();
    }
    #endregion

    public NegativeInventoryReportViewModel(ViewParams viewParams, ReportDataSourceService service, NavigationManager navigationManager, Messenger messenger,
                                            WarehouseService warehouseService, DialogHelper dialogHelper, SearchItemViewModel searchItemViewModel, ColumnSelectorViewModel columnSelector,
                                            ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel, MessageDialog messageDialog,
                                            InventoryService inventoryService, ICheckAdminVerificationManager checkAdminVerificationManager,
                                            NavigationExplorer navigationExplorer, CompanySettingsProvider companySettingsProvider) :
        base(viewParams, service, navigationManager, messenger)
    {
        _reportService = service;
        _warehouseService = warehouseService;
        _dialogHelper = dialogHelper;
        _companySettingsProvider = companySettingsProvider;

        // Both child filters get this view model as their parent, and their options are set here
        // before InitializeInternal runs.
        ListFilterDateRange = listFilterDateRangeRequiredViewModel;
        ListFilterDateRange.ParentViewModel = this;
        ListFilterDateRange.DisabledValidation = true;

        SearchItemViewModel = searchItemViewModel;
        SearchItemViewModel.ParentViewModel = this;
        SearchItemViewModel.IsNotNeedRefresh = true;
        SearchItemViewModel.SearchInactiveItem = true;

        ColumnSelector = columnSelector;
        _messageDialog = messageDialog;
        _inventoryService = inventoryService;
        _checkAdminVerificationManager = checkAdminVerificationManager;
        _navigationExplorer = navigationExplorer;
    }

    protected override IEnumerable<NegativeInventoryReportItemViewModel> MapSearchResultToItems(IEnumerable<NegativeInventoryReportListItemDto> items) =>
        items.Select(x =>
        {
            // Each row gets its own item view model from the container, with a back-link to this
            // list.
            NegativeInventoryReportItemViewModel vm = DependencyContainer.Resolve<NegativeInventoryReportItemViewModel>();
            vm.ParentViewModel = this;
            vm.Model = x;

            // A zero quantity to reallocate is stored as null on the row's DTO itself: 0 becomes
            // null, while 5 stays 5.
            if (x.QtyToReallocate == 0)
                x.QtyToReallocate = null;
            return vm;
        });

    protected override void ApplySearchParams()
    {
        // The base runs first, and the lines below then overwrite the item, date and store fields
        // of the filter.
        base.ApplySearchParams();

        // A fresh list on every search, so an item chosen earlier does not linger. It stays empty
        // when no item is selected.
        Filter.ItemIds = new List<long>();

        if (SearchItemViewModel?.SelectedItem?.Id != null)
        {
            Filter.ItemIds.Add(SearchItemViewModel.SelectedItem.Id.Value);
        }

        Filter.DateFrom = ListFilterDateRange?.DateRange?.StartDate;
        Filter.DateTo = ListFilterDateRange?.DateRange?.EndDate;
        // Stores without an Id are dropped. A null selection gives null WarehouseIds, while an
        // empty selection gives an empty list.
        Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
    }

    protected override async Task ClearFilter()
    {
        // Clearing leaves no store selected; it does not restore the user's default store.
        SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
        ListFilterDateRange?.Clear();

        SearchItemViewModel.Clear();

        _selectAll = false;
        RaisePropertyChanged(() => SelectAll);

        await RefreshData();
    }

    protected override async Task<bool> InitializeInternal()
    {
        // Settings are read first because one flag decides which stores the dropdown loads.
        CompanySettingsDto settings = await _companySettingsProvider.Get();

        WarehouseDto warehouse = await _warehouseService.GetDefaultByUser();

        // If GetDefaultByUser returns null, the selection starts empty.
        _selectedWarehouses = warehouse is null
            ? new ObservableRangeCollection<WarehouseDto>()
            : new ObservableRangeCollection<WarehouseDto>(new List<WarehouseDto> { warehouse });
        // With ShowSalesTypeStoreInAllocationStoreDropdown on, null is passed as the allocation
        // type instead of LocationInventory.
        IList<WarehouseDto> warehouses = await _warehouseService.GetAllByAllocationType(warehouseAllocationType: settings.ShowSalesTypeStoreInAllocationStoreDropdown
            ? null : WarehouseAllocationType.LocationInventory);
        Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);

        // The date range is initialized before the base initialization runs.
        await ListFilterDateRange.Initialize();
        return await base.InitializeInternal();
    }

    protected override async Task<bool> InitColumnPicker()
    {
        List<ColumnSelectorItemViewModel> columnOptions = new();

        ColumnSelectorItemViewModel column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Item Name", true);
        columnOptions.Add(column);

        column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Item Description", true);
        columnOptions.Add(column);

        column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Qty", true);
        columnOptions.Add(column);

        column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Location", true);
        columnOptions.Add(column);

        column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Qty to Reallocate", true);
        columnOptions.Add(column);

        column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Store", true);
        columnOptions.Add(column);

        // The six columns are passed in the order they were added above, under this fixed name.
        return await ColumnSelector.Init(columnOptions, "NegativeInventoryReportColumns", true);
    }

    protected override void DestroyInternal()
    {
        // The base is torn down first. The date range filter is then destroyed and set to null, so
        // later null-conditional reads of it yield null.
        base.DestroyInternal();

        if (ListFilterDateRange is not null)
        {
            ListFilterDateRange.Destroy();
            ListFilterDateRange = null;
        }

        ColumnSelector?.Destroy();
    }

    #region Private methods

    private bool CanSearch() => ListFilterDateRange?.Validate() == ValidationResult.Successful;

    #region ExportExcel

    private async Task ExportExcel()
    {
        SaveFileDialog dialog = _dialogHelper.CreateSaveFileDialog("Excel file", "xlsx");

        bool? dialogResult = dialog.ShowDialog();
        // A null or false result means the dialog was cancelled, and nothing is written.
        if (dialogResult is not null && dialogResult.Value)
        {
            using Stream seedData = await OMS.Utils.Helpers.Report.Extensions.Report.LoadFromFileStream("Templates/NegativeInventoryReportTemplate.xlsx");
            ExcelFileGenerator excelFileGenerator = new ExcelFileGenerator();

            // Only the first selected store is passed, together with every loaded row, not just
            // the ticked ones, and the chosen columns.
            await excelFileGenerator.GenerateReport(seedData, dialog.FileName, ListFilterDateRange?.DateRange, SelectedWarehouses?.FirstOrDefault(), null, null, Items, ColumnSelector.SelectedColumns);
            // The prompt receives the folder of the saved file.
            await _messageDialog.ShowWithCheckBoxAndOpenFolderButton("", "Data has been exported Successfully! Would you like to open folder?", Path.GetDirectoryName(dialog.FileName));
        }
    }

    #endregion


    #region AllocateItems

    /// <summary>
    /// Has the server resolve the selected negative inventories, one request per store with the
    /// ids of that store's rows, then reloads the list.
    /// </summary>
    private async Task AllocateItems()
    {
        // Only ticked rows with an Id are sent. For example, ticked rows 10 and 11 in store 1 and
        // row 12 in store 2 produce two requests: store 1 with [10, 11] and store 2 with [12].
        var requests = Items
            .Where(x => x.Selected && x.Id.HasValue)
            .GroupBy(x => x.Model.WarehouseId)
            .Select(group => new ResolveNegativeInventoriesByWarehouseRequest
            {
                WarehouseId = group.Key,
                Ids = group.Select(x => x.Id.Value).ToList()
            })
            .ToList();

        // With nothing to send there is no server call and no reload.
        if (!requests.Any())
        {
            return;
        }

        await _inventoryService.ResolveNegativeInventoriesByWarehouse(requests);
        await RefreshData();
    }

    #endregion

    #region OpenInventoryAdjustment

    private async Task OpenInventoryAdjustment()
    {
        // The groups are materialized before the loop, and each store opens its own adjustment
        // window in turn.
        foreach (var group in Items.Where(x => x.Selected).GroupBy(x => x.Model.WarehouseId).ToList())
        {
            InitInventoryAdjustmentModel inputModel = new()
            { 
                WarehouseId = group.Key, 
                Items = group.Select(x => new InitInventoryAdjustmentItemModel
                {
                    ItemId = x.ItemId!.Value,
                    LocationId = x.InventoryLocationId!.Value,
                    Difference = Math.Abs(x.Qty!.Value)
                }).ToList() 
            };

            // ViewParams is shared and rewritten for each store, with Id cleared before the input
            // model is set.
            ViewParams["Id"] = null;
            ViewParams[ViewParamsDefaultKeys.InputParameter] = inputModel;
            _navigationExplorer.ShowInventoryAdjustment();
        }

        // The list reloads once, after every store's window has been shown.
        await RefreshData();
    }

    /// <summary>
    /// Any ticked row counts, whether or not it has an Id.
    /// </summary>
    private bool CanOpenInventoryAdjustment() => Items.Any(x => x.Selected);

    #endregion
    #endregion
}
