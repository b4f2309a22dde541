/*
 * Runs a report of vendor bills and vendor credits, filtered by date range, vendor, order number,
 * order type, warehouses and an in-review exclusion. InitViewParamsInternal reads an optional
 * preset filter and vendor from the view parameters. InitializeInternal then starts the date-range
 * and quick-view children, applies the preset dates and warehouses, and only then runs the base
 * initialization. ApplySearchParams copies the on-screen fields into Filter. RefreshCounters and
 * ExportExcel pass that same Filter to the report service, so the totals and the exported file
 * follow the last applied search. The two quick-view panels show the selected row, and only one of
 * them is visible at a time.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Filter.Reports.Vendor;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Reports.Vendor;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Interfaces;
using OMS.Reports.Client.Services;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Bill.QuickView;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.VendorCredit.QuickView;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels.Reports.BillsByVendorDetailReport;

public partial class BillsByVendorDetailReportViewModel : ListViewModel<BillsByVendorDetailListItemDto, BillsByVendorDetailFilter, BillsByVendorDetailReportItemViewModel>
{
    private readonly VendorService _vendorService;
    private readonly WarehouseService _warehouseService;
    private readonly ReportDataSourceService _reportService;
    private readonly DialogHelper _dialogHelper;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
    /// <summary>
    /// Vendor search results, built up page by page by SearchVendorsByName for the vendor picker.
    /// </summary>
    private ObservableRangeCollection<VendorListDto> _vendors;
    private VendorListDto _selectedVendor;
    private string _orderNumber;
    private BusinessObjectType? _selectedOrderType;
    private ObservableRangeCollection<WarehouseDto> _warehouses;
    /// <summary>
    /// Stays null until a preset or ClearFilter assigns it; while null, ApplySearchParams sends
    /// null WarehouseIds rather than an empty list.
    /// </summary>
    private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;
    private bool _excludeInReview;
    private decimal _totalOrderAmounts;
    private decimal _totalOpenBalances;
    /// <summary>
    /// Preset filter taken from the view parameters, or null when none was passed; it is read only
    /// during initialization.
    /// </summary>
    private BillsByVendorDetailFilter _initFilter;
    /// <summary>
    /// Cached result of SelectionChanged; SelectAll has no setter, so only SelectionChanged and
    /// ClearFilter change it.
    /// </summary>
    private bool _selectAll;

    public BillsByVendorDetailReportViewModel(
        ViewParams viewParams,
        ReportDataSourceService service,
        NavigationManager navigationManager,
        Messenger messenger,
        VendorService vendorService,
        WarehouseService warehouseService,
        DialogHelper dialogHelper,
        ColumnSelectorViewModel columnSelector,
        ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
        BillQuickViewDetailedPanelViewModel billQuickViewDetailedPanelViewModel,
        VendorCreditQuickViewDetailedPanelViewModel vendorCreditQuickViewDetailedPanelViewModel,
        ITransactionNavigationHelper transactionNavigationHelper,
        ICheckAdminVerificationManager checkAdminVerificationManager)
        : base(viewParams, service, navigationManager, messenger)
    {
        _reportService = service;
        _vendorService = vendorService;
        _warehouseService = warehouseService;
        _dialogHelper = dialogHelper;
        _transactionNavigationHelper = transactionNavigationHelper;
        _checkAdminVerificationManager = checkAdminVerificationManager;
        ColumnSelector = columnSelector;
        BillQuickViewDetailedPanel = billQuickViewDetailedPanelViewModel;
        VendorCreditQuickViewDetailedPanel = vendorCreditQuickViewDetailedPanelViewModel;
        ListFilterDateRange = listFilterDateRangeRequiredViewModel;
        // Gives the date-range child a reference back to this report.
        ListFilterDateRange.ParentViewModel = this;
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand
    {
        // Runs SearchVendorsByName, which replaces or extends Vendors depending on the paging
        // offset in the filter.
        get { return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchVendorsByNameCommand, SearchVendorsByName); }
    }

    public DelegateCommand ExportExcelCommand
    {
        get { return GetCommand<DelegateCommand>(() => ExportExcelCommand, ExportExcel); }
    }

    public DelegateCommand OpenCommand
    {
        // Opens the selected row's transaction through OpenSelectedItem.
        get { return GetCommand<DelegateCommand>(() => OpenCommand, OpenSelectedItem); }
    }

    public DelegateCommand ShowQuickViewCommand
    {
        // Shows the bill or vendor-credit panel for the selected row.
        get { return GetCommand<DelegateCommand>(() => ShowQuickViewCommand, ShowQuickView); }
    }

    public BillQuickViewDetailedPanelViewModel BillQuickViewDetailedPanel { get; set; }
    public VendorCreditQuickViewDetailedPanelViewModel VendorCreditQuickViewDetailedPanel { get; set; }

    public ListFilterDateRangeRequiredViewModel ListFilterDateRange { get; set; }

    public ObservableRangeCollection<VendorListDto> Vendors
    {
        get { return _vendors; }
        set { _vendors = value; RaisePropertyChanged(() => Vendors, false, true); }
    }

    public VendorListDto SelectedVendor
    {
        get { return _selectedVendor; }
        set { _selectedVendor = value; RaisePropertyChanged(() => SelectedVendor, false, true); }
    }

    public string OrderNumber
    {
        get { return _orderNumber; }
        set { _orderNumber = value; RaisePropertyChanged(() => OrderNumber, false, true); }
    }

    public BusinessObjectType? SelectedOrderType
    {
        get { return _selectedOrderType; }
        set { _selectedOrderType = value; RaisePropertyChanged(() => SelectedOrderType, false, true); }
    }

    public ObservableRangeCollection<WarehouseDto> Warehouses
    {
        get { return _warehouses; }
        set { _warehouses = value; RaisePropertyChanged(() => Warehouses, false, true); }
    }

    public ObservableRangeCollection<WarehouseDto> SelectedWarehouses
    {
        get { return _selectedWarehouses; }
        set { _selectedWarehouses = value; RaisePropertyChanged(() => SelectedWarehouses, false, true); }
    }

    public bool ExcludeInReview
    {
        get { return _excludeInReview; }
        set { _excludeInReview = value; RaisePropertyChanged(() => ExcludeInReview, false, true); }
    }

    public decimal TotalOrderAmounts
    {
        get { return _totalOrderAmounts; }
        set { _totalOrderAmounts = value; RaisePropertyChanged(() => TotalOrderAmounts, false, true); }
    }

    public decimal TotalOpenBalances
    {
        get { return _totalOpenBalances; }
        set { _totalOpenBalances = value; RaisePropertyChanged(() => TotalOpenBalances, false, true); }
    }

    public bool SelectAll
    {
        get { return _selectAll; }
    }

    public void SelectionChanged()
    {
        // All returns true on an empty sequence, so when Items has no rows SelectAll becomes true.
        _selectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll, false, true);
        RaiseCanExecuteChanged();
    }

    public override object GetHashId(ViewParams viewParams)
    {
        // A new Guid on every call means no two requests for this view ever produce equal hash
        // ids.
        return Guid.NewGuid();
    }

    protected override void InitViewParamsInternal()
    {
        base.InitViewParamsInternal();

        // The preset is applied only when the caller supplied one under "InputFilterParams";
        // otherwise the report starts with default filters.
        if (ViewParams.HasValue<BillsByVendorDetailFilter>("InputFilterParams"))
        {
            _initFilter = ViewParams.Get<BillsByVendorDetailFilter>("InputFilterParams");
            ExcludeInReview = _initFilter.ExcludeInReview;
            // The vendor is optional even when a preset exists, so a null vendor leaves the vendor
            // filter empty.
            var vendor = ViewParams.Get<OMS.Domain.Models.Vendor.VendorModel>("InputModel");
            if (vendor is not null)
            {
                // Writes the field directly, so no change notification is raised; the vendor is
                // not added to Vendors, only its Id and CompanyName are kept.
                _selectedVendor = new VendorListDto { Id = vendor.Id, Name = vendor.CompanyName };
            }
        }
    }

    protected override async Task<bool> InitializeInternal()
    {
        await ListFilterDateRange.Initialize();
        await BillQuickViewDetailedPanel.Initialize();
        await VendorCreditQuickViewDetailedPanel.Initialize();
        // Either bound alone is enough; for example, DateFrom set with DateTo null gives a range
        // with StartDate set and EndDate null.
        if (_initFilter?.DateFrom != null || _initFilter?.DateTo != null)
        {
            // The constructor arguments are null, and the initializer then sets the real bounds.
            ListFilterDateRange.DateRange = new OMS.Shared.Common.DateRange.DateRange(null, null) { StartDate = _initFilter.DateFrom, EndDate = _initFilter.DateTo };
        }

        var warehouses = await _warehouseService.GetAll(true);

        Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);
        // The null-conditional count is null when there is no preset or no id list, and the
        // comparison then fails, so SelectedWarehouses stays null.
        if (_initFilter?.WarehouseIds?.Count > 0)
        {
            // Matches each preset id against the loaded warehouses by Id, so the selection refers
            // to objects from Warehouses.
            var initedWarehouses = Warehouses.WhereInBy(_initFilter.WarehouseIds, (warehouse, id) => warehouse.Id == id).ToList();
            SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>(initedWarehouses);
        }

        // Base initialization runs last, after the dates and warehouses from the preset are in
        // place.
        return await base.InitializeInternal();
    }

    protected override IEnumerable<BillsByVendorDetailReportItemViewModel> MapSearchResultToItems(IEnumerable<BillsByVendorDetailListItemDto> items)
    {
        // Select is deferred, so each enumeration of the result resolves a fresh set of item view
        // models from the container.
        return items
            .Select(x =>
            {
                BillsByVendorDetailReportItemViewModel vm = DependencyLocatorBase.DependencyContainer.Resolve<BillsByVendorDetailReportItemViewModel>();
                vm.ParentViewModel = this;
                vm.Model = x;
                return vm;
            });
    }

    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();
        // The null-conditional chain yields null dates when the date-range child or its range is
        // missing.
        Filter.DateFrom = ListFilterDateRange?.DateRange?.StartDate;
        Filter.DateTo = ListFilterDateRange?.DateRange?.EndDate;
        Filter.VendorId = SelectedVendor?.Id;
        Filter.Number = OrderNumber;
        Filter.OrderType = SelectedOrderType;
        // Warehouses without an Id are skipped; with no selection at all the filter gets null.
        Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        Filter.ExcludeInReview = ExcludeInReview;
    }

    protected override async Task ClearFilter()
    {
        SelectedVendor = null;
        OrderNumber = null;
        SelectedOrderType = null;
        // An empty collection rather than null, so the next ApplySearchParams sends an empty
        // WarehouseIds list.
        SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
        ExcludeInReview = false;
        ListFilterDateRange?.Clear();
        // The backing field is set directly because SelectAll has no setter, and the change is
        // then raised by name.
        _selectAll = false;
        RaisePropertyChanged(nameof(SelectAll), false, true);
        // Reloads at once with the cleared filter.
        await RefreshData();
    }

    protected override async Task RefreshCounters()
    {
        // Uses the same Filter as the list, so the totals match the rows shown after the last
        // ApplySearchParams.
        var totalsDto = await _reportService.LoadBillsByVendorDetailReportTotals(Filter);
        if (totalsDto == null)
        {
            // A null result leaves the previous totals on screen instead of zeroing them.
            return;
        }

        TotalOrderAmounts = totalsDto.Total;
        TotalOpenBalances = totalsDto.TotalOpenBalance;
    }

    protected override async Task<bool> InitColumnPicker()
    {
        // Seven columns, each mapped with the flag true.
        var columns = new List<ColumnSelectorItemViewModel>()
        {
            DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Order Type", true, null, null),
            DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Order Date", true, null, null),
            DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Order Number", true, null, null),
            DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Vendor", true, null, null),
            DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Order Total", true, null, null),
            DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Open Balance", true, null, null),
            DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Store", true, null, null),
        };
        // The string key passed to Init identifies this report's column set.
        return await ColumnSelector.Init(columns, "BillsByVendorDetailReportColumns", true);
    }

    protected override void DestroyInternal()
    {
        base.DestroyInternal();
        ColumnSelector?.Destroy();
        // Each panel is destroyed and then set to null, so a second DestroyInternal skips it.
        if (BillQuickViewDetailedPanel != null)
        {
            BillQuickViewDetailedPanel.Destroy();
            BillQuickViewDetailedPanel = null;
        }

        if (VendorCreditQuickViewDetailedPanel != null)
        {
            VendorCreditQuickViewDetailedPanel.Destroy();
            VendorCreditQuickViewDetailedPanel = null;
        }
    }

    protected override void OnSelectedModelChanged()
    {
        base.OnSelectedModelChanged();

        // The panel is re-shown only when one is already open, so an open panel follows the
        // selected row and a closed one stays closed.
        if (BillQuickViewDetailedPanel.IsVisiblePanel || VendorCreditQuickViewDetailedPanel.IsVisiblePanel)
        {
            ShowQuickView();
        }
    }

    async Task<bool> SearchVendorsByName(SearchFilterModel filter)
    {
        // Searches vendors by the name part of the search filter.
        var vendors = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter()));

        // A Skip of 0 starts a new search and replaces the list; any other Skip appends the next
        // page.
        if (filter.Skip == 0)
        {
            Vendors = new ObservableRangeCollection<VendorListDto>(vendors);
        }
        else
        {
            Vendors.AddRange(vendors);
        }

        // Tells the caller whether this page returned any vendors.
        return vendors.Any();
    }

    private bool CanSearch()
    {
        // A missing date-range child counts as not searchable.
        return ListFilterDateRange?.CanSearch() ?? false;
    }

    private async void ExportExcel()
    {
        var saveDialog = new SaveFileDialog()
        {
            FileName = "BillsByVendorDetailReport",
            DefaultExt = ".xlsx",
            Filter = "Excel files|*.xlsx"
        };

        var userResult = saveDialog.ShowDialog();

        // ShowDialog returns null or false when the user cancels, and nothing is exported then.
        if (userResult != true)
        {
            return;
        }

        var appPath = saveDialog.FileName;

        // The workbook stream is built from the current Filter; FileMode.Create overwrites a file
        // that already exists at the chosen path.
        using (var stream = await _reportService.BuildBillsByVendorDetailExcelReport(Filter))
        using (var fs = new FileStream(appPath, FileMode.Create, FileAccess.Write))
        {
            await stream.CopyToAsync(fs);
        }

        // Shown only after the copy has finished and both streams are disposed.
        _dialogHelper.ShowMessage("Excel file created", "File was saved successfully!", MessageBoxButton.OK, MessageBoxImage.Information);
    }

    protected void OpenSelectedItem()
    {
        // Rows without an order type cannot be routed to a transaction screen.
        if (SelectedModel == null || !SelectedModel.OrderType.HasValue)
        {
            return;
        }

        _transactionNavigationHelper.OpenTransaction(SelectedModel.OrderType.Value, SelectedModel.Id);
    }

    /// <summary>
    /// Bills and vendor credits each open their own quick-view panel and hide the other, so only
    /// one panel shows at a time; other row types have no quick view.
    /// </summary>
    private void ShowQuickView()
    {
        // With no selection, both panels keep their current state.
        if (SelectedModel == null)
        {
            return;
        }

        if (SelectedModel.OrderType == BusinessObjectType.Bill)
        {
            BillQuickViewDetailedPanel.Show(SelectedModel.Id);
            VendorCreditQuickViewDetailedPanel.IsVisiblePanel = false;
        }

        if (SelectedModel.OrderType == BusinessObjectType.VendorCredit)
        {
            VendorCreditQuickViewDetailedPanel.Show(SelectedModel.Id);
            BillQuickViewDetailedPanel.IsVisiblePanel = false;
        }
    }
}
