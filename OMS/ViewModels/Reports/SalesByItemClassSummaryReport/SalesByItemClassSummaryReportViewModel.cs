/*
 * Drives a sales summary report grouped by item class. Initialization loads the lookup lists (item
 * classes, brands, categories, departments, customer types, warehouses) and adds an entry with Id
 * -1 to most of them. It then restores selections from an optional "InputFilterParams" filter and
 * a "CustomerId" in ViewParams, and calls the base initialization last. Before each search,
 * ApplySearchParams copies the current selections into Filter, and RefreshCounters loads the
 * footer totals for that same Filter. OpenDetailReport packs the current selections into a
 * detail-report model, writes it back into the shared ViewParams, and navigates. ExportExcel saves
 * a server-built workbook for the selected rows to a file the user picks.
 */
using Microsoft.VisualStudio.Threading;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.Win32;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.ECommerce.Models.Channel;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.Department;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Dictionaries.ItemClass;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Filter.Reports.SalesByReports;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.Reports.SalesByReports;
using OMS.Models.Shared.Settings;
using OMS.Navigation;
using OMS.Reports.Client.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.User;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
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
using OMS.ViewModels.Reports.Commands;
using OMS.ViewModels.Reports.SalesByItemSummaryReport.CommissionDetailed;
using MireDex.Client.Commands;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Reports.SalesByItemClassSummaryReport;

/// <summary>
/// Rows are SalesByItemClassSummaryReportItemViewModel instances built from
/// SalesByItemDictionariesSummaryListItemDto results. Filter is a
/// SalesByItemDictionariesSummaryFilter that this class fills on every search.
/// </summary>
public class
    SalesByItemClassSummaryReportViewModel : BaseSalesRepReportViewModel<SalesByItemDictionariesSummaryListItemDto,
    SalesByItemDictionariesSummaryFilter, SalesByItemClassSummaryReportItemViewModel>, ICustomerReportViewModel
{
    /// <summary>
    /// This is the same ReportDataSourceService instance handed to the base constructor. This class
    /// uses it directly to load totals and to produce the Excel export.
    /// </summary>
    private readonly ReportDataSourceService _reportService;
    private readonly ItemClassService _itemClassService;
    private readonly BrandService _brandService;
    private readonly CategoryService _categoryService;
    private readonly DepartmentService _departmentService;
    private readonly WarehouseService _warehouseService;
    private readonly CustomerService _customerService;
    private readonly CustomerTypeService _customerTypeService;
    private readonly DialogHelper _dialogHelper;
    private readonly NavigationExplorer _navigationExplorer;
    /// <summary>
    /// Executed with this view model whenever SelectedCustomer is set through its property, and
    /// awaited once during initialization when a CustomerId is passed in.
    /// </summary>
    private readonly PresetSubCustomersOnReportsCommand _presetSubCustomersOnReportsCommand;
    private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;

    /// <summary>
    /// Read once in InitializeInternal to choose which warehouses to list and to set the default
    /// for HideExcludeItems.
    /// </summary>
    private readonly CompanySettingsProvider _companySettingsProvider;

    /// <summary>
    /// Only the shared services go to the base constructor; the lookup services, dialog helper and
    /// child view models are kept here for this report's own filters.
    /// </summary>
    public SalesByItemClassSummaryReportViewModel(ViewParams viewParams,
        ReportDataSourceService service, NavigationManager navigationManager, Messenger messenger,
        SalesRepresentativeService salesRepService, SecurityManager securityManager,
        ColumnSelectorViewModel columnSelector, ItemClassService itemClassService, BrandService brandService,
        CategoryService categoryService, DepartmentService departmentService, WarehouseService warehouseService,
        CustomerService customerService, CustomerTypeService customerTypeService,
        ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel, DialogHelper dialogHelper,
        NavigationExplorer navigationExplorer, SearchItemViewModel searchItemViewModel,
        SalesByItemSummaryReportCommissionDetailedViewModel commissionDetailedViewModel,
        ECommerceChannelService eCommerceChannelService,
        ICheckAdminVerificationManager checkAdminVerificationManager,
        PresetSubCustomersOnReportsCommand presetSubCustomersOnReportsCommand,
        DynamicDictionaryService dynamicDictionaryService, UserService userService,
        CompanySettingsProvider companySettingsProvider) : base(viewParams, service, navigationManager, messenger,
        salesRepService, securityManager, eCommerceChannelService, dynamicDictionaryService,
        listFilterDateRangeRequiredViewModel, userService, navigationExplorer)
    {
        _reportService = service;
        _itemClassService = itemClassService;
        _brandService = brandService;
        _categoryService = categoryService;
        _departmentService = departmentService;
        _warehouseService = warehouseService;
        _customerService = customerService;
        _customerTypeService = customerTypeService;
        _dialogHelper = dialogHelper;
        _navigationExplorer = navigationExplorer;
        _checkAdminVerificationManager = checkAdminVerificationManager;
        _presetSubCustomersOnReportsCommand = presetSubCustomersOnReportsCommand;
        _companySettingsProvider = companySettingsProvider;
        // The column selector must be assigned here, because InitColumnPicker, ApplySearchParams
        // and DestroyInternal all use it later.
        ColumnSelector = columnSelector;

        SearchItemViewModel = searchItemViewModel;
        // The item picker is wired back to this view model and its flags are set before any search
        // runs. ApplySearchParams and OpenDetailReport read its SelectedItem to filter by a single
        // item.
        SearchItemViewModel.ParentViewModel = this;
        SearchItemViewModel.IsNotNeedRefresh = true;
        SearchItemViewModel.SearchInactiveItem = true;

        CommissionDetailedViewModel = commissionDetailedViewModel;
    }

    #region Commands

    /// <summary>
    /// Pages through customers by name. SearchCustomersByName replaces or extends Customers
    /// depending on the filter's Skip.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCustomersByNameCommand,
            SearchCustomersByName);

    /// <summary>
    /// Opens the detail report for SelectedModel and does nothing when no row is selected.
    /// </summary>
    public DelegateCommand OpenDetailReportCommand => GetCommand(() => OpenDetailReportCommand, OpenDetailReport);

    /// <summary>
    /// Lets the user pick an .xlsx path, then writes the export for the rows currently selected.
    /// </summary>
    public SimpleAsyncDelegateCommand ExportExcelCommand =>
        GetAsyncCommand(() => ExportExcelCommand, ExportExcel);

    #endregion

    #region Children

    private SearchItemViewModel _searchItemViewModel;
    public SearchItemViewModel SearchItemViewModel { get => _searchItemViewModel; set { _searchItemViewModel = value; RaisePropertyChanged(() => SearchItemViewModel); } }

    public SalesByItemSummaryReportCommissionDetailedViewModel CommissionDetailedViewModel { get; }

    #endregion

    #region Properties

    private ObservableRangeCollection<NameDescriptionDto> _itemClasses;
    /// <summary>
    /// Includes the "NO Item Class" entry with Id -1 that InitializeInternal appends after the
    /// service results.
    /// </summary>
    public ObservableRangeCollection<NameDescriptionDto> ItemClasses
    {
        get => _itemClasses;
        set { _itemClasses = value; RaisePropertyChanged(() => ItemClasses); }
    }

    private ObservableRangeCollection<NameDescriptionDto> _selectedItemClasses;
    /// <summary>
    /// Stays null until InitializeInternal restores a selection or ClearFilter sets an empty
    /// collection. ApplySearchParams turns null into a null id list and an empty collection into an
    /// empty one.
    /// </summary>
    public ObservableRangeCollection<NameDescriptionDto> SelectedItemClasses
    {
        get => _selectedItemClasses;
        set { _selectedItemClasses = value; RaisePropertyChanged(() => SelectedItemClasses); }
    }

    private bool _includeAllItemClasses;
    /// <summary>
    /// Set quietly through its backing field in InitializeInternal and sent to the server as
    /// Filter.IncludeAllItemClasses.
    /// </summary>
    public bool IncludeAllItemClasses
    {
        get => _includeAllItemClasses;
        set { _includeAllItemClasses = value; RaisePropertyChanged(() => IncludeAllItemClasses); }
    }

    private ObservableRangeCollection<BrandDto> _brands;
    public ObservableRangeCollection<BrandDto> Brands
    {
        get => _brands;
        set { _brands = value; RaisePropertyChanged(() => Brands); }
    }

    private ObservableRangeCollection<BrandDto> _selectedBrands;
    public ObservableRangeCollection<BrandDto> SelectedBrands
    {
        get => _selectedBrands;
        set { _selectedBrands = value; RaisePropertyChanged(() => SelectedBrands); }
    }

    private bool _includeAllBrands;
    public bool IncludeAllBrands
    {
        get => _includeAllBrands;
        set { _includeAllBrands = value; RaisePropertyChanged(() => IncludeAllBrands); }
    }

    private ObservableRangeCollection<CategoryDto> _categories;
    public ObservableRangeCollection<CategoryDto> Categories
    {
        get => _categories;
        set { _categories = value; RaisePropertyChanged(() => Categories); }
    }

    private ObservableRangeCollection<CategoryDto> _selectedCategories;
    public ObservableRangeCollection<CategoryDto> SelectedCategories
    {
        get => _selectedCategories;
        set { _selectedCategories = value; RaisePropertyChanged(() => SelectedCategories); }
    }

    private bool _includeAllCategories;
    public bool IncludeAllCategories
    {
        get => _includeAllCategories;
        set { _includeAllCategories = value; RaisePropertyChanged(() => IncludeAllCategories); }
    }

    private ObservableRangeCollection<NameDto> _departments;
    public ObservableRangeCollection<NameDto> Departments
    {
        get => _departments;
        set { _departments = value; RaisePropertyChanged(() => Departments); }
    }

    private ObservableRangeCollection<NameDto> _selectedDepartments;
    public ObservableRangeCollection<NameDto> SelectedDepartments
    {
        get => _selectedDepartments;
        set { _selectedDepartments = value; RaisePropertyChanged(() => SelectedDepartments); }
    }

    private ObservableRangeCollection<OMS.Models.Shared.Warehouse.WarehouseDto> _warehouses;
    public ObservableRangeCollection<OMS.Models.Shared.Warehouse.WarehouseDto> Warehouses
    {
        get => _warehouses;
        set { _warehouses = value; RaisePropertyChanged(() => Warehouses); }
    }

    private ObservableRangeCollection<OMS.Models.Shared.Warehouse.WarehouseDto> _selectedWarehouses;
    public ObservableRangeCollection<OMS.Models.Shared.Warehouse.WarehouseDto> SelectedWarehouses
    {
        get => _selectedWarehouses;
        set { _selectedWarehouses = value; RaisePropertyChanged(() => SelectedWarehouses); }
    }

    private ObservableRangeCollection<Models.Shared.Customer.CustomerShortDto> _customers;
    public ObservableRangeCollection<Models.Shared.Customer.CustomerShortDto> Customers
    {
        get => _customers;
        set { _customers = value; RaisePropertyChanged(() => Customers); }
    }

    private Models.Shared.Customer.CustomerShortDto _selectedCustomer;
    public Models.Shared.Customer.CustomerShortDto SelectedCustomer
    {
        get => _selectedCustomer;
        // The preset command is started without being awaited; Forget discards the returned task.
        // Initialization writes the backing field instead and awaits the command itself, so it
        // does not run twice.
        set { _selectedCustomer = value; RaisePropertyChanged(() => SelectedCustomer); _presetSubCustomersOnReportsCommand.ExecuteAsync(this).Forget(); }
    }

    /// <summary>
    /// No code in this class assigns CustomerIds. ApplySearchParams passes whatever value it holds
    /// straight to Filter.CustomerIds.
    /// </summary>
    public IList<long> CustomerIds { get; set; }

    private ObservableRangeCollection<CustomerTypeDto> _customerTypes;
    public ObservableRangeCollection<CustomerTypeDto> CustomerTypes
    {
        get => _customerTypes;
        set { _customerTypes = value; RaisePropertyChanged(() => CustomerTypes); }
    }

    private ObservableRangeCollection<CustomerTypeDto> _selectedCustomerTypes;
    public ObservableRangeCollection<CustomerTypeDto> SelectedCustomerTypes
    {
        get => _selectedCustomerTypes;
        set { _selectedCustomerTypes = value; RaisePropertyChanged(() => SelectedCustomerTypes); }
    }

    private bool _excludeInReview;
    public bool ExcludeInReview
    {
        get => _excludeInReview;
        set { _excludeInReview = value; RaisePropertyChanged(() => ExcludeInReview); }
    }

    private bool _includeProforma;
    /// <summary>
    /// Holds the inverse of the filter's ExcludeProforma flag. For example, ExcludeProforma = true
    /// in an input filter gives IncludeProforma = false, and ApplySearchParams flips it back.
    /// </summary>
    public bool IncludeProforma
    {
        get => _includeProforma;
        set { _includeProforma = value; RaisePropertyChanged(() => IncludeProforma); }
    }

    private bool _hideExcludeItems;
    /// <summary>
    /// Starts from the company setting HideExcludeItemsByDefault and is then overwritten by the
    /// input filter's value when one is present.
    /// </summary>
    public bool HideExcludeItems
    {
        get => _hideExcludeItems;
        set { _hideExcludeItems = value; RaisePropertyChanged(() => HideExcludeItems); }
    }

    private SaleOrderShippingStatus? _selectedSaleOrderShippingStatus;
    public SaleOrderShippingStatus? SelectedSaleOrderShippingStatus
    {
        get => _selectedSaleOrderShippingStatus;
        set { _selectedSaleOrderShippingStatus = value; RaisePropertyChanged(() => SelectedSaleOrderShippingStatus); }
    }

    /// <summary>
    /// This is a plain auto-property with no change notification, so code that sets it raises
    /// PropertyChanged by hand. The column visibility lambdas in InitColumnPicker read it each time
    /// they are evaluated.
    /// </summary>
    public bool ShowCost { get; set; }

    private decimal _totalSales;
    /// <summary>
    /// This and the following totals are filled only by RefreshCounters and keep their previous
    /// values when the totals call returns null.
    /// </summary>
    public decimal TotalSales
    {
        get => _totalSales;
        set { _totalSales = value; RaisePropertyChanged(() => TotalSales); }
    }

    private decimal _totalCredits;
    /// <summary>
    /// Filled from the totals' TotalReturns field, not from a field named credits.
    /// </summary>
    public decimal TotalCredits
    {
        get => _totalCredits;
        set { _totalCredits = value; RaisePropertyChanged(() => TotalCredits); }
    }

    private decimal _totalDiscount;
    public decimal TotalDiscount
    {
        get => _totalDiscount;
        set { _totalDiscount = value; RaisePropertyChanged(() => TotalDiscount); }
    }

    private decimal _total;
    public decimal Total
    {
        get => _total;
        set { _total = value; RaisePropertyChanged(() => Total); }
    }

    private decimal _totalQtySold;
    public decimal TotalQtySold
    {
        get => _totalQtySold;
        set { _totalQtySold = value; RaisePropertyChanged(() => TotalQtySold); }
    }

    private decimal _totalQtyReturned;
    public decimal TotalQtyReturned
    {
        get => _totalQtyReturned;
        set { _totalQtyReturned = value; RaisePropertyChanged(() => TotalQtyReturned); }
    }

    private decimal _totalCost;
    public decimal TotalCost
    {
        get => _totalCost;
        set { _totalCost = value; RaisePropertyChanged(() => TotalCost); }
    }

    private decimal _totalCOGS;
    public decimal TotalCOGS
    {
        get => _totalCOGS;
        set { _totalCOGS = value; RaisePropertyChanged(() => TotalCOGS); }
    }

    private decimal _totalLandedCost;
    public decimal TotalLandedCost
    {
        get => _totalLandedCost;
        set { _totalLandedCost = value; RaisePropertyChanged(() => TotalLandedCost); }
    }

    private decimal _totalGrossMargin;
    public decimal TotalGrossMargin
    {
        get => _totalGrossMargin;
        set { _totalGrossMargin = value; RaisePropertyChanged(() => TotalGrossMargin); }
    }

    private decimal _totalGrossMarginPercent;
    public decimal TotalGrossMarginPercent
    {
        get => _totalGrossMarginPercent;
        set { _totalGrossMarginPercent = value; RaisePropertyChanged(() => TotalGrossMarginPercent); }
    }

    private bool _selectAll;
    /// <summary>
    /// Has no setter; only SelectionChanged and ClearFilter change the backing field.
    /// </summary>
    public bool SelectAll => _selectAll;

    /// <summary>
    /// Recomputes SelectAll as true only when every row is selected; because All returns true on an
    /// empty sequence, an empty Items list also gives true. It then refreshes the commands'
    /// can-execute state.
    /// </summary>
    public void SelectionChanged()
    {
        _selectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll);

        RaiseCanExecuteChanged();
    }

    #endregion

    #region Methods

    /// <summary>
    /// Returns a fresh Guid on every call, so no two calls ever produce equal ids, even for
    /// identical ViewParams.
    /// </summary>
    public override object GetHashId(ViewParams viewParams)
    {
        return Guid.NewGuid();
    }

    /// <summary>
    /// Runs after the base class has processed ViewParams. It keeps the incoming filter for
    /// InitializeInternal and seeds the date range from the filter's DateFrom and DateTo.
    /// </summary>
    protected override void InitViewParamsInternal()
    {
        base.InitViewParamsInternal();

        if (ViewParams.HasValue<SalesByItemDictionariesSummaryFilter>("InputFilterParams"))
        {
            _initFilter = ViewParams.Get<SalesByItemDictionariesSummaryFilter>("InputFilterParams");
            InitDateRange = new DateRange { StartDate = _initFilter.DateFrom, EndDate = _initFilter.DateTo };
        }
    }

    /// <summary>
    /// Null when no "InputFilterParams" were passed, which is why every use in InitializeInternal
    /// goes through the null-conditional operator.
    /// </summary>
    private SalesByItemDictionariesSummaryFilter _initFilter;

    /// <summary>
    /// The order matters. Sales reps and all lookup lists are loaded first, so the restore steps
    /// below can match ids against objects that are already in the lists. The base initialization
    /// runs last, after every selection is in place.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        await InitializeSalesRepsInternal();

        var itemClasses = (await _itemClassService.GetAll()).ToList();
        // The entry with Id -1 lets the user pick items that have no item class. ApplySearchParams
        // sends it as id -1, and the restore step below uses it to decide IncludeAllItemClasses.
        // Brands, categories, departments and customer types get the same kind of entry.
        itemClasses.Add(new ItemClassDto {Id = -1, Name = "NO Item Class"});
        ItemClasses = new ObservableRangeCollection<NameDescriptionDto>(itemClasses);

        var brands = (await _brandService.GetAll()).ToList();
        brands.Add(new BrandDto {Id = -1, Name = "NO Brand"});
        Brands = new ObservableRangeCollection<BrandDto>(brands);

        var categories = (await _categoryService.GetAll(false)).ToList();
        categories.Add(new CategoryDto {Id = -1, Name = "NO Category"});
        Categories = new ObservableRangeCollection<CategoryDto>(categories);

        var departments = (await _departmentService.Search(new DepartmentsFilter())).ToList();
        departments.Add(new DepartmentDto {Id = -1, Name = "NO Department"});
        Departments = new ObservableRangeCollection<NameDto>(departments);

        var customerTypes = (await _customerTypeService.Search(new CustomerTypeFilter())).ToList();
        customerTypes.Add(new CustomerTypeDto {Id = -1, Name = "NO Customer Type"});
        CustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(customerTypes);

        var settings = await _companySettingsProvider.Get();
        // When ShowWarehouseTypeStoreInStoreDropdown is false, warehouses are requested with
        // WarehouseAllocationType.StoreIStore; otherwise null is passed as the allocation type.
        var warehouses = await _warehouseService.GetAllByAllocationType(!settings.ShowWarehouseTypeStoreInStoreDropdown ? WarehouseAllocationType.StoreIStore : null);
        // Set through the property, so the UI is notified; the input filter may replace this value
        // further down.
        HideExcludeItems = settings.HideExcludeItemsByDefault;
        Warehouses = new ObservableRangeCollection<OMS.Models.Shared.Warehouse.WarehouseDto>(warehouses);

        // Each StringIds entry may hold several ids separated by semicolons. For example, ["3; 7",
        // "-1"] splits into "3", " 7" and "-1", which TrimStart and Convert.ToInt64 turn into 3, 7
        // and -1. Any piece that is not numeric makes Convert.ToInt64 throw.
        if (_initFilter?.StringIds?.Count > 0)
        {
            var itemClassIds = _initFilter.StringIds.SelectMany(x => x.Split(";")).Select(x => Convert.ToInt64(x.TrimStart())).ToList();

            var selectedItemClasses =
                ItemClasses.WhereInBy(itemClassIds, (itemClass, id) => itemClass.Id == id).ToList();
            // True when none of the matched classes is the Id -1 entry. For example, ids [3, 7]
            // give true and [3, -1] give false. An empty match also gives true, because All on an
            // empty sequence is true. Writing the backing field raises no change notification.
            _includeAllItemClasses = selectedItemClasses.All(x => x.Id != -1);
            SelectedItemClasses = new ObservableRangeCollection<NameDescriptionDto>(selectedItemClasses);
        }

        // The backing field is written directly to skip the setter's fire-and-forget call; the
        // preset command is then awaited, so it finishes before the rest of initialization.
        var customerId = ViewParams.Get<long?>("CustomerId");
        if (customerId != null)
        {
            var customer = await _customerService.LoadById(customerId.Value);
            _selectedCustomer = customer;
            await _presetSubCustomersOnReportsCommand.ExecuteAsync(this);
        }
        
        if (_initFilter?.WarehouseIds?.Any() == true)
        {
            // Keeps only the loaded warehouses whose Id appears in the filter, so ids missing from
            // the list are silently dropped.
            var selectedWarehouses = Warehouses
                .WhereInBy(_initFilter.WarehouseIds, (warehouse, id) => warehouse.Id == id)
                .ToList();
            SelectedWarehouses = new ObservableRangeCollection<OMS.Models.Shared.Warehouse.WarehouseDto>(selectedWarehouses);
        }


        if (_initFilter?.CustomerTypeIds?.Any() == true)
        {
            // Uses the local list, whose objects are the same ones placed in CustomerTypes, so the
            // selection matches items in that collection.
            var items = customerTypes.WhereInBy(_initFilter.CustomerTypeIds, (customerType, id) => customerType.Id == id)
                .ToList();
            SelectedCustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(items);
        }


        // Sales reps from the input filter are applied only when CanChangeSalesRep is true;
        // otherwise the selection the base class set up is left as it is.
        if ((_initFilter?.SalesRepIds?.Count ?? 0) > 0 && CanChangeSalesRep)
        {
            var items = SalesReps
                .WhereInBy(_initFilter.SalesRepIds, (salesRep, id) => salesRep.Id == id)
                .ToList();
            SelectedSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(items);
        }

        // Without an input filter, costs are hidden. PropertyChanged is raised by hand because
        // ShowCost has no notifying setter.
        ShowCost = _initFilter?.ShowCost ?? false;
        RaisePropertyChanged(() => ShowCost);

        if (_initFilter != null)
        {
            // These are backing-field writes, so no change notifications fire during
            // initialization.
            _hideExcludeItems = _initFilter.HideExcludeItems;
            _selectedSaleOrderShippingStatus = _initFilter.SaleOrderShippingStatus;
            ExcludeChannels = _initFilter.ExcludeChannels;
            _includeProforma = !_initFilter.ExcludeProforma;
            _excludeInReview = _initFilter.ExcludeInReview;

            // Channels are matched by their CustomerId, not their channel Id, which mirrors how
            // ApplySearchParams sends channels as customer ids. Channels without a CustomerId can
            // never be selected here.
            if (_initFilter.ChannelCustomerIds?.Count > 0)
            {
                var channels = Channels.Where(s => s.CustomerId.HasValue)
                    .Where(s => _initFilter.ChannelCustomerIds.Contains(s.CustomerId.Value)).Select(s => s);

                SelectedChannels = new ObservableCollection<ECommerceChannelListItemDto>(channels);
            }
        }

        // The base initialization runs after all selections are restored, and its result becomes
        // the result of this method.
        return await base.InitializeInternal();
    }


    /// <summary>
    /// Select is deferred, so a row view model is resolved from the container only when the
    /// sequence is enumerated. Each new enumeration creates new instances.
    /// </summary>
    protected override IEnumerable<SalesByItemClassSummaryReportItemViewModel> MapSearchResultToItems(
        IEnumerable<SalesByItemDictionariesSummaryListItemDto> items)
    {
        return items.Select(x =>
        {
            var vm = DependencyLocatorBase.DependencyContainer.Resolve<SalesByItemClassSummaryReportItemViewModel>();
            vm.ParentViewModel = this;
            vm.Model = x;
            return vm;
        });
    }

    /// <summary>
    /// For every selection, a null collection gives a null id list and entries with a null Id are
    /// skipped. The Id -1 entries pass through as -1. GroupBy is always forced to ItemClass,
    /// whatever the base class set.
    /// </summary>
    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();
        Filter.ItemClassIds =
            SelectedItemClasses?.Where(x => x.Id != null).Select(x => x.Id.Value).ToList();
        Filter.BrandIds = SelectedBrands?.Where(x => x.Id != null).Select(x => x.Id.Value).ToList();
        Filter.CategoryIds = SelectedCategories?.Where(x => x.Id != null).Select(x => x.Id.Value).ToList();
        Filter.DepartmentIds = SelectedDepartments?.Where(x => x.Id != null).Select(x => x.Id.Value).ToList();
        Filter.SalesRepIds = SelectedSalesReps?.Where(x => x.Id != null).Select(x => x.Id.Value).ToList();
        Filter.GroupBy = GroupByReports.ItemClass;

        Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id != null).Select(x => x.Id.Value).ToList();
        Filter.CustomerIds = CustomerIds;
        // Channels are sent as the customer ids extracted from the selected channels, matching how
        // InitializeInternal restores channels by CustomerId.
        Filter.ChannelCustomerIds = SelectedChannels.ExtractCustomerIds();
        Filter.ExcludeChannels = ExcludeChannels;
        Filter.CustomerTypeIds = SelectedCustomerTypes?.Where(x => x.Id != null).Select(x => x.Id.Value).ToList();
        Filter.ExcludeInReview = ExcludeInReview;
        // IncludeProforma is inverted here, since the filter holds the exclude form.
        Filter.ExcludeProforma = !IncludeProforma;
        Filter.ShowCost = ShowCost;
        Filter.ItemId = SearchItemViewModel?.SelectedItem?.Id;
        Filter.IncludeAllBrands = IncludeAllBrands;
        Filter.IncludeAllCategories = IncludeAllCategories;
        Filter.IncludeAllItemClasses = IncludeAllItemClasses;
        Filter.HideExcludeItems = HideExcludeItems;
        Filter.SaleOrderShippingStatus = SelectedSaleOrderShippingStatus;
        Filter.CreatedBy = SelectedUser?.Id;
        Filter.AltSalesRepIds = SelectedAltSalesReps?.Where(x => x.Id != null).Select(x => x.Id.Value).ToList();
        // ShowCost is re-announced and the column selector refreshed, so the ShowCost-dependent
        // columns re-evaluate their visibility for the new search.
        RaisePropertyChanged(() => ShowCost);

        ColumnSelector.Refresh();
    }


    /// <summary>
    /// Resets selections to empty collections rather than null, so the next ApplySearchParams sends
    /// empty id lists. Setting SelectedCustomer through its property also fires the preset command.
    /// HideExcludeItems is reset to false, not to the company default. The data is reloaded once
    /// everything is cleared.
    /// </summary>
    protected override async Task ClearFilter()
    {
        await base.ClearFilter();

        SelectedItemClasses = new ObservableRangeCollection<NameDescriptionDto>();
        SelectedBrands = new ObservableRangeCollection<BrandDto>();
        SelectedCategories = new ObservableRangeCollection<CategoryDto>();
        SelectedDepartments = new ObservableRangeCollection<NameDto>();
        SelectedWarehouses = new ObservableRangeCollection<OMS.Models.Shared.Warehouse.WarehouseDto>();
        SelectedCustomer = null;
        SelectedCustomerTypes = new ObservableRangeCollection<CustomerTypeDto>();
        ExcludeInReview = false;
        IncludeProforma = false;
        HideExcludeItems = false;
        SelectedSaleOrderShippingStatus = null;
        IncludeAllBrands = false;
        IncludeAllCategories = false;
        IncludeAllItemClasses = false;

        _selectAll = false;
        RaisePropertyChanged(() => SelectAll);

        SearchItemViewModel?.Clear();
        await RefreshData();
    }

    protected override async Task RefreshCounters()
    {
        // Uses the Filter built by ApplySearchParams, so the totals match the listed rows.
        var data = await _reportService.LoadSalesByItemDictionariesSummaryTotals(Filter);
        // On a null response, every total keeps its previous value instead of being zeroed.
        if (data == null)
        {
            return;
        }

        TotalSales = data.TotalSales;
        TotalCredits = data.TotalReturns;
        TotalDiscount = data.DiscountTotal;
        Total = data.TotalAmount;
        TotalCost = data.TotalCost;
        TotalCOGS = data.TotalCOGS;
        TotalLandedCost = data.TotalLandedCost;
        TotalGrossMargin = data.TotalGrossMargin;
        TotalGrossMarginPercent = data.TotalGrossMarginPercent;
        TotalQtySold = data.TotalQtySold;
        TotalQtyReturned = data.TotalQtyReturned;
    }


    /// <summary>
    /// Builds the column list in display order. Columns given a visibility lambda are shown only
    /// while ShowCost is true, because the lambda is stored and evaluated later, not here. The list
    /// is handed to ColumnSelector.Init under a fixed key specific to this report.
    /// </summary>
    protected override async Task<bool> InitColumnPicker()
    {
        // A local factory resolves a fresh column view model from the container and maps it with
        // its header, the flag true, and the optional visibility check.
        ColumnSelectorItemViewModel CreateColumn(string header, Func<bool> isVisible = null)
        {
            var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map(header, true, isVisible);
            return column;
        }

        var columns = new List<ColumnSelectorItemViewModel>();
        columns.Add(CreateColumn("Class"));
        columns.Add(CreateColumn("Qty Sold"));
        columns.Add(CreateColumn("Sales"));
        columns.Add(CreateColumn("Shipping Charge", () => ShowCost));
        columns.Add(CreateColumn("Qty Returned"));
        columns.Add(CreateColumn("Credits"));
        columns.Add(CreateColumn("Discount"));
        columns.Add(CreateColumn("Total Sales"));

        columns.Add(CreateColumn("Percent"));
        columns.Add(CreateColumn("Total Cost", () => ShowCost));
        columns.Add(CreateColumn("COGS", () => ShowCost));
        columns.Add(CreateColumn("Landed Cost", () => ShowCost));
        columns.Add(CreateColumn("Channel Commission", () => ShowCost));
        columns.Add(CreateColumn("Channel Fee", () => ShowCost));
        columns.Add(CreateColumn("Freight Charge", () => ShowCost));
        columns.Add(CreateColumn("Other Cost", () => ShowCost));
        columns.Add(CreateColumn("Net Total", () => ShowCost));
        columns.Add(CreateColumn("Net %", () => ShowCost));
        return await ColumnSelector.Init(columns, "SalesByItemClassSummaryReportColumns");
    }


    /// <summary>
    /// The base cleanup runs first; the null-conditional covers a column selector that was never
    /// assigned.
    /// </summary>
    protected override void DestroyInternal()
    {
        base.DestroyInternal();
        ColumnSelector?.Destroy();
    }

    #region Private

    /// <summary>
    /// Paged lookup. A request with Skip == 0 starts a new result list, and any later page is
    /// appended to the existing Customers. It returns true when the page held at least one
    /// customer, so an empty page reports false.
    /// </summary>
    private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
    {
        var data =
            await _customerService.SearchCustomersByName(filter, true);
        if (filter.Skip == 0)
        {
            Customers = new ObservableRangeCollection<Models.Shared.Customer.CustomerShortDto>(data);
        }
        else
        {
            Customers.AddRange(data);
        }

        return data.Any();
    }

    /// <summary>
    /// Returns false when there is no date-range view model; otherwise the answer comes from the
    /// date range itself.
    /// </summary>
    private bool CanSearch()
    {
        return ListFilterDateRange?.CanSearch() ?? false;
    }

    /// <summary>
    /// Nothing happens if the dialog is cancelled. Each selected row contributes its Model.Ids, so
    /// with no rows selected an empty list is sent together with the current Filter.
    /// FileMode.Create overwrites an existing file, and both streams are disposed before the alert
    /// is shown.
    /// </summary>
    private async Task ExportExcel()
    {
        SaveFileDialog saveFileDialog = new SaveFileDialog();
        saveFileDialog.Filter = "Excel Worksheets|*.xlsx";
        if (saveFileDialog.ShowDialog() == true)
        {
            var ids = Items.Where(x => x.Selected).Select(x => x.Model.Ids).ToList();
            await using var stream =
                await _reportService.ExportExcelSalesByItemDictionariesSummaryReport(Filter, ids);
            await using (var fileStream = new FileStream(saveFileDialog.FileName, FileMode.Create, FileAccess.Write))
            {
                await stream.CopyToAsync(fileStream);
            }

            _dialogHelper.ShowAlert("Export completed.");
        }
    }

    /// <summary>
    /// Most values are read from the current UI selections. Brands, categories, departments and
    /// both kinds of sales reps are copied from Filter instead, so they reflect the last
    /// ApplySearchParams rather than any later, unsearched changes.
    /// </summary>
    private void OpenDetailReport()
    {
        if (SelectedModel == null)
        {
            return;
        }

        var initFilter = new SalesByItemDetailReportInitModel
        {
            DateFrom = ListFilterDateRange?.DateRange?.StartDate,
            DateTo = ListFilterDateRange?.DateRange?.EndDate,
            ShowCost = ShowCost,
            HideExcludeItems = HideExcludeItems
        };
        initFilter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id != null).Select(x => x.Id.Value).ToList();
        initFilter.ExcludeChannels = ExcludeChannels;
        initFilter.ChannelIds = SelectedChannels?.Where(x => x.Id != null).Select(x => x.Id.Value).ToList();
        initFilter.CustomerTypes = SelectedCustomerTypes?.Where(x => x.Id != null).Select(x => x.Id.Value).ToList();
        initFilter.CustomerId = SelectedCustomer?.Id;
        initFilter.ItemId = SearchItemViewModel.SelectedItem?.Id;

        //list of brands
        initFilter.Brands = Filter.BrandIds;

        //list of categories
        initFilter.Categories = Filter.CategoryIds;

        //list of departments
        initFilter.Departments = Filter.DepartmentIds;

        //list of reps
        initFilter.SalesRepIds = Filter.SalesRepIds;

        //list of alt reps
        initFilter.AltSalesRepIds = Filter.AltSalesRepIds;
        // exclude in review

        initFilter.ExcludeInReview = ExcludeInReview;

        // Sizes and colors are projected to id lists through NotEmptyList.
        initFilter.SizeIds = SelectedSizes.NotEmptyList(x => x.Id);
        initFilter.ColorIds = SelectedColors.NotEmptyList(x => x.Id);
        initFilter.SaleOrderShippingStatus = SelectedSaleOrderShippingStatus;
        initFilter.CreatedById = SelectedUser?.Id;
        initFilter.IncludeProforma = IncludeProforma;

        // A row's Name may join several class names with semicolons. For example, "Shoes; Bags"
        // becomes ["Shoes", "Bags"], and each name is matched against ItemClasses by exact Name to
        // recover its id. The "NO Item Class" entry can match this way too.
        var classNames = SelectedModel.Name.Split(';').Select(x => x.TrimStart()).ToList();
        initFilter.ItemClasses = ItemClasses.Where(x => x.Id != null && classNames.Contains(x.Name)).Select(x => x.Id.Value).ToList();

        // Writes into the shared ViewParams under the same "CustomerId" and "InputFilterParams"
        // keys this view model reads during its own initialization, then navigates.
        ViewParams["CustomerId"] = SelectedCustomer?.Id;
        ViewParams["InputFilterParams"] = initFilter;
        _navigationExplorer.ShowSalesByItemSummary();
    }

    #endregion

    #endregion
}
