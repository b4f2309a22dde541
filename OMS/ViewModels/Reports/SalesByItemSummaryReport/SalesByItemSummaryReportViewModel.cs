/*
 * Drives a sales-by-item summary report screen: it loads filter lookup lists, turns the user's
 * choices into a SalesByItemSummaryFilter, shows per-row and overall totals, and opens a detail
 * report for one row. InitViewParamsInternal runs first and can read a
 * SalesByItemDetailReportInitModel from the "InputFilterParams" view parameter. InitializeInternal
 * then loads each lookup list and preselects entries from that model. Before each search,
 * ApplySearchParams copies the selections into Filter. RefreshCounters loads the overall totals
 * and then starts a commission-total request that lowers the gross margin, while ActionAfterLoad
 * fills in commission on rows not yet initialized.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using Microsoft.Win32;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.ECommerce.Models.Channel;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.CommissionSettings;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.User;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item;
using OMS.ViewModels.Reports.Commands;
using OMS.ViewModels.Reports.SalesByItemSummaryReport;
using OMS.ViewModels.Reports.SalesByItemSummaryReport.CommissionDetailed;
using OMS.ViewModels.Warehouse;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CommissionSettingsRules;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.Department;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Dictionaries.ItemClass;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Filter.Reports.Item;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Reports.Item;
using OMS.Models.Shared.Reports.SalesByReports;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;

#endregion

namespace OMS.ViewModels.Reports.SalesByItemSummaryReport;

public partial class SalesByItemSummaryReportViewModel : BaseSalesRepReportViewModel<SalesByItemSummaryListItemDto, SalesByItemSummaryFilter,
    SalesByItemSummaryReportItemViewModel>, ICustomerReportViewModel
{
    /// <summary>
    /// Same service instance that the constructor passes to the base class. Here it loads the
    /// overall totals and the commission total, both for the current Filter.
    /// </summary>
    private readonly ReportDataSourceService _reportService;
    private readonly ItemClassService _itemClassService;
    private readonly BrandService _brandService;
    private readonly CategoryService _categoryService;
    private readonly DepartmentService _departmentService;
    private readonly CustomerService _customerService;
    private readonly CustomerTypeService _customerTypeService;
    private readonly WarehouseService _warehouseService;
    private readonly DialogHelper _dialogHelper;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
    private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
    private readonly CommissionService _commissionService;
    private readonly VendorService _vendorService;
    /// <summary>
    /// Runs with this view model as its argument each time the SelectedCustomer setter runs, and is
    /// awaited during initialization when a "CustomerId" view parameter is present.
    /// </summary>
    private readonly PresetSubCustomersOnReportsCommand _presetSubCustomersOnReportsCommand;

    /// <summary>
    /// Stores the report-specific services and hands the shared ones to the base class. It also
    /// sets up the embedded item search: the search links back to this report through
    /// ParentViewModel and has its IsNotNeedRefresh and SearchInactiveItem flags turned on.
    /// </summary>
    public SalesByItemSummaryReportViewModel(ViewParams viewParams, ReportDataSourceService service, ItemClassService itemClassService,
        BrandService brandService, CategoryService categoryService, DepartmentService departmentService, CustomerService customerService,
        CustomerTypeService customerTypeService, WarehouseService warehouseService, NavigationManager navigationManager,
        Messenger messenger, SalesRepresentativeService salesRepService, SecurityManager securityManager, DialogHelper dialogHelper,
        ColumnSelectorViewModel columnSelector, NavigationExplorer navigationExplorer, SearchItemViewModel searchItemViewModel,
        ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel, CompanySettingsProvider companySettingsProvider,
        SalesByItemSummaryReportCommissionDetailedViewModel commissionDetailedViewModel, ECommerceChannelService eCommerceChannelService,
        ICheckAdminVerificationManager checkAdminVerificationManager, IFormBuilderSettingsManager formBuilderSettingsManager,
        CommissionService commissionService, PresetSubCustomersOnReportsCommand presetSubCustomersOnReportsCommand,
        DynamicDictionaryService dynamicDictionaryService, VendorService vendorService, UserService userService)
        : base(viewParams, service, navigationManager, messenger, salesRepService, securityManager, eCommerceChannelService,
            dynamicDictionaryService, listFilterDateRangeRequiredViewModel, userService, navigationExplorer)
    {
        _reportService = service;
        _itemClassService = itemClassService;
        _brandService = brandService;
        _categoryService = categoryService;
        _departmentService = departmentService;
        _customerService = customerService;
        _customerTypeService = customerTypeService;
        _warehouseService = warehouseService;
        _dialogHelper = dialogHelper;
        _navigationExplorer = navigationExplorer;
        _checkAdminVerificationManager = checkAdminVerificationManager;
        _formBuilderSettingsManager = formBuilderSettingsManager;
        _commissionService = commissionService;
        _presetSubCustomersOnReportsCommand = presetSubCustomersOnReportsCommand;
        _vendorService = vendorService;
        ColumnSelector = columnSelector;

        _companySettingsProvider = companySettingsProvider;
        SearchItemViewModel = searchItemViewModel;
        // The item picked in this search becomes Filter.ItemId in ApplySearchParams, and an init
        // model's ItemId is pushed back into it during initialization.
        SearchItemViewModel.ParentViewModel = this;
        SearchItemViewModel.IsNotNeedRefresh = true;
        SearchItemViewModel.SearchInactiveItem = true;
        CommissionDetailedViewModel = commissionDetailedViewModel;
    }

    /// <summary>
    /// Wraps SearchCustomersByName. The SearchFilterModel's Skip value decides whether Customers is
    /// replaced or extended.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand =>
        GetAsyncCommand(() => SearchCustomersByNameCommand, SearchCustomersByName);

    public SearchItemViewModel SearchItemViewModel { get; }
    public SalesByItemSummaryReportCommissionDetailedViewModel CommissionDetailedViewModel { get; }

    /// <summary>
    /// Opens the detail report for SelectedModel and does nothing when no row is selected.
    /// </summary>
    public DelegateCommand OpenDetailReportCommand => GetCommand(() => OpenDetailReportCommand, OpenDetailReport);
    public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);

    public SimpleAsyncDelegateCommand ExportExcelGroupedByDateTypeCommand =>
        GetAsyncCommand(() => ExportExcelGroupedByDateTypeCommand, ExportExcelGroupedByDateType);

    public SimpleAsyncDelegateCommand ExportSalesByItemSummaryGroupedByCustomerExcelCommand =>
        GetAsyncCommand(() => ExportSalesByItemSummaryGroupedByCustomerExcelCommand, ExportSalesByItemSummaryGroupedByCustomerExcel);

    /// <summary>
    /// Wraps SearchVendorByName, which fills Vendors page by page the same way customer search
    /// fills Customers.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand =>
        GetAsyncCommand(() => SearchVendorsByNameCommand, SearchVendorByName);

    #region Customer

    /// <summary>
    /// Backing list for the customer picker. The first page of a search replaces it and later pages
    /// are appended to it.
    /// </summary>
    private ObservableRangeCollection<CustomerShortDto> _customers;

    public ObservableRangeCollection<CustomerShortDto> Customers
    {
        get { return _customers; }
        set { _customers = value; RaisePropertyChanged(() => Customers); }
    }

    private CustomerShortDto _selectedCustomer;

    /// <summary>
    /// Assigning this property, even to null, starts the sub-customer preset command without
    /// awaiting it (Forget), so the setter returns before that work finishes. InitializeInternal
    /// writes the field directly instead, which skips both the change notification and this
    /// fire-and-forget call.
    /// </summary>
    public CustomerShortDto SelectedCustomer
    {
        get { return _selectedCustomer; }
        set { _selectedCustomer = value; RaisePropertyChanged(() => SelectedCustomer); _presetSubCustomersOnReportsCommand.ExecuteAsync(this).Forget(); }
    }

    /// <summary>
    /// Passed unchanged into Filter.CustomerIds by ApplySearchParams. No code in this class assigns
    /// it.
    /// </summary>
    public IList<long> CustomerIds { get; set; }

    #endregion

    #region Vendor

    /// <summary>
    /// The selected vendor's Id becomes Filter.VendorId and the detail init model's VendorId. Null
    /// sends no vendor.
    /// </summary>
    private VendorListDto _selectedVendor;

    public VendorListDto SelectedVendor
    {
        get { return _selectedVendor; }
        set { _selectedVendor = value; RaisePropertyChanged(() => SelectedVendor); }
    }

    /// <summary>
    /// Backing list for the vendor picker, filled by SearchVendorByName.
    /// </summary>
    private ObservableRangeCollection<VendorListDto> _vendors;

    public ObservableRangeCollection<VendorListDto> Vendors
    {
        get { return _vendors; }
        set { _vendors = value; RaisePropertyChanged(() => Vendors); }
    }

    #endregion
    #region Customer Type

    /// <summary>
    /// Holds every customer type from the service plus an extra entry with Id -1 named "NO Customer
    /// Type", which InitializeInternal adds at the end.
    /// </summary>
    private ObservableRangeCollection<CustomerTypeDto> _customerTypes;

    public ObservableRangeCollection<CustomerTypeDto> CustomerTypes
    {
        get { return _customerTypes; }
        set { _customerTypes = value; RaisePropertyChanged(() => CustomerTypes); }
    }

    /// <summary>
    /// ApplySearchParams and OpenDetailReport send the Ids that have a value. The -1 entry is sent
    /// like any other Id.
    /// </summary>
    private ObservableRangeCollection<CustomerTypeDto> _selectedCustomerTypes;

    public ObservableRangeCollection<CustomerTypeDto> SelectedCustomerTypes
    {
        get { return _selectedCustomerTypes; }
        set { _selectedCustomerTypes = value; RaisePropertyChanged(() => SelectedCustomerTypes); }
    }

    #endregion

    #region Item Class

    /// <summary>
    /// Holds ItemClassDto entries typed as their NameDescriptionDto base, plus the -1 "NO Item
    /// Class" entry added during initialization.
    /// </summary>
    private ObservableRangeCollection<NameDescriptionDto> _itemClasses;

    public ObservableRangeCollection<NameDescriptionDto> ItemClasses
    {
        get { return _itemClasses; }
        set { _itemClasses = value; RaisePropertyChanged(() => ItemClasses); }
    }

    private ObservableRangeCollection<NameDescriptionDto> _selectedItemClasses;

    public ObservableRangeCollection<NameDescriptionDto> SelectedItemClasses
    {
        get { return _selectedItemClasses; }
        set { _selectedItemClasses = value; RaisePropertyChanged(() => SelectedItemClasses); }
    }

    /// <summary>
    /// Copied into Filter.IncludeAllItemClasses and into the detail init model's
    /// IncludeAllItemClasses.
    /// </summary>
    private bool _includeItemClasses;

    public bool IncludeItemClasses
    {
        get { return _includeItemClasses; }
        set { _includeItemClasses = value; RaisePropertyChanged(() => IncludeItemClasses); }
    }

    #endregion

    #region Brand

    /// <summary>
    /// All brands plus the -1 "NO Brand" entry, loaded before any brand preselection so that
    /// init-model Ids can be matched against it.
    /// </summary>
    private ObservableRangeCollection<BrandDto> _brands;

    public ObservableRangeCollection<BrandDto> Brands
    {
        get { return _brands; }
        set { _brands = value; RaisePropertyChanged(() => Brands); }
    }

    private ObservableRangeCollection<BrandDto> _selectedBrands;

    public ObservableRangeCollection<BrandDto> SelectedBrands
    {
        get { return _selectedBrands; }
        set { _selectedBrands = value; RaisePropertyChanged(() => SelectedBrands); }
    }

    /// <summary>
    /// During initialization this is set only when the init model carries brands: it becomes true
    /// when none of those Ids is -1. The value is sent as Filter.IncludeAllBrands.
    /// </summary>
    private bool _includeAllBrands;

    public bool IncludeAllBrands
    {
        get { return _includeAllBrands; }
        set { _includeAllBrands = value; RaisePropertyChanged(() => IncludeAllBrands); }
    }

    #endregion

    #region Category

    /// <summary>
    /// All categories plus the -1 "NO Category" entry added during initialization.
    /// </summary>
    private ObservableRangeCollection<CategoryDto> _categories;

    public ObservableRangeCollection<CategoryDto> Categories
    {
        get { return _categories; }
        set { _categories = value; RaisePropertyChanged(() => Categories); }
    }

    private ObservableRangeCollection<CategoryDto> _selectedCategories;

    public ObservableRangeCollection<CategoryDto> SelectedCategories
    {
        get { return _selectedCategories; }
        set { _selectedCategories = value; RaisePropertyChanged(() => SelectedCategories); }
    }

    /// <summary>
    /// Initialized from the init model by the same rule as IncludeAllBrands: true only when the
    /// init model's category Ids do not include -1.
    /// </summary>
    private bool _includeAllCategories;

    public bool IncludeAllCategories
    {
        get { return _includeAllCategories; }
        set { _includeAllCategories = value; RaisePropertyChanged(() => IncludeAllCategories); }
    }

    #endregion

    #region Department

    /// <summary>
    /// DepartmentDto entries typed as NameDto, plus the -1 "NO Department" entry.
    /// </summary>
    private ObservableRangeCollection<NameDto> _departments;

    public ObservableRangeCollection<NameDto> Departments
    {
        get { return _departments; }
        set { _departments = value; RaisePropertyChanged(() => Departments); }
    }

    private ObservableRangeCollection<NameDto> _selectedDepartments;

    public ObservableRangeCollection<NameDto> SelectedDepartments
    {
        get { return _selectedDepartments; }
        set { _selectedDepartments = value; RaisePropertyChanged(() => SelectedDepartments); }
    }

    #endregion

    #region Warehouse

    /// <summary>
    /// Which warehouses are loaded depends on the company setting
    /// ShowWarehouseTypeStoreInStoreDropdown, read in InitializeInternal.
    /// </summary>
    private ObservableRangeCollection<WarehouseDto> _warehouses;

    public ObservableRangeCollection<WarehouseDto> Warehouses
    {
        get { return _warehouses; }
        set { _warehouses = value; RaisePropertyChanged(() => Warehouses); }
    }

    private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;

    public ObservableRangeCollection<WarehouseDto> SelectedWarehouses
    {
        get { return _selectedWarehouses; }
        set { _selectedWarehouses = value; RaisePropertyChanged(() => SelectedWarehouses); }
    }

    #endregion

    #region Only Items With Not Zero Qty

    /// <summary>
    /// ClearFilter sets this flag back to true. Every other flag that ClearFilter resets goes back
    /// to false.
    /// </summary>
    private bool _onlyItemsWithNotZeroQty;

    public bool OnlyItemsWithNotZeroQty
    {
        get { return _onlyItemsWithNotZeroQty; }
        set { _onlyItemsWithNotZeroQty = value; RaisePropertyChanged(() => OnlyItemsWithNotZeroQty); }
    }

    #endregion

    #region Exclude In Review

    private bool _excludeInReview;

    public bool ExcludeInReview
    {
        get { return _excludeInReview; }
        set { _excludeInReview = value; RaisePropertyChanged(() => ExcludeInReview); }
    }

    #endregion

    #region Include Proforma

    /// <summary>
    /// Sent inverted: ApplySearchParams sets Filter.ExcludeProforma to the negation of this value.
    /// </summary>
    private bool _includeProforma;

    public bool IncludeProforma
    {
        get { return _includeProforma; }
        set { _includeProforma = value; RaisePropertyChanged(() => IncludeProforma); }
    }

    #endregion

    #region Hide Exclude Items

    /// <summary>
    /// Starts from the company's HideExcludeItemsByDefault setting during initialization. A present
    /// init model then overrides it, and ClearFilter sets it to false.
    /// </summary>
    private bool _hideExcludeItems;

    public bool HideExcludeItems
    {
        get { return _hideExcludeItems; }
        set { _hideExcludeItems = value; RaisePropertyChanged(() => HideExcludeItems); }
    }

    #endregion

    /// <summary>
    /// Besides going into Filter.ShowCost, this is the visibility predicate for every cost column
    /// registered in InitColumnPicker.
    /// </summary>
    private bool _showCost;

    public bool ShowCost
    {
        get { return _showCost; }
        set { _showCost = value; RaisePropertyChanged(() => ShowCost); }
    }

    /// <summary>
    /// This group of totals is written by RefreshCounters from the server totals for the current
    /// Filter. The values stay as they are when the server returns null.
    /// </summary>
    private decimal _totalSales;

    public decimal TotalSales
    {
        get { return _totalSales; }
        set { _totalSales = value; RaisePropertyChanged(() => TotalSales); }
    }

    private decimal _totalCredit;

    public decimal TotalCredit
    {
        get { return _totalCredit; }
        set { _totalCredit = value; RaisePropertyChanged(() => TotalCredit); }
    }

    private decimal _totalDiscount;

    public decimal TotalDiscount
    {
        get { return _totalDiscount; }
        set { _totalDiscount = value; RaisePropertyChanged(() => TotalDiscount); }
    }

    private decimal _totalAmount;

    public decimal TotalAmount
    {
        get { return _totalAmount; }
        set { _totalAmount = value; RaisePropertyChanged(() => TotalAmount); }
    }

    private decimal _totalCost;

    public decimal TotalCost
    {
        get { return _totalCost; }
        set { _totalCost = value; RaisePropertyChanged(() => TotalCost); }
    }

    private decimal? _markup;

    public decimal? Markup
    {
        get { return _markup; }
    }

    private decimal _totalQtySold;

    public decimal TotalQtySold
    {
        get { return _totalQtySold; }
        set { _totalQtySold = value; RaisePropertyChanged(() => TotalQtySold); }
    }

    private decimal _totalQtyReturned;

    public decimal TotalQtyReturned
    {
        get { return _totalQtyReturned; }
        set { _totalQtyReturned = value; RaisePropertyChanged(() => TotalQtyReturned); }
    }

    private decimal _totalAvgCogs;

    public decimal TotalAvgCogs
    {
        get { return _totalAvgCogs; }
        set { _totalAvgCogs = value; RaisePropertyChanged(() => TotalAvgCogs); }
    }

    private decimal _totalCogs;

    public decimal TotalCOGS
    {
        get { return _totalCogs; }
        set { _totalCogs = value; RaisePropertyChanged(() => TotalCOGS); }
    }

    private decimal _landedCost;

    public decimal LandedCost
    {
        get { return _landedCost; }
        set { _landedCost = value; RaisePropertyChanged(() => LandedCost); }
    }

    private decimal _totalPieces;

    public decimal TotalPieces
    {
        get { return _totalPieces; }
        set { _totalPieces = value; RaisePropertyChanged(() => TotalPieces); }
    }

    /// <summary>
    /// Set from the server totals, then lowered by the commission total once RefreshCommissionTotal
    /// completes.
    /// </summary>
    private decimal _totalGrossMargin;

    public decimal TotalGrossMargin
    {
        get { return _totalGrossMargin; }
        set { _totalGrossMargin = value; RaisePropertyChanged(() => TotalGrossMargin); }
    }

    /// <summary>
    /// Replaced by RefreshCommissionTotal after commission is subtracted, so the displayed percent
    /// matches the reduced margin.
    /// </summary>
    private decimal _totalGrossMarginPercent;

    public decimal TotalGrossMarginPercent
    {
        get { return _totalGrossMarginPercent; }
        set { _totalGrossMarginPercent = value; RaisePropertyChanged(() => TotalGrossMarginPercent); }
    }

    /// <summary>
    /// Null while a commission request is pending, when ShowCommission is off, or when the server
    /// returns no commission.
    /// </summary>
    private decimal? _totalCommission;

    public decimal? TotalCommission
    {
        get { return _totalCommission; }
        set { _totalCommission = value; RaisePropertyChanged(() => TotalCommission); }
    }

    /// <summary>
    /// Set only in InitViewParamsInternal from "InputFilterParams". It stays null when the report
    /// opens without that parameter, so InitializeInternal reads it through null-conditional
    /// access.
    /// </summary>
    private SalesByItemDetailReportInitModel _initModel;

    /// <summary>
    /// Written only by SelectionChanged and ClearFilter. Because SelectAll has no setter, both of
    /// them raise its change notification by hand.
    /// </summary>
    private bool _selectAll;

    public bool SelectAll => _selectAll;

    /// <summary>
    /// Built as the form-builder RatePerPiece display name followed by " Total". A missing display
    /// name leaves just " Total".
    /// </summary>
    private string _totalPiecesHeaderName;

    public string TotalPiecesHeaderName
    {
        get { return _totalPiecesHeaderName; }
        set { _totalPiecesHeaderName = value; RaisePropertyChanged(() => TotalPiecesHeaderName); }
    }

    /// <summary>
    /// Copied from company settings in InitColumnPicker. It decides whether the "{0} Total" column
    /// is available.
    /// </summary>
    private bool _managePiecePerUnitOnSaleOrder;

    public bool ManagePiecePerUnitOnSaleOrder
    {
        get { return _managePiecePerUnitOnSaleOrder; }
        set { _managePiecePerUnitOnSaleOrder = value; RaisePropertyChanged(() => ManagePiecePerUnitOnSaleOrder); }
    }

    private bool _showOnlyReturns;

    public bool ShowOnlyReturns
    {
        get { return _showOnlyReturns; }
        set { _showOnlyReturns = value; RaisePropertyChanged(() => ShowOnlyReturns); }
    }

    private bool _showOnlyEcpReturn;

    public bool ShowOnlyEcpReturn
    {
        get { return _showOnlyEcpReturn; }
        set { _showOnlyEcpReturn = value; RaisePropertyChanged(() => ShowOnlyEcpReturn); }
    }

    private bool _excludeNotTrackable;

    public bool ExcludeNotTrackable
    {
        get { return _excludeNotTrackable; }
        set { _excludeNotTrackable = value; RaisePropertyChanged(() => ExcludeNotTrackable); }
    }

    private bool _groupByUnitOfMeasure;

    public bool GroupByUnitOfMeasure
    {
        get { return _groupByUnitOfMeasure; }
        set { _groupByUnitOfMeasure = value; RaisePropertyChanged(() => GroupByUnitOfMeasure); }
    }

    /// <summary>
    /// When on, ActionAfterLoad loads per-row commissions and RefreshCommissionTotal loads the
    /// overall commission. The Commission column needs both this flag and ShowCost.
    /// </summary>
    private bool _showCommission;

    public bool ShowCommission
    {
        get { return _showCommission; }
        set { _showCommission = value; RaisePropertyChanged(() => ShowCommission); }
    }

    /// <summary>
    /// Sent as Filter.SaleOrderShippingStatus. Null sends no status, and ClearFilter resets it to
    /// null.
    /// </summary>
    private SaleOrderShippingStatus? _selectedSaleOrderShippingStatus;

    public SaleOrderShippingStatus? SelectedSaleOrderShippingStatus
    {
        get { return _selectedSaleOrderShippingStatus; }
        set { _selectedSaleOrderShippingStatus = value; RaisePropertyChanged(() => SelectedSaleOrderShippingStatus); }
    }

    /// <summary>
    /// Recomputes the select-all state from the rows, then refreshes command availability. All
    /// returns true on an empty sequence, so with no rows loaded SelectAll becomes true.
    /// </summary>
    public void SelectionChanged()
    {
        _selectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll);

        RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Each call returns a new Guid, so ids from separate calls never compare equal, whatever
    /// ViewParams are passed.
    /// </summary>
    public override object GetHashId(ViewParams viewParams)
    {
        return Guid.NewGuid();
    }

    /// <summary>
    /// The base initialization runs first. After that, an incoming init model supplies the starting
    /// date range from its DateFrom and DateTo.
    /// </summary>
    protected override void InitViewParamsInternal()
    {
        base.InitViewParamsInternal();

        if (ViewParams.HasValue<SalesByItemDetailReportInitModel>("InputFilterParams"))
        {
            _initModel = ViewParams.Get<SalesByItemDetailReportInitModel>("InputFilterParams");
            InitDateRange = new DateRange { StartDate = _initModel.DateFrom, EndDate = _initModel.DateTo };
        }
    }

    /// <summary>
    /// Runs after each load. Only rows whose CommissionInitialized is false are processed, and
    /// their order item Ids are combined into one commission request. Each row then gets the sum of
    /// the commissions whose ItemId equals its Id, skipping nulls: for example 2.5, null and 1.0
    /// give 3.5. If none of the matched values is present, or nothing matches, the row gets null.
    /// The concat argument is not read.
    /// </summary>
    protected override async Task ActionAfterLoad(bool concat)
    {
        if (ShowCommission)
        {
            var notInitializedCommissionItems = Items.Where(x => !x.CommissionInitialized).ToList();

            // Rows whose OrderItemIds is null or empty add nothing to the request, but they still
            // get a Commission value in the loop below.
            var orderItemIds = notInitializedCommissionItems.Where(x => x.Model.OrderItemIds?.Count > 0).SelectMany(x => x.Model.OrderItemIds).ToList();

            var commissions = await _commissionService.LoadCommissionsForOrderItems(orderItemIds);

            foreach (var item in notInitializedCommissionItems)
            {
                var itemCommissions = commissions.Where(x => x.ItemId == item.Id).ToList();

                // Commissions are matched to a row by ItemId, not by the order item Ids that were
                // requested.
                item.Commission = itemCommissions.Any(x => x.Commission.HasValue) ? itemCommissions.Sum(x => x.Commission.GetValueOrDefault()) : null;
            }
        }
    }

    protected override async Task<bool> InitializeInternal()
    {
        // The sales rep lists must be loaded first, because the preselection below picks from
        // SalesReps and AltSalesReps.
        await InitializeSalesRepsInternal();

        // Primary reps are preselected only when CanChangeSalesRep is true. Alternate reps below
        // have no such check.
        if (CanChangeSalesRep && _initModel?.SalesRepIds?.Count > 0)
        {
            var selectedSalesReps = SalesReps
                .WhereInBy(_initModel.SalesRepIds, (rep, id) => rep.Id == id)
                .ToList();

            SelectedSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(selectedSalesReps);
        }

        if (_initModel?.AltSalesRepIds?.Count > 0)
        {
            var selectedSalesReps = AltSalesReps
                .WhereInBy(_initModel.AltSalesRepIds, (rep, id) => rep.Id == id)
                .ToList();

            SelectedAltSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(selectedSalesReps);
        }

        // A "CustomerId" view parameter preselects that customer through the field rather than the
        // setter, and the sub-customer preset is awaited here instead of being left running.
        var customerId = ViewParams.Get<long?>("CustomerId");

        if (customerId.HasValue)
        {
            _selectedCustomer = await _customerService.LoadById(customerId.Value);
            await _presetSubCustomersOnReportsCommand.ExecuteAsync(this);
        }

        // Each lookup list is fully loaded, including its -1 "NO ..." entry, before any init-model
        // preselection. A preselection can only pick entries whose Id is in the loaded list.
        var customerTypes = (await _customerTypeService.Search(new CustomerTypeFilter())).ToList();

        customerTypes.Add(new CustomerTypeDto
        {
            Id = -1,
            Name = "NO Customer Type"
        });

        CustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(customerTypes);

        var itemClasses = (await _itemClassService.GetAll()).ToList();

        itemClasses.Add(new ItemClassDto
        {
            Id = -1,
            Name = "NO Item Class"
        });

        ItemClasses = new ObservableRangeCollection<NameDescriptionDto>(itemClasses);

        var brands = (await _brandService.GetAll()).ToList();

        brands.Add(new BrandDto
        {
            Id = -1,
            Name = "NO Brand"
        });

        Brands = new ObservableRangeCollection<BrandDto>(brands);

        var categories = (await _categoryService.GetAll()).ToList();

        categories.Add(new CategoryDto
        {
            Id = -1,
            Name = "NO Category"
        });

        Categories = new ObservableRangeCollection<CategoryDto>(categories);

        // The department result is extended in place with Add, without first copying it to a new
        // list.
        var departments = await _departmentService.GetAll();
        departments.Add(new DepartmentDto
        {
            Id = -1,
            Name = "NO Department"
        });

        Departments = new ObservableRangeCollection<NameDto>(departments);

        var companySettings = await _companySettingsProvider.Get();

        // When the company setting is true, null is passed so the allocation type is not
        // restricted; when it is false, only Wholesale warehouses are requested.
        var warehouses = await _warehouseService.GetAllByAllocationType(companySettings.ShowWarehouseTypeStoreInStoreDropdown
            ? null
            : WarehouseAllocationType.Wholesale);
        Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);

        // Size and color preselections come straight from the init model and are null when there
        // is none.
        InitSizeIds = _initModel?.SizeIds;
        InitColorIds = _initModel?.ColorIds;
        // The company default is applied first so that the init-model value assigned further down
        // can replace it.
        HideExcludeItems = companySettings.HideExcludeItemsByDefault;

        // Pushes the init model's item into the item search, which ApplySearchParams later reads
        // back as Filter.ItemId.
        if (_initModel?.ItemId is not null)
        {
            await SearchItemViewModel.SetItemIdAsync(_initModel.ItemId);
        }

        if (_initModel?.ItemClasses?.Count > 0)
        {
            var selectedItemClasses = ItemClasses
                .WhereInBy(_initModel.ItemClasses, (@class, id) => @class.Id == id)
                .ToList();

            SelectedItemClasses = new ObservableRangeCollection<NameDescriptionDto>(selectedItemClasses);
        }

        if (_initModel?.Brands?.Count > 0)
        {
            var selectedBrands = Brands
                .WhereInBy(_initModel.Brands, (brand, id) => brand.Id == id)
                .ToList();

            // Assigned through the field, so no change notification is raised for
            // IncludeAllBrands. For example, init brands [3, -1] give false and [3, 5] give true.
            _includeAllBrands = _initModel.Brands.All(x => x != -1);

            SelectedBrands = new ObservableRangeCollection<BrandDto>(selectedBrands);
        }

        if (_initModel?.Categories?.Count > 0)
        {
            var selectedCategories = Categories
                .WhereInBy(_initModel.Categories, (category, id) => category.Id == id)
                .ToList();

            _includeAllCategories = _initModel.Categories.All(x => x != -1);

            SelectedCategories = new ObservableRangeCollection<CategoryDto>(selectedCategories);
        }

        if (_initModel?.Departments?.Count > 0)
        {
            var selectedDepartments = Departments
                .WhereInBy(_initModel.Departments, (department, id) => department.Id == id)
                .ToList();

            SelectedDepartments = new ObservableRangeCollection<NameDto>(selectedDepartments);
        }

        if (_initModel?.CustomerTypes?.Count > 0)
        {
            var selectedCustomerTypes = CustomerTypes
                .WhereInBy(_initModel.CustomerTypes, (type, id) => type.Id == id)
                .ToList();

            SelectedCustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(selectedCustomerTypes);
        }

        // Channels without an Id cannot match and are skipped. The remaining channels are kept
        // when their Id is in the init model's ChannelIds.
        if (_initModel?.ChannelIds?.Count > 0)
        {
            var selectedChannels = Channels
                .Where(s => s.Id.HasValue)
                .Where(s => _initModel.ChannelIds.Contains(s.Id.Value));

            SelectedChannels = new ObservableCollection<ECommerceChannelListItemDto>(selectedChannels);
        }

        if (_initModel?.WarehouseIds?.Count > 0)
        {
            var selectedWarehouses = Warehouses
                .WhereInBy(_initModel.WarehouseIds, (warehouse, id) => warehouse.Id == id)
                .ToList();

            SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>(selectedWarehouses);
        }

        // An init-model customer replaces a customer set from the "CustomerId" view parameter. It
        // is set through the field only, so the sub-customer preset does not run for it.
        if (_initModel?.CustomerId is not null)
        {
            _selectedCustomer = await _customerService.LoadById(_initModel.CustomerId.Value);
        }

        // These flags are copied only when an init model exists. Otherwise they keep their current
        // values, apart from IncludeProforma, which is set to false on the next line.
        if (_initModel is not null)
        {
            ExcludeInReview = _initModel.ExcludeInReview;
            ShowCost = _initModel.ShowCost;
            HideExcludeItems = _initModel.HideExcludeItems;
            ExcludeChannels = _initModel.ExcludeChannels;
            ShowCommission = _initModel.ShowCommission;
        }

        IncludeProforma = _initModel?.IncludeProforma ?? false;

        // Written to the field, so no change notification is raised here.
        if (_initModel?.SaleOrderShippingStatus is not null)
        {
            _selectedSaleOrderShippingStatus = _initModel.SaleOrderShippingStatus;
        }

        if (_initModel?.CreatedById is not null)
        {
            var selectedUser = await GetUserByIdAsync(_initModel?.CreatedById);
            SelectedUser = selectedUser;
        }

        // The base initialization runs last, after every filter value and preselection is in
        // place.
        return await base.InitializeInternal();
    }

    /// <summary>
    /// Select is deferred, so each enumeration of the result resolves a new item view model from
    /// the container for every DTO, and each one is linked back to this report.
    /// </summary>
    protected override IEnumerable<SalesByItemSummaryReportItemViewModel> MapSearchResultToItems(
        IEnumerable<SalesByItemSummaryListItemDto> items)
    {
        return items.Select(x =>
        {
            var itemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<SalesByItemSummaryReportItemViewModel>();
            itemViewModel.ParentViewModel = this;
            itemViewModel.Model = x;
            return itemViewModel;
        });
    }

    /// <summary>
    /// The base parameters are applied first, then every selection on this screen is copied into
    /// Filter. A Selected collection that is null gives a null Id list instead of an empty one, and
    /// entries without an Id are dropped. GroupByArea is always false and NeedItemColorSize is
    /// always true for this report.
    /// </summary>
    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();

        Filter.ItemId = SearchItemViewModel?.SelectedItem?.Id;

        Filter.ExcludeChannels = ExcludeChannels;
        Filter.CustomerIds = CustomerIds;
        Filter.ChannelCustomerIds = SelectedChannels.ExtractCustomerIds();

        Filter.SalesRepIds = SelectedSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        Filter.CustomerTypesIds = SelectedCustomerTypes?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        Filter.ItemClassIds = SelectedItemClasses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        Filter.BrandIds = SelectedBrands?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        Filter.CategoryIds = SelectedCategories?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        Filter.DepartmentIds = SelectedDepartments?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        Filter.OnlyItemsWithNotZeroQty = OnlyItemsWithNotZeroQty;
        Filter.ExcludeInReview = ExcludeInReview;
        // Example: with IncludeProforma false, Filter.ExcludeProforma is true.
        Filter.ExcludeProforma = !IncludeProforma;
        Filter.ShowCost = ShowCost;
        Filter.IncludeAllBrands = IncludeAllBrands;
        Filter.IncludeAllCategories = IncludeAllCategories;
        Filter.IncludeAllItemClasses = IncludeItemClasses;
        Filter.ShowOnlyReturns = ShowOnlyReturns;
        Filter.ShowOnlyReturnFromEcp = ShowOnlyEcpReturn;
        Filter.ExcludeNotTrackable = ExcludeNotTrackable;
        Filter.GroupByUnitOfMeasure = GroupByUnitOfMeasure;
        Filter.ShowCommission = ShowCommission;
        Filter.HideExcludeItems = HideExcludeItems;
        Filter.AltSalesRepIds = SelectedAltSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        Filter.VendorId = SelectedVendor?.Id;
        Filter.SaleOrderShippingStatus = SelectedSaleOrderShippingStatus;
        Filter.CreatedBy = SelectedUser?.Id;
        Filter.GroupByArea = false;
        Filter.NeedItemColorSize = true;
        
        // The ShowCost and ShowCommission notifications are raised again here, before the column selector re-evaluates the visibility conditions that depend on
        // them.
        RaisePropertyChanged(() => ShowCost);
        RaisePropertyChanged(() => ShowCommission);

        ColumnSelector.Refresh();
    }

    /// <summary>
    /// The base clear runs first, then the screen's selections and flags are reset and the data is
    /// reloaded. Setting SelectedCustomer to null goes through its setter and so starts the
    /// sub-customer preset without awaiting it.
    /// </summary>
    protected override async Task ClearFilter()
    {
        await base.ClearFilter();

        SelectedCustomer = null;
        SelectedVendor = null;

        SelectedCustomerTypes = new ObservableRangeCollection<CustomerTypeDto>();
        SelectedItemClasses = new ObservableRangeCollection<NameDescriptionDto>();
        SelectedBrands = new ObservableRangeCollection<BrandDto>();
        SelectedCategories = new ObservableRangeCollection<CategoryDto>();
        SelectedDepartments = new ObservableRangeCollection<NameDto>();
        SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
        OnlyItemsWithNotZeroQty = true;
        ExcludeInReview = false;
        IncludeProforma = false;
        HideExcludeItems = false;
        IncludeAllBrands = false;
        IncludeAllCategories = false;
        IncludeItemClasses = false;
        ShowOnlyReturns = false;
        ShowOnlyEcpReturn = false;
        ExcludeNotTrackable = false;
        GroupByUnitOfMeasure = false;
        SelectedSaleOrderShippingStatus = null;

        _selectAll = false;
        RaisePropertyChanged(() => SelectAll);

        // The embedded item search is cleared too, so the next ApplySearchParams sends a null
        // ItemId.
        SearchItemViewModel.Clear();

        await RefreshData();
    }

    /// <summary>
    /// Loads the overall totals for the current Filter. When the server returns null, the method
    /// exits without changing the totals and without refreshing commission. The commission refresh
    /// starts only after the gross margin fields are set, because it subtracts from them, and it is
    /// not awaited.
    /// </summary>
    protected override async Task RefreshCounters()
    {
        var totals = await _reportService.LoadItemSummaryReportTotals(Filter);

        if (totals is null)
        {
            return;
        }

        TotalSales = totals.TotalSales;
        TotalCredit = totals.TotalCredit;
        TotalDiscount = totals.TotalDiscount;
        TotalAmount = totals.TotalAmount;
        TotalCost = totals.TotalCost;
        TotalQtySold = totals.TotalQtySold;
        TotalQtyReturned = totals.TotalQtyReturned;
        TotalPieces = totals.TotalPieces;
        LandedCost = totals.TotalLandedCost;
        TotalCOGS = totals.TotalCOGS;
        TotalAvgCogs = totals.TotalAvgCogs;
        TotalGrossMargin = totals.TotalGrossMargin;
        TotalGrossMarginPercent = totals.TotalGrossMarginPercent;

        RefreshCommissionTotal().Forget();
    }

    /// <summary>
    /// Builds the column list in display order, resolving a new column view model for each entry,
    /// and saves the layout under the "SalesByItemSummaryReportColumns" key. The optional
    /// predicates are lambdas, so they read ShowCost, ShowCommission and
    /// ManagePiecePerUnitOnSaleOrder at evaluation time rather than when the list is built.
    /// </summary>
    protected override async Task<bool> InitColumnPicker()
    {
        var companySettings = await _companySettingsProvider.Get();

        var columns = new List<ColumnSelectorItemViewModel>();

        var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Group Name", true);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Item Name", true);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Item SKU", true);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Item Description", true);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("UOM", true);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Qty Sold", true);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Qty Returned", true);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Available Stock", true);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Item Total Sales", true);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Discount", true);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Item Total Sold Amount", true);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Shipping Charge", true, () => ShowCost);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Grand Total", true);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("% of Sales", true);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Item Avg Price", true);
        columns.Add(column);

        // The same header text is rebuilt by WhenTotalPieceNameChanged, so both places must stay
        // consistent.
        var totalPiecesHeaderName = $"{_formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.RatePerPiece?.DisplayName} Total";

        TotalPiecesHeaderName = totalPiecesHeaderName;
        
        ManagePiecePerUnitOnSaleOrder = companySettings.ManagePiecePerUnitOnSaleOrder;

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        // The name contains a "{0}" placeholder. The last lambda supplies the header text, from
        // the same display-name formula, each time it is evaluated.
        column.Map("{0} Total", true,
            () => ManagePiecePerUnitOnSaleOrder, () => $"{_formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.RatePerPiece?.DisplayName} Total");
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        // Needs both ShowCost and ShowCommission to be on.
        column.Map("Commission", false, () => ShowCost && ShowCommission);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Avg COGS", true, () => ShowCost);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Total COGS", false, () => ShowCost);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Avg Landed Cost", true, () => ShowCost);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Landed Cost", false, () => ShowCost);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Total Cost", true, () => ShowCost);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Markup", true, () => ShowCost);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Channel Commission", false, () => ShowCost);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Channel Fee", false, () => ShowCost);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Freight Charge", false, () => ShowCost);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Other Cost", false, () => ShowCost);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Cost Per Item", true, () => ShowCost);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Net Total", true, () => ShowCost);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Net %", true, () => ShowCost);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Item Class", true);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Brand", true);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Category", true);
        columns.Add(column);

        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Department", true);
        columns.Add(column);
        
        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Color", true);
        columns.Add(column);
        
        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Size", true);
        columns.Add(column);
        
        column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("ECP Return", true);
        columns.Add(column);

        return await ColumnSelector.Init(columns, "SalesByItemSummaryReportColumns", true);
    }

    /// <summary>
    /// Counts commission-total requests so that only the most recent one may write its result.
    /// </summary>
    private int _commissionTotalRequestVersion;

    /// <summary>
    /// Each call takes a new version number, clears TotalCommission and, if commission is enabled,
    /// requests the total. A result is applied only if no later call has started in the meantime.
    /// For example, call A gets version 1 and call B gets version 2; when A's reply arrives the
    /// counter is 2, so A's reply is dropped.
    /// </summary>
    private async Task RefreshCommissionTotal()
    {
        var requestVersion = ++_commissionTotalRequestVersion;

        // Cleared first so that an old commission value is not shown while the request is pending
        // or when commission is turned off.
        TotalCommission = null;

        if (!ShowCommission)
        {
            return;
        }

        var totalCommission = await _reportService.LoadItemSummaryCommissionTotal(Filter);

        // A newer refresh has started since this request was sent, so its result is dropped.
        if (requestVersion != _commissionTotalRequestVersion)
        {
            return;
        }

        TotalCommission = totalCommission;

        // Subtracts the commission from the margin that RefreshCounters has just set. For example,
        // margin 1000 and commission 150 give 850, and with TotalAmount 5000 the percent is 850 /
        // 5000 * 100 = 17. When TotalAmount is 0 the divisor is 100, so the percent equals the
        // margin value: 850.
        TotalGrossMargin -= TotalCommission ?? 0;
        TotalGrossMarginPercent = TotalGrossMargin / (TotalAmount != 0 ? TotalAmount : 100) * 100;
    }

    /// <summary>
    /// Returns false when no date range filter is attached.
    /// </summary>
    private bool CanSearch()
    {
        return ListFilterDateRange?.CanSearch() ?? false;
    }

    /// <summary>
    /// A Skip of 0 means a new search, which replaces Customers. Any other Skip appends the page.
    /// The method returns whether this page had any results.
    /// </summary>
    private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
    {
        var result = await _customerService.SearchCustomersByName(filter, true);

        if (filter.Skip == 0)
        {
            Customers = new ObservableRangeCollection<CustomerShortDto>(result);
        }
        else
        {
            Customers.AddRange(result);
        }

        return result.Any();
    }

    /// <summary>
    /// Packs the current filters into a SalesByItemDetailReportInitModel for the selected row and
    /// stores it in this view's ViewParams under "InputModel", with "NeedCommissionInfo" set to
    /// false, then navigates to the detail report. The row's Id becomes ItemId, whatever item was
    /// picked in the item search.
    /// </summary>
    private void OpenDetailReport()
    {
        if (SelectedModel is null)
        {
            return;
        }

        // Only entries with an Id are kept, and a null Selected collection gives a null list,
        // matching how ApplySearchParams builds Filter.
        var itemClasses = SelectedItemClasses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        var categories = SelectedCategories?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        var departments = SelectedDepartments?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        var brands = SelectedBrands?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        var salesRepIds = SelectedSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        var altSalesRepIds = SelectedAltSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        var warehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        var customerTypes = SelectedCustomerTypes?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();

        var initModel = new SalesByItemDetailReportInitModel
        {
            DateFrom = ListFilterDateRange?.DateRange?.StartDate,
            DateTo = ListFilterDateRange?.DateRange?.EndDate,
            Brands = brands,
            Categories = categories,
            Departments = departments,
            ItemClasses = itemClasses,
            SalesRepIds = salesRepIds,
            AltSalesRepIds = altSalesRepIds,
            CustomerTypes = customerTypes,
            IncludeAllBrands = IncludeAllBrands,
            IncludeAllCategories = IncludeAllCategories,
            IncludeAllItemClasses = IncludeItemClasses,
            CustomerId = SelectedCustomer?.Id,
            ShowCost = ShowCost,
            HideExcludeItems = HideExcludeItems,
            OnlyItemsWithNotZeroQty = OnlyItemsWithNotZeroQty,
            ExcludeInReview = ExcludeInReview,
            WarehouseIds = warehouseIds,
            ExcludeChannels = ExcludeChannels,
            ChannelIds = SelectedChannels?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
            ShowCommission = ShowCommission,
            ItemId = SelectedModel.Id,
            SizeIds = SelectedSizes.NotEmptyList(x => x.Id),
            ColorIds = SelectedColors.NotEmptyList(x => x.Id),
            VendorId = SelectedVendor?.Id,
            SaleOrderShippingStatus = SelectedSaleOrderShippingStatus,
            CreatedById = SelectedUser?.Id,
            IncludeProforma = IncludeProforma
        };

        ViewParams["InputModel"] = initModel;

        ViewParams["NeedCommissionInfo"] = false;
        _navigationExplorer.ShowSalesByItemDetail();
    }
    
    /// <summary>
    /// Maps the shared search model onto a vendor filter, using the typed Search text as Name, and
    /// includes vendors in every active state. The Skip rule for Vendors and the return value work
    /// the same way as in customer search.
    /// </summary>
    private async Task<bool> SearchVendorByName(SearchFilterModel filter)
    {
        var vendorFilter = new VendorFilter
        {
            OrderBy = filter.OrderBy,
            OrderDirection = filter.OrderDirection,
            Query = filter.Query,
            Skip = filter.Skip,
            Take = filter.Take,
            Name = filter.Search,
            ActiveState = ActiveState.All
        };

        var vendors = (await _vendorService.Search(vendorFilter)).ToList();

        if (filter.Skip == 0)
        {
            Vendors = new ObservableRangeCollection<VendorListDto>(vendors);
        }
        else
        {
            Vendors.AddRange(vendors);
        }

        return vendors.Count > 0;
    }

    /// <summary>
    /// Recomputes the pieces header using the same formula as InitColumnPicker.
    /// </summary>
    private void WhenTotalPieceNameChanged(object x, EventArgs y)
    {
        var totalPiecesHeaderName = $"{_formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.RatePerPiece?.DisplayName} Total";
        TotalPiecesHeaderName = totalPiecesHeaderName;
    }
}
