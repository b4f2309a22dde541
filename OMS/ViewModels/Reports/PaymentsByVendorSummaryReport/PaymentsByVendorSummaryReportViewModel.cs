/*
 * Runs the payments-by-vendor summary report screen: the date range, vendor and warehouse inputs
 * are copied into the list filter in ApplySearchParams, results are wrapped as item view models,
 * and RefreshCounters loads the grand total with the same filter. A starting date range and
 * warehouse selection may arrive in the view params. InitViewParamsInternal stores them, and
 * InitializeInternal applies the range only after the date-range child has initialized. Opening a
 * row writes a detail filter and the vendor into ViewParams and then navigates to the detail
 * report. Excel export copies a workbook stream from the report service into a file the user
 * picks.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Reports.Payment.Vendor;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Inventory;
using OMS.Models.Shared.Reports.Payment.Vendor;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Markup;
using OMS.Reports.Client.Services;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using MireDex.Client.ViewModels;
using OMS.Navigation;

namespace OMS.ViewModels.Reports.PaymentsByVendorSummaryReport;

public class PaymentsByVendorSummaryReportViewModel : 
  ListViewModel<PaymentByVendorSummaryListItemDto, PaymentByVendorSummaryFilter, PaymentsByVendorSummaryReportItemViewModel>
{
    private readonly VendorService _vendorService;
    private readonly WarehouseService _warehouseService;
    private readonly ReportDataSourceService _reportService;
    private readonly DialogHelper _dialogHelper;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;

    private ObservableRangeCollection<VendorListDto> _vendors;
    private VendorListDto _selectedVendor;
    private ObservableRangeCollection<WarehouseDto> _warehouses;
    private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;
    private decimal _total;
    /// <summary>
    /// Holds the incoming range until InitializeInternal applies it; stays null when no filter
    /// params were passed, so the child keeps its own range.
    /// </summary>
    private DateRange _initDateRange;
    /// <summary>
    /// True only when every loaded item is selected; recomputed in SelectionChanged and reset to
    /// false in ClearFilter.
    /// </summary>
    private bool _selectAll;

    public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand => GetAsyncCommand(() => SearchVendorsByNameCommand, SearchVendorsByName);

    public SimpleAsyncDelegateCommand OpenDetailReportCommand => GetAsyncCommand(() => OpenDetailReportCommand, OpenDetailReport);

    public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);

    public ListFilterDateRangeRequiredViewModel ListFilterDateRange { get; set; }

    public ObservableRangeCollection<VendorListDto> Vendors
    {
        get => _vendors;
        set
        {
            _vendors = value;
            RaisePropertyChanged(() => Vendors);
        }
    }

    public VendorListDto SelectedVendor
    {
        get => _selectedVendor;
        set
        {
            _selectedVendor = value;
            RaisePropertyChanged(() => SelectedVendor);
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

    public decimal Total
    {
        get => _total;
        set
        {
            _total = value;
            RaisePropertyChanged(() => Total);
        }
    }

    public bool SelectAll => _selectAll;

    public PaymentsByVendorSummaryReportViewModel(
        ViewParams viewParams,
        ReportDataSourceService service,
        NavigationManager navigationManager,
        Messenger messenger,
        VendorService vendorService,
        WarehouseService warehouseService,
        DialogHelper dialogHelper,
        ColumnSelectorViewModel columnSelector,
        NavigationExplorer navigationExplorer,
        ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
        ICheckAdminVerificationManager checkAdminVerificationManager) : base(viewParams, service, navigationManager, messenger)
    {
        _reportService = service;
        _vendorService = vendorService;
        _warehouseService = warehouseService;
        _dialogHelper = dialogHelper;
        _navigationExplorer = navigationExplorer;
        _checkAdminVerificationManager = checkAdminVerificationManager;
        
        ColumnSelector = columnSelector;
        
        ListFilterDateRange = listFilterDateRangeRequiredViewModel;
        // Links the date-range child back to this view model before any initialization runs.
        ListFilterDateRange.ParentViewModel = this;
    }

    public void SelectionChanged()
    {
        // All returns true for an empty sequence, so with no rows loaded SelectAll becomes true;
        // commands are then asked to re-check whether they can run.
        _selectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll);
        RaiseCanExecuteChanged();
    }

    /// <summary>
    /// A new Guid on every call, so no two calls ever return equal ids.
    /// </summary>
    public override object GetHashId(ViewParams viewParams) => Guid.NewGuid();

    protected override void InitViewParamsInternal()
    {
        base.InitViewParamsInternal();

        // Dates and warehouses are taken only when a summary filter is stored under this key; a
        // missing warehouse list becomes an empty selection instead of null.
        if (ViewParams.HasValue<PaymentByVendorSummaryFilter>("InputFilterParams"))
        {
            var filterParams = ViewParams.Get<PaymentByVendorSummaryFilter>("InputFilterParams");
            var selectedWarehouses = ViewParams.Get<IList<WarehouseDto>>("InputModel");

            _initDateRange = new DateRange
            {
                StartDate = filterParams.DateFrom,
                EndDate = filterParams.DateTo
            };
            SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>(selectedWarehouses ?? new List<WarehouseDto>());
        }
    }

    protected override async Task<bool> InitializeInternal()
    {
        // The seeded range is assigned after the child's Initialize completes, so it is the range
        // in place when base initialization runs.
        await ListFilterDateRange.Initialize();
        
        if (_initDateRange != null)
        {
            ListFilterDateRange.DateRange = _initDateRange;
        }
        
        var warehouses = await _warehouseService.GetAll(true);
        Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);

        // Warehouses are loaded before base initialization so the list is filled by then.
        return await base.InitializeInternal();
    }

    protected override IEnumerable<PaymentsByVendorSummaryReportItemViewModel> MapSearchResultToItems(
        IEnumerable<PaymentByVendorSummaryListItemDto> items) =>
        items.Select(x =>
        {
            // Select is lazy, so each row is resolved from the container, given this parent and
            // bound to its DTO only as the sequence is enumerated.
            var itemVm = DependencyLocatorBase.DependencyContainer.Resolve<PaymentsByVendorSummaryReportItemViewModel>();
            itemVm.ParentViewModel = this;
            itemVm.Model = x;

            return itemVm;
        });

    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();

        // Null-conditionals leave the dates null when the child or its range is missing; no
        // selected vendor leaves VendorId null.
        Filter.DateFrom = ListFilterDateRange?.DateRange?.StartDate;
        Filter.DateTo = ListFilterDateRange?.DateRange?.EndDate;
        Filter.VendorId = SelectedVendor?.Id;
        // Warehouses without an Id are dropped, e.g. ids 3, null, 7 give [3, 7]; a null selection
        // leaves WarehouseIds null rather than empty.
        Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
    }

    protected override async Task ClearFilter()
    {
        SelectedVendor = null;
        // Set to an empty collection, not null, so the next search sends an empty id list.
        SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
        
        ListFilterDateRange?.Clear();
        
        _selectAll = false;
        RaisePropertyChanged(() => SelectAll);

        // Reloads only after every input and the select-all flag are reset.
        await RefreshData();
    }

    protected override async Task RefreshCounters()
    {
        // Uses Filter as last applied by ApplySearchParams, so the total matches the loaded rows'
        // criteria.
        Total = await _reportService.LoadPaymentsByVendorSummaryReportTotals(Filter);
    }

    protected override async Task<bool> InitColumnPicker()
    {
        // Two columns, Vendor and Total Payments, each from a fresh container instance, registered
        // under one settings key.
        var columns = new List<ColumnSelectorItemViewModel>();
        
        var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Vendor", true);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Total Payments", true);
        columns.Add(column);

        return await ColumnSelector.Init(columns, "PaymentsByVendorSummaryReportColumns");
    }

    protected override void DestroyInternal()
    {
        base.DestroyInternal();

        // Torn down after the base teardown; the null-conditional tolerates a selector that was
        // never set.
        ColumnSelector?.Destroy();
    }
    
    private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
    {
        var vendors = await _vendorService
            .SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter()));

        // Skip 0 means a first page and replaces the list; later pages append, e.g. 20 results at
        // Skip 0 then 5 at Skip 20 leave 25 vendors.
        if (filter.Skip == 0)
        {
            Vendors = new ObservableRangeCollection<VendorListDto>(vendors);
        }
        else
        {
            Vendors.AddRange(vendors);
        }

        // An empty page returns false, which tells the caller no more vendors were found.
        return vendors.Any();
    }
    
    /// <summary>
    /// A missing child makes the comparison null == true, which is false, so search is blocked.
    /// </summary>
    private bool CanSearch() => ListFilterDateRange?.CanSearch() == true;

    private async Task ExportExcel()
    {
        var saveDialog = new Microsoft.Win32.SaveFileDialog()
        {
            FileName = $"Payments By Vendor Summary {DateTime.Today:yyyy-MM-dd}",
            Filter = "Excel Files|*.xlsx"
        };

        // ShowDialog returns a nullable bool; only an explicit true goes on, so a cancelled dialog
        // writes nothing.
        if (saveDialog.ShowDialog() == true)
        {
            // The workbook is built from the current Filter, and both streams are disposed
            // asynchronously when their blocks end.
            await using (var stream = await _reportService.BuildPaymentsByVendorSummaryExcelReport(Filter))
            {
                // FileMode.Create overwrites a file that already exists at the chosen path.
                await using (var fileStream = new FileStream(saveDialog.FileName, FileMode.Create, FileAccess.Write))
                {
                    await stream.CopyToAsync(fileStream);
                }
            }
        }
    }

    private async Task OpenDetailReport()
    {
        if (SelectedModel == null)
        {
            return;
        }

        // Dates and warehouses come from the live inputs rather than Filter, and the vendor is the
        // selected row's Id.
        ViewParams["InputFilterParams"] = new PaymentByVendorDetailFilter()
        {
            DateFrom = ListFilterDateRange?.DateRange?.StartDate,
            DateTo = ListFilterDateRange?.DateRange?.EndDate,
            WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
            VendorId = SelectedModel.Id,
        };

        // The vendor is fetched only when the row has an Id; otherwise InputModel is not written
        // here.
        if (SelectedModel.Id.HasValue)
        {
            var vendor = await _vendorService.Get(SelectedModel.Id.Value);
            ViewParams["InputModel"] = vendor;
        }

        // Navigates only after both view params entries have been written.
        _navigationExplorer.ShowPaymentsByVendorDetail();
    }
}
