/*
 * A report screen that sums sales per color. It loads lookup lists for item classes, brands,
 * categories, departments, customer types and warehouses, restores any filter handed over in
 * ViewParams, and turns the user's selections into a SalesByItemDictionariesSummaryFilter grouped
 * by color. The report service uses that filter to load totals and build an Excel file.
 * InitializeInternal relies on InitViewParamsInternal having already stored the handed-over filter
 * in _initFilter, and it calls base.InitializeInternal last. Opening the detail report copies the
 * current selections into a new init model, stores it in this view's ViewParams and then asks the
 * navigation explorer to show the summary screen.
 */
using Microsoft.VisualStudio.Threading;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Win32;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.ECommerce.Models.Channel;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.Department;
using OMS.Models.Shared.Dictionaries.ItemClass;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Filter.Reports.SalesByReports;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.Reports.SalesByReports;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.User;
using OMS.Reports;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item;
using OMS.ViewModels.Reports.Commands;
using OMS.ViewModels.Reports.SalesByItemSummaryReport.CommissionDetailed;

namespace OMS.ViewModels.Reports.SalesByColorSummaryReport;

/// <summary>
/// The type arguments link the list-item DTO returned by the service, the filter sent to it and the
/// row view model built for each result. ICustomerReportViewModel lets
/// PresetSubCustomersOnReportsCommand receive this instance, since it is always executed with this.
/// </summary>
public class SalesByColorSummaryReportViewModel : BaseSalesRepReportViewModel<
    SalesByItemDictionariesSummaryListItemDto,
    SalesByItemDictionariesSummaryFilter, SalesByColorSummaryReportItemViewModel>, ICustomerReportViewModel
{
    /// <summary>
    /// This is the same ReportDataSourceService instance passed to the base class. This class uses
    /// it for the totals query and the Excel export.
    /// </summary>
    private readonly ReportDataSourceService _reportService;
    private readonly DialogHelper _dialogHelper;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly ItemClassService _itemClassService;
    private readonly BrandService _brandService;
    private readonly CategoryService _categoryService;
    private readonly DepartmentService _departmentService;
    private readonly WarehouseService _warehouseService;
    private readonly CustomerService _customerService;
    private readonly CustomerTypeService _customerTypeService;
    /// <summary>
    /// This command runs every time SelectedCustomer is assigned through its setter, and once
    /// during initialization when a CustomerId view parameter is present.
    /// </summary>
    private readonly PresetSubCustomersOnReportsCommand _presetSubCustomersOnReportsCommand;
    private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
    /// <summary>
    /// It is read once during initialization to choose the warehouse allocation type and the
    /// default for HideExcludeItems.
    /// </summary>
    private readonly CompanySettingsProvider _companySettingsProvider;

    #region Fields

    /// <summary>
    /// Each lookup list is paired with a Selected list. ApplySearchParams turns only the Selected
    /// lists into id lists for the filter.
    /// </summary>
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
    /// <summary>
    /// During initialization this backing field is assigned directly, so the setter's unawaited
    /// preset command is skipped and the command is awaited explicitly instead.
    /// </summary>
    private CustomerShortDto _selectedCustomer;
    private ObservableRangeCollection<CustomerTypeDto> _customerTypes;
    private ObservableRangeCollection<CustomerTypeDto> _selectedCustomerTypes;
    
    /// <summary>
    /// These flags are written straight to their backing fields when restored from _initFilter, so
    /// those assignments raise no change notification.
    /// </summary>
    private bool _excludeInReview;
    /// <summary>
    /// These totals are filled only by RefreshCounters. Before the first successful load they stay
    /// at zero.
    /// </summary>
    private decimal _totalSales;
    private decimal _totalCredits;
    private decimal _totalDiscount;
    private decimal _total;
    private decimal _totalCOGS;
    private decimal _totalLandedCost;
    private decimal _totalGrossMargin;
    private decimal _totalGrossMarginPercent;
    /// <summary>
    /// This is a cached result recomputed by SelectionChanged and reset by ClearFilter. The
    /// SelectAll property only reads it.
    /// </summary>
    private bool _selectAll;
    private decimal _totalCost;
    /// <summary>
    /// It is set only when ViewParams holds "InputFilterParams" and is null otherwise. Every
    /// null-conditional check on it in InitializeInternal then skips the restore step.
    /// </summary>
    private SalesByItemDictionariesSummaryFilter _initFilter;
    private decimal _totalQtySold;
    private decimal _totalQtyReturned;
    private bool _includeAllItemClasses;
    private bool _includeAllBrands;
    private bool _includeAllCategories;
    private bool _hideExcludeItems;
    private bool _includeProforma;

    #endregion

    #region Properties

    /// <summary>
    /// Backs paged customer lookup through SearchCustomersByName. The result tells the caller
    /// whether the requested page held any customers.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCustomersByNameCommand,
            SearchCustomersByName);
    
    public DelegateCommand OpenDetailReportCommand =>
        GetCommand(() => OpenDetailReportCommand, OpenDetailReport);
    
    public SimpleAsyncDelegateCommand ExportExcelCommand =>
        GetAsyncCommand(() => ExportExcelCommand, ExportExcel);

    private SearchItemViewModel _searchItemViewModel;
    /// <summary>
    /// Only the selected item's Id is used. It goes into Filter.ItemId and into the detail report's
    /// ItemId.
    /// </summary>
    public SearchItemViewModel SearchItemViewModel { get => _searchItemViewModel; set => SetProperty(() => SearchItemViewModel, ref _searchItemViewModel, value); }
    public SalesByItemSummaryReportCommissionDetailedViewModel CommissionDetailedViewModel { get; }
    public ObservableRangeCollection<NameDescriptionDto> ItemClasses { get => _itemClasses; set => SetProperty(() => ItemClasses, ref _itemClasses, value); }
    public ObservableRangeCollection<NameDescriptionDto> SelectedItemClasses { get => _selectedItemClasses; set => SetProperty(() => SelectedItemClasses, ref _selectedItemClasses, value); }
    public bool IncludeAllItemClasses { get => _includeAllItemClasses; set => SetProperty(() => IncludeAllItemClasses, ref _includeAllItemClasses, value); }
    public ObservableRangeCollection<BrandDto> Brands { get => _brands; set => SetProperty(() => Brands, ref _brands, value); }
    public ObservableRangeCollection<BrandDto> SelectedBrands { get => _selectedBrands; set => SetProperty(() => SelectedBrands, ref _selectedBrands, value); }
    public bool IncludeAllBrands { get => _includeAllBrands; set => SetProperty(() => IncludeAllBrands, ref _includeAllBrands, value); }
    public ObservableRangeCollection<CategoryDto> Categories { get => _categories; set => SetProperty(() => Categories, ref _categories, value); }
    public ObservableRangeCollection<CategoryDto> SelectedCategories { get => _selectedCategories; set => SetProperty(() => SelectedCategories, ref _selectedCategories, value); }
    public bool IncludeAllCategories { get => _includeAllCategories; set => SetProperty(() => IncludeAllCategories, ref _includeAllCategories, value); }
    public ObservableRangeCollection<NameDto> Departments { get => _departments; set => SetProperty(() => Departments, ref _departments, value); }
    public ObservableRangeCollection<NameDto> SelectedDepartments { get => _selectedDepartments; set => SetProperty(() => SelectedDepartments, ref _selectedDepartments, value); }
    public ObservableRangeCollection<WarehouseDto> Warehouses { get => _warehouses; set => SetProperty(() => Warehouses, ref _warehouses, value); }
    public ObservableRangeCollection<WarehouseDto> SelectedWarehouses { get => _selectedWarehouses; set => SetProperty(() => SelectedWarehouses, ref _selectedWarehouses, value); }
    public ObservableRangeCollection<CustomerShortDto> Customers { get => _customers; set => SetProperty(() => Customers, ref _customers, value); }
    /// <summary>
    /// The preset command is started without being awaited, and it runs regardless of SetProperty's
    /// result. That means it also fires when the same value is assigned again and when ClearFilter
    /// sets null. Its completion and errors are not observed here.
    /// </summary>
    public CustomerShortDto SelectedCustomer { get => _selectedCustomer; set { SetProperty(() => SelectedCustomer, ref _selectedCustomer, value); _presetSubCustomersOnReportsCommand.ExecuteAsync(this).Forget(); } }
    /// <summary>
    /// This class only reads this list: it is copied as-is into Filter.CustomerIds.
    /// </summary>
    public IList<long> CustomerIds { get; set; }
    public ObservableRangeCollection<CustomerTypeDto> CustomerTypes { get => _customerTypes; set => SetProperty(() => CustomerTypes, ref _customerTypes, value); }
    public ObservableRangeCollection<CustomerTypeDto> SelectedCustomerTypes { get => _selectedCustomerTypes; set => SetProperty(() => SelectedCustomerTypes, ref _selectedCustomerTypes, value); }
    public bool ExcludeInReview { get => _excludeInReview; set => SetProperty(() => ExcludeInReview, ref _excludeInReview, value); }
    /// <summary>
    /// Stored with inverted meaning: ApplySearchParams sends !IncludeProforma as
    /// Filter.ExcludeProforma, and the restore step does the reverse.
    /// </summary>
    public bool IncludeProforma { get => _includeProforma; set => SetProperty(() => IncludeProforma, ref _includeProforma, value); }
    public bool HideExcludeItems { get => _hideExcludeItems; set => SetProperty(() => HideExcludeItems, ref _hideExcludeItems, value); }

    /// <summary>
    /// This plain auto-property raises no notification of its own. ApplySearchParams raises the
    /// change manually, and the cost columns in InitColumnPicker read it through lambdas.
    /// </summary>
    public bool ShowCost { get; set; }

    public decimal TotalSales { get => _totalSales; set => SetProperty(() => TotalSales, ref _totalSales, value); }
    public decimal TotalCredits { get => _totalCredits; set => SetProperty(() => TotalCredits, ref _totalCredits, value); }
    public decimal TotalDiscount { get => _totalDiscount; set => SetProperty(() => TotalDiscount, ref _totalDiscount, value); }
    public decimal Total { get => _total; set => SetProperty(() => Total, ref _total, value); }
    public decimal TotalCOGS { get => _totalCOGS; set => SetProperty(() => TotalCOGS, ref _totalCOGS, value); }
    public decimal TotalCost { get => _totalCost; set => SetProperty(() => TotalCost, ref _totalCost, value); }
    public decimal TotalLandedCost { get => _totalLandedCost; set => SetProperty(() => TotalLandedCost, ref _totalLandedCost, value); }
    public decimal TotalGrossMargin { get => _totalGrossMargin; set => SetProperty(() => TotalGrossMargin, ref _totalGrossMargin, value); }
    public decimal TotalGrossMarginPercent { get => _totalGrossMarginPercent; set => SetProperty(() => TotalGrossMarginPercent, ref _totalGrossMarginPercent, value); }
    public decimal TotalQtySold { get => _totalQtySold; set => SetProperty(() => TotalQtySold, ref _totalQtySold, value); }
    public decimal TotalQtyReturned { get => _totalQtyReturned; set => SetProperty(() => TotalQtyReturned, ref _totalQtyReturned, value); }
    public bool SelectAll => _selectAll;

    /// <summary>
    /// Enumerable.All returns true for an empty sequence, so with no rows SelectAll becomes true.
    /// After updating the flag, dependent commands are asked to re-query whether they can run.
    /// </summary>
    public void SelectionChanged()
    {
        _selectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll);

        this.RaiseCanExecuteChanged();
    }

    #endregion

    #region Constructor

    /// <summary>
    /// Most dependencies are forwarded to the base class, and only those this class uses directly
    /// are stored. The shared SearchItemViewModel is then pointed back at this report.
    /// </summary>
    public SalesByColorSummaryReportViewModel(ViewParams viewParams,
        ReportDataSourceService service, NavigationManager navigationManager, Messenger messenger,
        SalesRepresentativeService salesRepService, SecurityManager securityManager,
        ColumnSelectorViewModel columnSelector, ItemClassService itemClassService, BrandService brandService,
        CategoryService categoryService, DepartmentService departmentService, WarehouseService warehouseService,
        CustomerService customerService, CustomerTypeService customerTypeService,
        ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel, DialogHelper dialogHelper,
        SearchItemViewModel searchItemViewModel, SalesByItemSummaryReportCommissionDetailedViewModel commissionDetailedViewModel,
        ECommerceChannelService eCommerceChannelService, ICheckAdminVerificationManager checkAdminVerificationManager,
        PresetSubCustomersOnReportsCommand presetSubCustomersOnReportsCommand, DynamicDictionaryService dynamicDictionaryService,
        UserService userService, CompanySettingsProvider companySettingsProvider, NavigationExplorer navigationExplorer) : base(viewParams,
        service, navigationManager,
        messenger, salesRepService,
        securityManager, eCommerceChannelService, dynamicDictionaryService, listFilterDateRangeRequiredViewModel, userService, navigationExplorer)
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
        // The parent link and the three flags are set once here, before the view uses the item
        // search. IsNotNeedRefresh and SearchInactiveItem are settings of that view model.
        SearchItemViewModel.ParentViewModel = this;
        SearchItemViewModel.IsNotNeedRefresh = true;
        SearchItemViewModel.SearchInactiveItem = true;
    }

    #endregion

    /// <summary>
    /// A new Guid is returned on every call, so no two calls ever yield equal ids, whatever
    /// ViewParams are passed.
    /// </summary>
    public override object GetHashId(ViewParams viewParams)
    {
        return Guid.NewGuid();
    }

    protected override void InitViewParamsInternal()
    {
        base.InitViewParamsInternal();

        // The handed-over filter is optional. When present, its DateFrom/DateTo seed
        // InitDateRange, and the rest is applied later in InitializeInternal.
        if (ViewParams.HasValue<SalesByItemDictionariesSummaryFilter>("InputFilterParams"))
        {
            _initFilter = ViewParams.Get<SalesByItemDictionariesSummaryFilter>("InputFilterParams");
            InitDateRange = new DateRange { StartDate = _initFilter.DateFrom, EndDate = _initFilter.DateTo };
        }
    }

    /// <summary>
    /// Loads every lookup list, applies company settings, and then restores selections from
    /// _initFilter and the CustomerId parameter. base.InitializeInternal runs last, so it sees the
    /// restored state.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        // Sales reps must be loaded first, because the restore step below matches
        // _initFilter.SalesRepIds against SalesReps.
        await InitializeSalesRepsInternal();

        var itemClasses = (await _itemClassService.GetAll()).ToList();
        // A sentinel entry with Id -1 is appended after the real classes. It passes the
        // Id.HasValue test in ApplySearchParams, so selecting it sends -1 in the id list. Brands,
        // categories, departments and customer types get the same kind of entry below.
        itemClasses.Add(new ItemClassDto {Id = -1, Name = "NO Item Class"});
        ItemClasses = new ObservableRangeCollection<NameDescriptionDto>(itemClasses);

        var brands = (await _brandService.GetAll()).ToList();
        brands.Add(new BrandDto() {Id = -1, Name = "NO Brand"});
        Brands = new ObservableRangeCollection<BrandDto>(brands);
        
        var categories = (await _categoryService.GetAll()).ToList();
        categories.Add(new CategoryDto() {Id = -1, Name = "NO Category"});
        Categories = new ObservableRangeCollection<CategoryDto>(categories);

        // Departments and customer types come from Search with an empty filter object rather than
        // GetAll.
        var departments = (await _departmentService.Search(new DepartmentsFilter())).ToList();
        departments.Add(new DepartmentDto {Id = -1, Name = "NO Department"});
        Departments = new ObservableRangeCollection<NameDto>(departments);
    
        var cimpCustomerTypes = await _customerTypeService.Search(new CustomerTypeFilter());
        var customerTypes = cimpCustomerTypes.ToList();
        customerTypes.Add(new CustomerTypeDto { Id = -1, Name = "NO Customer Type" });
        CustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(customerTypes);

        var _companySettings = await _companySettingsProvider.Get();

        // When ShowWarehouseTypeStoreInStoreDropdown is true, null is passed instead of
        // WarehouseAllocationType.Warehouse.
        var warehouses = await _warehouseService
            .GetAllByAllocationType(_companySettings.ShowWarehouseTypeStoreInStoreDropdown ?
                null :
                WarehouseAllocationType.Warehouse);

        // This company default can still be overwritten a few lines later by
        // _initFilter.HideExcludeItems.
        HideExcludeItems = _companySettings.HideExcludeItemsByDefault;
        Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);
        
        // Null-conditional Count yields null when either part is null, and null > 0 is false.
        // Sales reps are therefore restored only when ids exist and the user is allowed to change
        // the sales rep.
        if (_initFilter?.SalesRepIds?.Count > 0 && CanChangeSalesRep)
        {
            // WhereInBy keeps the reps whose Id matches one of the handed-over ids. Ids with no
            // loaded rep are dropped.
            var lst = SalesReps.WhereInBy(_initFilter.SalesRepIds, (salesRep, id) => salesRep.Id == id).ToList();
            SelectedSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(lst);
        }

        var customerId = ViewParams.Get<long?>("CustomerId");
        if (customerId.HasValue)
        {
            // The field is written directly, skipping the setter. The preset command is then
            // awaited here, so sub-customers are set before initialization continues.
            _selectedCustomer = await _customerService.LoadById(customerId.Value);
            await _presetSubCustomersOnReportsCommand.ExecuteAsync(this);
        }

        if (_initFilter?.WarehouseIds?.Any() ?? false)
        {
            var lst = Warehouses.WhereInBy(_initFilter.WarehouseIds, (warehouse, id) => warehouse.Id == id).ToList();
            SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>(lst);
        }

        if (_initFilter?.CustomerTypeIds?.Any() ?? false)
        {
            // Matching uses the local list, which includes the -1 sentinel, so a handed-over -1
            // restores the "NO Customer Type" selection.
            var lst = customerTypes
                .WhereInBy(_initFilter.CustomerTypeIds, (customerType, id) => customerType.Id == id)
                .ToList();
            SelectedCustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(lst);
        }
        
        if (_initFilter != null)
        {
            _hideExcludeItems = _initFilter.HideExcludeItems;
            // These assignments go to fields without raising notifications. They happen before
            // base.InitializeInternal.
            excludeChannels = _initFilter.ExcludeChannels;
            _includeProforma = !_initFilter.ExcludeProforma;
            _excludeInReview = _initFilter.ExcludeInReview;
            // Channels are matched by CustomerId, not by channel Id. Channels without a CustomerId
            // can never be restored.
            if (_initFilter.ChannelCustomerIds?.Count > 0)
            {
                var lst = Channels.Where(s => s.CustomerId.HasValue)
                    .Where(s => _initFilter.ChannelCustomerIds.Contains(s.CustomerId.Value)).Select(s => s);
                selectedChannels = new ObservableCollection<ECommerceChannelListItemDto>(lst);
            }

            // The guard checks Ids, but the values come from StringIds. Each string is split on
            // ';', left-trimmed and parsed with Convert.ToInt64, which throws on non-numeric text.
            // For example, "12; 15" gives [12, 15]. IncludeAllColors is then turned on.
            if (_initFilter.Ids?.Count > 0)
            {
                InitColorIds = _initFilter.StringIds.SelectMany(x => x.Split(";"))
                    .Select(x => Convert.ToInt64(x.TrimStart())).ToList();
                IncludeAllColors = true;
            }
        }
        
        return await base.InitializeInternal();
    }

    /// <summary>
    /// Select is lazy, so rows are resolved from the container only when the result is enumerated.
    /// Each new enumeration resolves fresh row view models linked to this parent.
    /// </summary>
    protected override IEnumerable<SalesByColorSummaryReportItemViewModel> MapSearchResultToItems(
        IEnumerable<SalesByItemDictionariesSummaryListItemDto> items)
    {
        return items.Select(x =>
        {
            var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<SalesByColorSummaryReportItemViewModel>();
            viewModel.ParentViewModel = this;
            viewModel.Model = x;
            return viewModel;
        });
    }

    /// <summary>
    /// The base parameters are applied first, then overwritten or extended here. A null selection
    /// list yields a null id list, while an empty selection yields an empty list. Entries without
    /// an Id are skipped, but the -1 sentinels pass through.
    /// </summary>
    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();
        Filter.ItemClassIds = SelectedItemClasses?
            .Where(x => x.Id.HasValue)
            .Select(x => x.Id.Value)
            .ToList();
        Filter.BrandIds = SelectedBrands?
            .Where(x => x.Id.HasValue)
            .Select(x => x.Id.Value)
            .ToList();
        Filter.CategoryIds = SelectedCategories?
            .Where(x => x.Id.HasValue)
            .Select(x => x.Id.Value)
            .ToList();
        Filter.DepartmentIds = SelectedDepartments?
            .Where(x => x.Id.HasValue)
            .Select(x => x.Id.Value)
            .ToList();
        Filter.SalesRepIds = SelectedSalesReps?
            .Where(x => x.Id.HasValue)
            .Select(x => x.Id.Value)
            .ToList();

        // This report always groups by color, whatever the base set.
        Filter.GroupBy = GroupByReports.Color;
        Filter.WarehouseIds = SelectedWarehouses?
            .Where(x => x.Id.HasValue)
            .Select(x => x.Id.Value)
            .ToList();
        Filter.CustomerIds = CustomerIds;
        // Channels are sent by their customer ids here, while OpenDetailReport sends channel Ids.
        Filter.ChannelCustomerIds = SelectedChannels.ExtractCustomerIds();
        Filter.ExcludeChannels = ExcludeChannels;
        Filter.CustomerTypeIds = SelectedCustomerTypes?
            .Where(x => x.Id.HasValue)
            .Select(x => x.Id.Value)
            .ToList();
        Filter.ExcludeInReview = ExcludeInReview;
        // This is the inverse of IncludeProforma. Clearing the filter sets IncludeProforma to
        // false, so proforma is then excluded.
        Filter.ExcludeProforma = !IncludeProforma;
        Filter.ShowCost = ShowCost;
        Filter.ItemId = SearchItemViewModel?.SelectedItem?.Id;
        Filter.IncludeAllBrands = IncludeAllBrands;
        Filter.IncludeAllCategories = IncludeAllCategories;
        Filter.IncludeAllItemClasses = IncludeAllItemClasses;
        Filter.HideExcludeItems = HideExcludeItems;
        // CreatedBy is null when no user is selected.
        Filter.CreatedBy = SelectedUser?.Id;
        
        Filter.AltSalesRepIds = SelectedAltSalesReps?
                                .Where(x => x.Id.HasValue)
                                .Select(x => x.Id.Value)
                                .ToList();

        // ShowCost has no notifying setter, so its change is raised here. The column selector is
        // then refreshed so the ShowCost lambdas of the cost columns are read again.
        RaisePropertyChanged(() => ShowCost);
        ColumnSelector.Refresh();
    }

    /// <summary>
    /// Resets every selection and flag this class adds, then reloads data. Setting SelectedCustomer
    /// to null goes through the setter and so starts the preset command without awaiting it.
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
        IncludeProforma = false;
        HideExcludeItems = false;
        IncludeAllBrands = false;
        IncludeAllCategories = false;
        IncludeAllItemClasses = false;
        // The cached flag is reset directly, so its change has to be raised by hand.
        _selectAll = false;
        RaisePropertyChanged(() => SelectAll);

        SearchItemViewModel?.Clear();
        
        // The reload happens only after all fields are reset, so the next query uses the cleared
        // values.
        await RefreshData();
    }

    /// <summary>
    /// Skip == 0 starts a fresh list, and any other Skip appends a page. For example, Skip 0
    /// returning 20 customers replaces the list, and Skip 20 returning none leaves it unchanged and
    /// returns false, which the caller can use to stop paging.
    /// </summary>
    private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
    {
        var customers = await _customerService.SearchCustomersByName(filter, true);

        if (filter.Skip == 0)
            Customers = new ObservableRangeCollection<CustomerShortDto>(customers);
        else
            Customers.AddRange(customers);

        return customers.Any();
    }

    /// <summary>
    /// Totals are loaded with the last applied Filter. A null result returns early and leaves the
    /// previous totals on screen.
    /// </summary>
    protected override async Task RefreshCounters()
    {
        var result = await _reportService.LoadSalesByItemDictionariesSummaryTotals(Filter);
        if (result == null)
            return;

        TotalSales = result.TotalSales;
        // The service's TotalReturns is shown as TotalCredits, and DiscountTotal/TotalAmount map
        // to TotalDiscount/Total.
        TotalCredits = result.TotalReturns;
        TotalDiscount = result.DiscountTotal;
        Total = result.TotalAmount;
        TotalCost = result.TotalCost;
        TotalCOGS = result.TotalCOGS;
        TotalLandedCost = result.TotalLandedCost;
        TotalGrossMargin = result.TotalGrossMargin;
        TotalGrossMarginPercent = result.TotalGrossMarginPercent;
        TotalQtySold = result.TotalQtySold;
        TotalQtyReturned = result.TotalQtyReturned;
    }

    /// <summary>
    /// Builds 17 columns, each from a freshly resolved selector item. Ten cost-related columns,
    /// from Shipping Charge through Net %, get () =&gt; ShowCost as their third argument, read when
    /// the selector evaluates it. The list is handed to ColumnSelector under the key
    /// "SalesByColorSummaryReportColumns".
    /// </summary>
    protected override async Task<bool> InitColumnPicker()
    {
        var list = new List<ColumnSelectorItemViewModel>();
        var dialog = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        // The header text is produced by a lambda, so ColorDictionaryName is read when the text is
        // needed, not when the column is built.
        dialog.Map("Color", true, displayText: () => ColorDictionaryName);
        list.Add(dialog);
        dialog = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        dialog.Map("Qty Sold", true);
        list.Add(dialog);
        dialog = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        dialog.Map("Sales", true);
        list.Add(dialog);
        dialog = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        dialog.Map("Shipping Charge", true, () => ShowCost);
        list.Add(dialog);
        dialog = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        dialog.Map("Qty Returned", true);
        list.Add(dialog);
        dialog = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        dialog.Map("Credits", true);
        list.Add(dialog);
        dialog = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        dialog.Map("Discount", true);
        list.Add(dialog);
        dialog = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        dialog.Map("Total Sales", true);
        list.Add(dialog);
        dialog = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        dialog.Map("Total Cost", true, () => ShowCost);
        list.Add(dialog);
        dialog = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        dialog.Map("COGS", true, () => ShowCost);
        list.Add(dialog);
        dialog = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        dialog.Map("Landed Cost", true, () => ShowCost);
        list.Add(dialog);
        dialog = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        dialog.Map("Channel Commission", true, () => ShowCost);
        list.Add(dialog);
        dialog = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        dialog.Map("Channel Fee", true, () => ShowCost);
        list.Add(dialog);
        dialog = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        dialog.Map("Freight Charge", true, () => ShowCost);
        list.Add(dialog);
        dialog = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        dialog.Map("Other Cost", true, () => ShowCost);
        list.Add(dialog);
        dialog = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        dialog.Map("Net Total", true, () => ShowCost);
        list.Add(dialog);
        dialog = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        dialog.Map("Net %", true, () => ShowCost);
        list.Add(dialog);
        
        return await ColumnSelector.Init(list, "SalesByColorSummaryReportColumns", true);
    }

    protected override void DestroyInternal()
    {
        base.DestroyInternal();
        // The null-conditional call tolerates a selector that was never set.
        ColumnSelector?.Destroy();
    }

    private bool CanSearch()
    {
        // Returns false when no date-range view model exists. Otherwise it defers to that view
        // model's CanSearch.
        return ListFilterDateRange?.CanSearch() ?? false;
    }

    /// <summary>
    /// Does nothing unless the user confirms the save dialog. The workbook is built from the last
    /// applied Filter, not from selections changed since the last search.
    /// </summary>
    private async Task ExportExcel()
    {
        var saveDialog = new SaveFileDialog {Filter = "Excel Files|*.xlsx"};
        if (saveDialog.ShowDialog() == true)
        {
            var result = await _reportService.BuildSalesByItemDictionariesSummaryExcelReport(Filter);
            
            // FileMode.Create overwrites an existing file with the same name. The service stream
            // is copied in, then flushed and disposed before the export message is shown.
            var fileStream = new FileStream(saveDialog.FileName, FileMode.Create);
            await result.CopyToAsync(fileStream);
            await fileStream.FlushAsync();
            await fileStream.DisposeAsync();

            _dialogHelper.ShowDialogExport();
        }
    }

    /// <summary>
    /// Does nothing without a selected row. The row's Name is split on ';' and left-trimmed, so
    /// "Red; Blue" becomes ["Red", "Blue"]. Those names are matched against each color's Value to
    /// collect the ColorIds.
    /// </summary>
    private void OpenDetailReport()
    {
        if (SelectedModel == null)
            return;
        
        var colorNames = SelectedModel.Name.Split(';').Select(x => x.TrimStart()).ToList();
        // Warehouses, channels, customer types, customer, item and flags come from the live
        // selections. Brands, categories, departments and both sales-rep lists come from Filter,
        // so they reflect the last ApplySearchParams call.
        var filterModel = new SalesByItemDetailReportInitModel()
        {
            DateFrom = ListFilterDateRange?.DateRange?.StartDate,
            DateTo = ListFilterDateRange?.DateRange?.EndDate,
            ShowCost = ShowCost,
            HideExcludeItems = HideExcludeItems,
            WarehouseIds = SelectedWarehouses?
                .Where(x => x.Id.HasValue)
                .Select(x => x.Id.Value)
                .ToList(),
            ExcludeChannels = ExcludeChannels,
            ChannelIds = SelectedChannels?.Where(x=> x.Id.HasValue).Select(x=> x.Id!.Value).ToList(),
            CustomerTypes = SelectedCustomerTypes?
                .Where(x => x.Id.HasValue)
                .Select(x => x.Id!.Value)
                .ToList(),
            CustomerId = SelectedCustomer?.Id,
            ItemId = SearchItemViewModel.SelectedItem?.Id,
            Brands = Filter.BrandIds,
            Categories = Filter.CategoryIds,
            Departments = Filter.DepartmentIds,
            SalesRepIds = Filter.SalesRepIds,
            AltSalesRepIds = Filter.AltSalesRepIds,
            ExcludeInReview = ExcludeInReview,
            SizeIds = SelectedSizes.NotEmptyList(x => x.Id),
            CreatedById = SelectedUser?.Id,
            IncludeProforma = IncludeProforma,
            ColorIds = Colors
                .Where(x => x.Id.HasValue && colorNames.Contains(x.Value))
                .Select(x => x.Id!.Value)
                .ToList()
        };
        // Both values are written into this view's own ViewParams under the keys this class reads
        // at start. ShowSalesByItemSummary is then called with no arguments.
        ViewParams["CustomerId"]  =  SelectedCustomer?.Id;
        ViewParams["InputFilterParams"] = filterModel;
        _navigationExplorer.ShowSalesByItemSummary();
    }
}
