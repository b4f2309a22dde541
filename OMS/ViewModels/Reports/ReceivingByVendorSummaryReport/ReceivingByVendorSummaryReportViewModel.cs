/*
 * Runs a receiving-by-vendor summary report screen: it loads the dictionary lists offered as
 * filters, turns the user's selections into the shared Filter, and maps result rows into item view
 * models. InitializeInternal fills categories, warehouses, item classes, brands and departments in
 * parallel, takes two bill flags from company settings, then hands over to the base
 * initialization. ApplySearchParams copies every selection into Filter, and RefreshCounters sends
 * that same Filter to fetch the footer totals. Six of the eighteen picker columns follow ShowCost.
 * OpenDetailReport packs the current selections plus the chosen row's vendor into ViewParams and
 * navigates to the detail report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Dictionaries.Department;
using OMS.Models.Shared.Dictionaries.ItemClass;
using OMS.Models.Shared.Filter.Receiving;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Reports.Receiving;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.User;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item;
using static OMS.ViewModels.Core.Locators.DependencyLocatorBase;

namespace OMS.ViewModels.Reports.ReceivingByVendorSummaryReport;

public partial class ReceivingByVendorSummaryReportViewModel : BaseSalesRepReportViewModel<ReceivingByVendorSummaryListItemDto, ReceivingByVendorSummaryReportFilter, ReceivingByVendorSummaryReportItemViewModel>
{
    /// <summary>
    /// Same service instance that is handed to the base constructor; it is kept here so
    /// RefreshCounters can request the totals directly.
    /// </summary>
    private readonly ReportDataSourceService _reportService;
    private readonly VendorService _vendorService;
    private readonly WarehouseService _warehouseService;
    private readonly ItemClassService _itemClassService;
    private readonly BrandService _brandService;
    private readonly CategoryService _categoryService;
    private readonly DepartmentService _departmentService;
    private readonly DialogHelper _dialogHelper;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
    
    /// <summary>
    /// Vendor search results, replaced or extended page by page by SearchVendorsByName.
    /// </summary>
    private ObservableRangeCollection<VendorListDto> _vendors;
    /// <summary>
    /// Null means no vendor restriction; ApplySearchParams turns a chosen vendor into a one-element
    /// id list.
    /// </summary>
    private VendorListDto _selectedVendor;

    private ObservableRangeCollection<WarehouseDto> _warehouses;
    /// <summary>
    /// Each dictionary list is paired with a Selected collection, and only the selected entries
    /// become id lists in Filter.
    /// </summary>
    private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;
    
    private ObservableRangeCollection<NameDescriptionDto> _itemClasses;
    private ObservableRangeCollection<NameDescriptionDto> _selectedItemClasses;

    private ObservableRangeCollection<BrandDto> _brands;
    private ObservableRangeCollection<BrandDto> _selectedBrands;

    private ObservableRangeCollection<CategoryDto> _categories;
    private ObservableRangeCollection<CategoryDto> _selectedCategories;

    private ObservableRangeCollection<NameDto> _departments;
    private ObservableRangeCollection<NameDto> _selectedDepartments;
    
    /// <summary>
    /// Drives both Filter.ShowCost and the visibility of the six cost columns registered in
    /// InitColumnPicker.
    /// </summary>
    private bool _showCost;

    /// <summary>
    /// These flags pass unchanged into Filter and into the detail report filter; this class does
    /// not interpret them.
    /// </summary>
    private bool _includeAllBrands;
    private bool _includeAllCategories;
    private bool _includeAllItemClasses;

    /// <summary>
    /// Footer totals, written only by RefreshCounters from the totals response.
    /// </summary>
    private decimal _totalQtyReceived;
    private decimal _totalReceived;
    private decimal _totalQtyOpenOnOrder;
    private decimal _totalOpenOnOrder;
    private decimal _totalVendorCreditQty;
    private decimal _totalVendorCreditAmount;
    private decimal _totalExpenses;
    private decimal _totalLandedCost;
    private decimal _totalCost;
    private decimal _totalQtyAvailable;
    private decimal _totalQtySold;
    private decimal _totalQtyAllocated;
    private decimal _totalQtyRequested;
    private decimal _totalOpenBalance;
    /// <summary>
    /// Written only by SelectionChanged and ClearFilter; the SelectAll property exposes it
    /// read-only.
    /// </summary>
    private bool _selectAll;
    /// <summary>
    /// Seeded from company settings in InitializeInternal and set to false by ClearFilter.
    /// </summary>
    private bool _includeProformaBills;
    private bool _includeInReviewBills;
    
    /// <summary>
    /// Bound to SearchVendorsByName, which pages vendor results into Vendors.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand =>
        GetAsyncCommand(() => SearchVendorsByNameCommand, SearchVendorsByName);

    /// <summary>
    /// Opens the detail report for SelectedModel and does nothing when no row is selected.
    /// </summary>
    public DelegateCommand OpenDetailReportCommand => GetCommand(() => OpenDetailReportCommand, OpenDetailReport);
    public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);

    public ObservableRangeCollection<VendorListDto> Vendors
    {
        get => _vendors;
        set { _vendors = value; RaisePropertyChanged(() => Vendors, false, true); }
    }

    public VendorListDto SelectedVendor
    {
        get => _selectedVendor;
        set { _selectedVendor = value; RaisePropertyChanged(() => SelectedVendor, false, true); }
    }
    
    /// <summary>
    /// Item picker set up in the constructor; its SelectedItem becomes Filter.ItemId.
    /// </summary>
    public SearchItemViewModel SearchItemViewModel { get; }
    
    public ObservableRangeCollection<WarehouseDto> Warehouses
    {
        get => _warehouses;
        set { _warehouses = value; RaisePropertyChanged(() => Warehouses, false, true); }
    }

    public ObservableRangeCollection<WarehouseDto> SelectedWarehouses
    {
        get => _selectedWarehouses;
        set { _selectedWarehouses = value; RaisePropertyChanged(() => SelectedWarehouses, false, true); }
    }
    
    public ObservableRangeCollection<NameDescriptionDto> ItemClasses
    {
        get => _itemClasses;
        set { _itemClasses = value; RaisePropertyChanged(() => ItemClasses, false, true); }
    }
    
    public ObservableRangeCollection<NameDescriptionDto> SelectedItemClasses
    {
        get => _selectedItemClasses;
        set { _selectedItemClasses = value; RaisePropertyChanged(() => SelectedItemClasses, false, true); }
    }

    public ObservableRangeCollection<BrandDto> Brands
    {
        get => _brands;
        set { _brands = value; RaisePropertyChanged(() => Brands, false, true); }
    }
    
    public ObservableRangeCollection<BrandDto> SelectedBrands
    {
        get => _selectedBrands;
        set { _selectedBrands = value; RaisePropertyChanged(() => SelectedBrands, false, true); }
    }
    
    public ObservableRangeCollection<CategoryDto> Categories
    {
        get => _categories;
        set { _categories = value; RaisePropertyChanged(() => Categories, false, true); }
    }
    
    public ObservableRangeCollection<CategoryDto> SelectedCategories
    {
        get => _selectedCategories;
        set { _selectedCategories = value; RaisePropertyChanged(() => SelectedCategories, false, true); }
    }

    public ObservableRangeCollection<NameDto> Departments
    {
        get => _departments;
        set { _departments = value; RaisePropertyChanged(() => Departments, false, true); }
    }
    
    public ObservableRangeCollection<NameDto> SelectedDepartments
    {
        get => _selectedDepartments;
        set { _selectedDepartments = value; RaisePropertyChanged(() => SelectedDepartments, false, true); }
    }
    
    public bool ShowCost { get => _showCost; set { _showCost = value; RaisePropertyChanged(() => ShowCost, false, true); } }

    public bool IncludeAllCategories
    {
        get => _includeAllCategories;
        set { _includeAllCategories = value; RaisePropertyChanged(() => IncludeAllCategories, false, true); }
    }

    public bool IncludeAllBrands
    {
        get => _includeAllBrands;
        set { _includeAllBrands = value; RaisePropertyChanged(() => IncludeAllBrands, false, true); }
    }

    public bool IncludeAllItemClasses
    {
        get => _includeAllItemClasses;
        set { _includeAllItemClasses = value; RaisePropertyChanged(() => IncludeAllItemClasses, false, true); }
    }

    public decimal TotalQtyReceived
    {
        get => _totalQtyReceived;
        set { _totalQtyReceived = value; RaisePropertyChanged(() => TotalQtyReceived, false, true); }
    }

    public decimal TotalReceived
    {
        get => _totalReceived;
        set { _totalReceived = value; RaisePropertyChanged(() => TotalReceived, false, true); }
    }

    public decimal TotalQtyOpenOnOrder
    {
        get => _totalQtyOpenOnOrder;
        set { _totalQtyOpenOnOrder = value; RaisePropertyChanged(() => TotalQtyOpenOnOrder, false, true); }
    }

    public decimal TotalOpenOnOrder
    {
        get => _totalOpenOnOrder;
        set { _totalOpenOnOrder = value; RaisePropertyChanged(() => TotalOpenOnOrder, false, true); }
    }

    public decimal TotalVendorCreditQty
    {
        get => _totalVendorCreditQty;
        set { _totalVendorCreditQty = value; RaisePropertyChanged(() => TotalVendorCreditQty, false, true); }
    }

    public decimal TotalVendorCreditAmount
    {
        get => _totalVendorCreditAmount;
        set { _totalVendorCreditAmount = value; RaisePropertyChanged(() => TotalVendorCreditAmount, false, true); }
    }

    public decimal TotalExpenses
    {
        get => _totalExpenses;
        set { _totalExpenses = value; RaisePropertyChanged(() => TotalExpenses, false, true); }
    }

    public decimal TotalLandedCost
    {
        get => _totalLandedCost;
        set { _totalLandedCost = value; RaisePropertyChanged(() => TotalLandedCost, false, true); }
    }

    public decimal TotalCost
    {
        get => _totalCost;
        set { _totalCost = value; RaisePropertyChanged(() => TotalCost, false, true); }
    }

    public decimal TotalQtyAvailable
    {
        get => _totalQtyAvailable;
        set { _totalQtyAvailable = value; RaisePropertyChanged(() => TotalQtyAvailable, false, true); }
    }

    public decimal TotalQtySold
    {
        get => _totalQtySold;
        set { _totalQtySold = value; RaisePropertyChanged(() => TotalQtySold, false, true); }
    }

    public decimal TotalQtyAllocated
    {
        get => _totalQtyAllocated;
        set { _totalQtyAllocated = value; RaisePropertyChanged(() => TotalQtyAllocated, false, true); }
    }

    public decimal TotalQtyRequested
    {
        get => _totalQtyRequested;
        set { _totalQtyRequested = value; RaisePropertyChanged(() => TotalQtyRequested, false, true); }
    }

    public decimal TotalOpenBalance
    {
        get => _totalOpenBalance;
        set { _totalOpenBalance = value; RaisePropertyChanged(() => TotalOpenBalance, false, true); }
    }

    /// <summary>
    /// No setter, so the value changes only through SelectionChanged or ClearFilter, and each of
    /// those raises the notification itself.
    /// </summary>
    public bool SelectAll => _selectAll;

    public bool IncludeProformaBills
    {
        get => _includeProformaBills;
        set { _includeProformaBills = value; RaisePropertyChanged(() => IncludeProformaBills, false, true); }
    }

    public bool IncludeInReviewBills
    {
        get => _includeInReviewBills;
        set { _includeInReviewBills = value; RaisePropertyChanged(() => IncludeInReviewBills, false, true); }
    }
    
    public ReceivingByVendorSummaryReportViewModel(
        ViewParams viewParams,
        ReportDataSourceService service,
        NavigationManager navigationManager,
        Messenger messenger,
        ColumnSelectorViewModel columnSelector,
        VendorService vendorService,
        WarehouseService warehouseService,
        SalesRepresentativeService salesRepService,
        ItemClassService itemClassService,
        BrandService brandService,
        DepartmentService departmentService,
        CategoryService categoryService,
        DynamicDictionaryService dynamicDictionaryService,
        SecurityManager securityManager,
        ECommerceChannelService eCommerceChannelService,
        NavigationExplorer navigationExplorer,
        DialogHelper dialogHelper,
        CheckAdminVerificationManager checkAdminVerificationManager,
        ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
        SearchItemViewModel searchItemViewModel,
        CompanySettingsProvider companySettingsProvider,
        UserService userService
    ) : base(
        viewParams,
        service,
        navigationManager,
        messenger,
        salesRepService,
        securityManager,
        eCommerceChannelService,
        dynamicDictionaryService,
        listFilterDateRangeRequiredViewModel,
        userService,
        navigationExplorer)
    {
        _reportService = service;
        _vendorService = vendorService;
        _warehouseService = warehouseService;
        _itemClassService = itemClassService;
        _brandService = brandService;
        _departmentService = departmentService;
        _categoryService = categoryService;
        _dialogHelper = dialogHelper;
        _navigationExplorer = navigationExplorer;
        _checkAdminVerificationManager = checkAdminVerificationManager;
        // InitColumnPicker, ApplySearchParams and DestroyInternal all work through this
        // ColumnSelector.
        ColumnSelector = columnSelector;

        SearchItemViewModel = searchItemViewModel;
        _companySettingsProvider = companySettingsProvider;
        // The item picker gets this view model as its parent and is set to include inactive items
        // in its search.
        SearchItemViewModel.ParentViewModel = this;
        SearchItemViewModel.IsNotNeedRefresh = true;
        SearchItemViewModel.SearchInactiveItem = true;
    }

    /// <summary>
    /// Called when a row's Selected flag changes. All returns true for an empty sequence, so with
    /// no rows SelectAll becomes true; with three rows of which one is unselected it becomes false.
    /// RaiseCanExecuteChanged then lets commands check again whether they can run.
    /// </summary>
    public void SelectionChanged()
    {
        _selectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll, false, true);
        this.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// A new Guid on every call means no two calls return the same id, even for identical
    /// ViewParams.
    /// </summary>
    public override object GetHashId(ViewParams viewParams) => Guid.NewGuid();

    protected override async Task<bool> InitializeInternal()
    {
        // The five dictionary loads run at the same time on the thread pool, and each writes only
        // its own collection property. WhenAll waits for all of them before company settings are
        // read; if any load throws, the await rethrows and the rest of initialization does not
        // run.
        await Task.WhenAll(
            Task.Run(async () =>
            {
                // ToList makes a copy so a sentinel entry with Id -1 can be appended after the
                // loaded categories. Item classes, brands and departments get the same treatment.
                // Because that Id has a value, ApplySearchParams passes -1 into the id list like
                // any other id.
                var categories = (await _categoryService.GetAll(false, false)).ToList();
                
                categories.Add(new CategoryDto()
                {
                    Id = -1, Name = "NO Category"
                });
                
                Categories = new(categories);
            }),
            Task.Run(async () =>
            {
                // Warehouses get no -1 entry, unlike the other four lists.
                var warehouses = await _warehouseService.GetAll(true);
                
                Warehouses = new(warehouses);
            }),
            Task.Run(async () =>
            {
                var itemClasses = (await _itemClassService.GetAll()).ToList();
                
                itemClasses.Add(new ItemClassDto()
                {
                    Id = -1, Name = "NO Item Class"
                });
                
                ItemClasses = new(itemClasses);
            }),
            Task.Run(async () =>
            {
                var brands = (await _brandService.GetAll()).ToList();
                
                brands.Add(new BrandDto()
                {
                    Id = -1, Name = "NO Brand"
                });
                
                Brands = new(brands);
            }),
            Task.Run(async () =>
            {
                // The departments result is appended to directly, without a ToList copy.
                var departments = await _departmentService.GetAll();
                
                departments.Add(new DepartmentDto()
                {
                    Id = -1, Name = "NO Department"
                });
                
                Departments = new(departments);
            })
        );

        // Settings are read after every list is loaded and before base.InitializeInternal, so both
        // bill flags already hold the company defaults when the base initialization runs.
        var settings = await _companySettingsProvider.Get();

        IncludeProformaBills = settings.IncludeProformaBillsInVendorCenter;
        IncludeInReviewBills = settings.IncludeInReviewBillsInVendorCenter;
        
        // Base initialization runs last, and its result becomes this method's result.
        return await base.InitializeInternal();
    }

    protected override IEnumerable<ReceivingByVendorSummaryReportItemViewModel> MapSearchResultToItems(
        IEnumerable<ReceivingByVendorSummaryListItemDto> items)
    {
        // Select is deferred: item view models are resolved only when the caller enumerates, and a
        // second enumeration resolves new instances.
        return items.Select(x =>
        {
            // Each row gets its own instance from the container, linked back to this view model as
            // its parent and carrying the DTO as Model.
            var vm = DependencyContainer.Resolve<ReceivingByVendorSummaryReportItemViewModel>();
            vm.ParentViewModel = this;
            vm.Model = x;

            return vm;
        });
    }
    
    protected override void ApplySearchParams()
    {
        // Base parameters are applied first, and then this screen's own fields are layered on top
        // of Filter.
        base.ApplySearchParams();
        
        // Ids stays null when no vendor is chosen, because SelectedVendor?.Id is then null, which
        // equals default for the nullable id. Choosing a vendor with Id 42 gives Ids = [42].
        Filter.Ids = SelectedVendor?.Id != default ? new List<long>()
        {
            SelectedVendor.Id.Value
        } : null;

        // ItemId stays null when no item is picked.
        Filter.ItemId = SearchItemViewModel?.SelectedItem?.Id;
        
        // Entries with a null Id are dropped. A null selection collection leaves the filter list
        // null, while an empty one, as ClearFilter sets, gives an empty list.
        Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        
        Filter.ItemClassIds = SelectedItemClasses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        
        Filter.BrandIds = SelectedBrands?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        
        Filter.CategoryIds = SelectedCategories?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        
        Filter.DepartmentIds = SelectedDepartments?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        
        // The IncludeAll flags are sent alongside the id lists rather than replacing them.
        Filter.IncludeAllBrands = IncludeAllBrands;
        Filter.IncludeAllCategories = IncludeAllCategories;
        Filter.IncludeAllItemClasses = IncludeAllItemClasses;
        
        Filter.ShowCost = ShowCost;
        
        // Both bill flags start from company settings, so a search made before the user changes
        // them uses the company defaults.
        Filter.IncludeInReviewBills = IncludeInReviewBills;
        Filter.IncludeProformaBills = IncludeProformaBills;

        // The ShowCost notification is raised again here. Then the column picker refreshes, because several columns are visible only
        // while ShowCost is true.
        RaisePropertyChanged(() => ShowCost, false, true);
        ColumnSelector.Refresh();
    }

    protected override async Task ClearFilter()
    {
        // Base clearing runs first, then the local selections are reset, and the report reloads
        // last.
        await base.ClearFilter();

        SelectedVendor = null;
        SearchItemViewModel?.Clear();

        // Fresh empty collections are used rather than null, so the next ApplySearchParams
        // produces empty id lists.
        SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
        SelectedItemClasses = new ObservableRangeCollection<NameDescriptionDto>();
        SelectedBrands = new ObservableRangeCollection<BrandDto>();
        SelectedCategories = new ObservableRangeCollection<CategoryDto>();
        SelectedDepartments = new ObservableRangeCollection<NameDto>();
        
        IncludeAllItemClasses = false;
        IncludeAllBrands = false;
        IncludeAllCategories = false;

        ShowCost = false;
        
        // Both bill flags go to false here, not back to the company-settings values loaded in
        // InitializeInternal.
        IncludeInReviewBills = false;
        IncludeProformaBills = false;

        _selectAll = false;
        RaisePropertyChanged(() => SelectAll, false, true);

        // The reload comes after every reset above, so it runs with the cleared filter.
        await RefreshData();
    }

    protected override async Task RefreshCounters()
    {
        // Totals are requested with the current Filter, so they match whatever ApplySearchParams
        // last wrote into it.
        var counters = await _reportService.LoadReceivingByVendorSummaryReportTotals(Filter);

        // A null response returns early and leaves the previous totals on screen.
        if (counters == null)
            return;
        
        TotalQtyReceived = counters.TotalQtyReceived;
        TotalReceived = counters.TotalReceived;
        TotalQtyOpenOnOrder = counters.TotalQtyOpenOnOrder;
        TotalOpenOnOrder = counters.TotalOpenOnOrder;
        TotalVendorCreditQty = counters.TotalVendorCreditQty;
        TotalVendorCreditAmount = counters.TotalVendorCreditAmount;
        TotalExpenses = counters.TotalExpenses;
        TotalLandedCost = counters.TotalLandedCost;
        TotalCost = counters.TotalCost;
        TotalQtyAvailable = counters.TotalQtyAvailable;
        TotalQtySold = counters.TotalQtySold;
        TotalQtyAllocated = counters.TotalQtyAllocated;
        TotalQtyRequested = counters.TotalQtyRequested;
        TotalOpenBalance = counters.TotalOpenBalance;
    }

    protected override async Task<bool> InitColumnPicker()
    {
        // Eighteen columns are registered in order. Each entry is a freshly resolved item, and the
        // vm variable is only reused as a name.
        var columns = new List<ColumnSelectorItemViewModel>();

        var vm = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        vm.Map("Vendor Name", true);
        columns.Add(vm);
        
        vm = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        vm.Map("Qty Received", true);
        columns.Add(vm);
        
        vm = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        // The third argument is a lambda that reads ShowCost each time it is evaluated, not a copy
        // taken when the column is built; the other five cost columns work the same way.
        vm.Map("Received", true, () => ShowCost);
        columns.Add(vm);
        
        vm = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        vm.Map("Qty Open on Order", true);
        columns.Add(vm);
        
        vm = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        vm.Map("Open on Order", true);
        columns.Add(vm);
        
        vm = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        vm.Map("Vendor Credit Qty", true);
        columns.Add(vm);
        
        vm = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        vm.Map("Vendor Credit Total", true, () => ShowCost);
        columns.Add(vm);
        
        vm = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        vm.Map("Total Expenses", true, () => ShowCost);
        columns.Add(vm);
        
        vm = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        vm.Map("Landed Cost", true, () => ShowCost);
        columns.Add(vm);
        
        vm = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        vm.Map("Total Cost", true, () => ShowCost);
        columns.Add(vm);
        
        vm = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        vm.Map("Bill Count", true);
        columns.Add(vm);
        
        vm = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        vm.Map("PO Count", true);
        columns.Add(vm);
        
        vm = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        vm.Map("VC Credit Count", true);
        columns.Add(vm);
        
        vm = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        vm.Map("Qty Available", true);
        columns.Add(vm);
        
        vm = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        vm.Map("Qty Sold", true);
        columns.Add(vm);
        
        vm = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        vm.Map("Qty Allocated", true);
        columns.Add(vm);
        
        vm = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        vm.Map("Qty Requested", true);
        columns.Add(vm);
        
        vm = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        vm.Map("Vendor Open Balance", true, () => ShowCost);
        columns.Add(vm);

        // The string key identifies this column set to the ColumnSelector, and Init's result
        // becomes this method's result.
        return await ColumnSelector.Init(columns, "ReceivingByVendorSummaryReportColumns", true);
    }

    protected override void DestroyInternal()
    {
        // Base teardown runs first, then the column selector is destroyed; the null check covers a
        // selector that was never supplied.
        base.DestroyInternal();
        
        ColumnSelector?.Destroy();
    }

    private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
    {
        // The search box's name filter becomes a vendor filter. Only Skip is read from the
        // SearchFilterModel here, to choose between replacing and appending.
        var result = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter()));

        // A Skip of 0 marks a new search and replaces Vendors, while a later page is appended to
        // the existing list.
        if (filter.Skip == 0)
        {
            Vendors = new(result);
        }
        else
        {
            Vendors.AddRange(result);
        }
        
        // Returns false once a page comes back empty, for example a second page with zero vendors.
        return result.Any();
    }
    
    private bool CanSearch()
    {
        return ListFilterDateRange?.CanSearch() ?? false;
    }
    
    private void OpenDetailReport()
    {
        // Without a selected row, nothing is stored and no navigation happens.
        if(SelectedModel == null)
            return;
        
        // The filter is written into ViewParams under "InputFilterParams" before
        // ShowReceivingByVendorDetailReport is called. VendorId comes from the selected row rather
        // than from SelectedVendor, and the dates come from the date range control, so the detail
        // report opens narrowed to that one vendor with the same other selections.
        ViewParams["InputFilterParams"] = new ReceivingByVendorDetailReportFilter()
        {
            DateFrom = ListFilterDateRange?.DateRange?.StartDate,
            DateTo = ListFilterDateRange?.DateRange?.EndDate,
            ItemId = SearchItemViewModel.SelectedItem?.Id,
            WarehouseIds = SelectedWarehouses?.NotEmptyList(x => x.Id),
            ItemClassIds = SelectedItemClasses?.NotEmptyList(x => x.Id),
            IncludeAllItemClasses = IncludeAllItemClasses,
            BrandIds = SelectedBrands?.NotEmptyList(x => x.Id),
            IncludeAllBrands = IncludeAllBrands,
            CategoryIds = SelectedCategories?.NotEmptyList(x => x.Id),
            IncludeAllCategories = IncludeAllCategories,
            DepartmentIds = SelectedDepartments?.NotEmptyList(x => x.Id),
            ColorIds = SelectedColors?.NotEmptyList(x => x.Id),
            IncludeAllColors = IncludeAllColors,
            SizeIds = SelectedSizes?.NotEmptyList(x => x.Id),
            IncludeAllSizes = IncludeAllSizes,
            VendorId = SelectedModel.Id,
            ShowCost = ShowCost,
            IncludeInReviewBills = IncludeInReviewBills,
            IncludeProformaBills = IncludeProformaBills
        };
        
        _navigationExplorer.ShowReceivingByVendorDetailReport();
    }
}
