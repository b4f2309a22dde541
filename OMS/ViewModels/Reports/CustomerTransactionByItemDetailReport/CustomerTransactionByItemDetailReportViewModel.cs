/*
 * A report screen that lists customer sales transactions line by line per item, with its own
 * filters, totals and column picker, built on a generic base report view model. The user's filter
 * choices live in bindable properties and ApplySearchParams copies them into the shared Filter
 * object. RefreshCounters loads the totals from the report service with that Filter.
 * InitializeInternal loads the lookup lists the filters pick from, adding a "NO …" entry with Id
 * -1 to each dictionary, and only then runs the base initialization. ExportExcelAsync and
 * GetFilter use the same Filter, so the exported file follows the values currently on screen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Core.Providers;
using OMS.Domain.Models;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.User;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Dictionaries.Department;
using OMS.Models.Shared.Dictionaries.ItemClass;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Reports.Transaction;
using OMS.Models.Shared.Reports.Transaction;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.User;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item;
using OMS.ViewModels.SaleOrder.QuickView;
using OMS.ViewModels.Warehouse;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.Reports.CustomerTransactionByItemDetailReport
{
    /// <summary>
    /// The three type arguments are the row DTO from the service, the filter sent with each
    /// request, and the row view model that MapSearchResultToItems wraps each DTO in.
    /// </summary>
    public class CustomerTransactionByItemDetailReportViewModel
        : BaseReportViewModel<CustomerTransactionsByItemDetailListItemDto, CustomerTransactionByItemDetailFilter,CustomerTransactionByItemDetailReportItemViewModel>
    {
        #region Services

        private readonly CustomerService _customerService;
        private readonly WarehouseService _warehouseService;
        /// <summary>
        /// Same instance the constructor passes to the base class as its service; this class keeps
        /// its own reference for the totals call and the Excel export.
        /// </summary>
        private readonly ReportDataSourceService _reportService;
        private readonly UserService _userService;
        private readonly DialogHelper _dialogHelper;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly ItemClassService _itemClassService;
        private readonly BrandService _brandService;
        private readonly CategoryService _categoryService;
        private readonly DepartmentService _departmentService;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
        /// <summary>
        /// Read once in InitializeInternal, only to set SupportTax.
        /// </summary>
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly DiscountCampaignService _discountCampaignService;

        #endregion

        public CustomerTransactionByItemDetailReportViewModel(
            ViewParams viewParams,
            ReportDataSourceService service,
            NavigationManager navigationManager,
            Messenger messenger,
            CustomerService customerService,
            WarehouseService warehouseService,
            UserService userService,
            DialogHelper dialogHelper,
            SaleOrderQuickViewPanelViewModel saleOrderQuickViewPanelViewModel,
            SearchItemViewModel searchItemViewModel,
            ColumnSelectorViewModel columnSelector,
            ITransactionNavigationHelper transactionNavigationHelper,
            ItemClassService itemClassService,
            BrandService brandService,
            CategoryService categoryService,
            DepartmentService departmentService,
            ICheckAdminVerificationManager checkAdminVerificationManager,
            CompanySettingsProvider companySettingsProvider,
            DiscountCampaignService discountCampaignService,
            Remote.Services.Dictionaries.DynamicDictionaryService dynamicDictionaryService,
            ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
            Navigation.NavigationExplorer navigationExplorer)
            : base(viewParams, service, navigationManager, messenger, dynamicDictionaryService, listFilterDateRangeRequiredViewModel, navigationExplorer)
        {
            _customerService = customerService;
            _warehouseService = warehouseService;
            _reportService = service;
            _userService = userService;
            _dialogHelper = dialogHelper;
            _transactionNavigationHelper = transactionNavigationHelper;
            _itemClassService = itemClassService;
            _brandService = brandService;
            _categoryService = categoryService;
            _departmentService = departmentService;
            _checkAdminVerificationManager = checkAdminVerificationManager;
            _companySettingsProvider = companySettingsProvider;
            _discountCampaignService = discountCampaignService;

            // The quick view panel and the item search are injected per screen, and each is told
            // this view model is its parent.
            SaleOrderQuickViewDetailedPanel = saleOrderQuickViewPanelViewModel;
            SearchItemViewModel = searchItemViewModel;
            // This parent link is set to null again in DestroyInternal.
            SearchItemViewModel.ParentViewModel = this;
            // Sets the item search's IsNotNeedRefresh and SearchInactiveItem flags before any
            // search runs.
            SearchItemViewModel.IsNotNeedRefresh = true;
            SearchItemViewModel.SearchInactiveItem = true;
            // The date range used by the filters and by CanSearch is resolved from the container
            // here, while the injected listFilterDateRangeRequiredViewModel goes only to the base
            // constructor.
            ListFilterDateRange = DependencyLocatorBase.DependencyContainer.Resolve<ListFilterDateRangeRequiredViewModel>();
            ListFilterDateRange.ParentViewModel = this;
            ColumnSelector = columnSelector;
        }

        #region Commands

        /// <summary>
        /// Each command below is bound to a private method further down in this class.
        /// </summary>
        public DelegateCommand ShowQuickViewCommand =>
            GetCommand(() => ShowQuickViewCommand, ShowQuickView);

        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand =>
            GetAsyncCommand<SearchFilterModel>(() => SearchCustomersByNameCommand, SearchCustomersByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchUsersByNameCommand =>
            GetAsyncCommand<SearchFilterModel>(() => SearchUsersByNameCommand, SearchUsersByName);

        public SimpleAsyncDelegateCommand ExportExcelCommand =>
            GetAsyncCommand(() => ExportExcelCommand, ExportExcelAsync);

        public DelegateCommand OpenCommand =>
            GetCommand(() => OpenCommand, OpenSelectedItem);

        #endregion

        #region Properties

        public SaleOrderQuickViewPanelViewModel SaleOrderQuickViewDetailedPanel { get; set; }
        /// <summary>
        /// Read-only for bindings; _selectAll changes only in SelectionChanged and ClearFilter,
        /// which raise the change notification themselves.
        /// </summary>
        public bool SelectAll => _selectAll;

        public ListFilterDateRangeRequiredViewModel ListFilterDateRange { get; set; }

        public SearchItemViewModel SearchItemViewModel { get; }

        /// <summary>
        /// Each filter property raises change notification through SetProperty; none of them
        /// reaches the server until ApplySearchParams copies it into Filter.
        /// </summary>
        public string OrderNumber { get => _orderNumber; set => SetProperty(() => OrderNumber, ref _orderNumber, value); }

        public string PaymentNumber { get => _paymentNumber; set => SetProperty(() => PaymentNumber, ref _paymentNumber, value); }
        public string Description { get => _description; set => SetProperty(() => Description, ref _description, value); }

        public ObservableRangeCollection<CustomerShortDto> Customers { get => _customers; set => SetProperty(() => Customers, ref _customers, value); }
        public CustomerShortDto SelectedCustomer { get => _selectedCustomer; set => SetProperty(() => SelectedCustomer, ref _selectedCustomer, value); }
        public ObservableRangeCollection<WarehouseDto> Warehouses { get => _warehouses; set => SetProperty(() => Warehouses, ref _warehouses, value); }
        public ObservableRangeCollection<WarehouseDto> SelectedWarehouses { get => _selectedWarehouses; set => SetProperty(() => SelectedWarehouses, ref _selectedWarehouses, value); }
        public ObservableRangeCollection<UserListItemModel> Users { get => _users; set => SetProperty(() => Users, ref _users, value); }
        public UserListItemModel SelectedUser { get => _selectedUser; set => SetProperty(() => SelectedUser, ref _selectedUser, value); }
        public PaymentType? SelectedPaymentType { get => _selectedPaymentType; set => SetProperty(() => SelectedPaymentType, ref _selectedPaymentType, value); }
        public SaleOrderShippingStatus? SelectedSaleOrderShippingStatus { get => _selectedSaleOrderShippingStatus; set => SetProperty(() => SelectedSaleOrderShippingStatus, ref _selectedSaleOrderShippingStatus, value); }
        public IList<NameDto> SelectedDiscountCampaigns { get => _selectedDiscountCampaigns; set => SetProperty(() => SelectedDiscountCampaigns, ref _selectedDiscountCampaigns, value); }
        public IList<NameDto> DiscountCampaigns { get => _discountCampaigns; set => SetProperty(() => DiscountCampaigns, ref _discountCampaigns, value); }
        /// <summary>
        /// A plain auto-property with no notification of its own. InitializeInternal and
        /// RefreshDataInternal raise ShowCost by hand, and the cost columns read it through their
        /// shown lambdas.
        /// </summary>
        public bool ShowCost { get; set; }
        public bool ShowOnlyReturns { get => _showOnlyReturns; set => SetProperty(() => ShowOnlyReturns, ref _showOnlyReturns, value); }
        public bool HideZeroQty { get => _hideZeroQty; set => SetProperty(() => HideZeroQty, ref _hideZeroQty, value); }
        public List<ItemClassDto> ItemClasses { get => _itemClasses; set => SetProperty(() => ItemClasses, ref _itemClasses, value); }
        public List<ItemClassDto> SelectedItemClasses { get => _selectedItemClasses; set => SetProperty(() => SelectedItemClasses, ref _selectedItemClasses, value); }

        public List<BrandDto> Brands { get => _brands; set => SetProperty(() => Brands, ref _brands, value); }
        public List<BrandDto> SelectedBrands { get => _selectedBrands; set => SetProperty(() => SelectedBrands, ref _selectedBrands, value); }

        public List<CategoryDto> Categories { get => _categories; set => SetProperty(() => Categories, ref _categories, value); }
        public List<CategoryDto> SelectedCategories { get => _selectedCategories; set => SetProperty(() => SelectedCategories, ref _selectedCategories, value); }

        public List<DepartmentDto> Departments { get => _departments; set => SetProperty(() => Departments, ref _departments, value); }

        public List<DepartmentDto> SelectedDepartments { get => _selectedDepartments; set => SetProperty(() => SelectedDepartments, ref _selectedDepartments, value); }
        /// <summary>
        /// The decimal properties from here down hold the totals for the whole filtered set, not
        /// just the visible page, and RefreshCounters copies them in one by one.
        /// </summary>
        public decimal SoldQty { get => _soldQty; set => SetProperty(() => SoldQty, ref _soldQty, value); }

        public decimal ReturnQty { get => _returnQty; set => SetProperty(() => ReturnQty, ref _returnQty, value); }

        public decimal TotalSoldQty { get => _totalSoldQty; set => SetProperty(() => TotalSoldQty, ref _totalSoldQty, value); }
        public decimal TotalSales { get => _totalSales; set => SetProperty(() => TotalSales, ref _totalSales, value); }

        public decimal TotalReturn { get => _totalReturn; set => SetProperty(() => TotalReturn, ref _totalReturn, value); }

        public decimal TotalDiscount { get => _totalDiscount; set => SetProperty(() => TotalDiscount, ref _totalDiscount, value); }

        public decimal TotalTax { get => _totalTax; set => SetProperty(() => TotalTax, ref _totalTax, value); }
        public decimal TotalAmount { get => _totalAmount; set => SetProperty(() => TotalAmount, ref _totalAmount, value); }

        public decimal TotalNetAmount { get => _totalNetAmount; set => SetProperty(() => TotalNetAmount, ref _totalNetAmount, value); }

        public decimal TotalCost { get => _totalCost; set => SetProperty(() => TotalCost, ref _totalCost, value); }
        public decimal TotalCogs { get => _totalCogs; set => SetProperty(() => TotalCogs, ref _totalCogs, value); }

        public decimal TotalLandedCost { get => _totalLandedCost; set => SetProperty(() => TotalLandedCost, ref _totalLandedCost, value); }
        public decimal TotalGrossMargin { get => _totalGrossMargin; set => SetProperty(() => TotalGrossMargin, ref _totalGrossMargin, value); }

        public decimal GrossMarginPercent { get => _grossMarginPercent; set => SetProperty(() => GrossMarginPercent, ref _grossMarginPercent, value); }

        /// <summary>
        /// Set from company settings during InitializeInternal.
        /// </summary>
        public bool SupportTax { get => _supportTax; set => SetProperty(() => SupportTax, ref _supportTax, value); }


        #endregion

        #region Properties (private)

        private string _orderNumber;
        private ObservableRangeCollection<CustomerShortDto> _customers;
        private CustomerShortDto _selectedCustomer;
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;
        private ObservableRangeCollection<UserListItemModel> _users;
        private UserListItemModel _selectedUser;
        private PaymentType? _selectedPaymentType;
        private SaleOrderShippingStatus? _selectedSaleOrderShippingStatus;
        private string _paymentNumber;
        private decimal _totalSales;
        private decimal _totalDiscount;
        private decimal _totalTax;
        private decimal _totalAmount;
        /// <summary>
        /// Starts false, so the select-all state is off until SelectionChanged recomputes it.
        /// </summary>
        private bool _selectAll = false;
        private decimal _totalReturn;
        private decimal _totalNetAmount;
        private string _description;
        private bool _hideZeroQty;
        private List<ItemClassDto> _itemClasses;
        private List<ItemClassDto> _selectedItemClasses;

        private List<BrandDto> _brands;
        private List<BrandDto> _selectedBrands;

        private List<CategoryDto> _categories;
        private List<CategoryDto> _selectedCategories;

        private List<DepartmentDto> _departments;
        private List<DepartmentDto> _selectedDepartments;
        private bool _showOnlyReturns;
        private decimal _soldQty;
        private decimal _returnQty;
        private decimal _totalSoldQty;
        private decimal _totalCost;
        private decimal _totalCogs;
        private decimal _totalLandedCost;
        private decimal _totalGrossMargin;
        private decimal _grossMarginPercent;
        private bool _supportTax;
        private IList<NameDto> _selectedDiscountCampaigns;
        private IList<NameDto> _discountCampaigns;

        #endregion

        #region Methods

        /// <summary>
        /// Call this after a row's Selected flag changes. It recomputes the select-all state and
        /// re-evaluates the commands' can-execute state.
        /// </summary>
        public void SelectionChanged()
        {
            // Enumerable.All is true for an empty sequence, so with no rows loaded SelectAll
            // becomes true.
            _selectAll = Items.All(x => x.Selected);

            RaisePropertyChanged(() => SelectAll, afterChangeNotificationReason: true);
            RaiseCanExecuteChanged();
        }
        protected override IEnumerable<CustomerTransactionByItemDetailReportItemViewModel> MapSearchResultToItems(
            IEnumerable<CustomerTransactionsByItemDetailListItemDto> items)
        {
            // Select is deferred, so row view models are resolved only when the result is
            // enumerated, and each new enumeration resolves fresh instances.
            return items.Select(x =>
            {
                // Each row gets its own container-resolved view model with a back reference to
                // this screen, and the DTO is set as its Model.
                var item = DependencyLocatorBase.DependencyContainer.Resolve<CustomerTransactionByItemDetailReportItemViewModel>();
                item.ParentViewModel = this;
                item.Model = x;
                return item;
            });
        }
        protected override void ApplySearchParams()
        {
            // The base values are applied first, and the assignments below then overwrite the
            // report-specific fields on the same Filter object.
            base.ApplySearchParams();
            Filter.DateFrom = ListFilterDateRange?.DateRange?.StartDate;
            Filter.DateTo = ListFilterDateRange?.DateRange?.EndDate;
            // Null when no item is chosen in the item search, which leaves the item filter unset.
            Filter.ItemId = SearchItemViewModel?.SelectedItem?.Id;
            Filter.OrderNumber = OrderNumber;
            Filter.SaleOrderShippingStatus = SelectedSaleOrderShippingStatus;
            Filter.CustomerId = SelectedCustomer?.Id;

            // Warehouses with no Id are dropped. For example, a selection with Ids 3, null and 7
            // sends [3, 7]. A null selection sends null, and an empty one sends an empty list.
            Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();

            Filter.PaymentType = SelectedPaymentType;
            Filter.PaymentNumber = PaymentNumber;
            // The user picked in the user search is sent as the cash register filter.
            Filter.CashRegisterId = SelectedUser?.Id;
            Filter.Description = Description;
            // The lookup lists contain the added Id -1 "NO …" entries, so choosing one sends -1
            // like any other id. The same applies to the brand, category and department lines
            // below.
            Filter.ItemClassIds = SelectedItemClasses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.BrandIds = SelectedBrands?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.CategoryIds = SelectedCategories?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.DepartmentIds = SelectedDepartments?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.HideZeroQty = HideZeroQty;
            // ShowCost is sent with the filter as well as deciding which cost columns are shown.
            Filter.ShowCost = ShowCost;
            Filter.ShowOnlyReturns = ShowOnlyReturns;
            Filter.DiscountCampaignIds = SelectedDiscountCampaigns?.Select(x => x.Id.Value).ToList();
        }

        protected override async Task ClearFilter()
        {
            // Resets every filter value this screen owns and then reloads. Selections become empty
            // lists rather than null, so the next ApplySearchParams sends empty id lists. ShowCost
            // is not touched here.
            OrderNumber = null;
            SelectedCustomer = null;
            SelectedUser = null;
            SelectedPaymentType = null;
            SelectedSaleOrderShippingStatus = null;
            PaymentNumber = null;
            Description = null;
            HideZeroQty = false;
            ShowOnlyReturns = false;
            SelectedDiscountCampaigns = new List<NameDto>();
            SelectedItemClasses = new List<ItemClassDto>();
            SelectedBrands = new List<BrandDto>();
            SelectedCategories = new List<CategoryDto>();
            SelectedDepartments = new List<DepartmentDto>();

            // A new empty collection replaces the bound one instead of clearing the old one in
            // place.
            SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
            ListFilterDateRange?.Clear();
            SearchItemViewModel.Clear();
            // The field is set directly, so the notification has to be raised by name on the next
            // line.
            _selectAll = false;
            RaisePropertyChanged(nameof(SelectAll));
            // Runs last, so the reload already sees every cleared value.
            await RefreshData();
        }
        protected override async Task RefreshCounters()
        {
            // The totals use the Filter as it stands; this method does not call ApplySearchParams
            // itself.
            var result = await _reportService.LoadCustomerTransactionsByItemDetailReportTotals(Filter);

            // A null response leaves the previous totals on screen instead of zeroing them.
            if (result is null) return;

            SoldQty = result.SoldQty;
            ReturnQty = result.ReturnQty;
            TotalSoldQty = result.TotalSoldQty;
            TotalSales = result.TotalSales;
            TotalReturn = result.TotalReturn;
            TotalDiscount = result.TotalDiscount;
            TotalTax = result.TotalTax;
            TotalAmount = result.TotalAmount;
            TotalNetAmount = result.TotalNetAmount;
            TotalCost = result.TotalCost;
            TotalCogs = result.TotalCogs;
            TotalLandedCost = result.TotalLandedCost;
            TotalGrossMargin = result.TotalGrossMargin;
            GrossMarginPercent = result.GrossMarginPercent;
        }
        protected override async Task<bool> InitColumnPicker()
        {
            // Builds the column list in one fixed order: general, item and amount columns, then
            // the dictionary columns. Every column is marked alwaysShown.
            var columns = new List<ColumnSelectorItemViewModel>();
            //General
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Customer", alwaysShown: true));
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Customer Tax Code", alwaysShown: true));
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Item Tax Code", alwaysShown: true));
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Tax Amount", alwaysShown: true));
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Tax %", alwaysShown: true));
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Date", alwaysShown: true));
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Order #", alwaysShown: true));
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Ship Status", alwaysShown: true));
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Register", alwaysShown: true));
            // Items
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Item Name", alwaysShown: true));
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Item Description", alwaysShown: true));
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Sold Qty", alwaysShown: true));
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Return Qty", alwaysShown: true));
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Item Price", alwaysShown: true));
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Total Sales", alwaysShown: true));
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Total Return", alwaysShown: true));
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Discount", alwaysShown: true));
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Campaign", alwaysShown: true));
            // Cost columns take a shown lambda instead of a fixed value. ShowCost is read each
            // time the lambda runs, so a later ColumnSelector.Refresh picks up a changed ShowCost.
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Shipping Charge", alwaysShown: true, shown: () => ShowCost));
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Total Cost", alwaysShown: true, shown: () => ShowCost));
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Avg COGS", alwaysShown: true, shown: () => ShowCost));
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Total COGS", alwaysShown: true, shown: () => ShowCost));
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Avg Landed Cost", alwaysShown: true, shown: () => ShowCost));
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Landed Cost", alwaysShown: true, shown: () => ShowCost));
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Commission", alwaysShown: true, shown: () => ShowCost));
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Shipping Cost", alwaysShown: true, shown: () => ShowCost));
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Other Cost", alwaysShown: true, shown: () => ShowCost));
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Cost per Item", alwaysShown: true, shown: () => ShowCost));
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Net", alwaysShown: true, shown: () => ShowCost));
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Net %", alwaysShown: true, shown: () => ShowCost));
            // Net Amount, Amount and Payment Type have no ShowCost condition, unlike the cost
            // columns just above.
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Net Amount", alwaysShown: true));
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Amount", alwaysShown: true));
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Payment Type", alwaysShown: true));

            //Dictionaries
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Store", alwaysShown: true));
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Item Class", alwaysShown: true));
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Brand", alwaysShown: true));
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Category", alwaysShown: true));
            columns.Add(DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>()
                .Map("Department", alwaysShown: true));

            // The list goes to the shared column selector together with this report's columns key,
            // and the selector's result is returned.
            return await ColumnSelector.Init(columns, "CustomerTransactionByItemDetailReportColumns", true);
        }


        protected override async Task<bool> InitializeInternal()
        {
            // The child panels are initialized before the lookup lists are loaded. Each await
            // below finishes before the next request starts.
            await SaleOrderQuickViewDetailedPanel.Initialize();
            await ListFilterDateRange.Initialize();

            var settings = await _companySettingsProvider.Get();
            // The null-forgiving operator only silences the compiler; a null settings result would
            // throw here and stop initialization.
            SupportTax = settings!.SupportTax;

            var itemClasses = (await _itemClassService.GetAll()).ToList();
            // The Id -1 entry is appended after the loaded items, so "NO Item Class" is always the
            // last option. The same pattern follows for brands, categories and departments.
            itemClasses.Add(new ItemClassDto() { Id = -1, Name = "NO Item Class" });
            ItemClasses = new List<ItemClassDto>(itemClasses);

            var brands = (await _brandService.GetAll()).ToList();
            brands.Add(new BrandDto() { Id = -1, Name = "NO Brand" });
            Brands = new List<BrandDto>(brands);

            var categories = (await _categoryService.GetAll()).ToList();
            categories.Add(new CategoryDto() { Id = -1, Name = "NO Category" });
            Categories = new List<CategoryDto>(categories);

            // Departments come from a search with a fresh default filter, not from a GetAll call
            // like the other dictionaries.
            var departments = (await _departmentService.Search(new DepartmentsFilter())).ToList();
            departments.Add(new DepartmentDto() { Id = -1, Name = "NO Department" });
            Departments = new List<DepartmentDto>(departments);

            var warehouses = await _warehouseService.GetAll(true);
            // Warehouses are loaded with GetAll(true), and no "NO …" entry is added for them.
            Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);

            // Discount campaigns are stored as returned, with no extra entry.
            DiscountCampaigns = await _discountCampaignService.GetAll();

            // Columns are refreshed and ShowCost is announced before the base initialization, so
            // the first data load sees the current cost column visibility.
            ColumnSelector.Refresh();
            RaisePropertyChanged(() => ShowCost);

            return await base.InitializeInternal();
        }

        protected override Task RefreshDataInternal(bool externalRefresh = false)
        {
            // The ShowCost notification and the column refresh happen before every base refresh,
            // keeping the cost columns in step with the checkbox.
            RaisePropertyChanged(() => ShowCost);
            ColumnSelector.Refresh();
            return base.RefreshDataInternal(externalRefresh);
        }


        protected override void DestroyInternal()
        {
            base.DestroyInternal();
            // Undoes the parent link set in the constructor, so the item search no longer refers
            // to this screen.
            SearchItemViewModel.ParentViewModel = null;
            ColumnSelector?.Destroy();
        }


        /// <summary>
        /// Paged lookup for the customer picker. Skip 0 replaces the list, and any other Skip
        /// appends to it. The result is whether the page returned anything; for example, Skip 0
        /// with 20 hits replaces the list and returns true, while Skip 20 with no hits returns
        /// false.
        /// </summary>
        private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
        {
            // includeCurrencyIds is set to true on every customer search from this screen.
            var result = await _customerService.SearchCustomersByName(filter,
                includeCurrencyIds:true);
            if (filter.Skip == 0)
            {
                Customers = new ObservableRangeCollection<CustomerShortDto>(result);
            }
            else
            {
                // Appending relies on an earlier first-page call having created Customers.
                Customers.AddRange(result);
            }

            return result.Any();
        }

        private async Task<bool> SearchUsersByName(SearchFilterModel filter)
        {
            // Only the search text is passed to the user service; Skip here only decides whether
            // the list is replaced or extended.
            var result = (await _userService.SearchByName(filter.Search)).ToList();
            if (filter.Skip == 0)
            {
                Users = new ObservableRangeCollection<UserListItemModel>(result);
            }
            else
            {
                Users.AddRange(result);
            }

            return result.Any();
        }

        /// <summary>
        /// False when there is no date range view model; otherwise the date range's own CanSearch
        /// decides, since that view model requires a date range.
        /// </summary>
        private bool CanSearch()
        {
            return ListFilterDateRange?.CanSearch() ?? false;
        }

        /// <summary>
        /// Exports the report to a file the user chooses. Nothing is requested when the save dialog
        /// is cancelled.
        /// </summary>
        private async Task ExportExcelAsync()
        {
            var dialog = new SaveFileDialog
            {
                FileName = "Transaction By Item Detail Report",
                DefaultExt = ".xlsx",
                Filter = "Excel (xlsx)|*.xlsx"
            };

            if (dialog.ShowDialog() == true)
            {
                // GetFilter applies the current screen values first, so the file matches the
                // filters as shown even if the search was not re-run.
                var fileStream = await _reportService.BuildCustomerTransactionByItemExcelReport(GetFilter());

                // FileMode.Create overwrites an existing file with the chosen name. The file is
                // closed when the using block ends, before the open prompt appears.
                await using (var stream = new FileStream(dialog.FileName, FileMode.Create))
                {
                    await fileStream.CopyToAsync(stream);
                }

                // The file is opened only if the user confirms the prompt.
                if (_dialogHelper.ShowConfirmation("The Excel report has been downloaded successfully and is ready for use!", "Do you want to open the file?"))
                {
                    _dialogHelper.OpenFile(dialog.FileName);
                }
            }
        }

        /// <summary>
        /// With no selected row this does nothing. Otherwise the row's Id is opened as a sale
        /// order.
        /// </summary>
        /// <summary>
        /// The filter of the grid, with the screen's current search values applied.
        /// </summary>
        private CustomerTransactionByItemDetailFilter GetFilter()
        {
            // This mutates the shared Filter in place, so the grid's next request also sees these
            // values.
            ApplySearchParams();
            return Filter;
        }

        /// <summary>
        /// Opens the sale order quick view of the selected row; with no row it does nothing.
        /// </summary>
        private void ShowQuickView()
        {
            // Checks both the row and its Id, so a row without an Id also does nothing.
            if (SelectedModel?.Id == null)
                return;

            SaleOrderQuickViewDetailedPanel.Show(SelectedModel.Id);
        }

        /// <summary>
        /// Bound to OpenCommand. Unlike ShowQuickView, it opens the full transaction through the
        /// navigation helper instead of the quick view panel.
        /// </summary>
        protected void OpenSelectedItem()
        {
            if (SelectedModel is null)
                return;

            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.SaleOrder, SelectedModel.Id);
        }

        #endregion
    }
}
