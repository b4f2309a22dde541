/*
 * Runs a receiving-by-vendor detail report screen. It loads the filter choice lists, copies the
 * user's choices into the report filter before each search, turns result rows into item view
 * models and fetches the summary totals. Start values can come from a filter passed in the view
 * parameters under "InputFilterParams": InitViewParamsInternal stores it, and InitializeInternal
 * applies it while the six list loaders run in parallel. ApplySearchParams copies screen state
 * into Filter, so a new filter control needs a line there and a reset in ClearFilter.
 * Purchase-order and cost columns show or hide with the ShowPurchaseOrders and ShowCost flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Dictionaries.Department;
using OMS.Models.Shared.Dictionaries.ItemClass;
using OMS.Models.Shared.Filter.Receiving;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Reports.Receiving;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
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
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item;
using SimpleInjector;

namespace OMS.ViewModels.Reports.ReceivingByVendorDetailReport;

public partial class ReceivingByVendorDetailReportViewModel : BaseSalesRepReportViewModel<ReceivingByVendorDetailListItemDto,
    ReceivingByVendorDetailReportFilter, ReceivingByVendorDetailReportItemViewModel>
{
    private readonly ReportDataSourceService _reportService;
    private readonly VendorService _vendorService;
    private readonly WarehouseService _warehouseService;
    private readonly ItemClassService _itemClassService;
    private readonly BrandService _brandService;
    private readonly CategoryService _categoryService;
    private readonly DepartmentService _departmentService;
    private readonly DialogHelper _dialogHelper;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;

    /// <summary>
    /// Vendors holds search results rather than a full list; it stays null until LoadVendors or
    /// SearchVendorsByName fills it.
    /// </summary>
    private ObservableRangeCollection<VendorListDto> _vendors;
    private VendorListDto _selectedVendor;
    private ObservableRangeCollection<WarehouseDto> _warehouses;
    private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;
    private ObservableRangeCollection<NameDescriptionDto> _itemClasses;
    private ObservableRangeCollection<NameDescriptionDto> _selectedItemClasses;
    private ObservableRangeCollection<BrandDto> _brands;
    private ObservableRangeCollection<BrandDto> _selectedBrands;
    private ObservableRangeCollection<CategoryDto> _categories;
    private ObservableRangeCollection<CategoryDto> _selectedCategories;
    private ObservableRangeCollection<NameDto> _departments;
    private ObservableRangeCollection<NameDto> _selectedDepartments;
    private bool _showPurchaseOrders;
    private bool _showCost;
    private bool _includeAllBrands;
    private bool _includeAllCategories;
    private bool _includeAllItemClasses;
    /// <summary>
    /// The totals below come from RefreshCounters, not from summing the loaded Items.
    /// </summary>
    private decimal _totalReceivedQty;
    private decimal _totalReceivedAmount;
    private decimal _totalQtyReturn;
    private decimal _totalReturnAmount;
    private decimal _totalExpenses;
    private decimal _totalLandedCost;
    private decimal _totalCost;
    private decimal _totalVendorOpenBalance;
    /// <summary>
    /// Written only by SelectionChanged and ClearFilter; the SelectAll property has no setter.
    /// </summary>
    private bool _selectAll;
    private bool _includeProformaBills;
    private bool _includeInReviewBills;

    #region Commands

    /// <summary>
    /// Paged vendor lookup: the first page replaces Vendors and later pages are appended to it.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand => GetAsyncCommand(() =>
        SearchVendorsByNameCommand, SearchVendorsByName);

    public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);

    #endregion

    #region Properties

    /// <summary>
    /// The filter passed in by the caller, or null when the screen opens with no parameters; the
    /// initial load reads it.
    /// </summary>
    public ReceivingByVendorDetailReportFilter InitFilter { get; set; }

    public ObservableRangeCollection<VendorListDto> Vendors
    {
        get => _vendors;
        set { _vendors = value; RaisePropertyChanged(() => Vendors); }
    }

    public VendorListDto SelectedVendor
    {
        get => _selectedVendor;
        set { _selectedVendor = value; RaisePropertyChanged(() => SelectedVendor); }
    }

    public SearchItemViewModel SearchItemViewModel { get; }

    public ObservableRangeCollection<WarehouseDto> Warehouses
    {
        get => _warehouses;
        set { _warehouses = value; RaisePropertyChanged(() => Warehouses); }
    }

    public ObservableRangeCollection<WarehouseDto> SelectedWarehouses
    {
        get => _selectedWarehouses;
        set { _selectedWarehouses = value; RaisePropertyChanged(() => SelectedWarehouses); }
    }

    public ObservableRangeCollection<NameDescriptionDto> ItemClasses
    {
        get => _itemClasses;
        set { _itemClasses = value; RaisePropertyChanged(() => ItemClasses); }
    }

    public ObservableRangeCollection<NameDescriptionDto> SelectedItemClasses
    {
        get => _selectedItemClasses;
        set { _selectedItemClasses = value; RaisePropertyChanged(() => SelectedItemClasses); }
    }

    public ObservableRangeCollection<BrandDto> Brands
    {
        get => _brands;
        set { _brands = value; RaisePropertyChanged(() => Brands); }
    }

    public ObservableRangeCollection<BrandDto> SelectedBrands
    {
        get => _selectedBrands;
        set { _selectedBrands = value; RaisePropertyChanged(() => SelectedBrands); }
    }

    public ObservableRangeCollection<CategoryDto> Categories
    {
        get => _categories;
        set { _categories = value; RaisePropertyChanged(() => Categories); }
    }

    public ObservableRangeCollection<CategoryDto> SelectedCategories
    {
        get => _selectedCategories;
        set { _selectedCategories = value; RaisePropertyChanged(() => SelectedCategories); }
    }

    public ObservableRangeCollection<NameDto> Departments
    {
        get => _departments;
        set { _departments = value; RaisePropertyChanged(() => Departments); }
    }

    public ObservableRangeCollection<NameDto> SelectedDepartments
    {
        get => _selectedDepartments;
        set { _selectedDepartments = value; RaisePropertyChanged(() => SelectedDepartments); }
    }

    /// <summary>
    /// Read by ApplySearchParams and by the visibility predicates of eight purchase-order columns
    /// in InitColumnPicker.
    /// </summary>
    public bool ShowPurchaseOrders { get => _showPurchaseOrders; set { _showPurchaseOrders = value; RaisePropertyChanged(() => ShowPurchaseOrders); } }

    /// <summary>
    /// Read by ApplySearchParams and by the visibility predicates of six cost columns in
    /// InitColumnPicker.
    /// </summary>
    public bool ShowCost { get => _showCost; set { _showCost = value; RaisePropertyChanged(() => ShowCost); } }

    public bool IncludeAllCategories
    {
        get => _includeAllCategories;
        set { _includeAllCategories = value; RaisePropertyChanged(() => IncludeAllCategories); }
    }

    public bool IncludeAllBrands
    {
        get => _includeAllBrands;
        set { _includeAllBrands = value; RaisePropertyChanged(() => IncludeAllBrands); }
    }

    public bool IncludeAllItemClasses
    {
        get => _includeAllItemClasses;
        set { _includeAllItemClasses = value; RaisePropertyChanged(() => IncludeAllItemClasses); }
    }

    public decimal TotalReceivedQty
    {
        get => _totalReceivedQty;
        set { _totalReceivedQty = value; RaisePropertyChanged(() => TotalReceivedQty); }
    }

    public decimal TotalReceivedAmount
    {
        get => _totalReceivedAmount;
        set { _totalReceivedAmount = value; RaisePropertyChanged(() => TotalReceivedAmount); }
    }
    public decimal TotalQtyReturn
    {
        get => _totalQtyReturn;
        set { _totalQtyReturn = value; RaisePropertyChanged(() => TotalQtyReturn); }
    }
    public decimal TotalReturnAmount
    {
        get => _totalReturnAmount;
        set { _totalReturnAmount = value; RaisePropertyChanged(() => TotalReturnAmount); }
    }
    public decimal TotalExpenses
    {
        get => _totalExpenses;
        set { _totalExpenses = value; RaisePropertyChanged(() => TotalExpenses); }
    }
    public decimal TotalLandedCost
    {
        get => _totalLandedCost;
        set { _totalLandedCost = value; RaisePropertyChanged(() => TotalLandedCost); }
    }
    public decimal TotalCost
    {
        get => _totalCost;
        set { _totalCost = value; RaisePropertyChanged(() => TotalCost); }
    }
    public decimal TotalVendorOpenBalance
    {
        get => _totalVendorOpenBalance;
        set { _totalVendorOpenBalance = value; RaisePropertyChanged(() => TotalVendorOpenBalance); }
    }

    /// <summary>
    /// True when every row in Items is checked; Enumerable.All also makes it true when Items is
    /// empty.
    /// </summary>
    public bool SelectAll => _selectAll;

    public bool IncludeProformaBills
    {
        get => _includeProformaBills;
        set { _includeProformaBills = value; RaisePropertyChanged(() => IncludeProformaBills); }
    }

    public bool IncludeInReviewBills
    {
        get => _includeInReviewBills;
        set { _includeInReviewBills = value; RaisePropertyChanged(() => IncludeInReviewBills); }
    }

    #endregion

    /// <summary>
    /// Most services go to the base class; the rest are kept in fields for the list loaders, the
    /// vendor search, the totals and the company defaults.
    /// </summary>
    public ReceivingByVendorDetailReportViewModel(ViewParams viewParams, ReportDataSourceService service,
        OMS.ViewModels.Core.Navigation.NavigationManager navigationManager, Messenger messenger,
        ColumnSelectorViewModel columnSelector, VendorService vendorService, WarehouseService warehouseService,
        SalesRepresentativeService salesRepService, ItemClassService itemClassService, BrandService brandService,
        DepartmentService departmentService, CategoryService categoryService,
        DynamicDictionaryService dynamicDictionaryService, SecurityManager securityManager,
        ECommerceChannelService eCommerceChannelService, DialogHelper dialogHelper,
        CheckAdminVerificationManager checkAdminVerificationManager,
        ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel, SearchItemViewModel searchItemViewModel, ITransactionNavigationHelper transactionNavigationHelper,
        CompanySettingsProvider companySettingsProvider, UserService userService,
        OMS.Navigation.NavigationExplorer navigationExplorer)
        : base(viewParams, service, navigationManager, messenger, salesRepService, securityManager,
            eCommerceChannelService, dynamicDictionaryService, listFilterDateRangeRequiredViewModel, userService,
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
        _checkAdminVerificationManager = checkAdminVerificationManager;
        // ColumnSelector must be set here, because InitColumnPicker, ApplySearchParams and
        // DestroyInternal all call it.
        ColumnSelector = columnSelector;
        SearchItemViewModel = searchItemViewModel;
        _transactionNavigationHelper = transactionNavigationHelper;
        _companySettingsProvider = companySettingsProvider;
        // The item picker gets this view model as its parent, and its flags are set before the
        // first use in InitializeInternal.
        SearchItemViewModel.ParentViewModel = this;
        SearchItemViewModel.IsNotNeedRefresh = true;
        SearchItemViewModel.SearchInactiveItem = true;
    }

    #region Handlers

    /// <summary>
    /// Called when a row's check state changes. It recomputes the select-all state from every row
    /// and then refreshes the can-execute state of the commands.
    /// </summary>
    public void SelectionChanged()
    {
        _selectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll, false);

        RaiseCanExecuteChanged();
    }

    #endregion
    
    /// <summary>
    /// Each call returns a fresh Guid, so no two calls give equal hash ids, even for the same
    /// parameters.
    /// </summary>
    public override object GetHashId(ViewParams viewParams)
    {
        return Guid.NewGuid();
    }

    /// <summary>
    /// Only stores the incoming filter. The choice lists and defaults are applied from it later in
    /// InitializeInternal, so this must run first for the passed values to take effect.
    /// </summary>
    protected override void InitViewParamsInternal()
    {
        if (ViewParams.HasValue<ReceivingByVendorDetailReportFilter>("InputFilterParams"))
        {
            InitFilter = ViewParams.Get<ReceivingByVendorDetailReportFilter>("InputFilterParams");
        }
    }

    protected override async Task<bool> InitializeInternal()
    {
        // A date range is built when either end is set, and the other end may still be null; for
        // example, DateFrom set and DateTo null gives an open-ended range.
        if (InitFilter?.DateFrom != null || InitFilter?.DateTo != null)
        {
            InitDateRange = new OMS.Shared.Common.DateRange.DateRange(InitFilter.DateFrom, InitFilter.DateTo);
        }

        List<Task> tasks = new List<Task>();

        // The item lookup runs alongside the list loaders instead of being awaited on its own.
        if (InitFilter?.ItemId != null)
        {
            tasks.Add(SearchItemViewModel.SetItemIdAsync(InitFilter.ItemId));
        }

        // Task.Run starts each loader on the thread pool, so the six loads and their service calls
        // overlap; none depends on another.
        tasks.Add(Task.Run(LoadVendors));
        tasks.Add(Task.Run(LoadWarehouses));
        tasks.Add(Task.Run(LoadItemClasses));
        tasks.Add(Task.Run(LoadBrands));
        tasks.Add(Task.Run(LoadCategories));
        tasks.Add(Task.Run(LoadDepartments));

        // With an incoming filter, its flags win. Otherwise the Proforma and InReview bill options
        // default to the company settings, fetched while the loaders are still running.
        if (InitFilter != null)
        {
            IncludeAllItemClasses = InitFilter.IncludeAllItemClasses;
            IncludeAllBrands = InitFilter.IncludeAllBrands;
            IncludeAllCategories = InitFilter.IncludeAllCategories;
            
            InitColorIds = InitFilter.ColorIds;
            InitSizeIds = InitFilter.SizeIds;

            ShowCost = InitFilter.ShowCost;
            IncludeInReviewBills = InitFilter.IncludeInReviewBills;
            IncludeProformaBills = InitFilter.IncludeProformaBills;
        }
        else
        {
            CompanySettingsDto u = await _companySettingsProvider.Get();
            IncludeProformaBills = u.IncludeProformaBillsInVendorCenter;
            IncludeInReviewBills = u.IncludeInReviewBillsInVendorCenter;
        }

        // All loaders finish before base initialization, so the lists and selected values already
        // exist when the base class starts its own work.
        await Task.WhenAll(tasks);

        return await base.InitializeInternal();
    }

    #region Private methods

    /// <summary>
    /// Returns whether this page held any vendors. For example, Skip 0 with 20 hits replaces the
    /// list and returns true, while Skip 20 with 0 hits leaves Vendors unchanged and returns false.
    /// </summary>
    private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
    {
        IList<VendorListDto> vendors = await _vendorService.SearchVendors(
            VendorBaseFilter.FromNameFilter(
                filter.GetNameFilter()));

        if (filter.Skip == 0)
        {
            Vendors = new ObservableRangeCollection<VendorListDto>(vendors);
        }
        else
        {
            // Appending assumes an earlier Skip 0 call created Vendors; before that it is null
            // unless LoadVendors set it.
            Vendors.AddRange(vendors);
        }

        return vendors.Any();
    }

    /// <summary>
    /// Runs before a search and copies every screen control into Filter on top of what the base
    /// class applies.
    /// </summary>
    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();

        // An unset vendor or item gives a null id rather than an empty value.
        Filter.VendorId = SelectedVendor?.Id;
        Filter.ItemId = SearchItemViewModel?.SelectedItem?.Id;
        // Each id list is null when its selection collection is null and otherwise skips entries
        // without an Id. For example, brands with Ids 3, null and -1 give [3, -1], and -1 is the
        // id of the added "NO ..." choice.
        Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id != null).Select(x => x.Id.Value).ToList();
        Filter.ItemClassIds = SelectedItemClasses?.Where(x => x.Id != null).Select(x => x.Id.Value).ToList();
        Filter.IncludeAllItemClasses = IncludeAllItemClasses;
        Filter.BrandIds = SelectedBrands?.Where(x => x.Id != null).Select(x => x.Id.Value).ToList();
        Filter.IncludeAllBrands = IncludeAllBrands;
        Filter.CategoryIds = SelectedCategories?.Where(x => x.Id != null).Select(x => x.Id.Value).ToList();
        Filter.IncludeAllCategories = IncludeAllCategories;
        Filter.DepartmentIds = SelectedDepartments?.Where(x => x.Id != null).Select(x => x.Id.Value).ToList();
        Filter.ShowPurchaseOrders = ShowPurchaseOrders;
        Filter.ShowCost = ShowCost;
        Filter.IncludeInReviewBills = IncludeInReviewBills;
        Filter.IncludeProformaBills = IncludeProformaBills;

        // Both column flags are raised again, and the column selector is refreshed after Filter is
        // filled, so column visibility matches the flags this search used.
        RaisePropertyChanged(nameof(ShowCost), false);
        RaisePropertyChanged(nameof(ShowPurchaseOrders), false);
        ColumnSelector.Refresh();
    }

    /// <summary>
    /// Clears every filter control back to blank and then reloads.
    /// </summary>
    protected override async Task ClearFilter()
    {
        await base.ClearFilter();

        SelectedVendor = null;

        SearchItemViewModel?.Clear();

        // Selections are reset to empty collections rather than null, so the next
        // ApplySearchParams sends empty id lists instead of null ones.
        SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();

        SelectedItemClasses = new ObservableRangeCollection<NameDescriptionDto>();
        IncludeAllItemClasses = false;

        SelectedBrands = new ObservableRangeCollection<BrandDto>();
        IncludeAllBrands = false;

        SelectedCategories = new ObservableRangeCollection<CategoryDto>();
        IncludeAllCategories = false;

        SelectedDepartments = new ObservableRangeCollection<NameDto>();

        ShowPurchaseOrders = false;
        ShowCost = false;

        // Both bill options reset to false here, not to the company-setting defaults that
        // InitializeInternal uses when there is no incoming filter.
        IncludeInReviewBills = false;
        IncludeProformaBills = false;

        _selectAll = false;
        RaisePropertyChanged(nameof(SelectAll), false);

        // Runs last, after every control is cleared, so the reload uses the blank filter.
        await RefreshData();
    }

    /// <summary>
    /// Wraps each result row in an item view model resolved from the container, pointing back to
    /// this screen so rows can reach it.
    /// </summary>
    protected override IEnumerable<ReceivingByVendorDetailReportItemViewModel> MapSearchResultToItems(
        IEnumerable<ReceivingByVendorDetailListItemDto> items)
    {
        // The Select is lazy, so each enumeration of the result resolves a new set of item view
        // models.
        return items.Select(x =>
        {
            var orderVm =
                DependencyLocatorBase.DependencyContainer.Resolve<ReceivingByVendorDetailReportItemViewModel>();
            orderVm.ParentViewModel = this;
            orderVm.Model = x;

            return orderVm;
        });
    }

    /// <summary>
    /// Loads the totals with the same Filter that ApplySearchParams filled, so the totals match the
    /// listed rows.
    /// </summary>
    protected override async Task RefreshCounters()
    {
        var totals = await _reportService.LoadReceivingByVendorDetailReportTotals(Filter);

        // When the service returns null, the totals from the previous search stay on screen
        // unchanged.
        if (totals == null)
        {
            return;
        }

        TotalReceivedQty = totals.TotalReceivedQty;
        TotalReceivedAmount = totals.TotalReceivedAmount;
        TotalQtyReturn = totals.TotalQtyReturn;
        TotalReturnAmount = totals.TotalReturnAmount;
        TotalExpenses = totals.TotalExpenses;
        TotalLandedCost = totals.TotalLandedCost;
        TotalCost = totals.TotalCost;
        TotalVendorOpenBalance = totals.TotalVendorOpenBalance;
    }

    /// <summary>
    /// Sets up 21 report columns. Eight show only with ShowPurchaseOrders, six only with ShowCost,
    /// and seven have no condition.
    /// </summary>
    protected override async Task<bool> InitColumnPicker()
    {
        List<ColumnSelectorItemViewModel> columns = new List<ColumnSelectorItemViewModel>();

        ColumnSelectorItemViewModel column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Order Type", true);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        // The predicate is a lambda, so it reads the current ShowPurchaseOrders value each time it
        // is evaluated, not the value at setup.
        column.Map("PO Date", true, () => ShowPurchaseOrders);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("PO #", true, () => ShowPurchaseOrders);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("SLT #", true, () => ShowPurchaseOrders);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Vendor Name", true);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Vendor PO #", true, () => ShowPurchaseOrders);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Expected Date", true, () => ShowPurchaseOrders);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Qty on PO / Open on Order Qty", true, () => ShowPurchaseOrders);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("PO Amount / Received Amount", true, () => ShowPurchaseOrders);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("PO Status", true, () => ShowPurchaseOrders);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Bill # / VC #", true);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Reference #", true);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Received Qty", true);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        // Every amount column depends on ShowCost, while the quantity columns beside them always
        // show.
        column.Map("Received Amount", true, () => ShowCost);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Qty Return", true);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Return Amount", true, () => ShowCost);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Total Expenses", true, () => ShowCost);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Landed Cost", true, () => ShowCost);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Total Cost", true, () => ShowCost);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Store", true);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Vendor Open Balance", true, () => ShowCost);
        columns.Add(column);

        // The string key ties the column choices to this report, separately from other column
        // pickers.
        return await ColumnSelector.Init(columns, "ReceivingByVendorDetailReportColumns", true);
    }

    /// <summary>
    /// The column selector is destroyed after the base cleanup; the null check covers a screen
    /// whose ColumnSelector was never set.
    /// </summary>
    protected override void DestroyInternal()
    {
        base.DestroyInternal();

        ColumnSelector?.Destroy();
    }

    /// <summary>
    /// Returns false when there is no date-range control, so searching needs that control and its
    /// own check to pass.
    /// </summary>
    private bool CanSearch()
    {
        return ListFilterDateRange?.CanSearch() ?? false;
    }

    #region Load Params

    /// <summary>
    /// Loads only the vendor named by the incoming filter. The choice list then holds just that
    /// vendor, pre-selected; with no vendor id, Vendors stays null until a search.
    /// </summary>
    private async Task LoadVendors()
    {
        if (InitFilter?.VendorId is { } vendorId)
        {
            VendorListDto vendor = await _vendorService.LoadById(vendorId);
            Vendors = new ObservableRangeCollection<VendorListDto>(new[] { vendor });
            SelectedVendor = vendor;
        }
    }

    /// <summary>
    /// Loads all warehouses, then pre-selects those whose Id matches one of the incoming
    /// WarehouseIds; ids with no match are dropped.
    /// </summary>
    private async Task LoadWarehouses()
    {
        IList<WarehouseDto> warehouses = await _warehouseService.GetAll(true);
        Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);

        if (InitFilter?.WarehouseIds?.Count > 0)
        {
            List<WarehouseDto> selectedWarehouse = Warehouses
                .WhereInBy(InitFilter.WarehouseIds, (warehouse, id) => warehouse.Id == id).ToList();

            SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>(selectedWarehouse);
        }
    }

    private async Task LoadItemClasses()
    {
        // The service result is copied into a new list before the extra entry is added.
        List<ItemClassDto> itemClasses = (await _itemClassService.GetAll()).ToList();

        // Appends a choice with Id -1 to the end of the list. Selecting it puts -1 into
        // ItemClassIds through ApplySearchParams, and an incoming ItemClassIds containing -1
        // pre-selects it.
        itemClasses.Add(new ItemClassDto
        {
            Id = -1,
            Name = "NO Item Class"
        });

        ItemClasses = new ObservableRangeCollection<NameDescriptionDto>(itemClasses);

        if (InitFilter?.ItemClassIds?.Count > 0)
        {
            List<NameDescriptionDto> selectedItemClasses = ItemClasses
                .WhereInBy(InitFilter.ItemClassIds, (itemClass, id) => itemClass.Id == id).ToList();

            SelectedItemClasses = new ObservableRangeCollection<NameDescriptionDto>(selectedItemClasses);
        }
    }

    private async Task LoadBrands()
    {
        // Works like LoadItemClasses: a "NO Brand" choice with Id -1 is appended, then incoming
        // BrandIds are matched against the full list.
        List<BrandDto> brands = (await _brandService.GetAll()).ToList();

        brands.Add(new BrandDto
        {
            Id = -1,
            Name = "NO Brand"
        });

        Brands = new ObservableRangeCollection<BrandDto>(brands);

        if (InitFilter?.BrandIds?.Count > 0)
        {
            List<BrandDto> selectedBrands = Brands.WhereInBy(InitFilter.BrandIds, (brand, id) => brand.Id == id)
                .ToList();

            SelectedBrands = new ObservableRangeCollection<BrandDto>(selectedBrands);
        }
    }

    private async Task LoadCategories()
    {
        // Works like LoadBrands, with a "NO Category" choice with Id -1 matched against the
        // incoming CategoryIds.
        List<CategoryDto> categories = (await _categoryService.GetAll(false, false)).ToList();

        categories.Add(new CategoryDto
        {
            Id = -1,
            Name = "NO Category"
        });

        Categories = new ObservableRangeCollection<CategoryDto>(categories);

        if (InitFilter?.CategoryIds?.Count > 0)
        {
            List<CategoryDto> selectedCategories = Categories
                .WhereInBy(InitFilter.CategoryIds, (category, id) => category.Id == id).ToList();

            SelectedCategories = new ObservableRangeCollection<CategoryDto>(selectedCategories);
        }
    }

    private async Task LoadDepartments()
    {
        // Unlike the other loaders, this adds the -1 "NO Department" choice straight into the list
        // returned by the service, without copying it first.
        var departments = await _departmentService.GetAll();
        departments.Add(new DepartmentDto
        {
            Id = -1,
            Name = "NO Department"
        });
        Departments = new ObservableRangeCollection<NameDto>(departments);

        // Incoming DepartmentIds are matched by Id against the full list, including the -1 choice,
        // and ids with no match are dropped.
        if (InitFilter?.DepartmentIds?.Count > 0)
        {
            List<NameDto> selectedDepartments = Departments
                .WhereInBy(InitFilter.DepartmentIds, (department, id) => department.Id == id).ToList();

            SelectedDepartments = new ObservableRangeCollection<NameDto>(selectedDepartments);
        }
    }

    #endregion

    #endregion
}
