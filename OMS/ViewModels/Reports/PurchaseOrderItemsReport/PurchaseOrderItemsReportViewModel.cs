/*
 * Drives a purchase order items report: it gathers filter input, lists the result rows, and offers
 * an Excel export, opening a purchase order, a quick view and a paged search by PO number. The
 * constructor wires in child view models for the date range, the item search, the quick view panel
 * and the column picker. InitializeInternal prepares the quick view panel and the date range and
 * loads the warehouse list, then runs the base initialization. Before each search,
 * ApplySearchParams copies the date range, item, PO number and warehouse choices into Filter. Each
 * result row becomes an item view model that points back here, so row selection can call
 * SelectionChanged.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Filter.Reports;
using OMS.Models.Shared.Payment.Merchant;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.Warehouse;
using OMS.Reports.Client.Services;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Interfaces;
using OMS.Remote.Services.Orders;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Interfaces;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Item;
using OMS.ViewModels.PurchaseOrder.QuickView;
using OMS.ViewModels.Settings;
using OMS.ViewModels.Warehouse;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using OMS.Resources;

namespace OMS.ViewModels.Reports.PurchaseOrderItemsReport;

public partial class PurchaseOrderItemsReportViewModel : ListViewModel<PurchaseOrderItemsReportListItemDto, PurchaseOrderItemsReportFilter, PurchaseOrderItemsReportItemViewModel>
{
    #region [Field(s)]

    private readonly ReportDataSourceService _reportService;
    private readonly WarehouseService _warehouseService;
    private readonly PurchaseOrderService _purchaseOrderService;
    private readonly DialogHelper _dialogHelper;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;

    /// <summary>
    /// True only when every listed item is selected. SelectionChanged recomputes it and ClearFilter
    /// resets it.
    /// </summary>
    private bool _selectAll;

    private ObservableRangeCollection<WarehouseDto> _warehouses;
    private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;
    /// <summary>
    /// Filled by SearchPONumberByName: replaced for the first page and extended for later pages.
    /// </summary>
    private ObservableRangeCollection<NameDto> _poNumbers;

    private NameDto _selectedPoNumber;

    #endregion

    #region [Ctor(s)]

    public PurchaseOrderItemsReportViewModel(ViewParams viewParams, ReportDataSourceService service, NavigationManager navigationManager, Messenger messenger, WarehouseService warehouseService, DialogHelper dialogHelper, 
        ITransactionNavigationHelper transactionNavigationHelper, PurchaseOrderQuickViewPanelViewModel purchaseOrderQuickViewPanelViewModel, ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel, 
        SearchItemViewModel searchItemViewModel, ColumnSelectorViewModel columnSelector, PurchaseOrderService purchaseOrderService, ICheckAdminVerificationManager checkAdminVerificationManager): 
        base(viewParams, service, navigationManager, messenger)
    {
        // The same service goes to the base list logic and is kept here with its own type for the
        // Excel export call.
        _reportService = service;
        _warehouseService = warehouseService;
        _dialogHelper = dialogHelper;
        _transactionNavigationHelper = transactionNavigationHelper;
        _purchaseOrderService = purchaseOrderService;
        _checkAdminVerificationManager = checkAdminVerificationManager;

        PurchaseOrderQuickViewPanel = purchaseOrderQuickViewPanelViewModel;
        ListFilterDateRange = listFilterDateRangeRequiredViewModel;
        ListFilterDateRange.ParentViewModel = this;
        // Validation is switched off on the date range child. CanSearch still calls Validate on it
        // directly.
        ListFilterDateRange.DisabledValidation = true;
        SearchItemViewModel = searchItemViewModel;
        SearchItemViewModel.ParentViewModel = this;
        SearchItemViewModel.IsNotNeedRefresh = true;
        SearchItemViewModel.SearchInactiveItem = true;
        ColumnSelector = columnSelector;
    }

    #endregion

    #region [Command(s)]

    public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);

    public DelegateCommand OpenCommand => GetCommand(() => OpenCommand, OpenSelectedItem);

    public DelegateCommand ShowQuickViewCommand => GetCommand(() => ShowQuickViewCommand, ShowQuickView);

    public AsyncDelegateCommand<SearchFilterModel> SearchPONumberByNameCommand => GetAsyncCommand(() => SearchPONumberByNameCommand, SearchPONumberByName);

    #endregion

    #region [Prop(s)]

    public PurchaseOrderQuickViewPanelViewModel PurchaseOrderQuickViewPanel { get; set; }

    public ListFilterDateRangeRequiredViewModel ListFilterDateRange { get; set; }

    public SearchItemViewModel SearchItemViewModel { get; set; }

    public ObservableRangeCollection<NameDto> PoNumbers
    {
        get => _poNumbers;
        set
        {
            _poNumbers = value;
            RaisePropertyChanged(() => PoNumbers);
        }
    }

    public NameDto SelectedPoNumber
    {
        get => _selectedPoNumber;
        set
        {
            _selectedPoNumber = value;
            RaisePropertyChanged(() => SelectedPoNumber);
        }
    }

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

    #endregion

    #region [Public Method(s)]

    public void SelectionChanged()
    {
        // All returns true on an empty list, so SelectAll becomes true when there are no items.
        // RaiseCanExecuteChanged then refreshes the commands' enabled state.
        _selectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll);
        RaiseCanExecuteChanged();
    }

    #endregion

    #region [Protected Method(s)]

    /// <summary>
    /// This is a lazy LINQ query, so a new item view model is resolved each time the sequence is
    /// enumerated. Each one gets this view model as parent before its row model is assigned.
    /// </summary>
    protected override IEnumerable<PurchaseOrderItemsReportItemViewModel> MapSearchResultToItems(IEnumerable<PurchaseOrderItemsReportListItemDto> items)
    {
        return items.Select(x =>
        {
            var item = DependencyContainer.Resolve<PurchaseOrderItemsReportItemViewModel>();
            item.ParentViewModel = this;
            item.Model = x;
            return item;
        });
    }

    /// <summary>
    /// The quick view panel, the date range and the warehouse list are all ready before the base
    /// initialization runs. Its result becomes this method's result.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        await PurchaseOrderQuickViewPanel.Initialize();
        await ListFilterDateRange.Initialize();

        var warehouses = await _warehouseService.GetAll(true);
        Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);

        return await base.InitializeInternal();
    }

    protected override void ApplySearchParams()
    {
        // The base filter values are set first, and the report-specific values below then
        // overwrite or add to them.
        base.ApplySearchParams();
        Filter.DateFrom = ListFilterDateRange?.DateRange?.StartDate;
        Filter.DateTo = ListFilterDateRange?.DateRange?.EndDate;
        Filter.ItemId = SearchItemViewModel?.SelectedItem?.Id;
        Filter.PurchaseOrderId = SelectedPoNumber?.Id;
        // Warehouses without an Id are dropped: selecting Ids 3, null and 7 sends [3, 7]. A null
        // selection sends null, while an empty selection, as ClearFilter sets it, sends an empty
        // list.
        Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
    }

    /// <summary>
    /// Resets every filter input and the select-all flag, then reloads the data with the cleared
    /// filter.
    /// </summary>
    protected override async Task ClearFilter()
    {
        SelectedPoNumber = null;
        SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
        ListFilterDateRange.Clear();
        SearchItemViewModel.Clear();

        _selectAll = false;
        RaisePropertyChanged(() => SelectAll);
        await RefreshData();
    }

    /// <summary>
    /// Five report columns, each mapped with true. They are handed to the column selector under the
    /// key passed to Init, and that call's result is returned.
    /// </summary>
    protected override async Task<bool> InitColumnPicker()
    {
        var list = new List<ColumnSelectorItemViewModel>();

        var vm = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        vm.Map("PO #", true);
        list.Add(vm);

        vm = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        vm.Map("Item Name", true);
        list.Add(vm);

        vm = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        vm.Map("Qty", true);
        list.Add(vm);

        vm = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        vm.Map("Expected Date", true);
        list.Add(vm);

        vm = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        vm.Map("Destination Store", true);
        list.Add(vm);

        return await ColumnSelector.Init(list, "PurchaseOrderItemsReportColumns");
    }

    protected override void DestroyInternal()
    {
        // After the base teardown, the column selector, quick view panel and date range are
        // destroyed. The last two are also nulled, so the null-conditional reads in
        // ApplySearchParams and CanSearch yield null afterwards.
        base.DestroyInternal();
        ColumnSelector?.Destroy();

        if (PurchaseOrderQuickViewPanel != null)
        {
            PurchaseOrderQuickViewPanel.Destroy();
            PurchaseOrderQuickViewPanel = null;
        }

        if (ListFilterDateRange != null)
        {
            ListFilterDateRange.Destroy();
            ListFilterDateRange = null;
        }
    }

    #endregion

    #region [Private Method(s)]

    private bool CanSearch()
    {
        // A null date range gives null, which is not Successful, so the result is false.
        return ListFilterDateRange?.Validate() == ValidationResult.Successful;
    }

    /// <summary>
    /// Cancelling the dialog returns before any server call. The report is built from Filter as it
    /// stands, because ApplySearchParams is not run here, so it reflects the last search rather
    /// than unapplied edits.
    /// </summary>
    private async Task ExportExcel()
    {
        var dialog = new SaveFileDialog();
        dialog.Filter = "Excel files(*.xlsx)|*.xlsx";
        dialog.OverwritePrompt = true;
        dialog.FileName = "PurchaseOrderItemsReport";
        if (dialog.ShowDialog() != true)
        {
            return;
        }

        var fileStreamTask = await _reportService.BuildPurchaseOrderItemsExcelReport(Filter);

        // FileMode.Create truncates an existing file; the dialog's overwrite prompt has already
        // asked. The await using block flushes and closes the file after the copy.
        await using (var fileStream = new FileStream(dialog.FileName, FileMode.Create))
        {
            await fileStreamTask.CopyToAsync(fileStream);
        }
    }

    /// <summary>
    /// Does nothing without a selected row. Otherwise it opens the purchase order that the row
    /// belongs to, not the row itself.
    /// </summary>
    protected void OpenSelectedItem()
    {
        if (SelectedModel is null)
        {
            return;
        }

        _transactionNavigationHelper.OpenTransaction(BusinessObjectType.PurchaseOrder, SelectedModel.Model.PurchaseOrderId);
    }

    private void ShowQuickView()
    {
        if (SelectedModel is null)
        {
            return;
        }

        // The panel is shown for the row's purchase order Id.
        PurchaseOrderQuickViewPanel.Show(SelectedModel.Model.PurchaseOrderId);
    }

    /// <summary>
    /// Paged lookup: Skip 0 starts a new list, and any later page is appended to the current list.
    /// It returns false once a page comes back empty, for example when Skip goes past the last
    /// match.
    /// </summary>
    private async Task<bool> SearchPONumberByName(SearchFilterModel filter)
    {
        var result = await _purchaseOrderService.SearchPurchaseOrdersByName(filter.GetNameFilter(), false);
        if (filter.Skip == 0)
        {
            PoNumbers = new ObservableRangeCollection<NameDto>(result);
        }
        else
        {
            PoNumbers.AddRange(result);
        }

        return result.Any();
    }

    #endregion
}
