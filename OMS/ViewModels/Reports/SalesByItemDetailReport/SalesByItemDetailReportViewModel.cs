/*
 * Runs a sales-by-item detail report screen. It turns the user's filter choices into a report
 * filter, loads the rows and totals from the report service, and adds commission figures to the
 * rows. InitViewParamsInternal takes an optional init model from the view params, and
 * InitializeInternal reads it. InitializeInternal loads the lookup lists, applies the preset
 * selections, and runs the base initialization last. ApplySearchParams copies the screen state
 * into the shared Filter before each load. RefreshCounters reads that Filter for the main totals,
 * then starts RefreshCommissionTotal, which can lower the gross margin by the commission.
 * InitColumnPicker builds the grid columns, and their visibility depends on ShowCost,
 * ShowCommission and NeedCommissionInfo.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using OMS.Shared.Common.DateRange;
using DevExpress.Xpf.Core;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.User;
using OMS.ECommerce.Models.Channel;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.CommissionSettingsRules;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.Department;
using OMS.Models.Shared.Dictionaries.ItemClass;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Filter.Reports.SalesByReports;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Reports.SalesByReports;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.CommissionSettings;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.User;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Enums.CommissionRules;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Item;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.Reports.Commands;
using OMS.ViewModels.Reports.SalesByItemSummaryReport.CommissionDetailed;
using OMS.ViewModels.Invoice.QuickView;
using OMS.ViewModels.Bill.QuickView;
using OMS.ViewModels.CustomerCredit.QuickView;
using OMS.ViewModels.LandedCost.LandedCostItemInfo;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using System.Windows;
using OMS.Client.Data;
using OMS.Core;
using OMS.Core.Base.Security;
using OMS.Core.Providers;

namespace OMS.ViewModels.Reports.SalesByItemDetailReport;

public partial class SalesByItemDetailReportViewModel : BaseSalesRepReportViewModel<CustomerSalesRepItemDetailListItemDto, CustomerSalesRepItemDetailFilter, SalesByItemDetailReportItemViewModel>, ICustomerReportViewModel
{
    /// <summary>
    /// This is the same service instance that is passed to the base constructor; this class uses it
    /// for totals, commission totals and the Excel export.
    /// </summary>
    private readonly ReportDataSourceService _reportService;
    private readonly ItemClassService _itemClassService;
    private readonly BrandService _brandService;
    private readonly CategoryService _categoryService;
    private readonly DepartmentService _departmentService;
    private readonly CustomerTypeService _customerTypeService;
    private readonly WarehouseService _warehouseService;
    private readonly CustomerService _customerService;
    private readonly DialogHelper _dialogHelper;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly CommissionService _commissionService;
    private readonly VendorService _vendorService;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
    private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
    /// <summary>
    /// Runs with this view model as its argument after every assignment of SelectedCustomer, and
    /// once during initialization after the init model's customer is loaded.
    /// </summary>
    private readonly PresetSubCustomersOnReportsCommand _presetSubCustomersOnReportsCommand;

    /// <summary>
    /// Each lookup list below is paired with a selection collection; only the ids of the selected
    /// entries reach the filter.
    /// </summary>
    private ObservableRangeCollection<NameDescriptionDto> _itemClasses;
    private ObservableRangeCollection<NameDescriptionDto> _selectedItemClasses;
    private ObservableRangeCollection<BrandDto> _brands;
    private ObservableRangeCollection<BrandDto> _selectedBrands;
    private ObservableRangeCollection<CategoryDto> _categories;
    private ObservableRangeCollection<CategoryDto> _selectedCategories;
    private ObservableRangeCollection<NameDto> _departments;
    private ObservableRangeCollection<NameDto> _selectedDepartments;
    private ObservableRangeCollection<CustomerShortDto> _customers;
    private CustomerShortDto _selectedCustomer;
    private ObservableRangeCollection<WarehouseDto> _warehouses;
    /// <summary>
    /// A plain List rather than an observable collection, so a change in selection has to replace
    /// the whole list to be noticed.
    /// </summary>
    private List<WarehouseDto> _selectedWarehouses;
    private ObservableRangeCollection<CustomerTypeDto> _customerTypes;
    private ObservableRangeCollection<CustomerTypeDto> _selectedCustomerTypes;
    private bool _excludeInReview;
    private SaleOrderShippingStatus? _selectedSaleOrderShippingStatus;
    private decimal _totalSales;
    private decimal _totalDiscount;
    private decimal _totalSoldAmount;
    private decimal _totalCost;
    private decimal? _markup;
    private decimal _totalLandedCost;
    private decimal _totalGrossMargin;
    private decimal _totalGrossMarginPercent;
    private bool _showPaidOnly;
    private bool _showUnpaidOnly;
    private bool _showUnbilledCommissionOnly;
    private bool _showBilledCommissionOnly;
    private bool _isLoadingProfitAndLossTotal;
    private bool _isLoadingItemsProfitAndLoss;
    private string _orderNumber;
    private string _billNumber;
    /// <summary>
    /// Mirrors NeedRefresh; its setter also pushes the value to the item search and the date range.
    /// </summary>
    private bool _needRefresh;
    private bool _hideExcludeItems;
    /// <summary>
    /// Set either from the init model's vendor id or by the user after a vendor search.
    /// </summary>
    private VendorListDto _selectedVendor;
    private ObservableRangeCollection<VendorListDto> _vendors;
    private bool _includeProforma;
    private bool _showLandedCostPanel;
    /// <summary>
    /// Stays null unless the view params carried an "InputModel"; both initialization and
    /// ApplySearchParams read it.
    /// </summary>
    private SalesByItemDetailReportInitModel _initModel;
    /// <summary>
    /// Only SelectionChanged and ClearFilter write this field; SelectAll exposes it without a
    /// setter.
    /// </summary>
    private bool _selectAll;
    private decimal _totalCogs;
    private decimal _cost;
    private decimal _totalQtySold;
    private bool _onlyItemsWithNotZeroQty;
    private decimal _totalCredit;
    private decimal _totalQtyReturned;
    private bool _includeItemClasses;
    private bool _includeAllBrands;
    private bool _includeAllCategories;
    private decimal _totalPieces;
    private decimal? _totalCommission;
    private decimal? _totalCommissionSales;
    /// <summary>
    /// Set in InitColumnPicker; it is used both as the column name and as the lookup key for the
    /// pieces column's visibility.
    /// </summary>
    private string _totalPiecesHeaderName;
    private bool _managePiecePerUnitOnSaleOrder;
    private bool _showOnlyReturns;
    private bool _showOnlyMisc;
    private bool _showCommission;
    private bool _excludeNotTrackable;
    private string _customerPo;
    private string _description;
    private decimal? _itemPriceFrom;
    private decimal? _itemPriceTo;

    /// <summary>
    /// Stores the services, wires up the child view models, and passes the shared services to the
    /// base report class; loading is left to InitializeInternal.
    /// </summary>
    public SalesByItemDetailReportViewModel(ViewParams viewParams, 
                                            ReportDataSourceService service, 
                                            ItemClassService itemClassService,
                                            BrandService brandService,
                                            CategoryService categoryService, 
                                            DepartmentService departmentService,
                                            CustomerTypeService customerTypeService,
                                            CustomerService customerService,
                                            WarehouseService warehouseService,
                                            NavigationManager navigationManager, 
                                            Messenger messenger, 
                                            SalesRepresentativeService salesRepService, 
                                            SecurityManager securityManager,
                                            DialogHelper dialogHelper,
                                            NavigationExplorer navigationExplorer,
                                            ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
                                            SearchItemViewModel searchItemViewModel,
                                            ColumnSelectorViewModel columnSelector, 
                                            ITransactionNavigationHelper transactionNavigationHelper,
                                            InvoiceQuickViewPanelViewModel invoiceQuickViewPanelViewModel,
                                            CustomerCreditQuickViewPanelViewModel customerCreditQuickViewPanelViewModel,
                                            CommissionService commissionService,
                                            LandedCostItemInfoPanelViewModel landedCostItemInfoPanel,
                                            CompanySettingsProvider companySettingsProvider,
                                            SalesByItemSummaryReportCommissionDetailedViewModel commissionDetailedViewModel,
                                            ECommerceChannelService eCommerceChannelService,
                                            BillQuickViewDetailedPanelViewModel billQuickViewDetailedPanel,
                                            ItemQuickViewDetailedPanelViewModel itemQuickViewDetailedPanel,
                                            ICheckAdminVerificationManager checkAdminVerificationManager,
                                            IFormBuilderSettingsManager formBuilderSettingsManager,
                                            PresetSubCustomersOnReportsCommand presetSubCustomersOnReportsCommand,
                                            DynamicDictionaryService dynamicDictionaryService,
                                            VendorService vendorService,
                                            UserService userService)
        : base(viewParams, service, navigationManager, messenger, salesRepService, securityManager, eCommerceChannelService, dynamicDictionaryService, listFilterDateRangeRequiredViewModel, userService, navigationExplorer)
    {
        _reportService = service;
        _itemClassService = itemClassService;
        _brandService = brandService;
        _categoryService = categoryService;
        _departmentService = departmentService;
        _customerTypeService = customerTypeService;
        _customerService = customerService;
        _warehouseService = warehouseService;
        _dialogHelper = dialogHelper;
        _navigationExplorer = navigationExplorer;
        _transactionNavigationHelper = transactionNavigationHelper;
        _checkAdminVerificationManager = checkAdminVerificationManager;
        _formBuilderSettingsManager = formBuilderSettingsManager;
        _presetSubCustomersOnReportsCommand = presetSubCustomersOnReportsCommand;
        _vendorService = vendorService;

        SearchItemViewModel = searchItemViewModel;
        SearchItemViewModel.ParentViewModel = this;
        // IsNotNeedRefresh starts true, the inverse of NeedRefresh's default of false; the
        // NeedRefresh setter keeps the two opposite from then on.
        SearchItemViewModel.IsNotNeedRefresh = true;
        // Item search also offers inactive items, so sales of items made inactive since can still
        // be filtered.
        SearchItemViewModel.SearchInactiveItem = true;

        ColumnSelector = columnSelector;

        InvoiceQuickViewDetailedPanel = invoiceQuickViewPanelViewModel;
        BillQuickViewDetailedPanel = billQuickViewDetailedPanel;
        ItemQuickViewDetailedPanel = itemQuickViewDetailedPanel;
        CustomerCreditQuickViewDetailedPanel = customerCreditQuickViewPanelViewModel;
        _commissionService = commissionService;
        LandedCostItemInfoPanel = landedCostItemInfoPanel;
        _companySettingsProvider = companySettingsProvider;

        CommissionDetailedViewModel = commissionDetailedViewModel;

        // The landed cost panel is told it may show cost values; this is set here once and nowhere
        // else in this class.
        landedCostItemInfoPanel.CanViewCost = true;
    }
    
    #region Commands

    /// <summary>
    /// Each command property passes its own expression and handler to GetCommand or
    /// GetAsyncCommand. The two name-search commands take a SearchFilterModel whose Skip decides
    /// whether results replace the list or are appended to it.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand => GetAsyncCommand(() => SearchCustomersByNameCommand, SearchCustomersByName);
    public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);
    public DelegateCommand OpenCommand => GetCommand(() => OpenCommand, OpenSelectedItem);
    public DelegateCommand ShowQuickViewCommand => GetCommand(() => ShowQuickViewCommand, ShowQuickView);
    public DelegateCommand ShowItemQuickViewCommand => GetCommand(() => ShowItemQuickViewCommand, ShowItemQuickView);
    public DelegateCommand ShowBillQuickViewCommand => GetCommand(() => ShowBillQuickViewCommand, ShowBillQuickView);
    /// <summary>
    /// Unlike the quick view commands, which read SelectedModel, this command receives the row as
    /// its parameter and then makes that row the selection.
    /// </summary>
    public AsyncDelegateCommand<SalesByItemDetailReportItemViewModel> ShowLandedCostInfoCommand => GetAsyncCommand(() => ShowLandedCostInfoCommand, ShowLandedCostInfoAsync);
    public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand => GetAsyncCommand(() => SearchVendorsByNameCommand, SearchVendorByName);
    
    #endregion

    #region Quick View Panels

    /// <summary>
    /// Assigned in the constructor and initialized in InitializeInternal before any preset is
    /// applied.
    /// </summary>
    public InvoiceQuickViewPanelViewModel InvoiceQuickViewDetailedPanel { get; set; }

    public BillQuickViewDetailedPanelViewModel BillQuickViewDetailedPanel { get; set; }

    public CustomerCreditQuickViewPanelViewModel CustomerCreditQuickViewDetailedPanel { get; set; }

    public LandedCostItemInfoPanelViewModel LandedCostItemInfoPanel { get; set; }

    /// <summary>
    /// This property has no setter, so ShowLandedCostInfoAsync raises its change notice by hand
    /// after writing the field.
    /// </summary>
    public bool ShowLandedCostPanel => _showLandedCostPanel;

    #endregion

    #region Properties

    private SearchItemViewModel _searchItemViewModel;
    /// <summary>
    /// The item chosen here becomes Filter.ItemId; the init model can preset it through
    /// SetItemIdAsync.
    /// </summary>
    public SearchItemViewModel SearchItemViewModel { get => _searchItemViewModel; set => SetProperty(() => SearchItemViewModel, ref _searchItemViewModel, value); }

    /// <summary>
    /// Get-only; it is injected in the constructor and not replaced afterwards.
    /// </summary>
    public SalesByItemSummaryReportCommissionDetailedViewModel CommissionDetailedViewModel { get; }

    public ItemQuickViewDetailedPanelViewModel ItemQuickViewDetailedPanel { get; set; }

    /// <summary>
    /// Propagates to the item search and the date range so they refresh with this flag.
    /// </summary>
    public bool NeedRefresh
    {
        get { return _needRefresh; }
        set
        {
            _needRefresh = value;
            // The search view model's flag is stated in the negative, so the value is inverted;
            // NeedRefresh itself raises no change notice.
            SearchItemViewModel.IsNotNeedRefresh = !value;
            ListFilterDateRange.NeedRefresh = value;
        }
    }

    /// <summary>
    /// Besides the server entries, the list holds a trailing entry with Id -1 that is added during
    /// initialization.
    /// </summary>
    public ObservableRangeCollection<NameDescriptionDto> ItemClasses { get => _itemClasses; set => SetProperty(() => ItemClasses, ref _itemClasses, value); }

    public ObservableRangeCollection<NameDescriptionDto> SelectedItemClasses { get => _selectedItemClasses; set => SetProperty(() => SelectedItemClasses, ref _selectedItemClasses, value); }

    /// <summary>
    /// The filter field this maps to is Filter.IncludeAllItemClasses; the property name is
    /// different.
    /// </summary>
    public bool IncludeItemClasses { get => _includeItemClasses; set => SetProperty(() => IncludeItemClasses, ref _includeItemClasses, value); }

    public ObservableRangeCollection<BrandDto> Brands { get => _brands; set => SetProperty(() => Brands, ref _brands, value); }

    public ObservableRangeCollection<BrandDto> SelectedBrands { get => _selectedBrands; set => SetProperty(() => SelectedBrands, ref _selectedBrands, value); }

    public bool IncludeAllBrands { get => _includeAllBrands; set => SetProperty(() => IncludeAllBrands, ref _includeAllBrands, value); }

    public ObservableRangeCollection<CategoryDto> Categories { get => _categories; set => SetProperty(() => Categories, ref _categories, value); }

    public ObservableRangeCollection<CategoryDto> SelectedCategories { get => _selectedCategories; set => SetProperty(() => SelectedCategories, ref _selectedCategories, value); }

    public bool IncludeAllCategories { get => _includeAllCategories; set => SetProperty(() => IncludeAllCategories, ref _includeAllCategories, value); }

    public ObservableRangeCollection<NameDto> Departments { get => _departments; set => SetProperty(() => Departments, ref _departments, value); }

    public ObservableRangeCollection<NameDto> SelectedDepartments { get => _selectedDepartments; set => SetProperty(() => SelectedDepartments, ref _selectedDepartments, value); }

    public ObservableRangeCollection<CustomerShortDto> Customers { get => _customers; set => SetProperty(() => Customers, ref _customers, value); }

    /// <summary>
    /// The preset command runs after every assignment, whether or not the value changed, including
    /// null from ClearFilter. It is not awaited, so its exceptions do not reach the setter's
    /// caller.
    /// </summary>
    public CustomerShortDto SelectedCustomer { get => _selectedCustomer; set { SetProperty(() => SelectedCustomer, ref _selectedCustomer, value); _presetSubCustomersOnReportsCommand.ExecuteAsync(this).Forget(); } }

    /// <summary>
    /// Sent unchanged as Filter.CustomerIds; unlike the other filter properties it raises no change
    /// notice.
    /// </summary>
    public IList<long> CustomerIds { get; set; }
    public ObservableRangeCollection<WarehouseDto> Warehouses { get => _warehouses; set => SetProperty(() => Warehouses, ref _warehouses, value); }

    /// <summary>
    /// Entries without an Id are left out when ApplySearchParams builds Filter.WarehouseIds.
    /// </summary>
    public List<WarehouseDto> SelectedWarehouses { get => _selectedWarehouses; set => SetProperty(() => SelectedWarehouses, ref _selectedWarehouses, value); }

    public ObservableRangeCollection<CustomerTypeDto> CustomerTypes { get => _customerTypes; set => SetProperty(() => CustomerTypes, ref _customerTypes, value); }

    public ObservableRangeCollection<CustomerTypeDto> SelectedCustomerTypes { get => _selectedCustomerTypes; set => SetProperty(() => SelectedCustomerTypes, ref _selectedCustomerTypes, value); }

    public VendorListDto SelectedVendor { get => _selectedVendor; set => SetProperty(() => SelectedVendor, ref _selectedVendor, value); }

    public ObservableRangeCollection<VendorListDto> Vendors { get => _vendors; set => SetProperty(() => Vendors, ref _vendors, value); }

    /// <summary>
    /// Copied as a single string into Filter.OrderNumbers, which has a plural name.
    /// </summary>
    public string OrderNumber { get => _orderNumber; set => SetProperty(() => OrderNumber, ref _orderNumber, value); }

    public string BillNumber { get => _billNumber; set => SetProperty(() => BillNumber, ref _billNumber, value); }

    /// <summary>
    /// This, Description and the price bounds are passed to the filter unchanged, and each may be
    /// null.
    /// </summary>
    public string CustomerPO { get => _customerPo; set => SetProperty(() => CustomerPO, ref _customerPo, value); }
    public string Description { get => _description; set => SetProperty(() => Description, ref _description, value); }

    /// <summary>
    /// Both bounds are nullable and reach Filter.ItemPriceFrom and ItemPriceTo unchanged.
    /// </summary>
    public decimal? ItemPriceFrom { get => _itemPriceFrom; set => SetProperty(() => ItemPriceFrom, ref _itemPriceFrom, value); }

    public decimal? ItemPriceTo { get => _itemPriceTo; set => SetProperty(() => ItemPriceTo, ref _itemPriceTo, value); }

    /// <summary>
    /// The init model can preset this; initialization then assigns it again from the init model, or
    /// false when there is none.
    /// </summary>
    public bool ExcludeInReview { get => _excludeInReview; set => SetProperty(() => ExcludeInReview, ref _excludeInReview, value); }

    public bool IncludeProforma { get => _includeProforma; set => SetProperty(() => IncludeProforma, ref _includeProforma, value); }

    public bool HideExcludeItems { get => _hideExcludeItems; set => SetProperty(() => HideExcludeItems, ref _hideExcludeItems, value); }

    /// <summary>
    /// A plain auto-property with no notice, so code that sets it raises PropertyChanged by hand.
    /// Column visibility lambdas read its current value.
    /// </summary>
    public bool ShowCost { get; set; }

    public bool OnlyItemsWithNotZeroQty { get => _onlyItemsWithNotZeroQty; set => SetProperty(() => OnlyItemsWithNotZeroQty, ref _onlyItemsWithNotZeroQty, value); }

    public bool IsLoadingItemsProfitAndLoss => _isLoadingItemsProfitAndLoss;

    public bool IsLoadingProfitAndLossTotal => _isLoadingProfitAndLossTotal;

    /// <summary>
    /// Filled from the totals' AmountTotals field by RefreshCounters.
    /// </summary>
    public decimal TotalSales { get => _totalSales; set => SetProperty(() => TotalSales, ref _totalSales, value); }

    public decimal TotalCredit { get => _totalCredit; set => SetProperty(() => TotalCredit, ref _totalCredit, value); }

    public decimal TotalDiscount { get => _totalDiscount; set => SetProperty(() => TotalDiscount, ref _totalDiscount, value); }

    public decimal TotalSoldAmount { get => _totalSoldAmount; set => SetProperty(() => TotalSoldAmount, ref _totalSoldAmount, value); }

    /// <summary>
    /// Set from the server totals first, then lowered by the commission in RefreshCommissionTotal
    /// when commission is shown outside commission mode.
    /// </summary>
    public decimal TotalGrossMargin { get => _totalGrossMargin; set => SetProperty(() => TotalGrossMargin, ref _totalGrossMargin, value); }

    public decimal TotalCost { get => _totalCost; set => SetProperty(() => TotalCost, ref _totalCost, value); }

    public decimal? Markup => _markup;

    public decimal Cost { get => _cost; set => SetProperty(() => Cost, ref _cost, value); }

    public decimal TotalCOGS { get => _totalCogs; set => SetProperty(() => TotalCOGS, ref _totalCogs, value); }

    public decimal TotalLandedCost { get => _totalLandedCost; set => SetProperty(() => TotalLandedCost, ref _totalLandedCost, value); }

    public decimal TotalQtySold { get => _totalQtySold; set => SetProperty(() => TotalQtySold, ref _totalQtySold, value); }

    public decimal TotalQtyReturned { get => _totalQtyReturned; set => SetProperty(() => TotalQtyReturned, ref _totalQtyReturned, value); }

    /// <summary>
    /// Recomputed locally in RefreshCommissionTotal after the margin is lowered; otherwise it is
    /// the server value.
    /// </summary>
    public decimal TotalGrossMarginPercent { get => _totalGrossMarginPercent; set => SetProperty(() => TotalGrossMarginPercent, ref _totalGrossMarginPercent, value); }

    public decimal TotalPieces { get => _totalPieces; set => SetProperty(() => TotalPieces, ref _totalPieces, value); }

    /// <summary>
    /// Null while a commission total is loading, and also whenever neither ShowCommission nor
    /// NeedCommissionInfo is on.
    /// </summary>
    public decimal? TotalCommission { get => _totalCommission; set => SetProperty(() => TotalCommission, ref _totalCommission, value); }

    public decimal? TotalCommissionSales { get => _totalCommissionSales; set => SetProperty(() => TotalCommissionSales, ref _totalCommissionSales, value); }

    /// <summary>
    /// With no init model, commission mode turns this and ShowUnbilledCommissionOnly on during
    /// initialization.
    /// </summary>
    public bool ShowPaidOnly { get => _showPaidOnly; set => SetProperty(() => ShowPaidOnly, ref _showPaidOnly, value); }

    public bool ShowUnpaidOnly { get => _showUnpaidOnly; set => SetProperty(() => ShowUnpaidOnly, ref _showUnpaidOnly, value); }

    public bool ShowUnbilledCommissionOnly { get => _showUnbilledCommissionOnly; set => SetProperty(() => ShowUnbilledCommissionOnly, ref _showUnbilledCommissionOnly, value); }
    /// <summary>
    /// Maps to Filter.ShowBilledCommission; its counterpart maps to Filter.ShowUnbilledCommission.
    /// </summary>
    public bool ShowBilledCommissionOnly { get => _showBilledCommissionOnly; set => SetProperty(() => ShowBilledCommissionOnly, ref _showBilledCommissionOnly, value); }

    /// <summary>
    /// Recomputed by SelectionChanged and reset to false by ClearFilter.
    /// </summary>
    public bool SelectAll => _selectAll;
    /// <summary>
    /// Read from the view params key "NeedCommissionInfo". When on (commission mode), it changes
    /// the column layout, how commissions are matched to rows, the default paid and unbilled flags,
    /// and whether commission lowers the margin.
    /// </summary>
    public bool NeedCommissionInfo { get; set; }
    /// <summary>
    /// The pieces column is registered under this name, so the visibility properties below look it
    /// up by the same string.
    /// </summary>
    public string TotalPiecesHeaderName { get => _totalPiecesHeaderName; set => SetProperty(() => TotalPiecesHeaderName, ref _totalPiecesHeaderName, value); }
    /// <summary>
    /// Both depend on the column whose header is built in InitColumnPicker; before that the name is
    /// null and they fall back to hidden and false.
    /// </summary>
    public Visibility TotalPiecesVisibility => ColumnSelector?[TotalPiecesHeaderName]?.ShowVisibility ?? Visibility.Hidden;
    public bool ShowTotalPieces => ColumnSelector?[TotalPiecesHeaderName]?.IsVisible ?? false;
    /// <summary>
    /// Copied from company settings in InitColumnPicker; the pieces column is visible only when
    /// this is on and commission mode is off.
    /// </summary>
    public bool ManagePiecePerUnitOnSaleOrder { get => _managePiecePerUnitOnSaleOrder; set => SetProperty(() => ManagePiecePerUnitOnSaleOrder, ref _managePiecePerUnitOnSaleOrder, value); }
    public bool ShowOnlyReturns { get => _showOnlyReturns; set => SetProperty(() => ShowOnlyReturns, ref _showOnlyReturns, value); }
    public bool ShowOnlyMisc { get => _showOnlyMisc; set => SetProperty(() => ShowOnlyMisc, ref _showOnlyMisc, value); }
    /// <summary>
    /// A plain auto-property like ShowCost; its value comes only from the init model and
    /// ClearFilter leaves it alone.
    /// </summary>
    public bool ShowCommission { get; set; }
    /// <summary>
    /// The init model can preset this; ClearFilter resets it to null.
    /// </summary>
    public SaleOrderShippingStatus? SelectedSaleOrderShippingStatus { get => _selectedSaleOrderShippingStatus; set => SetProperty(() => SelectedSaleOrderShippingStatus, ref _selectedSaleOrderShippingStatus, value); }
    public bool ExcludeNotTrackable { get => _excludeNotTrackable; set => SetProperty(() => ExcludeNotTrackable, ref _excludeNotTrackable, value); }
    #endregion

    #region Public methods

    /// <summary>
    /// Besides refreshing SelectAll, it re-evaluates command can-execute states, because commands
    /// may depend on which rows are selected.
    /// </summary>
    public void SelectionChanged()
    {
        // True only when every row is selected; an empty list gives true.
        _selectAll = Items.All(x => x.Selected);

        RaisePropertyChanged(() => SelectAll);
        RaiseCanExecuteChanged();
    }

    /// <summary>
    /// A new id on every call means each open creates a separate screen instance instead of reusing
    /// one.
    /// </summary>
    public override object GetHashId(ViewParams viewParams)
    {
        // Each call returns a fresh Guid, so no two calls give equal ids, even with the same view
        // params.
        return Guid.NewGuid();
    }

    #endregion

    #region Protected methods

    /// <summary>
    /// Runs before initialization reads _initModel. It takes the commission flag and the optional
    /// init model, and presets the date range from the init model's DateFrom and DateTo.
    /// </summary>
    protected override void InitViewParamsInternal()
    {
        base.InitViewParamsInternal();

        NeedCommissionInfo = ViewParams.Get<bool>("NeedCommissionInfo");

        if (ViewParams.HasValue<SalesByItemDetailReportInitModel>("InputModel"))
        {
            _initModel = ViewParams.Get<SalesByItemDetailReportInitModel>("InputModel");
            InitDateRange = new DateRange { StartDate = _initModel.DateFrom, EndDate = _initModel.DateTo };
        }

        // The keys are removed after reading, so a later call finds no "InputModel" and leaves
        // _initModel as it is.
        ViewParams.RemoveParams("InputModel", "NeedCommissionInfo");
    }

    /// <summary>
    /// The order of steps matters. First the child panels and company settings load, then the
    /// warehouses, then the presets from the init model, then the sales reps, vendor, channels and
    /// item. After that the lookup lists get their -1 entries and the init model's selections are
    /// matched against those lists. The base initialization runs last.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        // The panels are initialized one after another, each awaited before the next.
        await ListFilterDateRange.Initialize();
        await InvoiceQuickViewDetailedPanel.Initialize();
        await BillQuickViewDetailedPanel.Initialize();
        await ItemQuickViewDetailedPanel.Initialize();
        await CustomerCreditQuickViewDetailedPanel.Initialize();
        await LandedCostItemInfoPanel.Initialize();

        var companySettings = await _companySettingsProvider.Get();
        
        // When the company setting to show store-type warehouses is off,
        // WarehouseAllocationType.All is passed; when it is on, null is passed.
        var items = await _warehouseService.GetAllByAllocationType(!companySettings.ShowWarehouseTypeStoreInStoreDropdown ? WarehouseAllocationType.All : null);
        
        // Set through the property, so the company default raises a notice; the init model below
        // overwrites only the field.
        HideExcludeItems = companySettings.HideExcludeItemsByDefault;

        Warehouses = new ObservableRangeCollection<WarehouseDto>(items);

        // Values from the init model override the company default for hiding excluded items set
        // just above, so the default must be read first.
        if (_initModel != null)
        {
            // This and the other presets below are written to backing fields, so SetProperty is
            // skipped for them.
            _hideExcludeItems = _initModel.HideExcludeItems;
            // Dates can be ignored by the init model; validation is rerun at once so the search
            // command's enabled state reflects it.
            ListFilterDateRange.DisabledValidation = _initModel.IgnoreDates;
            ListFilterDateRange.Validate();
            RaiseCanExecuteChanged();

            if (!string.IsNullOrWhiteSpace(_initModel.OrderNumber))
            {
                OrderNumber = _initModel.OrderNumber;
            }

            if (!string.IsNullOrWhiteSpace(_initModel.BillNumber))
            {
                BillNumber = _initModel.BillNumber;
            }

            if (_initModel.WarehouseIds?.Any() == true)
            {
                // Keeps the loaded warehouses whose Id equals one of the init model's warehouse
                // ids, pairing them through the lambda.
                var selectedWarehouses = Warehouses.WhereInBy(_initModel.WarehouseIds, (warehouse, id) => warehouse.Id == id)
                    .ToList();

                SelectedWarehouses = new List<WarehouseDto>(selectedWarehouses);
            }

            ShowCost = _initModel.ShowCost;
            // ShowCost and ShowCommission have no notifying setter, so each one's change notice is
            // raised right after it is assigned.
            RaisePropertyChanged(() => ShowCost);

            ShowCommission = _initModel.ShowCommission;
            RaisePropertyChanged(() => ShowCommission);

            _onlyItemsWithNotZeroQty = _initModel.OnlyItemsWithNotZeroQty;
            _excludeInReview = _initModel.ExcludeInReview;
            // ExcludeChannels is inherited; ApplySearchParams later copies it into the filter.
            ExcludeChannels = _initModel.ExcludeChannels;
            _selectedSaleOrderShippingStatus = _initModel.SaleOrderShippingStatus;
        }

        // Sales reps must be loaded before the init model's sales rep ids are matched against
        // SalesReps below.
        await InitializeSalesRepsInternal();

        if (_initModel?.VendorId != null)
        {
            // Loaded directly by id, because Vendors holds only the results of a name search and
            // is empty at this point.
            SelectedVendor = await _vendorService.LoadById(_initModel.VendorId.Value);
        }

        // Channels without an id cannot match an init id and are skipped.
        if (_initModel?.ChannelIds?.Count > 0)
        {
            var s = Channels.Where(s => s.Id != null).Where(s => _initModel.ChannelIds.Contains(s.Id!.Value));
            SelectedChannels = new ObservableCollection<ECommerceChannelListItemDto>(s);
        }

        if (_initModel?.ItemId != null)
        {
            // Only runs when the init model names an item; otherwise the item search keeps
            // whatever state it already has.
            await SearchItemViewModel.SetItemIdAsync(_initModel.ItemId);
        }

        var itemClasses = (await _itemClassService.GetAll()).ToList();
        // Id -1 is an extra "NO ..." entry appended after the server list so the user can filter
        // for items with no value for this field; the same convention is used for brand, category,
        // department and customer type.
        itemClasses.Add(new ItemClassDto { Id = -1, Name = "NO Item Class" });
        ItemClasses = new ObservableRangeCollection<NameDescriptionDto>(itemClasses);

        var brands = (await _brandService.GetAll()).ToList();
        brands.Add(new BrandDto { Id = -1, Name = "NO Brand" });
        Brands = new ObservableRangeCollection<BrandDto>(brands);

        var categories = (await _categoryService.GetAll()).ToList();
        categories.Add(new CategoryDto { Id = -1, Name = "NO Category" });
        Categories = new ObservableRangeCollection<CategoryDto>(categories);

        // Departments are added to the list returned by the service without copying it first,
        // unlike the other lookups.
        var departments = await _departmentService.GetAll();
        departments.Add(new DepartmentDto { Id = -1, Name = "NO Department" });
        Departments = new ObservableRangeCollection<NameDto>(departments);

        // Customer types come from a search with an empty filter rather than from a GetAll call.
        var types = (await _customerTypeService.Search(new CustomerTypeFilter())).ToList();
        types.Add(new CustomerTypeDto { Id = -1, Name = "NO Customer Type" });
        CustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(types);

        // The include-all flags default to false with no init model; item classes read
        // IncludeAllItemClasses.
        _includeAllBrands = _initModel?.IncludeAllBrands ?? false;
        _includeAllCategories = _initModel?.IncludeAllCategories ?? false;
        _includeItemClasses = _initModel?.IncludeAllItemClasses ?? false;

        // Reassigned here for every init, so with no init model these are reset to false.
        _excludeInReview = _initModel?.ExcludeInReview ?? false;
        _includeProforma = _initModel?.IncludeProforma ?? false;

        // Inherited size and color presets; both are null when there is no init model.
        InitSizeIds = _initModel?.SizeIds;
        InitColorIds = _initModel?.ColorIds;

        // Preset sales reps apply only when the user may change them; otherwise the selection from
        // the base stays.
        if (_initModel?.SalesRepIds?.Count > 0 && CanChangeSalesRep)
        {
            var salesReps = SalesReps.WhereInBy(_initModel.SalesRepIds, (salesRep, id) => salesRep.Id == id).ToList();
            SelectedSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(salesReps);
        }

        // This block repeats the one above with the same condition and result.
        if (_initModel?.SalesRepIds?.Count > 0 && CanChangeSalesRep)
        {
            var salesReps = SalesReps.WhereInBy(_initModel.SalesRepIds, (salesRep, id) => salesRep.Id == id).ToList();
            SelectedSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(salesReps);
        }

        // Alternate sales reps are preset without the CanChangeSalesRep check used for the main
        // sales reps.
        if (_initModel?.AltSalesRepIds?.Count > 0)
        {
            var salesReps = AltSalesReps.WhereInBy(_initModel.AltSalesRepIds, (salesRep, id) => salesRep.Id == id).ToList();
            SelectedAltSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(salesReps);
        }

        // The -1 entries were appended above, so an init model listing -1 here preselects the "NO
        // Item Class" entry; the same holds for brands, categories, departments and customer
        // types.
        if (_initModel?.ItemClasses?.Count > 0)
        {
            var classes = ItemClasses.WhereInBy(_initModel.ItemClasses, (@class, id) => @class.Id == id).ToList();
            SelectedItemClasses = new ObservableRangeCollection<NameDescriptionDto>(classes);
        }

        if (_initModel?.Brands?.Count > 0)
        {
            var classes = Brands.WhereInBy(_initModel.Brands, (brand, id) => brand.Id == id).ToList();
            SelectedBrands = new ObservableRangeCollection<BrandDto>(classes);
        }


        if (_initModel?.Categories?.Count > 0)
        {
            var classes = Categories.WhereInBy(_initModel.Categories, (category, id) => category.Id == id).ToList();
            SelectedCategories = new ObservableRangeCollection<CategoryDto>(classes);
        }

        if (_initModel?.Departments?.Count > 0)
        {
            var classes = Departments.WhereInBy(_initModel.Departments, (department, id) => department.Id == id).ToList();
            SelectedDepartments = new ObservableRangeCollection<NameDto>(classes);
        }

        if (_initModel?.CustomerTypes?.Count > 0)
        {
            var classes = CustomerTypes.WhereInBy(_initModel.CustomerTypes, (type, id) => type.Id == id).ToList();
            SelectedCustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(classes);
        }

        // The customer is loaded by id and set before the sub-customer preset command runs, since
        // that command reads this view model.
        if (_initModel?.CustomerId != null)
        {
            var client = await _customerService.LoadById(_initModel.CustomerId.Value);
            // The field is written, not the property, so the setter's own fire-and-forget command
            // does not run before the awaited run below.
            _selectedCustomer = client;

            await _presetSubCustomersOnReportsCommand.ExecuteAsync(this);

            // Customers is reduced to this one customer so the selection has a matching entry to
            // display.
            Customers = new ObservableRangeCollection<CustomerShortDto> { client };
            // Assigning through the property raises the notice, but it also starts the preset
            // command once more without awaiting it.
            SelectedCustomer = client;
        }

        if (_initModel?.CreatedById != null)
        {
            // Resolves the creator by id through the base helper; the result becomes
            // Filter.CreatedBy later.
            SelectedUser = await GetUserByIdAsync(_initModel?.CreatedById);
        }

        // With no init model, commission mode starts with paid orders and unbilled commission
        // only.
        if (_initModel != null)
        {
            _showPaidOnly = _initModel.ShowPaidOnly;
            _showUnpaidOnly = _initModel.ShowUnpaidOnly;
            // The same value was already written in the earlier init-model block; this assignment
            // repeats it.
            _selectedSaleOrderShippingStatus = _initModel.SaleOrderShippingStatus;
        }
        else if (NeedCommissionInfo)
        {
            // Set through the properties, so bindings are notified of these defaults.
            ShowPaidOnly = true;
            ShowUnbilledCommissionOnly = true;
        }


        // Base initialization runs last so it sees all preset filters.
        return await base.InitializeInternal();
    }

    /// <summary>
    /// Loads commissions only when commission mode or the commission column is on.
    /// </summary>
    protected override async Task ActionAfterLoad(bool concat)
    {
        if (NeedCommissionInfo || ShowCommission)
        {
            // Only rows not yet filled are sent, so appended pages do not re-request commissions
            // for rows already loaded.
            var notInitializedCommissionItems = Items.Where(x => !x.CommissionInitialized).ToList();
            // Keys are the row's order item id objects, each with an Id and a BusinessObjectType.
            // Rows with null or empty OrderItemIds add nothing, and the request is made even when
            // the key list is empty.
            var keys = notInitializedCommissionItems
                .Where(x => x.Model.OrderItemIds?.Count > 0)
                .SelectMany(x => x.Model.OrderItemIds)
                .ToList();
            var commissions = await _commissionService.LoadCommissionsForOrderItems(keys);
            
            if (NeedCommissionInfo)
            {
                foreach (var commission in commissions)
                {
                    // In commission mode a row matches on order item, order type and sales rep
                    // together; each commission fills at most the first uninitialized matching
                    // row, and rows with no match stay uninitialized.
                    var item = Items.FirstOrDefault(x => !x.CommissionInitialized && x.Model.OrderItemId == commission.OrderItemId && x.OrderType == commission.Type && x.Model.SalesRepId == commission.SalesRepId);
                    if (item != null)
                    {
                        item.Commission = commission.Commission;
                        item.CommissionPercent = commission.CommissionPercent;
                        // Base and type are read from the commission's Rule, so a commission must
                        // carry a rule when it matches a row.
                        item.CommissionBase = commission.Rule.CommissionBase;
                        item.CommissionType = commission.Rule.CommissionType;
                        item.BillId = commission.BillId;
                        item.BillNumber = commission.BillNumber;
                        item.CommissionInitialized = true;
                    }
                }
            }
            else
            {
                // Outside commission mode a row sums every commission for its order item ids of
                // matching type. The result is null, not zero, when no commission has a value, so
                // "no commission" differs from "zero commission".
                foreach (var item in notInitializedCommissionItems)
                {
                    // Example: a row has order item ids A and B, both invoices. If commission A is
                    // 10 and B is null, then Any finds a value and Sum gives 10 + 0 = 10. If both
                    // are null, the row gets null.
                    var itemCommissions = commissions
                        .WhereInBy(item.Model.OrderItemIds, (commission, itemId) => commission.OrderItemId == itemId.Id && commission.Type == itemId.BusinessObjectType)
                        .ToList();

                    item.Commission = itemCommissions.Any(x => x.Commission != null) 
                        ? itemCommissions.Sum(x => x.Commission.GetValueOrDefault()) 
                        : null;
                }
            }
        }
    }

    /// <summary>
    /// Each DTO gets a fresh row view model resolved from the container, with this view model as
    /// its parent. The Select is deferred, so every enumeration of the result resolves new rows.
    /// </summary>
    protected override IEnumerable<SalesByItemDetailReportItemViewModel> MapSearchResultToItems(IEnumerable<CustomerSalesRepItemDetailListItemDto> items)
    {
        return items.Select(x =>
        {
            var item = DependencyLocatorBase.DependencyContainer.Resolve<SalesByItemDetailReportItemViewModel>();
            item.ParentViewModel = this;
            item.Model = x;

            return item;
        });
    }

    /// <summary>
    /// Copies the UI state into the filter before each search; entries without an id are dropped
    /// from the id lists.
    /// </summary>
    protected override void ApplySearchParams()
    {
        // The base runs first, so any filter field that both methods set ends with the value
        // assigned here.
        base.ApplySearchParams();

        Filter.ItemId = SearchItemViewModel?.SelectedItem?.Id;
        // These flags are fixed on every search: results are ordered by customer and include item
        // detail, color and size.
        Filter.OrderByCustomer = true;
        Filter.NeedItemDetail = true;
        Filter.NeedItemColorSize = true;
        // Entries with a null Id are dropped, while the -1 "NO ..." entries have an Id and are
        // sent as -1.
        Filter.ItemClassIds = SelectedItemClasses?.Where(x => x.Id != null).Select(x => x.Id!.Value).ToList();
        Filter.BrandIds = SelectedBrands?.Where(x => x.Id != null).Select(x => x.Id!.Value).ToList();
        Filter.CategoryIds = SelectedCategories?.Where(x => x.Id != null).Select(x => x.Id!.Value).ToList();
        Filter.DepartmentIds = SelectedDepartments?.Where(x => x.Id != null).Select(x => x.Id!.Value).ToList();
        Filter.CustomerIds = CustomerIds;
        Filter.CustomerTypesIds = SelectedCustomerTypes?.Where(x => x.Id != null).Select(x => x.Id!.Value).ToList();
        // Channel selection is sent as the customer ids taken from the selected channels, not as
        // channel ids.
        Filter.ChannelCustomerIds = SelectedChannels.ExtractCustomerIds();
        Filter.ExcludeChannels = ExcludeChannels;
        Filter.SalesRepIds = SelectedSalesReps?.Where(x => x.Id != null).Select(x => x.Id!.Value).ToList();
        Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id != null).Select(x => x.Id!.Value).ToList();
        Filter.ExcludeInReview = ExcludeInReview;
        // The screen stores "include", the filter stores "exclude", so this negates it.
        Filter.ExcludeProforma = !IncludeProforma;
        Filter.ShowCost = ShowCost;
        Filter.OrderNumbers = OrderNumber;
        Filter.BillNumber = BillNumber;
        Filter.OnlyItemsWithNotZeroQty = OnlyItemsWithNotZeroQty;
        Filter.IncludeAllBrands = IncludeAllBrands;
        Filter.IncludeAllCategories = IncludeAllCategories;
        Filter.IncludeAllItemClasses = IncludeItemClasses;
        Filter.ShowPaidOnly = ShowPaidOnly;
        Filter.ShowUnpaidOnly = ShowUnpaidOnly;
        Filter.ShowBilledCommission = ShowBilledCommissionOnly;
        Filter.ShowUnbilledCommission = ShowUnbilledCommissionOnly;
        // Zero-amount rows are never skipped by this screen.
        Filter.SkipZeroAmount = false;
        Filter.ShowOnlyReturns = ShowOnlyReturns;
        Filter.ShowOnlyMisc = ShowOnlyMisc;
        Filter.ExcludeNotTrackable = ExcludeNotTrackable;
        Filter.CustomerPO = CustomerPO;
        Filter.Description = Description;
        Filter.ItemPriceFrom = ItemPriceFrom;
        Filter.ItemPriceTo = ItemPriceTo;
        Filter.NeedCommissionInfo = NeedCommissionInfo;
        Filter.ShowCommission = ShowCommission;
        // Ignoring dates comes only from the init model, never from the UI.
        Filter.IgnoreDates = _initModel?.IgnoreDates ?? false;
        Filter.HideExcludeItems = HideExcludeItems;
        Filter.VendorId = SelectedVendor?.Id;
        Filter.SaleOrderShippingStatus = SelectedSaleOrderShippingStatus;
        Filter.CreatedBy = SelectedUser?.Id;
        Filter.AltSalesRepIds = SelectedAltSalesReps?.Where(x => x.Id != null).Select(x => x.Id!.Value).ToList();
        
        // These notices are raised on every search, even when neither value changed, so bindings
        // that read them re-evaluate.
        RaisePropertyChanged(() => ShowCost);
        RaisePropertyChanged(() => ShowCommission);

        // Column visibility depends on ShowCost and ShowCommission, so it is refreshed after they
        // are applied.
        ColumnSelector.Refresh();
    }

    /// <summary>
    /// Resets every filter this screen adds to the base, then reloads data.
    /// </summary>
    protected override async Task ClearFilter()
    {
        // Base filters are cleared first, then the filters this screen adds. ShowCost,
        // ShowCommission and NeedCommissionInfo are not touched, so they keep their init model
        // values.
        await base.ClearFilter();

        SelectedItemClasses = new ObservableRangeCollection<NameDescriptionDto>();
        SelectedBrands = new ObservableRangeCollection<BrandDto>();
        SelectedCategories = new ObservableRangeCollection<CategoryDto>();
        SelectedDepartments = new ObservableRangeCollection<NameDto>();
        SelectedCustomerTypes = new ObservableRangeCollection<CustomerTypeDto>();
        SelectedWarehouses = new List<WarehouseDto>();
        // This assignment goes through the setter, so the preset command also runs here, without
        // being awaited.
        SelectedCustomer = null;

        SelectedVendor = null;

        ExcludeInReview = false;
        IncludeProforma = false;

        OrderNumber = null;
        BillNumber = null;

        CustomerPO = null;
        Description = null;

        ItemPriceFrom = null;
        ItemPriceTo = null;

        OnlyItemsWithNotZeroQty = false;
        HideExcludeItems = false;

        IncludeAllBrands = false;
        IncludeAllCategories = false;
        IncludeItemClasses = false;
        ShowPaidOnly = false;
        ShowUnpaidOnly = false;
        ShowUnbilledCommissionOnly = false;
        ShowBilledCommissionOnly = false;
        ShowOnlyReturns = false;
        ShowOnlyMisc = false;

        ExcludeNotTrackable = false;

        SelectedSaleOrderShippingStatus = null;

        _selectAll = false;
        RaisePropertyChanged(() => SelectAll);

        // The chosen item lives in the search view model, so it is cleared there rather than
        // through a property here.
        SearchItemViewModel.Clear();

        // Data reloads immediately, so the screen shows results for the cleared filters without a
        // separate search.
        await RefreshData();
    }
    
    protected override async Task RefreshCounters()
    {
        // Uses the Filter as last applied by ApplySearchParams, so the totals match the rows of
        // that search.
        var totals = await _reportService.LoadSalesByCustomerSalesRepItemDetailTotals(Filter);

        // A null result leaves every total at its previous value.
        if (totals == null)
        {
            return;
        }

        // The server field AmountTotals is shown as TotalSales.
        TotalSales = totals.AmountTotals;
        TotalCredit = totals.TotalCredit;
        TotalDiscount = totals.TotalDiscount;
        TotalSoldAmount = totals.TotalSoldAmount;
        TotalCost = totals.TotalCost;
        Cost = totals.Cost;
        TotalCOGS = totals.TotalCOGS;
        TotalGrossMargin = totals.TotalGrossMargin;
        TotalGrossMarginPercent = totals.TotalGrossMarginPercent;
        TotalLandedCost = totals.TotalLandedCost;
        TotalQtySold = totals.TotalQtySold;
        TotalQtyReturned = totals.TotalQtyReturned;
        TotalPieces = totals.TotalPieces;

        // Fire-and-forget: commission totals load separately from the main totals, and exceptions
        // here do not reach the caller.
        RefreshCommissionTotal().Forget();
    }

    /// <summary>
    /// Builds the column list in display order. Visibility rules are passed as lambdas, so they
    /// read the flags' current values each time the selector evaluates them.
    /// </summary>
    protected override async Task<bool> InitColumnPicker()
    {
        var companySettings = await _companySettingsProvider.Get();

        var columnSelectorItemsList = new List<ColumnSelectorItemViewModel>
                                   {
                                       DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Order Type"),
                                       DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Order Date"),
                                       DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Order Number"),
                                       DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Ship Status"),
                                       DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Customer PO")
                                   };

        // The Customer column sits earlier in commission mode and later otherwise; only one of the
        // two is added.
        if (NeedCommissionInfo)
            columnSelectorItemsList.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Customer"));

        columnSelectorItemsList.AddRange(new[]
                                {
                                    DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Group Name"),
                                    DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Item Name"),
                                    DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Item Description"),
                                    DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("UOM"),
                                    DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Qty Sold"),
                                    DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Qty Returned"),
                                    DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Available Stock"),
                                    DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Item Price"),
                                    DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Total Sales"),
                                    DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Discount"),
                                    DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Item Total Sold Amount"),
                                    DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Grand Total"),
                                    DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Shipping Charge", true, () => ShowCost),
                                });

        // Header comes from form-builder settings; with none it is just " Total".
        var totalPiecesName = $"{_formBuilderSettingsManager.FormBuilderSettingsViewModel?.Item?.RatePerPiece?.DisplayName} Total";
        TotalPiecesHeaderName = totalPiecesName;
        ManagePiecePerUnitOnSaleOrder = companySettings.ManagePiecePerUnitOnSaleOrder;
        columnSelectorItemsList.Add(DependencyLocatorBase.DependencyContainer
                                   .Resolve<ColumnSelectorItemViewModel>()
                                   .Map(totalPiecesName, true, () => ManagePiecePerUnitOnSaleOrder && !NeedCommissionInfo, () => totalPiecesName));
        // The pieces column now exists, so the properties that look it up by name are told to
        // re-read it.
        RaisePropertyChanged(() => TotalPiecesVisibility);
        RaisePropertyChanged(() => ShowTotalPieces);

        // Commission % is always added but visible only in commission mode; in that mode
        // Commission also follows it.
        columnSelectorItemsList.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Commission %", true, () => NeedCommissionInfo));
        if (NeedCommissionInfo)
        {
            // In commission mode, Commission is added here. Outside it, a Commission column is
            // added later and shown only with ShowCost and ShowCommission, so exactly one
            // Commission column exists either way.
            columnSelectorItemsList.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Commission", true, () => NeedCommissionInfo));
        }
        // Open Balance and Bill Number are added in every mode but are visible only in commission
        // mode.
        columnSelectorItemsList.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Open Balance", true, () => NeedCommissionInfo));
        columnSelectorItemsList.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Bill Number", true, () => NeedCommissionInfo));

        if (!NeedCommissionInfo)
        {
            columnSelectorItemsList.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Customer"));
        }

        columnSelectorItemsList.AddRange(new[]
                                {
                                    DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Store"),
                                    DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Item Class"),
                                    DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Brand"),
                                    DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Category"),
                                    DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Department"),
                                    DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Color"),
                                    DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Size"),
                                    DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Customer Type"),
                                    DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Total Cost", true, () => ShowCost),
                                    DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Markup", true, () => ShowCost),
                                    DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Avg COGS", true, () => ShowCost),
                                    DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Total COGS", false, () => ShowCost),
                                    DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Avg Landed Cost", true, () => ShowCost),
                                    DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Landed Cost", false, () => ShowCost),
                                });
        
        // Outside commission mode the Commission column needs both cost and commission shown.
        if (!NeedCommissionInfo)
        {
            columnSelectorItemsList.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Commission", true, () => ShowCost && ShowCommission));
        }

        columnSelectorItemsList.AddRange(new[]
                                {
                                    DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Channel Commission", false, () => ShowCost),
                                    DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Channel Fee", false, () => ShowCost),                                   
                                    DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Freight Charge", false, () => ShowCost),
                                    DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Other Cost", false, () => ShowCost),
                                    DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Cost Per Item", true, () => ShowCost),
                                    DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Net Total", true, () => ShowCost),
                                    DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Net %", true, () => ShowCost),
                                });

        // The key names where column choices are stored, so renaming it loses saved selections.
        var result = await ColumnSelector.Init(columnSelectorItemsList, "SalesByItemDetailReportColumns");

        // Pieces column visibility is derived, so bindings are told when columns change.
        ColumnSelector.ColumnsChanged.Add(ColumnSelector_ColumnsChanged);

        return result;
    }

    /// <summary>
    /// ActionAfterLoad ignores its concat argument, so passing false has no effect on which rows it
    /// processes.
    /// </summary>
    protected override async Task RefreshDataInternal(bool externalRefresh = false)
    {
        // Commissions are filled before the base refresh; the column selector is refreshed in
        // between so visibility follows the current flags.
        await ActionAfterLoad(false);
        ColumnSelector.Refresh();
        await base.RefreshDataInternal(externalRefresh);
    }

    #endregion

    #region private methods
    /// <summary>
    /// Counts commission total requests, so only the newest request may write its result. Example:
    /// call one gets 1 and call two gets 2; when call one's load returns, 1 differs from 2 and its
    /// result is dropped.
    /// </summary>
    private int _commissionTotalRequestVersion;

    private async Task RefreshCommissionTotal()
    {
        var requestVersion = ++_commissionTotalRequestVersion;
        // Cleared first so a stale value never shows while the load runs or when commission is
        // off.
        TotalCommission = null;
        // TotalCommissionSales is not cleared above, so it keeps its last value when commission is
        // off.
        if (!ShowCommission && !NeedCommissionInfo)
        {
            return;
        }
        // Reads the same shared Filter as the main totals, so both reflect the last applied search
        // parameters.
        var commissionTotal = await _reportService.LoadItemDetailCommissionTotals(Filter);
        // A newer refresh has started since this request was sent, so its result is dropped.
        if (requestVersion != _commissionTotalRequestVersion)
        {
            return;
        }
        // Both commission totals are written only by the newest request.
        TotalCommission = commissionTotal.TotalCommission;
        TotalCommissionSales = commissionTotal.TotalSalesCommission;

        // The base totals have already been assigned by RefreshCounters, so this subtraction
        // applies once per totals load; calling it again without reloading totals would subtract
        // twice.
        if (ShowCommission && !NeedCommissionInfo)
        {
            // Example: a margin of 1000 with a commission of 150 becomes 850, and with 5000 sold
            // the percent becomes 850 / 5000 * 100 = 17.
            TotalGrossMargin -= TotalCommission ?? 0;
            // Commission reduces gross margin only when it is shown as a cost column and not in
            // commission mode. Percent uses sold amount, or 100 when it is zero, so zero sales
            // gives margin itself without division: margin -50 over zero sold gives -50 / 100 *
            // 100 = -50.
            TotalGrossMarginPercent = TotalGrossMargin / (TotalSoldAmount != 0 ? TotalSoldAmount : 100) * 100;
        }
    }

    /// <summary>
    /// Search is allowed only with a valid date range.
    /// </summary>
    private bool CanSearch()
    {
        if (ListFilterDateRange == null)
        {
            return false;
        }

        // Validate runs the date range validation on every call rather than reading a cached
        // result.
        return ListFilterDateRange.Validate() == ValidationResult.Successful;
    }

    /// <summary>
    /// Skip 0 starts a new search and replaces the list; later pages append. Returns whether the
    /// page had results.
    /// </summary>
    private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
    {
        var items = await _customerService.SearchCustomersByName(filter, true, null, null, false, false, false, true, null);

        if (filter.Skip == 0)
        {
            // A new collection replaces the old one, so the list starts over for each new search
            // text.
            Customers = new ObservableRangeCollection<CustomerShortDto>(items);
        }
        else
        {
            Customers.AddRange(items);
        }
        
        // Returns false for an empty page, which tells the caller no more results follow.
        return items.Any();
    }

    /// <summary>
    /// Opens the selected row's document by its order type and Id through the transaction
    /// navigation helper.
    /// </summary>
    protected void OpenSelectedItem()
    {
        // Rows with no order type cannot be opened.
        if (SelectedModel == null || !SelectedModel.OrderType.HasValue)
        {
            return;
        }

        _transactionNavigationHelper.OpenTransaction(SelectedModel.OrderType.Value, SelectedModel.Id);
    }

    /// <summary>
    /// Only active vendors are searched; paging works like the customer search.
    /// </summary>
    private async Task ExportExcel()
    {
        // Asks for the target file first; if the dialog is cancelled, it returns before the filter
        // is touched.
        var saveFileDialog = new Microsoft.Win32.SaveFileDialog { Filter = @"Excel File|*.xlsx", FileName = "SalesByItemDetailReport" };
        if (saveFileDialog.ShowDialog() != true)
            return;

        // The filter is rebuilt from the screen's current state, so the export uses the current
        // settings even if no search was run since the last change.
        ApplySearchParams();
        await using var spreadsheet = await _reportService.BuildSalesByItemDetailExcelReport(Filter);
        // File.Create replaces any existing file at the chosen path; both streams are disposed
        // when the method ends.
        await using var stream = System.IO.File.Create(saveFileDialog.FileName);
        await spreadsheet.CopyToAsync(stream);
    }

    /// <summary>
    /// Opens the quick view of the selected row's document (invoice or customer credit) and hides
    /// the other panel; rows of other types have no quick view.
    /// </summary>
    private void ShowQuickView()
    {
        if (SelectedModel?.Id == null)
            return;

        // Rows of any other order type leave both panels as they were.
        switch (SelectedModel.OrderType)
        {
            case BusinessObjectType.Invoice:
                InvoiceQuickViewDetailedPanel.Show(SelectedModel.Id);
                CustomerCreditQuickViewDetailedPanel.IsVisiblePanel = false;
                break;

            case BusinessObjectType.CustomerCredit:
                CustomerCreditQuickViewDetailedPanel.Show(SelectedModel.Id);
                InvoiceQuickViewDetailedPanel.IsVisiblePanel = false;
                break;
        }
    }

    /// <summary>
    /// Opens the quick view of the selected row's item.
    /// </summary>
    private void ShowItemQuickView()
    {
        if (SelectedModel?.Model?.ItemId == null)
            return;

        // Uses the item id from the row's DTO, not the row's own Id, which belongs to the order.
        ItemQuickViewDetailedPanel.Show(SelectedModel.Model.ItemId.Value);
    }

    /// <summary>
    /// Opens the quick view of the bill that the selected row's commission was billed on; rows
    /// without one have no bill to show.
    /// </summary>
    private void ShowBillQuickView()
    {
        if (SelectedModel?.BillId == null)
            return;

        // BillId is filled only in commission mode, when a commission matched the row in
        // ActionAfterLoad.
        BillQuickViewDetailedPanel.Show(SelectedModel.BillId);
    }

    /// <summary>
    /// Shows the landed cost panel for the row's invoice line; other rows show it empty.
    /// </summary>
    private async Task<bool> ShowLandedCostInfoAsync(SalesByItemDetailReportItemViewModel item)
    {
        // The panel is opened and the row selected before any checks, so even a row with no landed
        // cost data opens an empty panel; the method returns true either way.
        _showLandedCostPanel = true;
        RaisePropertyChanged(() => ShowLandedCostPanel);
        SelectedModel = item;

        LandedCostItemInfoPanel.ClearData();

        // Only invoice rows that have an order item id load landed cost data.
        if (item?.Model?.OrderItemId == null || item.OrderType != BusinessObjectType.Invoice)
            return true;

        await LandedCostItemInfoPanel.LoadData(new List<long> { item.Model.OrderItemId.Value });
        return true;
    }

    /// <summary>
    /// Searches active vendors by name, copying paging and ordering from the search model, with its
    /// Search text used as Name. Skip 0 replaces Vendors and later pages append; it returns whether
    /// the page had results.
    /// </summary>
    private async Task<bool> SearchVendorByName(SearchFilterModel filter)
    {
        var items = (await _vendorService.Search(new VendorFilter
        {
            OrderBy = filter.OrderBy,
            OrderDirection = filter.OrderDirection,
            Query = filter.Query,
            Skip = filter.Skip,
            Take = filter.Take,
            Name = filter.Search,
            ActiveState = ActiveState.Active
        })).ToList();

        if (filter.Skip == 0)
        {
            Vendors = new ObservableRangeCollection<VendorListDto>(items);
        }
        else
        {
            Vendors.AddRange(items);
        }

        return items.Count > 0;
    }

    /// <summary>
    /// The pieces visibility properties depend on the column's current state, so every column
    /// change re-raises their notices.
    /// </summary>
    private void ColumnSelector_ColumnsChanged(object? sender, EventArgs e)
    {
        RaisePropertyChanged(() => TotalPiecesVisibility);
        RaisePropertyChanged(() => ShowTotalPieces);
    }

    #endregion
}
