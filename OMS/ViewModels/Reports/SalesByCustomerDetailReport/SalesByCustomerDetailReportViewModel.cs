/*
 * Drives a detailed sales-by-customer report screen. It gathers filter choices such as customers,
 * sales reps, customer types, warehouses, item classes, brands, categories, departments and order
 * data, and copies them into the inherited Filter in ApplySearchParams. The base class then runs
 * the search and MapSearchResultToItems wraps each result row in an item view model.
 * InitViewParamsInternal may capture an incoming filter, and InitializeInternal loads the lookup
 * lists and then re-applies that filter's choices before calling the base initialization. After
 * each load, RefreshCounters fetches grand totals and ActionAfterLoad fills in per-row
 * commissions, while side commands export to Excel, open a row's transaction, or show invoice,
 * customer credit and landed cost panels.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using Microsoft.Win32;
using NLog;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Item;
using OMS.ECommerce.Models.Channel;
using OMS.Managers.Email;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.Department;
using OMS.Models.Shared.Dictionaries.ItemClass;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Filter.Reports.SalesByReports;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.Reports.Inventory;
using OMS.Models.Shared.Reports.SalesByReports;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Reports;
using OMS.Reports.Client.Services;
using OMS.Reports.DataSources;
using OMS.Shared.Common;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.CustomerCredit.QuickView;
using OMS.ViewModels.Invoice.QuickView;
using OMS.ViewModels.Item;
using OMS.ViewModels.LandedCost.LandedCostItemInfo;
using OMS.ViewModels.Reports.Commands;
using OMS.ViewModels.Reports.SalesByItemSummaryReport.CommissionDetailed;
using OMS.Remote.Services.CommissionSettings;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.Invoice;
using OMS.Remote.Services.User;

namespace OMS.ViewModels.Reports.SalesByCustomerDetailReport {
    /// <summary>
    /// Report rows arrive as CustomerSalesRepItemDetailListItemDto, are searched with a
    /// CustomerSalesRepItemDetailFilter and are shown as SalesByCustomerDetailReportItemViewModel.
    /// Filter, Items, SelectedModel, the sales rep lists and the channel lists are inherited
    /// members that this class reads and writes.
    /// </summary>
    public class SalesByCustomerDetailReportViewModel : BaseSalesRepReportViewModel<CustomerSalesRepItemDetailListItemDto, CustomerSalesRepItemDetailFilter, SalesByCustomerDetailReportItemViewModel>, ICustomerReportViewModel {

        private readonly CustomerService _customerService;
        private readonly WarehouseService _warehouseService;
        private readonly ReportDataSourceService _reportService;
        private readonly DialogHelper _dialogHelper;
        private readonly CustomerTypeService _customerTypeService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly InvoiceService _invoiceService;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
        private readonly ItemClassService _itemClassService;
        private readonly BrandService _brandService;
        private readonly CategoryService _categoryService;
        private readonly DepartmentService _departmentService;
        private readonly CommissionService _commissionService;
        private readonly PresetSubCustomersOnReportsCommand _presetSubCustomersOnReportsCommand;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly NavigationExplorer _navigationExplorer;
        /// <summary>
        /// Customer picker results. SearchCustomersByName replaces this list for the first page and
        /// appends to it for later pages.
        /// </summary>
        private ObservableRangeCollection<CustomerShortDto> _customers;
        /// <summary>
        /// Backing field for SelectedCustomer. InitializeInternal writes it directly so that the
        /// setter's preset command is not started there.
        /// </summary>
        private CustomerShortDto _selectedCustomer;
        private string _orderNumber;
        private BusinessObjectType? _selectedOrderType;
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;
        private bool _excludeInReview;
        private SaleOrderShippingStatus? _selectedSaleOrderShippingStatus;
        private decimal _totalOrderAmount;
        private decimal _totalDiscount;
        private decimal _orderTotal;
        private decimal _totalOpenBalance;
        /// <summary>
        /// Filter passed in through ViewParams under "InputFilterParams". It stays null unless one
        /// was given, and while it is null InitializeInternal applies none of the incoming presets.
        /// </summary>
        private CustomerSalesRepItemDetailFilter _initFilter;
        private IList<ECommerceChannelListItemDto> _initChannels;
        /// <summary>
        /// Cached result of SelectionChanged. Only SelectionChanged and ClearFilter write it, and
        /// each write is followed by a manual change notification.
        /// </summary>
        private bool _selectAll;
        private decimal _totalGrossMargin;
        /// <summary>
        /// Null while a commission total is loading, and also when commissions are switched off.
        /// </summary>
        private decimal? _totalCommission;
        private decimal _totalCOGS;
        private decimal _totalLandedCost;
        private decimal _totalGrossMarginPercent;
        private decimal _totalQtySold;
        private ObservableRangeCollection<CustomerTypeDto> _customerTypes;
        private ObservableRangeCollection<CustomerTypeDto> _selectedCustomerTypes;
        private decimal _totalCost;
        private decimal _totalCredit;
        private decimal _totalQtyReturned;
        private string _customerPo;
        private ObservableRangeCollection<BrandDto> _brands;
        private ObservableRangeCollection<NameDescriptionDto> _itemClasses;
        private ObservableRangeCollection<NameDescriptionDto> _selectedItemClasses;
        private bool _includeItemClasses;
        private ObservableRangeCollection<BrandDto> _selectedBrands;
        private bool _includeAllBrands;
        private ObservableRangeCollection<CategoryDto> _categories;
        private ObservableRangeCollection<CategoryDto> _selectedCategories;
        private bool _includeAllCategories;
        private ObservableRangeCollection<NameDto> _departments;
        private ObservableRangeCollection<NameDto> _selectedDepartments;
        private bool _hideExcludeItems;
        private bool _includeProforma;
        private bool _showLandedCostPanel;
        /// <summary>
        /// Incremented by every RefreshCommissionTotal call, so an older request that returns late
        /// can tell it has been superseded and drop its result.
        /// </summary>
        private int _commissionRefreshVersion;

        /// <summary>
        /// Stores the services and attaches the injected child panels. The base constructor
        /// receives the services it shares with the other sales-rep reports.
        /// </summary>
        public SalesByCustomerDetailReportViewModel(
            ViewParams viewParams,
            ReportDataSourceService service,
            NavigationManager navigationManager,
            Messenger messenger,
            SalesRepresentativeService salesRepService,
            SecurityManager securityManager,
            CustomerService customerService,
            WarehouseService warehouseService,
            DialogHelper dialogHelper,
            ColumnSelectorViewModel columnSelector,
            ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
            ITransactionNavigationHelper transactionNavigationHelper,
            InvoiceQuickViewPanelViewModel invoiceQuickViewPanelViewModel,
            CustomerCreditQuickViewPanelViewModel customerCreditQuickViewPanelViewModel,
            CustomerTypeService customerTypeService,
            SearchItemViewModel searchItemViewModel,
            LandedCostItemInfoPanelViewModel landedCostItemInfoPanel,
            InvoiceService invoiceService,
            SalesByItemSummaryReportCommissionDetailedViewModel commissionDetailedViewModel,
            ECommerceChannelService eCommerceChannelService,
            ICheckAdminVerificationManager checkAdminVerificationManager,
            ItemClassService itemClassService,
            BrandService brandService,
            CategoryService categoryService,
            DepartmentService departmentService,
            CommissionService commissionService,
            PresetSubCustomersOnReportsCommand presetSubCustomersOnReportsCommand,
            DynamicDictionaryService dynamicDictionaryService,
            UserService userService,
            CompanySettingsProvider companySettingsProvider,
            NavigationExplorer navigationExplorer
        ) : base(viewParams, service, navigationManager, messenger, salesRepService, securityManager,
            eCommerceChannelService, dynamicDictionaryService, listFilterDateRangeRequiredViewModel, userService,
            navigationExplorer) {
            _reportService = service;
            _customerService = customerService;
            _warehouseService = warehouseService;
            _dialogHelper = dialogHelper;
            _transactionNavigationHelper = transactionNavigationHelper;
            _checkAdminVerificationManager = checkAdminVerificationManager;
            _itemClassService = itemClassService;
            _brandService = brandService;
            _categoryService = categoryService;
            _departmentService = departmentService;
            _commissionService = commissionService;
            _presetSubCustomersOnReportsCommand = presetSubCustomersOnReportsCommand;
            _companySettingsProvider = companySettingsProvider;
            _navigationExplorer = navigationExplorer;

            ColumnSelector = columnSelector;
            InvoiceQuickViewDetailedPanel = invoiceQuickViewPanelViewModel;
            CustomerCreditQuickViewDetailedPanel = customerCreditQuickViewPanelViewModel;
            _customerTypeService = customerTypeService;


            // The item search box is linked back to this report through ParentViewModel. Its two
            // flags are set here, before any search can run.
            SearchItemViewModel = searchItemViewModel;
            SearchItemViewModel.ParentViewModel = this;
            SearchItemViewModel.IsNotNeedRefresh = true;
            SearchItemViewModel.SearchInactiveItem = true;
            LandedCostItemInfoPanel = landedCostItemInfoPanel;
            _invoiceService = invoiceService;
            CommissionDetailedViewModel = commissionDetailedViewModel;
        }

        #region Commands

        /// <summary>
        /// Each command getter asks GetAsyncCommand or GetCommand for the command tied to its own
        /// property expression and handler. This one backs paged customer lookup, and the handler's
        /// bool result tells whether the page returned any customers.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand {
            get {
                return GetAsyncCommand((() => SearchCustomersByNameCommand), SearchCustomersByName);
            }
        }

        /// <summary>
        /// Exports using whatever Filter currently holds; ExportExcel explains which filter edits
        /// are included.
        /// </summary>
        public SimpleAsyncDelegateCommand ExportExcelCommand {
            get {
                return GetAsyncCommand((() => ExportExcelCommand), ExportExcel);
            }
        }

        /// <summary>
        /// Opens the selected row's transaction according to its order type.
        /// </summary>
        public DelegateCommand OpenCommand {
            get {
                return GetCommand((() => OpenCommand), OpenSelectedItem);
            }
        }

        /// <summary>
        /// Shows the invoice or customer credit quick view for the selected row.
        /// </summary>
        public DelegateCommand ShowQuickViewCommand {
            get {
                return GetCommand((() => ShowQuickViewCommand), ShowQuickView);
            }
        }

        /// <summary>
        /// Receives the row as a command parameter and makes it the selected row before any panel
        /// data loads.
        /// </summary>
        public AsyncDelegateCommand<SalesByCustomerDetailReportItemViewModel> ShowLandedCostInfoCommand {
            get {
                return GetAsyncCommand((() => ShowLandedCostInfoCommand), ShowLandedCostInfoAsync);
            }
        }

        #endregion

        #region Properties

        public InvoiceQuickViewPanelViewModel InvoiceQuickViewDetailedPanel { get; set; }
        public CustomerCreditQuickViewPanelViewModel CustomerCreditQuickViewDetailedPanel { get; set; }
        public LandedCostItemInfoPanelViewModel LandedCostItemInfoPanel { get; set; }

        /// <summary>
        /// ShowLandedCostInfoAsync sets this to true for every row, including rows whose panel data
        /// is only cleared.
        /// </summary>
        public bool ShowLandedCostPanel {
            get => _showLandedCostPanel;
            set => SetProperty(() => ShowLandedCostPanel, ref _showLandedCostPanel, value);
        }

        private SearchItemViewModel _searchItemViewModel;
        public SearchItemViewModel SearchItemViewModel { get => _searchItemViewModel; set => SetProperty(() => SearchItemViewModel, ref _searchItemViewModel, value); }

        public ObservableRangeCollection<CustomerShortDto> Customers {
            get => _customers;
            set => SetProperty(() => Customers, ref _customers, value);
        }

        public CustomerShortDto SelectedCustomer {
            get => _selectedCustomer;
            // Every assignment, including null, starts the preset sub-customers command without
            // awaiting it. ClearFilter's reset to null goes through this same path.
            set { SetProperty(() => SelectedCustomer, ref _selectedCustomer, value); _presetSubCustomersOnReportsCommand.ExecuteAsync(this).Forget(); }
        }

        /// <summary>
        /// Sent as Filter.CustomerIds on each search. ApplySearchParams does not copy
        /// SelectedCustomer itself into the filter.
        /// </summary>
        public IList<long> CustomerIds { get; set; }

        public ObservableRangeCollection<NameDescriptionDto> ItemClasses {
            get => _itemClasses;
            set => SetProperty(() => ItemClasses, ref _itemClasses, value);
        }

        public ObservableRangeCollection<NameDescriptionDto> SelectedItemClasses {
            get => _selectedItemClasses;
            set => SetProperty(() => SelectedItemClasses, ref _selectedItemClasses, value);
        }

        /// <summary>
        /// Sent as Filter.IncludeAllItemClasses; the filter field has a different name from this
        /// property.
        /// </summary>
        public bool IncludeItemClasses {
            get => _includeItemClasses;
            set => SetProperty(() => IncludeItemClasses, ref _includeItemClasses, value);
        }

        public ObservableRangeCollection<BrandDto> Brands {
            get => _brands;
            set => SetProperty(() => Brands, ref _brands, value);
        }

        public ObservableRangeCollection<BrandDto> SelectedBrands {
            get => _selectedBrands;
            set => SetProperty(() => SelectedBrands, ref _selectedBrands, value);
        }

        public bool IncludeAllBrands {
            get => _includeAllBrands;
            set => SetProperty(() => IncludeAllBrands, ref _includeAllBrands, value);
        }

        public ObservableRangeCollection<CategoryDto> Categories {
            get => _categories;
            set => SetProperty(() => Categories, ref _categories, value);
        }

        public ObservableRangeCollection<CategoryDto> SelectedCategories {
            get => _selectedCategories;
            set => SetProperty(() => SelectedCategories, ref _selectedCategories, value);
        }

        public SaleOrderShippingStatus? SelectedSaleOrderShippingStatus {
            get => _selectedSaleOrderShippingStatus;
            set => SetProperty(() => SelectedSaleOrderShippingStatus, ref _selectedSaleOrderShippingStatus, value);
        }

        public bool IncludeAllCategories {
            get => _includeAllCategories;
            set => SetProperty(() => IncludeAllCategories, ref _includeAllCategories, value);
        }

        public ObservableRangeCollection<NameDto> Departments {
            get => _departments;
            set => SetProperty(() => Departments, ref _departments, value);
        }

        public ObservableRangeCollection<NameDto> SelectedDepartments {
            get => _selectedDepartments;
            set => SetProperty(() => SelectedDepartments, ref _selectedDepartments, value);
        }

        public ObservableRangeCollection<CustomerTypeDto> CustomerTypes {
            get => _customerTypes;
            set => SetProperty(() => CustomerTypes, ref _customerTypes, value);
        }

        public ObservableRangeCollection<CustomerTypeDto> SelectedCustomerTypes {
            get => _selectedCustomerTypes;
            set => SetProperty(() => SelectedCustomerTypes, ref _selectedCustomerTypes, value);
        }

        public string OrderNumber {
            get => _orderNumber;
            set => SetProperty(() => OrderNumber, ref _orderNumber, value);
        }

        public string CustomerPO {
            get => _customerPo;
            set => SetProperty(() => CustomerPO, ref _customerPo, value);
        }

        public BusinessObjectType? SelectedOrderType {
            get => _selectedOrderType;
            set => SetProperty(() => SelectedOrderType, ref _selectedOrderType, value);
        }

        public ObservableRangeCollection<WarehouseDto> Warehouses {
            get => _warehouses;
            set => SetProperty(() => Warehouses, ref _warehouses, value);
        }

        public ObservableRangeCollection<WarehouseDto> SelectedWarehouses {
            get => _selectedWarehouses;
            set => SetProperty(() => SelectedWarehouses, ref _selectedWarehouses, value);
        }

        public bool ExcludeInReview {
            get => _excludeInReview;
            set => SetProperty(() => ExcludeInReview, ref _excludeInReview, value);
        }

        /// <summary>
        /// Stored inverted relative to the filter. ApplySearchParams sends ExcludeProforma =
        /// !IncludeProforma, so the default value false sends ExcludeProforma = true.
        /// </summary>
        public bool IncludeProforma {
            get => _includeProforma;
            set => SetProperty(() => IncludeProforma, ref _includeProforma, value);
        }

        public decimal TotalOrderAmount {
            get => _totalOrderAmount;
            set => SetProperty(() => TotalOrderAmount, ref _totalOrderAmount, value);
        }

        public decimal TotalCredit {
            get => _totalCredit;
            set => SetProperty(() => TotalCredit, ref _totalCredit, value);
        }

        public decimal TotalDiscount {
            get => _totalDiscount;
            set => SetProperty(() => TotalDiscount, ref _totalDiscount, value);
        }

        public decimal OrderTotal {
            get => _orderTotal;
            set => SetProperty(() => OrderTotal, ref _orderTotal, value);
        }

        public decimal TotalOpenBalance {
            get => _totalOpenBalance;
            set => SetProperty(() => TotalOpenBalance, ref _totalOpenBalance, value);
        }

        public decimal TotalQtySold {
            get => _totalQtySold;
            set => SetProperty(() => TotalQtySold, ref _totalQtySold, value);
        }

        public decimal TotalQtyReturned {
            get => _totalQtyReturned;
            set => SetProperty(() => TotalQtyReturned, ref _totalQtyReturned, value);
        }

        /// <summary>
        /// Auto-property with no change notification. ApplySearchParams raises it by hand before
        /// the column selector is refreshed.
        /// </summary>
        public bool ShowCost { get; set; }

        public decimal TotalGrossMargin {
            get => _totalGrossMargin;
            set => SetProperty(() => TotalGrossMargin, ref _totalGrossMargin, value);
        }

        /// <summary>
        /// Nullable so the screen can show that no commission total is known yet.
        /// </summary>
        public decimal? TotalCommission {
            get => _totalCommission;
            set => SetProperty(() => TotalCommission, ref _totalCommission, value);
        }

        public decimal TotalCOGS {
            get => _totalCOGS;
            set => SetProperty(() => TotalCOGS, ref _totalCOGS, value);
        }

        public decimal TotalCost {
            get => _totalCost;
            set => SetProperty(() => TotalCost, ref _totalCost, value);
        }

        public decimal TotalLandedCost {
            get => _totalLandedCost;
            set => SetProperty(() => TotalLandedCost, ref _totalLandedCost, value);
        }

        /// <summary>
        /// First set from the server totals by RefreshCounters, then recomputed by
        /// RefreshCommissionTotal once the commission is known.
        /// </summary>
        public decimal TotalGrossMarginPercent {
            get => _totalGrossMarginPercent;
            set => SetProperty(() => TotalGrossMarginPercent, ref _totalGrossMarginPercent, value);
        }

        /// <summary>
        /// Read-only; its value is produced by SelectionChanged.
        /// </summary>
        public bool SelectAll {
            get => _selectAll;
        }

        /// <summary>
        /// Auto-property with no change notification. It decides whether ActionAfterLoad and
        /// RefreshCommissionTotal load commissions at all, and it is also sent in the filter.
        /// </summary>
        public bool ShowCommission { get; set; }

        /// <summary>
        /// Starts from the company default in InitializeInternal, and an incoming filter can
        /// override it.
        /// </summary>
        public bool HideExcludeItems {
            get => _hideExcludeItems;
            set => SetProperty(() => HideExcludeItems, ref _hideExcludeItems, value);
        }

        /// <summary>
        /// Set once in the constructor and never replaced.
        /// </summary>
        public SalesByItemSummaryReportCommissionDetailedViewModel CommissionDetailedViewModel { get; }

        #endregion

        /// <summary>
        /// Recomputes SelectAll from every row. With no rows, All returns true, so an empty report
        /// shows SelectAll as true.
        /// </summary>
        public void SelectionChanged() {
            // Uses Items as currently loaded, so rows from pages that have not loaded yet do not
            // affect the result.
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
            RaiseCanExecuteChanged();
        }

        #region Overrides

        /// <summary>
        /// Returns a new Guid on every call, so two calls never produce equal ids, even for
        /// identical ViewParams.
        /// </summary>
        public override object GetHashId(ViewParams viewParams) {
            return Guid.NewGuid();
        }

        /// <summary>
        /// The base class handles the common parameters first. An incoming filter is then kept for
        /// InitializeInternal and seeds InitDateRange from its DateFrom and DateTo.
        /// </summary>
        protected override void InitViewParamsInternal() {
            base.InitViewParamsInternal();

            if (ViewParams.HasValue<CustomerSalesRepItemDetailFilter>("InputFilterParams")) {
                _initFilter = ViewParams.Get<CustomerSalesRepItemDetailFilter>("InputFilterParams");
                InitDateRange = new DateRange { StartDate = _initFilter.DateFrom, EndDate = _initFilter.DateTo };
            }
        }

        /// <summary>
        /// Fills in per-row commissions after a load, but only when ShowCommission is on; otherwise
        /// rows keep whatever commission they already had.
        /// </summary>
        protected override async Task ActionAfterLoad(bool concat) {
            if (ShowCommission) {
                // Only rows whose CommissionInitialized is false are handled. The list is
                // materialized so that the same rows are used both for the keys and for the
                // assignment loop.
                var notInitializedCommissionItems = Items.Where(x => !x.CommissionInitialized).ToList();

                // Flattens the order item keys of all those rows into one list, skipping rows
                // whose OrderItemIds is null or empty, so a single service call serves the whole
                // batch.
                var keys = notInitializedCommissionItems
                    .Where(x => x.Model.OrderItemIds?.Count > 0)
                    .SelectMany(x => x.Model.OrderItemIds)
                    .ToList();

                // A single request for all collected keys; its result is matched back to the rows
                // below.
                var commissions = await _commissionService.LoadCommissionsForOrderItems(keys);

                // Each row takes the commissions whose OrderItemId and Type match one of its own
                // keys.
                foreach (var itemViewModel in notInitializedCommissionItems) {
                    var commissionsForItem = commissions
                        .WhereInBy(itemViewModel.Model.OrderItemIds, (commission, itemId) => commission.OrderItemId == itemId.Id && commission.Type == itemId.BusinessObjectType)
                        .ToList();
                    // If none of the matched commissions has a value, the row gets null. Otherwise
                    // null values count as 0, so matched values of 5, null and 3 give a row
                    // commission of 8.
                    itemViewModel.Commission =
                        !commissionsForItem.Any(x => x.Commission.HasValue) ? null : commissionsForItem.Sum(x => x.Commission ?? 0);
                }
            }
        }

        /// <summary>
        /// Order matters here. The lookup lists must be filled before the incoming filter's ids are
        /// matched against them, and base.InitializeInternal runs last, after every preset is in
        /// place.
        /// </summary>
        protected override async Task<bool> InitializeInternal() {
            await InvoiceQuickViewDetailedPanel.Initialize();
            await CustomerCreditQuickViewDetailedPanel.Initialize();
            await LandedCostItemInfoPanel.Initialize();

            // A CustomerId view parameter preselects that customer.
            var customerId = ViewParams.Get<long?>("CustomerId");
            if (customerId.HasValue) {
                // Assigning the field skips the SelectedCustomer setter, so the preset command is
                // not started unawaited; it is awaited on the next line instead.
                _selectedCustomer = await _customerService.LoadById(customerId.Value);

                await _presetSubCustomersOnReportsCommand.ExecuteAsync(this);
            }

            // The sales rep lists load here because the incoming rep ids below are matched against
            // SalesReps and AltSalesReps.
            await InitializeSalesRepsInternal();

            // Appends an entry with Id -1 so users can choose the absence of a customer type.
            // ApplySearchParams passes -1 through like any other id. Item classes, brands,
            // categories and departments use the same pattern below.
            var customerTypes = (await _customerTypeService.Search(new CustomerTypeFilter())).ToList();
            customerTypes.Add(new CustomerTypeDto() { Id = -1, Name = "NO Customer Type" });
            CustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(customerTypes);

            // When the company setting ShowWarehouseTypeStoreInStoreDropdown is off, StoreInStore
            // is passed as the allocation type. When it is on, null is passed.
            var companySettings = await _companySettingsProvider.Get();
            var warehouses = await _warehouseService.GetAllByAllocationType(
                !companySettings.ShowWarehouseTypeStoreInStoreDropdown ? WarehouseAllocationType.StoreInStore : null);

            // Company default. When an incoming filter exists, it overwrites this value further
            // down.
            HideExcludeItems = companySettings.HideExcludeItemsByDefault;
            Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);

            // Incoming sales reps are applied only when CanChangeSalesRep is true. Ids with no
            // matching rep are dropped, and if none match, the current selection is left
            // unchanged.
            if (_initFilter?.SalesRepIds?.Count > 0 && CanChangeSalesRep) {
                var salesReps = SalesReps?.WhereInBy(_initFilter.SalesRepIds, (rep, id) => rep.Id == id).ToList();
                if (salesReps?.Count > 0) {
                    SelectedSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(salesReps);
                }
            }

            // Alternative reps are matched the same way but without the CanChangeSalesRep check.
            if (_initFilter?.AltSalesRepIds?.Count > 0) {
                var salesReps = AltSalesReps?.WhereInBy(_initFilter.AltSalesRepIds, (rep, id) => rep.Id == id).ToList();
                if (salesReps?.Count > 0) {
                    SelectedAltSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(salesReps);
                }
            }

            // The item class list is built as ItemClassDto entries plus a -1 sentinel, then
            // exposed as NameDescriptionDto values.
            var itemClasses = (await _itemClassService.GetAll()).ToList();
            itemClasses.Add(new ItemClassDto() { Id = -1, Name = "NO Item Class" });
            ItemClasses = new ObservableRangeCollection<NameDescriptionDto>(itemClasses);

            var brands = (await _brandService.GetAll()).ToList();
            brands.Add(new BrandDto() { Id = -1, Name = "NO Brand" });
            Brands = new ObservableRangeCollection<BrandDto>(brands);

            var categories = (await _categoryService.GetAll()).ToList();
            categories.Add(new CategoryDto() { Id = -1, Name = "NO Category" });
            Categories = new ObservableRangeCollection<CategoryDto>(categories);

            // Department list with its own -1 sentinel, exposed as NameDto values.
            var departments = await _departmentService.GetAll();
            departments.Add(new DepartmentDto() { Id = -1, Name = "NO Department" });
            Departments = new ObservableRangeCollection<NameDto>(departments);

            // Presets from the incoming filter. Each selection list is rebuilt from the lookup
            // items whose Id appears in the filter, so ids that are no longer in the lookups are
            // dropped.
            if (_initFilter != null) {
                await SearchItemViewModel.SetItemIdAsync(_initFilter.ItemId);

                // Writes the backing field, which bypasses SetProperty, so no change notification
                // is raised for this value here. The shipping status and the three include flags
                // below are set the same way.
                _hideExcludeItems = _initFilter.HideExcludeItems;
                ExcludeChannels = _initFilter.ExcludeChannels;
                InitSizeIds = _initFilter.SizeIds;
                InitColorIds = _initFilter.ColorIds;
                // Replaces Channels with only the channels whose CustomerId is in the incoming
                // ChannelCustomerIds. Channels that have no CustomerId are left out.
                if (_initFilter.ChannelCustomerIds?.Count > 0) {
                    var channelsEnember = Channels.Where(s => s.CustomerId != null)
                        .Where(s => _initFilter.ChannelCustomerIds.Contains(s.CustomerId.Value))
                        .Select(s => s);
                    Channels = new ObservableCollection<ECommerceChannelListItemDto>(channelsEnember);
                }
                // Warehouse ids are matched against the list loaded above, which may already omit
                // store-in-store warehouses.
                if (_initFilter.WarehouseIds?.Count > 0) {
                    var warehouses1 = Warehouses.WhereInBy(_initFilter.WarehouseIds, (warehouse, id) => warehouse.Id == id)
                        .ToList();
                    SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>(warehouses1);
                }

                // Inside this block _initFilter is not null, so the null-conditional operators
                // have no effect here.
                _selectedSaleOrderShippingStatus = _initFilter?.SaleOrderShippingStatus;
                _includeAllBrands = _initFilter?.IncludeAllBrands ?? false;
                _includeAllCategories = _initFilter?.IncludeAllCategories ?? false;
                _includeItemClasses = _initFilter?.IncludeAllItemClasses ?? false;
                ExcludeInReview = _initFilter?.ExcludeInReview ?? false;
                // True only when the incoming ExcludeProforma equals false; this is the inverse of
                // the mapping in ApplySearchParams.
                IncludeProforma = _initFilter?.ExcludeProforma == false;
                if (_initFilter?.ItemClassIds?.Count > 0) {
                    var itemClasses1 = ItemClasses.WhereInBy(_initFilter.ItemClassIds, (@class, id) => @class.Id == id)
                        .ToList();
                    SelectedItemClasses = new ObservableRangeCollection<NameDescriptionDto>(itemClasses1);
                }

                if (_initFilter?.BrandIds?.Count > 0) {
                    var brands1 = Brands.WhereInBy(_initFilter.BrandIds, (brand, id) => brand.Id == id).ToList();
                    SelectedBrands = new ObservableRangeCollection<BrandDto>(brands1);
                }

                if (_initFilter?.CategoryIds?.Count > 0) {
                    var categories1 = Categories.WhereInBy(_initFilter.CategoryIds, (category, id) => category.Id == id)
                        .ToList();
                    SelectedCategories = new ObservableRangeCollection<CategoryDto>(categories1);
                }

                if (_initFilter?.DepartmentIds?.Count > 0) {
                    var departments1 = Departments.WhereInBy(_initFilter.DepartmentIds, (department, id) => department.Id == id).ToList();
                    SelectedDepartments = new ObservableRangeCollection<NameDto>(departments1);
                }

                // CreatedBy may be null, and SelectedUser receives whatever GetUserByIdAsync
                // returns for that value.
                var user = await GetUserByIdAsync(_initFilter?.CreatedBy);
                SelectedUser = user;
            }

            // The base initialization runs after all presets, so any search it starts sees them.
            return await base.InitializeInternal();
        }

        /// <summary>
        /// Select is deferred, so every enumeration of the result resolves new item view models
        /// from the container. Each item gets this report as its parent and the raw row as its
        /// model.
        /// </summary>
        protected override IEnumerable<SalesByCustomerDetailReportItemViewModel> MapSearchResultToItems(IEnumerable<CustomerSalesRepItemDetailListItemDto> items) {
            return items.Select(x => {
                var itemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<SalesByCustomerDetailReportItemViewModel>();
                itemViewModel.ParentViewModel = this;
                itemViewModel.Model = x;
                return itemViewModel;
            });
        }

        /// <summary>
        /// Copies the screen state into Filter before a search. Null ids are skipped and a null
        /// selection gives a null list, while the -1 sentinel entries pass through as real ids.
        /// </summary>
        protected override void ApplySearchParams() {
            base.ApplySearchParams();
            // Channel filtering is sent as the customer ids of the selected channels, together
            // with the ExcludeChannels flag.
            Filter.CustomerIds = CustomerIds;
            Filter.ChannelCustomerIds = SelectedChannels.ExtractCustomerIds();
            Filter.ExcludeChannels = ExcludeChannels;
            // Customer types are sent as ids only, not as the full type objects.
            Filter.CustomerTypesIds = SelectedCustomerTypes?
                .Where(x => x.Id.HasValue)
                .Select(x => x.Id.Value)
                .ToList();
            Filter.SalesRepIds = SelectedSalesReps?
                .Where(x => x.Id.HasValue)
                .Select(x => x.Id.Value)
                .ToList();
            Filter.OrderNumbers = OrderNumber;
            Filter.SaleOrderShippingStatus = SelectedSaleOrderShippingStatus;
            Filter.Type = SelectedOrderType;
            Filter.WarehouseIds = SelectedWarehouses?
                .Where(x => x.Id.HasValue)
                .Select(x => x.Id.Value)
                .ToList();
            // These two values are fixed for this report and do not depend on the UI.
            Filter.OrderByCustomer = true;
            Filter.NeedItemDetail = false;
            Filter.ExcludeInReview = ExcludeInReview;
            // Inverted mapping: IncludeProforma false sends ExcludeProforma true.
            Filter.ExcludeProforma = !IncludeProforma;
            Filter.ShowCost = ShowCost;
            // A null when no item is picked in the search box, so the search is not limited to one
            // item.
            Filter.ItemId = SearchItemViewModel?.SelectedItem?.Id;
            Filter.CustomerPO = CustomerPO;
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
            Filter.IncludeAllBrands = IncludeAllBrands;
            Filter.IncludeAllCategories = IncludeAllCategories;
            Filter.IncludeAllItemClasses = IncludeItemClasses;
            Filter.ShowCommission = ShowCommission;
            Filter.HideExcludeItems = HideExcludeItems;
            Filter.CreatedBy = SelectedUser?.Id;
            Filter.AltSalesRepIds = SelectedAltSalesReps?
                .Where(x => x.Id.HasValue)
                .Select(x => x.Id.Value)
                .ToList();

            // ShowCost and ShowCommission raise no notifications on their own, so they are raised
            // here once their values are final for this search.
            RaisePropertyChanged(nameof(ShowCost));
            RaisePropertyChanged(() => ShowCommission);

            // Called after the flags are raised, so the visibility lambdas registered in
            // InitColumnPicker read the values used by this search.
            ColumnSelector.Refresh();
        }

        /// <summary>
        /// Resets every filter this class adds, then reloads. HideExcludeItems goes back to false
        /// rather than to the company default used at startup, and IncludeProforma false means the
        /// next search excludes proforma.
        /// </summary>
        protected override async Task ClearFilter() {
            await base.ClearFilter();
            // Goes through the setter, so the preset sub-customers command starts again without
            // being awaited.
            SelectedCustomer = null;
            SelectedCustomerTypes = new ObservableRangeCollection<CustomerTypeDto>();
            OrderNumber = null;
            SelectedSaleOrderShippingStatus = null;
            CustomerPO = null;
            SelectedOrderType = null;
            SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
            ExcludeInReview = false;
            IncludeProforma = false;
            SelectedItemClasses = new ObservableRangeCollection<NameDescriptionDto>();
            SelectedBrands = new ObservableRangeCollection<BrandDto>();
            SelectedCategories = new ObservableRangeCollection<CategoryDto>();
            SelectedDepartments = new ObservableRangeCollection<NameDto>();
            IncludeAllBrands = false;
            IncludeAllCategories = false;
            IncludeItemClasses = false;
            // Resetting to false, not to the company setting, changes the default that
            // InitializeInternal applied.
            HideExcludeItems = false;
            _selectAll = false;
            RaisePropertyChanged(nameof(SelectAll));
            SearchItemViewModel?.Clear();
            // Reloads using the cleared state, which ApplySearchParams copies into Filter.
            await RefreshData();
        }

        /// <summary>
        /// Loads the grand totals for the current Filter and then starts the commission total.
        /// </summary>
        protected override async Task RefreshCounters() {
            var report = await _reportService.LoadSalesByCustomerSalesRepItemDetailTotals(Filter);
            // If the totals call returns null, the previous totals stay on screen and no
            // commission refresh is started.
            if (report == null)
                return;
            TotalOrderAmount = report.AmountTotals;
            TotalDiscount = report.TotalDiscount;
            OrderTotal = report.TotalSoldAmount;
            TotalOpenBalance = report.OpenBalance;
            TotalQtySold = report.TotalQtySold;
            TotalQtyReturned = report.TotalQtyReturned;
            TotalCredit = report.TotalCredit;
            TotalCost = report.TotalCost;
            TotalCOGS = report.TotalCOGS;
            TotalGrossMargin = report.TotalGrossMargin;
            TotalGrossMarginPercent = report.TotalGrossMarginPercent;
            TotalLandedCost = report.TotalLandedCost;
            // Started without being awaited. It later subtracts the commission from the
            // TotalGrossMargin set just above and recomputes the percent.
            RefreshCommissionTotal().Forget();
        }

        /// <summary>
        /// Builds 27 column entries in display order, each resolved fresh from the container. Cost
        /// columns depend on ShowCost, Commission needs both ShowCost and ShowCommission, and
        /// Excluded Item Sales depends on HideExcludeItems. Five entries pass false as the second
        /// argument.
        /// </summary>
        protected override async Task<bool> InitColumnPicker() {
            var items = new List<ColumnSelectorItemViewModel>();

            var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Order Type", true);
            items.Add(column);
            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Order Date", true);
            items.Add(column);
            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Order Number", true);
            items.Add(column);
            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Ship Status", true);
            items.Add(column);
            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Customer PO", true);
            items.Add(column);
            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Customer", true);
            items.Add(column);
            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Rep", true);
            items.Add(column);
            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Alternative Rep", true);
            items.Add(column);
            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Qty Sold", true);
            items.Add(column);
            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Qty Returned", true);
            items.Add(column);
            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Order Amount", true);
            items.Add(column);
            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            // Shipping Charge is grouped with the cost columns because it shares the ShowCost
            // condition.
            column.Map("Shipping Charge", true, () => ShowCost);
            items.Add(column);
            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Discount", true);
            items.Add(column);
            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Excluded Item Sales", true, () => HideExcludeItems);
            items.Add(column);
            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Order Total", true);
            items.Add(column);
            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Open Balance", true);
            items.Add(column);
            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Total Cost", true, () => ShowCost);
            items.Add(column);
            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("COGS", true, () => ShowCost);
            items.Add(column);
            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Landed Cost", true, () => ShowCost);
            items.Add(column);
            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            // The only column that depends on two flags at once.
            column.Map("Commission", false, () => ShowCost && ShowCommission);
            items.Add(column);
            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Channel Commission", false, () => ShowCost);
            items.Add(column);
            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Channel Fee", false, () => ShowCost);
            items.Add(column);
            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Freight Charge", false, () => ShowCost);
            items.Add(column);
            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Other Cost", false, () => ShowCost);
            items.Add(column);
            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Net Total", true, () => ShowCost);
            items.Add(column);
            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Net %", true, () => ShowCost);
            items.Add(column);
            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Store", true);
            items.Add(column);

            // The string key identifies this column set to ColumnSelector.Init, and this method
            // returns whatever Init returns.
            return await ColumnSelector.Init(items, "SalesByCustomerDetailReportColumns");
        }

        /// <summary>
        /// After the base cleanup, destroys the column selector and both quick-view panels. The
        /// panel properties are set to null once their panels are destroyed.
        /// </summary>
        protected override void DestroyInternal() {
            base.DestroyInternal();
            ColumnSelector?.Destroy();
            if (InvoiceQuickViewDetailedPanel != null) {
                InvoiceQuickViewDetailedPanel.Destroy();
                InvoiceQuickViewDetailedPanel = null;
            }

            if (CustomerCreditQuickViewDetailedPanel != null) {
                CustomerCreditQuickViewDetailedPanel.Destroy();
                CustomerCreditQuickViewDetailedPanel = null;
            }
        }

        #endregion

        /// <summary>
        /// Must run after RefreshCounters has just set TotalGrossMargin from the server, because it
        /// subtracts from the current value. Running it twice without fresh totals would subtract
        /// the commission twice.
        /// </summary>
        private async Task RefreshCommissionTotal() {
            // The version is taken before any await. For example, if a first call gets 1 and a
            // second call gets 2, the first call's response finds 1 != 2 and returns without
            // touching the totals.
            var version = ++_commissionRefreshVersion;
            // Cleared first so no stale commission is shown while loading or when commissions are
            // off.
            TotalCommission = null;

            if (!ShowCommission) {
                return;
            }

            // Uses the same Filter as the totals request in RefreshCounters.
            var commissionReport = await _reportService.LoadItemDetailCommissionTotals(Filter);
            // A newer refresh has started and owns the counters, so this result is dropped.
            if (version != _commissionRefreshVersion) {
                return;
            }
            // A null report counts as zero commission.
            TotalCommission = commissionReport?.TotalCommission ?? 0;

            // For example, a margin of 500, a commission of 50 and an order amount of 2000 give a
            // margin of 450 and a percent of 450 / 2000 * 100 = 22.5. When TotalOrderAmount is 0
            // the divisor becomes 100, so the percent equals the margin value.
            TotalGrossMargin -= TotalCommission.GetValueOrDefault();
            TotalGrossMarginPercent = TotalGrossMargin /
                                            (TotalOrderAmount != 0 ? TotalOrderAmount : 100) * 100;
        }

        /// <summary>
        /// Paged customer lookup for the picker.
        /// </summary>
        private async Task<bool> SearchCustomersByName(SearchFilterModel filter) {
            var customers = await _customerService.SearchCustomersByName(filter, true);
            // Skip 0 marks the first page, which replaces the list; later pages are appended to
            // the existing list.
            if (filter.Skip == 0) {
                Customers = new ObservableRangeCollection<CustomerShortDto>(customers);
            }
            else {
                Customers.AddRange(customers);
            }

            // Returns false when a page comes back empty.
            return customers.Any();
        }

        /// <summary>
        /// True only when a date range view model exists and its CanSearch returns true; a missing
        /// ListFilterDateRange gives false.
        /// </summary>
        bool CanSearch() {
            return ListFilterDateRange?.CanSearch() == true;
        }

        /// <summary>
        /// Asks for a target file, generates the report workbook from the current Filter and report
        /// settings, and copies it to that file.
        /// </summary>
        private async Task ExportExcel() {
            SaveFileDialog saveFileDialog = new SaveFileDialog() {
                Filter = "File (*.xlsx)|*.xlsx",
                Title = Resource.GetString(Resource.RES_SaveFile)
            };
            // ShowDialog returns bool?, and only an explicit false stops the export here.
            if (saveFileDialog.ShowDialog() == false) {
                return;
            }
            // Report settings are looked up by the view's "ID" parameter.
            var reportSettings = new ReportSettingsManager(ViewParams["ID"]).Settings;
            var settings = SettingsResolvers.CreateDefaultSettingsResolver();

            // Uses Filter as it stands. Nothing here calls ApplySearchParams, so filter edits made
            // after the last search are not reflected in the export.
            var totalStream =
                await ExcelGenerator.ExportReport<CustomerSalesRepItemDetailReportDataSource,
                    CustomerSalesRepItemDetailReportSettingsResolver, CustomerSalesRepItemDetailFilter>(reportSettings,
                    settings, Filter);

            // FileMode.Create overwrites an existing file, and await using disposes the file
            // stream once the copy has finished.
            await using var fileStream = new FileStream(saveFileDialog.FileName, System.IO.FileMode.Create);
            await totalStream.CopyToAsync(fileStream);
        }

        /// <summary>
        /// Opens the quick view of the selected row's document (invoice or customer credit) and
        /// hides the other panel; rows of other types have no quick view.
        /// </summary>
        private void ShowQuickView() {
            if (SelectedModel?.Id == null)
                return;

            switch (SelectedModel.OrderType) {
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
        /// Does nothing when no row is selected or the row has no order type. The row's Id is
        /// passed on unchanged.
        /// </summary>
        protected void OpenSelectedItem() {
            if (SelectedModel == null || !SelectedModel.OrderType.HasValue) return;
            _transactionNavigationHelper.OpenTransaction(
                SelectedModel.OrderType.Value,
                SelectedModel.Id);
        }

        /// <summary>
        /// Always returns true and always shows the panel, whatever row was passed.
        /// </summary>
        private async Task<bool> ShowLandedCostInfoAsync(SalesByCustomerDetailReportItemViewModel item) {
            ShowLandedCostPanel = true;
            SelectedModel = item;
   
            // Rows that are not invoices, or that have no Id, get only an empty panel.
            if (SelectedModel?.Id == null || SelectedModel.OrderType != BusinessObjectType.Invoice) {
                LandedCostItemInfoPanel.ClearData();
                return true;
            }
            
            LandedCostItemInfoPanel.ClearData();
            // Loads the items of this single invoice, keeps the item ids that have a value, and
            // passes those ids to the landed cost panel.
            var itemsInvoiceIds = (await _invoiceService.LoadItems([SelectedModel.Id.Value])).
                Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            await LandedCostItemInfoPanel.LoadData(itemsInvoiceIds);
            return true;
        }
    }
}
