/*
 * Drives the daily sold-by-vendor report. The user picks a vendor, an item, a description and
 * categories, and ApplySearchParams copies them onto Filter. The base report class runs the search
 * and turns each result row into an item view model through MapSearchResultToItems, while
 * RefreshCounters loads the footer totals for the same Filter. Commands look up vendors a page at
 * a time, export the current filter to an Excel file, and open the Sold by Vendor detail report
 * for the selected row. Categories are loaded in InitializeInternal before base initialization
 * runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Vendor;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Filter.Reports;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Reports.Vendor;
using OMS.Models.Shared.SqlTypes;
using OMS.Models.Shared.Vendor;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item;

namespace OMS.ViewModels.Reports.DailySoldByVendorReport;

public class DailySoldByVendorReportViewModel : BaseReportViewModel<DailySoldByVendorListItemDto, DailySoldByVendorFilter, DailySoldByVendorReportItemViewModel>
{
    private readonly VendorService _vendorService;
    private readonly ReportDataSourceService _reportService;
    private readonly CategoryService _categoryService;
    private readonly DialogHelper _dialogHelper;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
    
    /// <summary>
    /// Besides storing the services, ties the injected search-item view model to this report and
    /// sets its flags. DestroyInternal later clears that parent link.
    /// </summary>
    public DailySoldByVendorReportViewModel(
        ViewParams viewParams, 
        ReportDataSourceService service, 
        NavigationManager navigationManager, 
        Messenger messenger, 
        VendorService vendorService, 
        CategoryService categoryService, 
        DialogHelper dialogHelper, 
        SearchItemViewModel searchItemViewModel, 
        ColumnSelectorViewModel columnSelector, 
        ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel, 
        ICheckAdminVerificationManager checkAdminVerificationManager, 
        DynamicDictionaryService dynamicDictionaryService, 
        NavigationExplorer navigationExplorer) : base(viewParams, service, navigationManager, messenger, dynamicDictionaryService, listFilterDateRangeRequiredViewModel, navigationExplorer)
    {
        _vendorService = vendorService;
        _categoryService = categoryService;
        _reportService = service;
        _dialogHelper = dialogHelper;
        _navigationExplorer = navigationExplorer;
        _checkAdminVerificationManager = checkAdminVerificationManager;
        SearchItemViewModel = searchItemViewModel;
        SearchItemViewModel.ParentViewModel = this;
        SearchItemViewModel.IsNotNeedRefresh = true;
        SearchItemViewModel.SearchInactiveItem = true;
        ColumnSelector = columnSelector;
    }

    #region commands

    /// <summary>
    /// The vendor lookup is paged by the SearchFilterModel it receives, and SearchVendorsByName
    /// reports whether a page returned anything.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand => base.GetAsyncCommand(() => SearchVendorsByNameCommand, SearchVendorsByName);
    public SimpleAsyncDelegateCommand OpenDetailReportCommand => base.GetAsyncCommand(() => OpenDetailReportCommand, OpenDetailReport);
    public SimpleAsyncDelegateCommand ExportExcelCommand => base.GetAsyncCommand(() => ExportExcelCommand, ExportExcel);

    #endregion

    #region props

    public SearchItemViewModel SearchItemViewModel { get; }
    

    
    private string _description;
    public string Description
    {
        get => _description;
        set
        {
            _description = value;
            RaisePropertyChanged(() => Description);
        }
    }


    /// <summary>
    /// Replaced when the first vendor page arrives (Skip 0) and appended to for later pages.
    /// </summary>
    private ObservableRangeCollection<VendorListDto> _vendors;
    public ObservableRangeCollection<VendorListDto> Vendors
    {
        get => _vendors;
        set
        {
            _vendors = value;
            RaisePropertyChanged(() => Vendors);
        }
    }


    private VendorListDto _selectedVendor;
    public VendorListDto SelectedVendor
    {
        get => _selectedVendor;
        set
        {
            _selectedVendor = value;
            RaisePropertyChanged(() => SelectedVendor);
        }
    }



    private ObservableRangeCollection<CategoryDto> _categories;
    public ObservableRangeCollection<CategoryDto> Categories
    {
        get => _categories;
        set
        {
            _categories = value;
            RaisePropertyChanged(() => Categories);
        }
    }



    /// <summary>
    /// Only entries with an Id reach Filter.CategoryIds. When this is null, CategoryIds becomes
    /// null; when it is empty, CategoryIds is an empty list.
    /// </summary>
    private ObservableRangeCollection<CategoryDto> _selectedCategories;
    public ObservableRangeCollection<CategoryDto> SelectedCategories
    {
        get => _selectedCategories;
        set
        {
            _selectedCategories = value;
            RaisePropertyChanged(() => SelectedCategories);
        }
    }


    /// <summary>
    /// The four totals are written only by RefreshCounters. They keep their previous values when
    /// the service returns no totals.
    /// </summary>
    private decimal _totalSalesAmount;
    public decimal TotalSalesAmount
    {
        get => _totalSalesAmount;
        set
        {
            _totalSalesAmount = value;
            RaisePropertyChanged(() => TotalSalesAmount);
        }
    }

    private decimal _totalReturnAmount;
    public decimal TotalReturnAmount
    {
        get => _totalReturnAmount;
        set
        {
            _totalReturnAmount = value;
            RaisePropertyChanged(() => TotalReturnAmount);
        }
    }


    private decimal _totalDiscount;
    public decimal TotalDiscount
    {
        get => _totalDiscount;
        set
        {
            _totalDiscount = value;
            RaisePropertyChanged(() => TotalDiscount);
        }
    }


    private decimal _totalAmount;
    public decimal TotalAmount
    {
        get => _totalAmount;
        set
        {
            _totalAmount = value;
            RaisePropertyChanged(() => TotalAmount);
        }
    }


    private bool _selectAll;
    /// <summary>
    /// True only when every item is selected. All() over an empty Items list also yields true.
    /// </summary>
    public bool SelectAll => _selectAll;

    #endregion


    #region methods

    /// <summary>
    /// Recomputes SelectAll from the current items, then refreshes command can-execute states,
    /// since they may depend on the selection.
    /// </summary>
    public void SelectionChanged()
    {
        _selectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll);
        RaiseCanExecuteChanged();
    }
    
    /// <summary>
    /// The category list is filled before the base initialization runs, and the base result decides
    /// the return value.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        IList<CategoryDto> categories = await _categoryService.GetAll(false, false);
        Categories = new ObservableRangeCollection<CategoryDto>(categories);
        
        return await base.InitializeInternal();
    }

    /// <summary>
    /// Select is deferred, so every enumeration of the returned sequence resolves fresh item view
    /// models from the container. Each one gets this report as its parent and the DTO as its Model.
    /// </summary>
    protected override IEnumerable<DailySoldByVendorReportItemViewModel> MapSearchResultToItems(IEnumerable<DailySoldByVendorListItemDto> items)
    {
        return items.Select(x =>
        {
            var result = DependencyLocatorBase.DependencyContainer.Resolve<DailySoldByVendorReportItemViewModel>();
            result.ParentViewModel = this;
            result.Model = x;
            return result;
        });
    }

    /// <summary>
    /// The base parameters are applied first and then overlaid with this report's fields. The
    /// null-conditional chains leave VendorId and ItemId null when nothing is picked.
    /// </summary>
    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();
        Filter.VendorId = SelectedVendor?.Id;
        Filter.ItemId = SearchItemViewModel?.SelectedItem?.Id;
        Filter.Description = Description;
        Filter.CategoryIds = SelectedCategories?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
    }

    /// <summary>
    /// Resets every report-specific input and the select-all flag, then reloads data, so the list
    /// and totals reflect the cleared filter.
    /// </summary>
    protected override async Task ClearFilter()
    {
        await base.ClearFilter();
        
        Description = null;
        SelectedVendor = null;
        SelectedCategories = new ObservableRangeCollection<CategoryDto>();
        SearchItemViewModel.Clear();
        _selectAll = false;
        RaisePropertyChanged(() => SelectAll);
        
        await RefreshData();
    }

    /// <summary>
    /// Totals are fetched separately from the list rows, using the same Filter instance.
    /// </summary>
    protected override async Task RefreshCounters()
    {
        DailySoldByVendorReportTotalsDto totalsDto = await _reportService.LoadDailySoldByVendorReportTotals(Filter);

        if (totalsDto == null)
        {
            return;
        }
        
        TotalSalesAmount = totalsDto.TotalSalesAmount;
        TotalReturnAmount = totalsDto.TotalReturnAmount;
        TotalDiscount = totalsDto.TotalDiscount;
        TotalAmount = totalsDto.TotalAmount;
    }

    /// <summary>
    /// Builds twelve column entries, each mapped with the flag true. It hands them to the column
    /// selector under the key "DailySoldByVendorReportColumns".
    /// </summary>
    protected override async Task<bool> InitColumnPicker()
    {
        var items = new List<ColumnSelectorItemViewModel>();
        var columns = new[]
        {
            "Date",
            "Name",
            "MPN",
            "Description",
            "Sold Qty",
            "Return Qty",
            "Qty",
            "Sale Amount",
            "Return Amount",
            "Discount",
            "Total Amount",
            "Vendor"
        };

        foreach (var column in columns)
        {
            var item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map(column, true);
            items.Add(item);
        }

        return await ColumnSelector.Init(items, "DailySoldByVendorReportColumns");
    }

    /// <summary>
    /// Detaches the shared search-item view model from this report and destroys the column
    /// selector, if one exists.
    /// </summary>
    protected override void DestroyInternal()
    {
        base.DestroyInternal();
        SearchItemViewModel.ParentViewModel = null;
        ColumnSelector?.Destroy();
    }
    
    #endregion

    #region commands methods
    
    /// <summary>
    /// Searches by name across ActiveState.All. The boolean result tells the caller whether this
    /// page had any vendors.
    /// </summary>
    private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
    {
        var result = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter(), ActiveState.All));

        if (filter.Skip == 0)
        {
            Vendors = new ObservableRangeCollection<VendorListDto>(result);
        }
        else
        {
            Vendors.AddRange(result);
        }

        return result.Any();
    }

    private bool CanSearch()
    {
        // Returns false when no date range view model exists, not only when its own check fails.
        return ListFilterDateRange?.CanSearch() ?? false;
    }

    /// <summary>
    /// The save dialog comes first. Only an explicit false (cancel) result stops before the report
    /// request.
    /// </summary>
    private async Task ExportExcel()
    {
        var saveFileDialog = new SaveFileDialog
        {
            FileName = "Daily Sold by Vendor",
            DefaultExt = ".xlsx",
            Filter = "XLSX Files (.xlsx)|*.xlsx"
        };

        bool? result = saveFileDialog.ShowDialog();
        if (result == false)
        {
            return;
        }

        Filter.IsExport = true;
        // The report stream is requested before the target file is opened. FileMode.Create then
        // overwrites any existing file at the chosen path.
        await using Stream file = await _reportService.BuildDailySoldByVendorExcelReport(Filter);
        await using var fileStream = new FileStream(saveFileDialog.FileName, FileMode.Create);
        await file.CopyToAsync(fileStream);
    }

    private async Task OpenDetailReport()
    {
        // Nothing happens without a selected row.
        if (SelectedModel == null)
        {
            return;
        }
        
        // A dated row narrows the detail report to that whole day. For example, a row stamped
        // 14:20 gives DateFrom at 00:00:00 and DateTo at 23:59:59 of the same day. A row without a
        // date falls back to the report's date range.
        ViewParams["InputFilterParams"] = new SoldByVendorFilter
        {
            DateFrom = SelectedModel.Date?.Date ?? ListFilterDateRange?.DateRange?.StartDate,
            DateTo = SelectedModel.Date != null ? SelectedModel.Date.GetValueOrDefault().Date.AddDays(1).AddSeconds(-1) : ListFilterDateRange?.DateRange?.EndDate,
            VendorId = SelectedModel.VendorId,
            ItemId = SelectedModel.Id
        };
        // A VendorId of -1 gets a local placeholder named "NO Vendor" with no service call. Any
        // other id is fetched from the vendor service, and a null id leaves InputModel unset.
        if (SelectedModel.VendorId != null)
        {
            ViewParams["InputModel"] = SelectedModel.VendorId == -1
                ? new VendorModel { Id = -1, DisplayName = "NO Vendor" }
                : await _vendorService.Get(SelectedModel.VendorId.Value);
        }

        // Navigation happens after ViewParams has been filled, so the detail report finds its
        // inputs.
        _navigationExplorer.ShowSoldByVendor();
    }

    #endregion
}
