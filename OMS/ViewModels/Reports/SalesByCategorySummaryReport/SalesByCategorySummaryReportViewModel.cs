/*
 * Drives a summary report of sales grouped by category, with totals, a column picker, Excel export
 * and a jump to a per-item report. InitViewParamsInternal reads an optional incoming filter from
 * ViewParams; InitializeInternal then loads the filter dictionaries and applies that filter, so it
 * relies on the earlier call. Before each search, ApplySearchParams copies the UI selections into
 * Filter as id lists. RefreshCounters loads the totals for that Filter, and MapSearchResultToItems
 * wraps each result row in an item view model. OpenDetailReport writes a filter built from the
 * current selections and the chosen row into ViewParams under the keys this class reads, then
 * navigates.
 */
using Microsoft.VisualStudio.Threading;
using System.IO;
using OMS.Domain.Models.Filter;
using OMS.Utils.Helpers;
using System.Collections.ObjectModel;
using OMS.Models.Shared.Reports.SalesByReports;
using OMS.Utils;
using OMS.ViewModels.Core.Locators;
using OMS.Models.Shared.Base.Filter;
using Microsoft.Win32;
using OMS.Controls;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.View.Core;
using OMS.View.Core.Enums;
using OMS.Models.Shared.Extensions;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Core.Base;
using OMS.Core.Base.Security;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.Remote.Services.Customer;
using OMS.Utils.Helpers.Messenger;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Remote.Services.ECommerce;
using OMS.ECommerce.Models.Channel;
using OMS.ViewModels.Item;
using OMS.Models.Shared.Dictionaries.ItemClass;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Department;
using OMS.Shared.Common.Extensions;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Warehouse;
using OMS.ViewModels.Reports.Commands;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.User;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.ViewModels.AdminVerification;
using OMS.Remote.Services.User;
using OMS.Shared.Common.Enums;
using OMS.Core.Providers;
using OMS.Reports.Client.Services;
using OMS.Models.Shared.Filter.Reports.SalesByReports;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Reports;

namespace OMS.ViewModels.Reports.SalesByCategorySummaryReport;

/// <summary>
/// Report rows come in as SalesByItemDictionariesSummaryListItemDto, are searched with
/// SalesByItemDictionariesSummaryFilter and are shown as SalesByCategorySummaryReportItemViewModel.
/// ICustomerReportViewModel is what lets this instance be handed to the sub-customer preset
/// command.
/// </summary>
public class SalesByCategorySummaryReportViewModel : BaseSalesRepReportViewModel<SalesByItemDictionariesSummaryListItemDto,
     SalesByItemDictionariesSummaryFilter, SalesByCategorySummaryReportItemViewModel>, ICustomerReportViewModel
{
    /// <summary>
    /// The same instance is passed to the base constructor; here it is used only to load the
    /// totals.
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
    /// Runs with this view model as its argument whenever the selected customer changes, and once
    /// during initialization.
    /// </summary>
    private readonly PresetSubCustomersOnReportsCommand _presetSubCustomersOnReportsCommand;
    private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
    private readonly CompanySettingsProvider _companySettingsProvider;

    #region Variables

    private ObservableRangeCollection<NameDescriptionDto> _itemClasses;
    private ObservableRangeCollection<NameDescriptionDto> _selectedItemClasses;
    private ObservableRangeCollection<BrandDto> _brands;
    private ObservableRangeCollection<BrandDto> _selectedBrands;
    private ObservableRangeCollection<CategoryDto> _categories;
    private ObservableRangeCollection<CategoryDto> _selectedCategories;
    private ObservableRangeCollection<NameDto> _departments;
    private ObservableRangeCollection<NameDto> _selectedDepartments;
    private ObservableRangeCollection<WarehouseDto> _warehouses;
    private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;
    private ObservableRangeCollection<CustomerShortDto> _customers;
    private CustomerShortDto _selectedCustomer;

    private ObservableRangeCollection<CustomerTypeDto> _customerTypes;
    private ObservableRangeCollection<CustomerTypeDto> _selectedCustomerTypes;

    /// <summary>
    /// Null means no shipping-status filter; it is passed to Filter as it is.
    /// </summary>
    private SaleOrderShippingStatus? _selectedSaleOrderShippingStatus;
    private bool _excludeInReview;

    private decimal _totalSales;
    private decimal _totalCredits;
    private decimal _totalDiscount;
    private decimal _total;
    private decimal _totalCOGS;
    private decimal _totalLandedCost;
    private decimal _totalGrossMargin;
    private decimal _totalGrossMarginPercent;

    private bool _selectAll;
    private decimal _totalCost;

    /// <summary>
    /// Holds the incoming filter, if any, from InitViewParamsInternal; it stays null when
    /// ViewParams has no "InputFilterParams", and every use in InitializeInternal checks for that.
    /// </summary>
    private SalesByItemDictionariesSummaryFilter _initFilter;
    private decimal _totalQtySold;
    private decimal _totalQtyReturned;
    /// <summary>
    /// The three IncludeAll flags are sent to the server as they are. The category flag is also
    /// derived from the incoming category ids during initialization.
    /// </summary>
    private bool _includeAllItemClasses;
    private bool _includeAllBrands;
    private bool _includeAllCategories;
    private bool _hideExcludeItems;
    private bool _includeProforma;

    #endregion

    #region ViewProperties

    public SalesByItemSummaryReport.CommissionDetailed.SalesByItemSummaryReportCommissionDetailedViewModel
        CommissionDetailedViewModel { get; }

    /// <summary>
    /// Its handler replaces or extends Customers page by page and reports whether a page brought
    /// results.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand
        => GetAsyncCommand(() => SearchCustomersByNameCommand, SearchCustomersByName);

      public DelegateCommand OpenDetailReportCommand => GetCommand(() => OpenDetailReportCommand, OpenDetailReport);
    public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);
    private SearchItemViewModel _searchItemViewModel;
    public SearchItemViewModel SearchItemViewModel { get => _searchItemViewModel; set { _searchItemViewModel = value; RaisePropertyChanged(() => SearchItemViewModel); } }

    public ObservableRangeCollection<NameDescriptionDto> ItemClasses
    {
        get => _itemClasses;
        set { _itemClasses = value; RaisePropertyChanged(nameof(ItemClasses)); }
    }

    public ObservableRangeCollection<NameDescriptionDto> SelectedItemClasses
    {
        get => _selectedItemClasses;
        set { _selectedItemClasses = value; RaisePropertyChanged(nameof(SelectedItemClasses)); }
    }

    public bool IncludeAllItemClasses
    {
        get => _includeAllItemClasses;
        set { _includeAllItemClasses = value; RaisePropertyChanged(nameof(IncludeAllItemClasses)); }
    }

    public ObservableRangeCollection<BrandDto> Brands
    {
        get => _brands;
        set { _brands = value; RaisePropertyChanged(nameof(Brands)); }
    }

    public ObservableRangeCollection<BrandDto> SelectedBrands
    {
        get => _selectedBrands;
        set { _selectedBrands = value; RaisePropertyChanged(nameof(SelectedBrands)); }
    }

    public bool IncludeAllBrands
    {
        get => _includeAllBrands;
        set { _includeAllBrands = value; RaisePropertyChanged(nameof(IncludeAllBrands)); }
    }

    public ObservableRangeCollection<CategoryDto> Categories
    {
        get => _categories;
        set { _categories = value; RaisePropertyChanged(nameof(Categories)); }
    }

    public ObservableRangeCollection<CategoryDto> SelectedCategories
    {
        get => _selectedCategories;
        set { _selectedCategories = value; RaisePropertyChanged(nameof(SelectedCategories)); }
    }

    public bool IncludeAllCategories
    {
        get => _includeAllCategories;
        set { _includeAllCategories = value; RaisePropertyChanged(nameof(IncludeAllCategories)); }
    }

    public ObservableRangeCollection<NameDto> Departments
    {
        get => _departments;
        set { _departments = value; RaisePropertyChanged(nameof(Departments)); }
    }

    public ObservableRangeCollection<NameDto> SelectedDepartments
    {
        get => _selectedDepartments;
        set { _selectedDepartments = value; RaisePropertyChanged(nameof(SelectedDepartments)); }
    }

    public ObservableRangeCollection<WarehouseDto> Warehouses
    {
        get => _warehouses;
        set { _warehouses = value; RaisePropertyChanged(nameof(Warehouses)); }
    }

    public ObservableRangeCollection<WarehouseDto> SelectedWarehouses
    {
        get => _selectedWarehouses;
        set { _selectedWarehouses = value; RaisePropertyChanged(nameof(SelectedWarehouses)); }
    }

    public ObservableRangeCollection<CustomerShortDto> Customers
    {
        get => _customers;
        set { _customers = value; RaisePropertyChanged(nameof(Customers)); }
    }

    public CustomerShortDto SelectedCustomer
    {
        get => _selectedCustomer;
        // The preset command is started without being awaited, so it may still be running after
        // the setter returns. Initialization sets the field instead and awaits the command itself.
        set { _selectedCustomer = value; RaisePropertyChanged(nameof(SelectedCustomer)); _presetSubCustomersOnReportsCommand.ExecuteAsync(this).Forget(); }
    }

    /// <summary>
    /// No code in this class assigns it; whatever value it holds is copied unchanged into
    /// Filter.CustomerIds on each search.
    /// </summary>
    public IList<long> CustomerIds { get; set; }

    public ObservableRangeCollection<CustomerTypeDto> CustomerTypes
    {
        get => _customerTypes;
        set { _customerTypes = value; RaisePropertyChanged(nameof(CustomerTypes)); }
    }

    public ObservableRangeCollection<CustomerTypeDto> SelectedCustomerTypes
    {
        get => _selectedCustomerTypes;
        set { _selectedCustomerTypes = value; RaisePropertyChanged(nameof(SelectedCustomerTypes)); }
    }

    public bool ExcludeInReview
    {
        get => _excludeInReview;
        set { _excludeInReview = value; RaisePropertyChanged(nameof(ExcludeInReview)); }
    }

    public bool IncludeProforma
    {
        get => _includeProforma;
        set { _includeProforma = value; RaisePropertyChanged(nameof(IncludeProforma)); }
    }

    public bool HideExcludeItems
    {
        get => _hideExcludeItems;
        set { _hideExcludeItems = value; RaisePropertyChanged(nameof(HideExcludeItems)); }
    }

    public SaleOrderShippingStatus? SelectedSaleOrderShippingStatus
    {
        get => _selectedSaleOrderShippingStatus;
        set { _selectedSaleOrderShippingStatus = value; RaisePropertyChanged(nameof(SelectedSaleOrderShippingStatus)); }
    }

    /// <summary>
    /// A plain auto-property that raises no change notification, so code that sets it or relies on
    /// it raises PropertyChanged by hand. The cost-only columns read it through their visibility
    /// lambdas.
    /// </summary>
    public bool ShowCost { get; set; }

    public decimal TotalSales
    {
        get => _totalSales;
        set { _totalSales = value; RaisePropertyChanged(nameof(TotalSales)); }
    }

    public decimal TotalCredits
    {
        get => _totalCredits;
        set { _totalCredits = value; RaisePropertyChanged(nameof(TotalCredits)); }
    }

    public decimal TotalDiscount
    {
        get => _totalDiscount;
        set { _totalDiscount = value; RaisePropertyChanged(nameof(TotalDiscount)); }
    }

    public decimal Total
    {
        get => _total;
        set { _total = value; RaisePropertyChanged(nameof(Total)); }
    }

    public decimal TotalCOGS
    {
        get => _totalCOGS;
        set { _totalCOGS = value; RaisePropertyChanged(nameof(TotalCOGS)); }
    }

    public decimal TotalCost
    {
        get => _totalCost;
        set { _totalCost = value; RaisePropertyChanged(nameof(TotalCost)); }
    }

    public decimal TotalLandedCost
    {
        get => _totalLandedCost;
        set { _totalLandedCost = value; RaisePropertyChanged(nameof(TotalLandedCost)); }
    }

    public decimal TotalGrossMargin
    {
        get => _totalGrossMargin;
        set { _totalGrossMargin = value; RaisePropertyChanged(nameof(TotalGrossMargin)); }
    }

    public decimal TotalGrossMarginPercent
    {
        get => _totalGrossMarginPercent;
        set { _totalGrossMarginPercent = value; RaisePropertyChanged(nameof(TotalGrossMarginPercent)); }
    }

    public decimal TotalQtySold
    {
        get => _totalQtySold;
        set { _totalQtySold = value; RaisePropertyChanged(nameof(TotalQtySold)); }
    }

    public decimal TotalQtyReturned
    {
        get => _totalQtyReturned;
        set { _totalQtyReturned = value; RaisePropertyChanged(nameof(TotalQtyReturned)); }
    }

    public bool SelectAll => _selectAll;

    /// <summary>
    /// Recomputes SelectAll from the rows. All on an empty Items returns true, so SelectAll becomes
    /// true when there are no rows.
    /// </summary>
    public void SelectionChanged()
    {
        _selectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll);

        RaiseCanExecuteChanged();
    }

    #endregion

    #region ViewModel implementation

    /// <summary>
    /// Dependencies are kept in fields; the shared ones also go to the base constructor. The item
    /// search is attached to this view model.
    /// </summary>
    public SalesByCategorySummaryReportViewModel(
        ViewParams viewParams,
        ReportDataSourceService service,
        NavigationManager navigationManager,
        Messenger messenger,
        SalesRepresentativeService salesRepService,
        SecurityManager securityManager,
        ColumnSelectorViewModel columnSelector,
        ItemClassService itemClassService,
        BrandService brandService,
        CategoryService categoryService,
        DepartmentService departmentService,
        WarehouseService warehouseService,
        CustomerService customerService,
        CustomerTypeService customerTypeService,
        ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
        Utils.Helpers.DialogHelper dialogHelper,
        NavigationExplorer navigationExplorer,
        SearchItemViewModel searchItemViewModel,
        SalesByItemSummaryReport.CommissionDetailed.SalesByItemSummaryReportCommissionDetailedViewModel commissionDetailedViewModel,
        ECommerceChannelService eCommerceChannelService,
        ICheckAdminVerificationManager checkAdminVerificationManager,
        PresetSubCustomersOnReportsCommand presetSubCustomersOnReportsCommand,
        DynamicDictionaryService dynamicDictionaryService,
        UserService userService,
        CompanySettingsProvider companySettingsProvider) : base(viewParams, service, navigationManager, 
        messenger, salesRepService, securityManager, eCommerceChannelService, dynamicDictionaryService, 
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

        ColumnSelector = columnSelector;
        CommissionDetailedViewModel = commissionDetailedViewModel;
        SearchItemViewModel = searchItemViewModel;
        // The item search gets this view model as its parent. It is set not to refresh on its own
        // and to include inactive items in its results.
        SearchItemViewModel.ParentViewModel = this;
        SearchItemViewModel.IsNotNeedRefresh = true;
        SearchItemViewModel.SearchInactiveItem = true;
    }

    /// <summary>
    /// Returns a new Guid on every call, whatever viewParams holds, so no two calls ever produce
    /// equal ids.
    /// </summary>
    public override object GetHashId(ViewParams viewParams)
    {
        return Guid.NewGuid();
    }

    /// <summary>
    /// The base runs first. The incoming filter is then kept for InitializeInternal, and its dates
    /// seed the initial date range, e.g. DateFrom and DateTo from a caller become StartDate and
    /// EndDate.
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
    /// The dictionaries are loaded first, each with an extra "NO …" entry of Id -1, and then the
    /// incoming filter is matched against them. The base initialization runs last, after every
    /// selection is in place.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        await InitializeSalesRepsInternal();
        var itemClasses = (await _itemClassService.GetAll()).ToList();
        // The Id -1 entry goes at the end of the list. Because it has an Id, selecting it sends -1
        // to the server like any real id.
        itemClasses.Add(new ItemClassDto { Id = -1, Name = "NO Item Class" });
        ItemClasses = new ObservableRangeCollection<NameDescriptionDto>(itemClasses);
        var brands = (await _brandService.GetAll()).ToList();
        brands.Add(new BrandDto { Id = -1, Name = "NO Brand" });
        Brands = new ObservableRangeCollection<BrandDto>(brands);
        var categoryList = (await _categoryService.GetAll()).ToList();
        categoryList.Add(new CategoryDto { Id = -1, Name = "NO Category" });
        Categories = new ObservableRangeCollection<CategoryDto>(categoryList);
        var departments = (await _departmentService.Search(new DepartmentsFilter())).ToList();
        departments.Add(new DepartmentDto { Id = -1, Name = "NO Department" });
        Departments = new ObservableRangeCollection<NameDto>(departments);
        var customerTypes = (await _customerTypeService.Search(new CustomerTypeFilter())).ToList();
        customerTypes.Add(new CustomerTypeDto { Id = -1, Name = "NO Customer Type" });
        CustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(customerTypes);

        var companySettings = await _companySettingsProvider.Get();
        // When the company setting ShowWarehouseTypeStoreInStoreDropdown is on, null is passed so
        // no allocation type is applied. Otherwise only Region warehouses are requested.
        var warehouses = await _warehouseService
            .GetAllByAllocationType(companySettings.ShowWarehouseTypeStoreInStoreDropdown
                ? (WarehouseAllocationType?)null
                : WarehouseAllocationType.Region);
        // This is the company default; an incoming filter overwrites it further down.
        HideExcludeItems = companySettings.HideExcludeItemsByDefault;
        Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);
        // Set initial filters
        if (_initFilter?.SalesRepIds?.Count > 0 && CanChangeSalesRep)
        {
            // Sales reps are preselected only when the user passes the
            // CanSearchBySalesRepInReports admin check. Ids that match no loaded rep are dropped.
            var salesReps = SalesReps.WhereInBy(_initFilter.SalesRepIds,
                (salesRep, id) => salesRep.Id == id).ToList();
            SelectedSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(salesReps);
        }

        if (_initFilter?.StringIds?.Count > 0)
        {
            // Each string may hold several ids separated by ';'. For example, ["3; 7", "-1"]
            // splits into "3", " 7" and "-1"; after trimming these become 3, 7 and -1. Every part
            // must parse as a number for Convert.ToInt64.
            var categoryIds = _initFilter.StringIds.SelectMany(x => x.Split(";")).Select(x => Convert.ToInt64(x.TrimStart())).ToList();
            var categories = Categories.WhereInBy(categoryIds, (category, id) => category.Id == id).ToList();
            // Set on the field, so no notification is raised. It is true when none of the matched
            // categories is the Id -1 entry, e.g. ids 3 and 7 give true and 3 and -1 give false.
            // With no matches at all, All returns true.
            _includeAllCategories = categories.All(x => x.Id != -1);
            SelectedCategories = new ObservableRangeCollection<CategoryDto>(categories);
        }

        // The property pattern matches only a non-null value, so a missing or null "CustomerId"
        // skips this block.
        if (ViewParams.Get<long?>("CustomerId") is { } customerId)
        {
            // The field is set instead of the property so the setter's un-awaited preset run is
            // skipped. The command is awaited here, so it finishes before the base initialization.
            _selectedCustomer = await _customerService.LoadById(customerId);
            await _presetSubCustomersOnReportsCommand.ExecuteAsync(this);
        }

        if (_initFilter?.WarehouseIds?.Any() == true)
        {
            var selectedWarehouses = Warehouses.WhereInBy(_initFilter.WarehouseIds,
                (warehouse, id) => warehouse.Id == id).ToList();
            SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>(selectedWarehouses);
        }
        
        if (_initFilter?.CustomerTypeIds?.Any() == true)
        {
            // Matches against the local list, which holds the same objects as CustomerTypes,
            // including the Id -1 entry.
            var customerTypeDtos = customerTypes.WhereInBy(_initFilter.CustomerTypeIds,
                (customerType, id) => customerType.Id == id).ToList();
            SelectedCustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(customerTypeDtos);
        }

        // ShowCost is false when there is no incoming filter. The notification is raised by hand
        // because the property raises none.
        ShowCost = _initFilter?.ShowCost ?? false;
        RaisePropertyChanged(nameof(ShowCost));
        if (_initFilter != null)
        {
            // These are written to fields, so their properties raise no notifications here.
            // IncludeProforma is the inverse of ExcludeProforma, e.g. ExcludeProforma false gives
            // IncludeProforma true.
            _hideExcludeItems = _initFilter.HideExcludeItems;
            _selectedSaleOrderShippingStatus = _initFilter.SaleOrderShippingStatus;
            ExcludeChannels = _initFilter.ExcludeChannels;
            _includeProforma = !_initFilter.ExcludeProforma;
            _excludeInReview = _initFilter.ExcludeInReview;
            if (_initFilter.ChannelCustomerIds?.Count > 0)
            {
                // Channels without a CustomerId are skipped. The rest are kept when their
                // CustomerId appears in ChannelCustomerIds, and the result goes to the base field
                // selectedChannels.
                var channels = Channels.Where(s => s.CustomerId.HasValue)
                    .Where(s => _initFilter.ChannelCustomerIds.Contains(s.CustomerId!.Value)).Select(s => s);
                selectedChannels = new ObservableCollection<ECommerceChannelListItemDto>(channels);
            }
        }
        
        return await base.InitializeInternal();
    }

    /// <summary>
    /// Select is deferred, so a container instance is resolved for each row only when the sequence
    /// is enumerated. Enumerating it twice builds new instances.
    /// </summary>
    protected override IEnumerable<SalesByCategorySummaryReportItemViewModel> MapSearchResultToItems(
        IEnumerable<SalesByItemDictionariesSummaryListItemDto> items)
    {
        return items.Select(x =>
        {
            var item = DependencyLocatorBase.DependencyContainer.Resolve<SalesByCategorySummaryReportItemViewModel>();
            item.ParentViewModel = this;
            item.Model = x;
            return item;
        });
    }

    /// <summary>
    /// Runs after the base has applied its own parameters. Each selection list becomes a list of
    /// ids: a null selection gives a null list, entries without an Id are dropped, and the "NO …"
    /// entries go through as -1. GroupBy is always Category.
    /// </summary>
    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();

        Filter.ItemClassIds = SelectedItemClasses?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
        Filter.BrandIds = SelectedBrands?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
        Filter.CategoryIds = SelectedCategories?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
        Filter.DepartmentIds = SelectedDepartments?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
        Filter.SalesRepIds = SelectedSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
        Filter.GroupBy = GroupByReports.Category;
        Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
        Filter.CustomerIds = CustomerIds;
        Filter.ChannelCustomerIds = SelectedChannels.ExtractCustomerIds();
        Filter.ExcludeChannels = ExcludeChannels;
        Filter.CustomerTypeIds = SelectedCustomerTypes?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
        Filter.ExcludeInReview = ExcludeInReview;
        // Inverts the UI flag, e.g. IncludeProforma false sends ExcludeProforma true.
        Filter.ExcludeProforma = !IncludeProforma;
        Filter.ShowCost = ShowCost;
        Filter.ItemId = SearchItemViewModel?.SelectedItem?.Id;
        Filter.IncludeAllBrands = IncludeAllBrands;
        Filter.IncludeAllCategories = IncludeAllCategories;
        Filter.IncludeAllItemClasses = IncludeAllItemClasses;
        Filter.HideExcludeItems = HideExcludeItems;
        Filter.SaleOrderShippingStatus = SelectedSaleOrderShippingStatus;
        Filter.CreatedBy = SelectedUser?.Id;
        Filter.AltSalesRepIds = SelectedAltSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
        // ShowCost is raised before ColumnSelector.Refresh, so the refresh runs after the view has
        // been told the current value.
        RaisePropertyChanged(nameof(ShowCost));

        ColumnSelector.Refresh();
    }

    #endregion

    /// <summary>
    /// The base clears first. All selections are then replaced with empty collections and every
    /// flag is reset before the data reloads. Setting SelectedCustomer to null goes through the
    /// setter, so the preset command runs again.
    /// </summary>
    protected override async Task ClearFilter()
    {
        await base.ClearFilter();

        SelectedItemClasses = new ObservableRangeCollection<NameDescriptionDto>();
        SelectedBrands = new ObservableRangeCollection<BrandDto>();
        SelectedCategories = new ObservableRangeCollection<CategoryDto>();
        SelectedDepartments = new ObservableRangeCollection<NameDto>();
        SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
        SelectedCustomer = null;
        SelectedCustomerTypes = new ObservableRangeCollection<CustomerTypeDto>();
        ExcludeInReview = false;
        // Clearing sets IncludeProforma to false, so the next search sends ExcludeProforma true.
        IncludeProforma = false;
        HideExcludeItems = false;
        SelectedSaleOrderShippingStatus = null;

        IncludeAllBrands = false;
        IncludeAllCategories = false;
        IncludeAllItemClasses = false;

        // Set on the field and raised by hand, because SelectAll has no setter.
        _selectAll = false;
        RaisePropertyChanged(nameof(SelectAll));

        SearchItemViewModel?.Clear();
        await RefreshData();
    }

    /// <summary>
    /// Loads the totals for the current Filter. If the service returns null, the previous totals
    /// stay on screen unchanged.
    /// </summary>
    protected override async Task RefreshCounters()
    {
        var totals = await _reportService.LoadSalesByItemDictionariesSummaryTotals(Filter);

        if (totals == null)
        {
            return;
        }

        TotalSales = totals.TotalSales;
        // The service's TotalReturns is shown as credits.
        TotalCredits = totals.TotalReturns;
        TotalDiscount = totals.DiscountTotal;
        Total = totals.TotalAmount;
        TotalCost = totals.TotalCost;
        TotalCOGS = totals.TotalCOGS;
        TotalLandedCost = totals.TotalLandedCost;
        TotalGrossMargin = totals.TotalGrossMargin;
        TotalGrossMarginPercent = totals.TotalGrossMarginPercent;
        TotalQtySold = totals.TotalQtySold;
        TotalQtyReturned = totals.TotalQtyReturned;
    }

    /// <summary>
    /// Builds the column list in display order and passes true to Map for every column. Columns
    /// with an isVisible lambda re-check ShowCost each time they are evaluated. The list is
    /// registered under the key "SalesByCategorySummaryReportColumns".
    /// </summary>
    protected override async Task<bool> InitColumnPicker()
    {
        var columns = new List<ColumnSelectorItemViewModel>();

        void AddColumn(string name, Func<bool> isVisible = null)
        {
            var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map(name, true, isVisible);
            columns.Add(column);
        }

        AddColumn("Category");
        AddColumn("Qty Sold");
        AddColumn("Sales");
        AddColumn("Shipping Charge", () => ShowCost);
        AddColumn("Qty Returned");
        AddColumn("Credits");
        AddColumn("Discount");
        AddColumn("Total Sales");
        AddColumn("Percent");
        AddColumn("Total Cost", () => ShowCost);
        AddColumn("COGS", () => ShowCost);
        AddColumn("Landed Cost", () => ShowCost);
        AddColumn("Channel Commission", () => ShowCost);
        AddColumn("Channel Fee", () => ShowCost);
        AddColumn("Freight Charge", () => ShowCost);
        AddColumn("Other Cost", () => ShowCost);
        AddColumn("Net Total", () => ShowCost);
        AddColumn("Net %", () => ShowCost);

        return await ColumnSelector.Init(columns, "SalesByCategorySummaryReportColumns");
    }

    /// <summary>
    /// The column selector is destroyed after the base teardown; the null-conditional call skips it
    /// when it was never set.
    /// </summary>
    protected override void DestroyInternal()
    {
        base.DestroyInternal();

        ColumnSelector?.Destroy();
    }

    /// <summary>
    /// Pages through customers by name. A filter with Skip 0 starts a new list, and any other Skip
    /// appends to the existing one. The return value is false when a page brings nothing, e.g. Skip
    /// 50 with no further matches.
    /// </summary>
    private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
    {
        var customers =
            await _customerService.SearchCustomersByName(filter);

        if (filter.Skip == 0)
        {
            Customers = new ObservableRangeCollection<CustomerShortDto>(customers);
        }
        else
        {
            Customers.AddRange(customers);
        }

        return customers.Any();
    }

    /// <summary>
    /// True only when a date range filter exists and allows a search; a null ListFilterDateRange
    /// gives false.
    /// </summary>
    private bool CanSearch()
    {
        return ListFilterDateRange?.CanSearch() == true;
    }

    private readonly ExcelExportService _excelExportService = new ExcelExportService();

    /// <summary>
    /// The header of the exported sheet: the report's name, the company and the period searched.
    /// </summary>
    private async Task<ExportHeaderModel> GetExportHeaderModel()
    {
        var settings = await _companySettingsProvider.Get();
        return new ExportHeaderModel
        {
            Title = "Sales By Category Summary",
            CompanyName = settings?.CompanyName,
            DateFrom = Filter.DateFrom,
            DateTo = Filter.DateTo
        };
    }

    /// <summary>
    /// Cancelling the dialog or ending up with an empty file name exits without writing.
    /// FileMode.Create replaces an existing file, and await using disposes the stream after the
    /// export. The exported rows are the current Items, limited to the selected columns.
    /// </summary>
    private async Task ExportExcel()
    {
        var dialog = new SaveFileDialog
        {
            FileName = $"{nameof(SalesByCategorySummaryReport)}.xlsx",
            Filter = "Excel Spreadsheet|*.xlsx",
            Title = LocalizationResourceHelper.GetLocalizedValue(
                SalesByCategorySummaryReportResData.SalesByCategorySummaryReportExportExcelTitle)
        };
        var result = dialog.ShowDialog();
        if (result != true ||
            string.IsNullOrEmpty(dialog.SafeFileName))
        {
            return;
        }

        await using Stream stream = new FileStream(dialog.FileName, FileMode.Create);
        await _excelExportService.Export(stream, ReportType.SalesByCategorySummaryReport,
            Items, ColumnSelector.SelectedColumns.Select(FileColumn.Init).ToList(), await GetExportHeaderModel());

        // The success message appears only after the export call has finished.
        _dialogHelper.ShowMessage(Core.Enum.MessageType.Success);
    }

    /// <summary>
    /// Needs a selected row. Most values come from the live selections, but Brands, Departments,
    /// SalesRepIds and AltSalesRepIds come from Filter, so they match the last search rather than
    /// edits made since.
    /// </summary>
    private void OpenDetailReport()
    {
        if (SelectedModel == null)
        {
            return;
        }
        
        var filter = new SalesByItemDetailReportInitModel
        {
            DateFrom = ListFilterDateRange?.DateRange?.StartDate,
            DateTo = ListFilterDateRange?.DateRange?.EndDate,
            ShowCost = ShowCost,
            HideExcludeItems = HideExcludeItems,
            WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList(),
            ExcludeChannels = ExcludeChannels,
            ChannelIds = SelectedChannels?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList(),
            CustomerTypes = SelectedCustomerTypes?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList(),
            CustomerId = SelectedCustomer?.Id,
            ItemId = SearchItemViewModel.SelectedItem?.Id,
            Brands = Filter.BrandIds,
            Departments = Filter.DepartmentIds,
            SalesRepIds = Filter.SalesRepIds,
            AltSalesRepIds = Filter.AltSalesRepIds,
            ExcludeInReview = ExcludeInReview,
            SizeIds = SelectedSizes.NotEmptyList(x => x.Id),
            ColorIds = SelectedColors.NotEmptyList(x => x.Id),
            SaleOrderShippingStatus = SelectedSaleOrderShippingStatus,
            CreatedById = SelectedUser?.Id,
            IncludeProforma = IncludeProforma
        };

        // A row name can list several categories separated by ';'. "Shoes; Boots", for example,
        // becomes "Shoes" and "Boots" and is matched to category ids by name. Names that match no
        // loaded category drop out.
        var categoryNames = SelectedModel.Name.Split(';').Select(x => x.TrimStart()).ToList();
        var categories = Categories.Where(x => x.Id.HasValue && categoryNames.Contains(x.Name)).Select(x => x.Id!.Value)
            .ToList();
        filter.Categories = categories;

        // These are the same ViewParams keys this class reads in InitViewParamsInternal and
        // InitializeInternal.
        ViewParams["CustomerId"] = SelectedCustomer?.Id;
        ViewParams["InputFilterParams"] = filter;

        _navigationExplorer.ShowSalesByItemSummary();
    }

    #region ViewProperties

    /// <summary>
    /// Evaluated on each read, so the admin check runs again every time the property is used.
    /// </summary>
    private bool CanChangeSalesRep => _checkAdminVerificationManager
        .CheckAdminVerification(AdminVerificationCode.CanSearchBySalesRepInReports);

    #endregion
}
