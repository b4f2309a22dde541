/*
 * Drives the SLT summary report screen. On initialization it loads the warehouse list, and the
 * vendor list is filled by a name search that loads in pages. Before each search, the chosen
 * vendor, the chosen warehouses and the required date range are copied into Filter, and each
 * result DTO becomes a row view model that points back to this screen. From the selected row it
 * builds a detail-report filter and opens the detail screen. It can also stream an Excel export of
 * the current Filter into a file the user chooses.
 */
using System.IO;
using System.Linq.Expressions;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Filter.Reports.Vendor;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Reports.Vendor;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Reports;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using Microsoft.Win32;

namespace OMS.ViewModels.Reports.SltSummaryReport;

public class SltSummaryReportViewModel :
    ListViewModel<SltSummaryListItemDto, SltSummaryReportFilter, SltSummaryReportItemViewModel>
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

    private bool _selectAll;

    public SltSummaryReportViewModel(ViewParams viewParams, ReportDataSourceService service,
        NavigationManager navigationManager,
        Messenger messenger, VendorService vendorService, WarehouseService warehouseService,
        DialogHelper dialogHelper,
        ColumnSelectorViewModel columnSelector, NavigationExplorer navigationExplorer,
        ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
        ICheckAdminVerificationManager checkAdminVerificationManager) : base(viewParams, service, navigationManager,
        messenger)
    {
        _reportService = service;
        _vendorService = vendorService;
        _warehouseService = warehouseService;
        _dialogHelper = dialogHelper;
        _navigationExplorer = navigationExplorer;
        _checkAdminVerificationManager = checkAdminVerificationManager;

        ColumnSelector = columnSelector;
        ListFilterDateRange = listFilterDateRangeRequiredViewModel;

        // Links the date range view model back to this screen. This is done after the property is
        // assigned, so ListFilterDateRange is not null here.
        ListFilterDateRange.ParentViewModel = this;
    }

    public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand
    {
        get
        {
            return GetAsyncCommand(() => SearchVendorsByNameCommand,
                SearchVendorsByName);
        }
    }

    public DelegateCommand OpenDetailReportCommand => GetCommand(() => OpenDetailReportCommand, OpenDetailReport);

    public SimpleAsyncDelegateCommand ExportExcelCommand =>
        GetAsyncCommand(() => ExportExcelCommand, ExportExcel);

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

    public bool SelectAll => _selectAll;

    public void SelectionChanged()
    {
        // All over an empty Items yields true, so SelectAll reads true when no rows are loaded.
        _selectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll);

        // Re-evaluates command availability after the rows' selection changes.
        RaiseCanExecuteChanged();
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        ListFilterDateRange.Initialize();

        var warehouses = await _warehouseService.GetAll(true);
        Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);
        RaisePropertyChanged(() => Warehouses);

        return true;
    }

    protected override IEnumerable<SltSummaryReportItemViewModel> MapSearchResultToItems(
        IEnumerable<SltSummaryListItemDto> items)
    {
        // Select is lazy, so each row view model is resolved from the container and linked to this
        // screen only when the sequence is enumerated. Enumerating it a second time resolves new
        // rows.
        return items.Select(x =>
        {
            var item = DependencyLocatorBase.DependencyContainer.Resolve<SltSummaryReportItemViewModel>();
            item.ParentViewModel = this;
            item.Model = x;
            return item;
        });
    }

    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();

        // The null-conditionals leave DateFrom and DateTo null when there is no date range view
        // model or no range.
        Filter.DateFrom = ListFilterDateRange?.DateRange?.StartDate;
        Filter.DateTo = ListFilterDateRange?.DateRange?.EndDate;

        Filter.VendorId = SelectedVendor?.Id;

        // Warehouses without an Id are dropped; for example, ids 3, null and 7 give [3, 7]. If
        // SelectedWarehouses is null, the whole chain short-circuits and WarehouseIds becomes null
        // rather than an empty list.
        Filter.WarehouseIds = SelectedWarehouses
            ?.Where(x => x.Id != null)
            .Select(x => x.Id!.Value)
            .ToList();
    }

    protected override async Task ClearFilter()
    {
        SelectedVendor = null;

        // This sets an empty collection, not null, so after clearing, ApplySearchParams sends an
        // empty WarehouseIds list.
        SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();

        ListFilterDateRange?.Clear();

        // Resets the flag directly instead of recomputing it from the rows.
        _selectAll = false;
        RaisePropertyChanged(() => SelectAll);

        await RefreshData();
    }

    protected override async Task<bool> InitColumnPicker()
    {
        // Builds the three picker entries in display order: Vendor, SLT Count, Warehouse. They are
        // then initialized under a fixed settings key.
        var columns = new List<ColumnSelectorItemViewModel>();

        var col = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        col.Map("Vendor", true);
        columns.Add(col);

        col = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        col.Map("SLT Count", true);
        columns.Add(col);

        col = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        col.Map("Warehouse", true);
        columns.Add(col);

        return await ColumnSelector.Init(columns, "SltSummaryReportColumns", true);
    }

    protected override void DestroyInternal()
    {
        base.DestroyInternal();
        ColumnSelector?.Destroy();
    }

    private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
    {
        var items = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter(),
            ActiveState.All, null));
        // A Skip of 0 starts a new search and replaces the list. Any other Skip appends the next
        // page.
        if (filter.Skip == 0)
        {
            Vendors = new ObservableRangeCollection<VendorListDto>(items);
        }
        else
        {
            // Relies on an earlier page with Skip 0 having created Vendors.
            Vendors.AddRange(items);
        }

        // Returns false when the page came back empty.
        return items.Any();
    }

    private bool CanSearch()
    {
        // Without a date range view model, searching is reported as not allowed.
        return ListFilterDateRange?.CanSearch() ?? false;
    }

    private async Task ExportExcel()
    {
        // Show dialog as a filedialog with the option to select where to save the file and then save the file when the user clicks the save button
        var dialog = new SaveFileDialog
        {
            FileName = nameof(SltSummaryReportViewModel),
            DefaultExt = Constants.ExcelFileExtension,
            Filter = Constants.ExcelFileFilter
        };

        // ShowDialog returns a nullable bool. Only an explicit true continues; cancel or null ends
        // the export without doing anything.
        var result = dialog.ShowDialog();
        // Process save file dialog box results
        if (result == true)
            try
            {
                // Exports using Filter as last filled by ApplySearchParams, not any selection
                // changed in the UI since then.
                await using var stream = await _reportService.BuildSltSummaryExcelReport(Filter);
                // Save the stream to a file
                var filePath = dialog.FileName;

                // FileMode.Create overwrites a file that already exists at the chosen path.
                await using var fileStream = new FileStream(filePath, FileMode.Create);
                await stream.CopyToAsync(fileStream);

                _dialogHelper.ShowDialogExport();
            }
            catch(Exception e)
            {
                // Any failure while building, writing or copying the report is shown in a dialog
                // instead of propagating.
                _dialogHelper.ShowException(e);
            }
    }

    private void OpenDetailReport()
    {
        // With no row selected, nothing is stored and no navigation happens.
        if (SelectedModel == null)
        {
            return;
        }

        // The detail filter reuses the current date range and warehouse selection, with the same
        // id filtering as ApplySearchParams. The vendor comes from the selected summary row's Id.
        // The filter is placed in ViewParams before ShowSltDetail is called.
        ViewParams["InputFilterParams"] = new SltDetailReportFilter
        {
            DateFrom = ListFilterDateRange?.DateRange?.StartDate,
            DateTo = ListFilterDateRange?.DateRange?.EndDate,
            VendorId = SelectedModel.Id,
            WarehouseIds = SelectedWarehouses
                ?.Where(x => x.Id != null)
                .Select(x => x.Id!.Value)
                .ToList()
        };

        _navigationExplorer.ShowSltDetail();
    }
}
