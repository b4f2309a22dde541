/*
 * Drives the inventory valuation summary report screen: it loads the filter dictionaries, turns
 * the user's selections into an InventoryValuationReportFilter, maps result rows into item view
 * models, and refreshes a totals strip plus an optional QuickBooks reconciliation bridge.
 * Initialization fills the customer type, item class, brand, category and department lists, each
 * with an extra Id -1 "NO ..." entry, and fills the warehouse list without one. When another
 * screen passed an "InputFilterParams" filter, InitViewParamsInternal stores it and
 * InitializeInternal later restores the selections from it. RefreshCounters stores totals and
 * bucket amounts in fields that RefreshReconciliation then reads, so the bridge reflects the last
 * totals load. Opening the detail report writes the current selections under that same ViewParams
 * key before navigating.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Flurl.Http;
using Microsoft.Win32;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Managers;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.Department;
using OMS.Models.Shared.Dictionaries.ItemClass;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Filter.Reports;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.Reports.Enums;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.User;
using OMS.Reports.Client.Services;
using OMS.Resources;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Warehouse;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.Reports.InventoryValuationSummaryReport
{
    /// <summary>
    /// View Model для формы "Inventory valuation summary"
    /// </summary>
    public class InventoryValuationSummaryReportViewModel : BaseSalesRepReportViewModel<
        InventoryValuationSummaryListItemDto,
        InventoryValuationReportFilter,
        InventoryValuationSummaryReportItemViewModel>
    {
        #region Services

        /// <summary>
        /// Kept separately from the base class's copy so this class can call the inventory
        /// valuation totals and Excel export methods directly.
        /// </summary>
        private readonly ReportDataSourceService _reportService;
        /// <summary>
        /// The dictionary services below are each used once in InitializeInternal to fill a filter
        /// list.
        /// </summary>
        private readonly ItemClassService _itemClassService;
        private readonly BrandService _brandService;
        private readonly CategoryService _categoryService;
        private readonly DepartmentService _departmentService;
        /// <summary>
        /// Used both to load the preselected customer by Id during initialization and to page the
        /// customer name search.
        /// </summary>
        private readonly CustomerService _customerService;
        private readonly CustomerTypeService _customerTypeService;
        /// <summary>
        /// Warehouses are fetched by allocation type, and the type depends on a company setting.
        /// </summary>
        private readonly WarehouseService _warehouseService;

        #endregion Services

        #region Fields

        private ObservableRangeCollection<CustomerShortDto> _customers;
        private CustomerShortDto _selectedCustomer;
        private ObservableRangeCollection<CustomerTypeDto> _customerTypes;
        private ObservableRangeCollection<CustomerTypeDto> _selectedCustomerTypes;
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
        /// <summary>
        /// Shows the success notification after an Excel export.
        /// </summary>
        private readonly DialogHelper _dialogHelper;
        /// <summary>
        /// Also passed to the base constructor; kept here so OpenDetailReport can open the detail
        /// report.
        /// </summary>
        private readonly NavigationExplorer _navigationExplorer;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
        /// <summary>
        /// Read once in InitializeInternal to choose which warehouses appear in the warehouse
        /// filter.
        /// </summary>
        private readonly CompanySettingsProvider _companySettingsProvider;
        private bool _onlyItemsWithNotZeroQty;
        private bool _excludeInReview;
        private bool _includeInTransitInvoiced;
        private bool _showCost;
        private bool _includeInactiveItems;
        private bool _showQbReconciliation;
        private decimal _totalInStock;
        private decimal _totalAssetValue;
        private decimal _totalRetailValue;
        private decimal _totalNetTotal;
        private decimal _totalNetPercent;
        private decimal _totalIn;
        private decimal _totalOut;
        private decimal _totalDiff;
        private decimal _totalInReviewBillsAmount;
        private decimal _totalQbAssetValue;
        private decimal _totalQbDifference;

        // QB reconciliation drill bridge: per-bucket totals from the report procedures, plus the running label/amount lines.
        private decimal _miscExpenseToIa;
        /// <summary>
        /// Set only in RefreshCounters from the matching totals fields and read only in
        /// RefreshReconciliation.
        /// </summary>
        private decimal _nonTrackableItemCost;
        private decimal _vendorCreditExpenseToIa;
        private decimal _inventoryTrackedNet;
        /// <summary>
        /// User-toggled half of ShowReconciliationBridge; starts true, so the panel appears as soon
        /// as ShowQbReconciliation is turned on.
        /// </summary>
        private bool _bridgeVisible = true;
        /// <summary>
        /// Get-only and always cleared and refilled in place, so a view bound to it keeps the same
        /// collection instance across refreshes.
        /// </summary>
        public ObservableRangeCollection<InventoryReconciliationBridgeLine> ReconciliationLines { get; } = new();
        private decimal _totalLandedCost;
        /// <summary>
        /// Cached result of the last SelectionChanged call; ClearFilter resets it to false.
        /// </summary>
        private bool _selectAll;
        /// <summary>
        /// Filter handed in by a calling screen; null when the view was opened without one, in
        /// which case initialization keeps its defaults.
        /// </summary>
        private InventoryValuationReportFilter _inputFilter;

        #endregion Fields

        #region .ctors

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="viewParams"></param>
        /// <param name="service"></param>
        /// <param name="itemClassService"></param>
        /// <param name="brandService"></param>
        /// <param name="categoryService"></param>
        /// <param name="departmentService"></param>
        /// <param name="customerService"></param>
        /// <param name="customerTypeService"></param>
        /// <param name="warehouseService"></param>
        /// <param name="navigationManager"></param>
        /// <param name="messenger"></param>
        /// <param name="salesRepService"></param>
        /// <param name="securityManager"></param>
        /// <param name="dialogHelper"></param>
        /// <param name="columnSelector"></param>
        /// <param name="navigationExplorer"></param>
        /// <param name="searchItemViewModel"></param>
        /// <param name="listFilterDateRangeRequiredViewModel"></param>
        /// <param name="eCommerceChannelService"></param>
        /// <param name="checkAdminVerificationManager"></param>
        /// <param name="dynamicDictionaryService"></param>
        /// <param name="userService"></param>
        /// <param name="companySettingsProvider"></param>
        public InventoryValuationSummaryReportViewModel(ViewParams viewParams, ReportDataSourceService service,
            ItemClassService itemClassService, BrandService brandService, CategoryService categoryService,
            DepartmentService departmentService, CustomerService customerService, CustomerTypeService customerTypeService,
            WarehouseService warehouseService,
            Core.Navigation.NavigationManager navigationManager, Utils.Helpers.Messenger.Messenger messenger,
            SalesRepresentativeService salesRepService, SecurityManager securityManager, DialogHelper dialogHelper,
            ColumnSelectorViewModel columnSelector, NavigationExplorer navigationExplorer, Item.SearchItemViewModel searchItemViewModel,
            ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel, ECommerceChannelService eCommerceChannelService, ICheckAdminVerificationManager checkAdminVerificationManager,
            DynamicDictionaryService dynamicDictionaryService, UserService userService, CompanySettingsProvider companySettingsProvider)
            : base(viewParams, service, navigationManager, messenger, salesRepService, securityManager, eCommerceChannelService,
                dynamicDictionaryService, listFilterDateRangeRequiredViewModel, userService, navigationExplorer)
        {
            // The same service instance also goes to the base constructor.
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
            _companySettingsProvider = companySettingsProvider;
            // Assigned before InitColumnPicker can run, because that method calls Init on it.
            ColumnSelector = columnSelector;

            // The item picker is injected rather than created here; its selected item becomes
            // Filter.ItemId in ApplySearchParams.
            SearchItemViewModel = searchItemViewModel;
            // Links the picker back to this view model; DestroyInternal sets it to null again.
            SearchItemViewModel.ParentViewModel = this;
            SearchItemViewModel.IsNotNeedRefresh = true;
            SearchItemViewModel.SearchInactiveItem = true;
        }

        #endregion .ctors

        #region Properties

        #region Commands

        /// <summary>
        /// Paging customer lookup: the command passes a SearchFilterModel, and its Skip value
        /// decides whether results replace or extend Customers.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand =>
            GetAsyncCommand(() => SearchCustomersByNameCommand, SearchCustomersByName);

        /// <summary>
        /// Acts on SelectedModel; with no selected row the handler returns without navigating.
        /// </summary>
        public DelegateCommand OpenDetailReportCommand => GetCommand(() => OpenDetailReportCommand, OpenDetailReport);

        /// <summary>
        /// Flips only the local panel flag; no totals or rows are reloaded.
        /// </summary>
        public DelegateCommand ToggleReconciliationBridgeCommand => GetCommand(() => ToggleReconciliationBridgeCommand, ToggleReconciliationBridge);

        /// <summary>
        /// Command for Export to Excel button.
        /// </summary>
        public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);

        /// <summary>
        /// Set once in the constructor and never replaced.
        /// </summary>
        public Item.SearchItemViewModel SearchItemViewModel { get; }

        #endregion Commands

        /// <summary>
        /// Returns false for the base class's auto-load switch.
        /// </summary>
        public override bool AutoLoadOnInit => false;


        /// <summary>
        /// Список клиентов
        /// </summary>
        public ObservableRangeCollection<CustomerShortDto> Customers { get => _customers; set { _customers = value; RaisePropertyChanged(nameof(Customers)); } }

        /// <summary>
        /// Выбранный клиент
        /// </summary>
        public CustomerShortDto SelectedCustomer { get => _selectedCustomer; set { _selectedCustomer = value; RaisePropertyChanged(nameof(SelectedCustomer)); } }

        /// <summary>
        /// Store type of selected customer(s)
        /// </summary>
        public ObservableRangeCollection<CustomerTypeDto> CustomerTypes { get => _customerTypes; set { _customerTypes = value; RaisePropertyChanged(nameof(CustomerTypes)); } }

        /// <summary>
        /// Store type of selected customer(s)
        /// </summary>
        public ObservableRangeCollection<CustomerTypeDto> SelectedCustomerTypes { get => _selectedCustomerTypes; set { _selectedCustomerTypes = value; RaisePropertyChanged(nameof(SelectedCustomerTypes)); } }

        /// <summary>
        /// Item class of Item
        /// </summary>
        public ObservableRangeCollection<NameDescriptionDto> ItemClasses { get => _itemClasses; set { _itemClasses = value; RaisePropertyChanged(nameof(ItemClasses)); } }

        /// <summary>
        /// Item class of Item
        /// </summary>
        public ObservableRangeCollection<NameDescriptionDto> SelectedItemClasses { get => _selectedItemClasses; set { _selectedItemClasses = value; RaisePropertyChanged(nameof(SelectedItemClasses)); } }

        /// <summary>
        /// Brand of Item
        /// </summary>
        public ObservableRangeCollection<BrandDto> Brands { get => _brands; set { _brands = value; RaisePropertyChanged(nameof(Brands)); } }

        /// <summary>
        /// Brand of Item
        /// </summary>
        public ObservableRangeCollection<BrandDto> SelectedBrands { get => _selectedBrands; set { _selectedBrands = value; RaisePropertyChanged(nameof(SelectedBrands)); } }

        /// <summary>
        /// Category of Item
        /// </summary>
        public ObservableRangeCollection<CategoryDto> Categories { get => _categories; set { _categories = value; RaisePropertyChanged(nameof(Categories)); } }

        /// <summary>
        /// Category of Item
        /// </summary>
        public ObservableRangeCollection<CategoryDto> SelectedCategories { get => _selectedCategories; set { _selectedCategories = value; RaisePropertyChanged(nameof(SelectedCategories)); } }

        /// <summary>
        /// Department of Item
        /// </summary>
        public ObservableRangeCollection<NameDto> Departments { get => _departments; set { _departments = value; RaisePropertyChanged(nameof(Departments)); } }

        /// <summary>
        /// Department of Item
        /// </summary>
        public ObservableRangeCollection<NameDto> SelectedDepartments { get => _selectedDepartments; set { _selectedDepartments = value; RaisePropertyChanged(nameof(SelectedDepartments)); } }

        /// <summary>
        /// Warehouse of Item
        /// </summary>
        public ObservableRangeCollection<WarehouseDto> Warehouses { get => _warehouses; set { _warehouses = value; RaisePropertyChanged(nameof(Warehouses)); } }

        /// <summary>
        /// Warehouse of Item
        /// </summary>
        // ReSharper disable once MemberCanBePrivate.Global
        public ObservableRangeCollection<WarehouseDto> SelectedWarehouses { get => _selectedWarehouses; set { _selectedWarehouses = value; RaisePropertyChanged(nameof(SelectedWarehouses)); } }

        /// <summary>
        /// Items with zero QTY on Hand and Asset are excluded
        /// </summary>
        public bool OnlyItemsWithNotZeroQty { get => _onlyItemsWithNotZeroQty; set { _onlyItemsWithNotZeroQty = value; RaisePropertyChanged(nameof(OnlyItemsWithNotZeroQty)); } }

        /// <summary>
        /// Exclude "In Review" bill amounts
        /// </summary>
        public bool ExcludeInReview { get => _excludeInReview; set { _excludeInReview = value; RaisePropertyChanged(nameof(ExcludeInReview)); } }

        /// <summary>
        /// Include items with In Transit status - set to Invoiced
        /// </summary>
        public bool IncludeInTransitInvoiced { get => _includeInTransitInvoiced; set { _includeInTransitInvoiced = value; RaisePropertyChanged(nameof(IncludeInTransitInvoiced)); } }

        /// <summary>
        /// Show cost of Item
        /// </summary>
        public bool ShowCost { get => _showCost; set { _showCost = value; RaisePropertyChanged(nameof(ShowCost)); } }

        /// <summary>
        /// Include inactive items
        /// </summary>
        public bool IncludeInactiveItems { get => _includeInactiveItems; set { _includeInactiveItems = value; RaisePropertyChanged(nameof(IncludeInactiveItems)); } }

        /// <summary>
        /// Compute and show the QB-reconciliation CALC columns per row (Intuit asset formula mapped onto OMS terms)
        /// </summary>
        public bool ShowQbReconciliation { get => _showQbReconciliation; set { _showQbReconciliation = value; RaisePropertyChanged(nameof(ShowQbReconciliation)); RaisePropertyChanged(nameof(ShowReconciliationBridge)); } }

        /// <summary>
        /// Reconciliation drill panel visibility. Doesn't touch OMS data or queries.
        /// </summary>
        public bool ShowReconciliationBridge => _showQbReconciliation && _bridgeVisible;

        /// <summary>
        /// Total inventory on hand (QtyOnHand basis)
        /// </summary>
        public decimal TotalInStock { get => _totalInStock; set { _totalInStock = value; RaisePropertyChanged(nameof(TotalInStock)); } }

        /// <summary>
        /// Total asset value (moving-average cost)
        /// </summary>
        public decimal TotalAssetValue { get => _totalAssetValue; set { _totalAssetValue = value; RaisePropertyChanged(nameof(TotalAssetValue)); } }

        /// <summary>
        /// Total In Review bill amounts (overlay, not on hand)
        /// </summary>
        public decimal TotalInReviewBillsAmount { get => _totalInReviewBillsAmount; set { _totalInReviewBillsAmount = value; RaisePropertyChanged(nameof(TotalInReviewBillsAmount)); } }

        /// <summary>
        /// Total QB-reconciliation asset (Intuit asset formula mapped onto OMS terms)
        /// </summary>
        public decimal TotalQbAssetValue { get => _totalQbAssetValue; set { _totalQbAssetValue = value; RaisePropertyChanged(nameof(TotalQbAssetValue)); } }

        /// <summary>
        /// Total difference (OMS asset value - QB asset)
        /// </summary>
        public decimal TotalQbDifference { get => _totalQbDifference; set { _totalQbDifference = value; RaisePropertyChanged(nameof(TotalQbDifference)); } }

        /// <summary>
        /// Total retail value
        /// </summary>
        public decimal TotalRetailValue { get => _totalRetailValue; set { _totalRetailValue = value; RaisePropertyChanged(nameof(TotalRetailValue)); } }

        /// <summary>
        /// Total landed cost
        /// </summary>
        public decimal TotalLandedCost { get => _totalLandedCost; set { _totalLandedCost = value; RaisePropertyChanged(nameof(TotalLandedCost)); } }

        /// <summary>
        /// Total net total
        /// </summary>
        public decimal TotalNetTotal { get => _totalNetTotal; set { _totalNetTotal = value; RaisePropertyChanged(nameof(TotalNetTotal)); } }

        /// <summary>
        /// Total net percent
        /// </summary>
        public decimal TotalNetPercent { get => _totalNetPercent; set { _totalNetPercent = value; RaisePropertyChanged(nameof(TotalNetPercent)); } }

        /// <summary>
        /// Total in
        /// </summary>
        public decimal TotalIn { get => _totalIn; set { _totalIn = value; RaisePropertyChanged(nameof(TotalIn)); } }

        /// <summary>
        /// Total out
        /// </summary>
        public decimal TotalOut { get => _totalOut; set { _totalOut = value; RaisePropertyChanged(nameof(TotalOut)); } }

        /// <summary>
        /// Total diff
        /// </summary>
        public decimal TotalDiff { get => _totalDiff; set { _totalDiff = value; RaisePropertyChanged(nameof(TotalDiff)); } }

        /// <summary>
        /// Read-only for bindings; the value changes only through SelectionChanged or ClearFilter.
        /// </summary>
        public bool SelectAll => _selectAll;

        #endregion Properties

        #region Methods

        /// <summary>
        /// Recomputes the select-all state from the rows, then refreshes command availability.
        /// </summary>
        public void SelectionChanged()
        {
            // All returns true for an empty sequence, so with zero rows SelectAll becomes true.
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Runs before InitializeInternal, which relies on _inputFilter being set here.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            base.InitViewParamsInternal();

            // The "InputFilterParams" key is the same one OpenDetailReport writes; only a value of
            // type InventoryValuationReportFilter is taken.
            if (ViewParams.HasValue<InventoryValuationReportFilter>("InputFilterParams"))
            {
                _inputFilter = ViewParams.Get<InventoryValuationReportFilter>("InputFilterParams");
                // Seeds the date range from the incoming filter; the other filter fields are
                // applied later in InitializeInternal, once the lists they pick from are loaded.
                InitDateRange = new DateRange { StartDate = _inputFilter.DateFrom, EndDate = _inputFilter.DateTo };
            }
        }

        /// <summary>
        /// Loads every filter list, applies defaults, restores any incoming filter, then hands over
        /// to the base initialization.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            // Must run first: restoring SelectedSalesReps below reads SalesReps and
            // CanChangeSalesRep, which this call prepares.
            await InitializeSalesRepsInternal();

            // Defaults for a fresh view; the incoming-filter block below overwrites these three
            // flags when a filter was passed.
            OnlyItemsWithNotZeroQty = false;
            ShowCost = true;
            IncludeInactiveItems = true;

            // Needed only for the warehouse allocation-type choice below.
            CompanySettingsDto settings = await _companySettingsProvider.Get();

            // CustomerTypes
            List<CustomerTypeDto> customerTypesList = (await _customerTypeService.Search(new CustomerTypeFilter())).ToList();
            // The Id -1 entry lets the user pick "no customer type"; ApplySearchParams sends -1
            // like any other Id because it only drops entries whose Id is null.
            customerTypesList.Add(new CustomerTypeDto { Id = -1, Name = "NO Customer Type" });
            CustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(customerTypesList);

            // Item classes
            List<ItemClassDto> itemClassesList = (await _itemClassService.GetAll()).ToList();
            // ItemClassDto is added to a list later exposed as NameDescriptionDto items, so the
            // sentinel uses the same Id -1 convention as the other lists.
            itemClassesList.Add(new ItemClassDto { Id = -1, Name = "NO Item Class" });
            ItemClasses = new ObservableRangeCollection<NameDescriptionDto>(itemClassesList);

            // Brands
            List<BrandDto> brandsList = (await _brandService.GetAll()).ToList();
            // Same Id -1 sentinel as the other dictionary lists.
            brandsList.Add(new BrandDto { Id = -1, Name = "NO Brand" });
            Brands = new ObservableRangeCollection<BrandDto>(brandsList);

            // Categories
            List<CategoryDto> categoriesList = (await _categoryService.GetAll()).ToList();
            // Same Id -1 sentinel as the other dictionary lists.
            categoriesList.Add(new CategoryDto { Id = -1, Name = "NO Category" });
            Categories = new ObservableRangeCollection<CategoryDto>(categoriesList);

            // Departments
            List<DepartmentDto> departmentsList = (await _departmentService.Search(new DepartmentsFilter())).ToList();
            // The department list is exposed as NameDto items; the sentinel keeps Id -1.
            departmentsList.Add(new DepartmentDto { Id = -1, Name = "NO Department" });
            Departments = new ObservableRangeCollection<NameDto>(departmentsList);

            // Warehouses
            IList<WarehouseDto> warehousesList = await _warehouseService
                .GetAllByAllocationType(!settings.ShowSalesTypeStoreInAllocationStoreDropdown
                    ? WarehouseAllocationType.NonSales
                    : null);
            // Unlike the other lists, the warehouse list has no "NO ..." sentinel entry.
            Warehouses = new ObservableRangeCollection<WarehouseDto>(warehousesList);

            // Each block below restores one selection only when the incoming filter has a
            // non-empty Id list for it; otherwise that selection is left unset.
            if (_inputFilter is not null)
            {
                // Customer
                if (_inputFilter.CustomerId.HasValue)
                {
                    // The customer is fetched by Id rather than searched, so it does not have to
                    // appear in the paged Customers list.
                    CustomerShortDto selectedCustomer = await _customerService.LoadById(_inputFilter.CustomerId.Value);
                    SelectedCustomer = selectedCustomer;
                }

                // Sales representatives
                //Attention CanChangeSalesRep is also checked in InitializeSalesRepsInternal where it's getting CanChangeSalesReps
                //if user is SalesRep, we break earlier in InitializeSalesRepsInternal
                if (_inputFilter.SalesRepIds != null && _inputFilter.SalesRepIds.Count > 0 && CanChangeSalesRep)
                {
                    // Picks the loaded sales reps whose Id matches an Id in the incoming filter.
                    List<SalesRepresentativeDto> salesReps = SalesReps.WhereInBy(_inputFilter.SalesRepIds,
                        (salesRep, id) => salesRep.Id == id).ToList();

                    SelectedSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(salesReps);
                }

                // Customer Types
                if (_inputFilter.CustomerTypesIds != null && _inputFilter.CustomerTypesIds.Count > 0)
                {
                    // Ids are matched against the list loaded above, including the Id -1 sentinel,
                    // so a "NO Customer Type" choice round-trips.
                    List<CustomerTypeDto> customerTypes = CustomerTypes.WhereInBy(_inputFilter.CustomerTypesIds,
                        (customerType, id) => customerType.Id == id).ToList();

                    SelectedCustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(customerTypes);
                }

                // Item classes
                if (_inputFilter.ItemClassIds?.Count > 0)
                {
                    // The null-conditional Count check covers both a null and an empty list in one
                    // test.
                    List<NameDescriptionDto> itemClasses = ItemClasses.WhereInBy(_inputFilter.ItemClassIds,
                        (itemClass, id) => itemClass.Id == id).ToList();

                    SelectedItemClasses = new ObservableRangeCollection<NameDescriptionDto>(itemClasses);
                }

                // Departments
                if (_inputFilter.DepartmentIds != null && _inputFilter.DepartmentIds.Count > 0)
                {
                    List<NameDto> departments = Departments.WhereInBy(_inputFilter.DepartmentIds,
                        (department, id) => department.Id == id).ToList();

                    SelectedDepartments = new ObservableRangeCollection<NameDto>(departments);
                }

                // Brands
                if (_inputFilter.BrandIds != null && _inputFilter.BrandIds.Count > 0)
                {
                    List<BrandDto> brands = Brands.WhereInBy(_inputFilter.BrandIds,
                        (brand, id) => brand.Id == id).ToList();

                    SelectedBrands = new ObservableRangeCollection<BrandDto>(brands);
                }

                // Categories
                if (_inputFilter.CategoryIds != null && _inputFilter.CategoryIds.Count > 0)
                {
                    List<CategoryDto> categories = Categories.WhereInBy(_inputFilter.CategoryIds,
                        (category, id) => category.Id == id).ToList();

                    SelectedCategories = new ObservableRangeCollection<CategoryDto>(categories);
                }

                // Warehouses
                if (_inputFilter.WarehouseIds != null && _inputFilter.WarehouseIds.Any())
                {
                    // Uses Any() instead of Count, but the condition is the same: non-null and
                    // non-empty.
                    List<WarehouseDto> warehouses = Warehouses.WhereInBy(_inputFilter.WarehouseIds,
                        (warehouse, id) => warehouse.Id == id).ToList();

                    SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);
                }

                // Other
                OnlyItemsWithNotZeroQty = _inputFilter.OnlyItemsWithNotZeroQty;
                ShowCost = _inputFilter.ShowCost;
                IncludeInactiveItems = _inputFilter.IncludeInactiveItems;
            }

            // The base initialization runs last, after the lists and selections are in place.
            return await base.InitializeInternal();
        }

        /// <summary>
        /// Wraps each result DTO in an item view model that knows its parent.
        /// </summary>
        protected override IEnumerable<InventoryValuationSummaryReportItemViewModel> MapSearchResultToItems(
            IEnumerable<InventoryValuationSummaryListItemDto> items)
        {
            // Select is deferred, so a new item view model is resolved from the container each
            // time the returned sequence is enumerated.
            return items.Select(x =>
            {
                var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<InventoryValuationSummaryReportItemViewModel>();
                // The parent link gives the row access to this view model.
                viewModel.ParentViewModel = this;
                viewModel.Model = x;
                return viewModel;
            });
        }

        /// <summary>
        /// Copies the current UI selections into Filter after the base class has applied its own
        /// parameters.
        /// </summary>
        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();

            // Null when no item is picked, so no single-item constraint is sent.
            Filter.ItemId = SearchItemViewModel?.SelectedItem?.Id;
            Filter.CustomerId = SelectedCustomer?.Id;
            // A null selection collection gives a null Id list, and entries whose Id is null are
            // skipped. For example, selections with Ids {3, null, -1} become [3, -1].
            Filter.SalesRepIds = SelectedSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.CustomerTypesIds = SelectedCustomerTypes?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.ItemClassIds = SelectedItemClasses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.BrandIds = SelectedBrands?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.CategoryIds = SelectedCategories?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.DepartmentIds = SelectedDepartments?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            // These flags are copied as they are; ShowQbReconciliation is sent too, alongside the
            // other filter values.
            Filter.OnlyItemsWithNotZeroQty = OnlyItemsWithNotZeroQty;
            Filter.ExcludeInReview = ExcludeInReview;
            Filter.IncludeInTransitInvoiced = IncludeInTransitInvoiced;
            Filter.ShowCost = ShowCost;
            Filter.ShowQbReconciliation = ShowQbReconciliation;
            Filter.IncludeInactiveItems = IncludeInactiveItems;
        }

        /// <summary>
        /// Resets every selection and flag to the defaults used by InitializeInternal, then
        /// reloads.
        /// </summary>
        protected override async Task ClearFilter()
        {
            // The base reset runs first so its own refresh state is cleared before the local
            // selections are reset.
            await base.ClearFilter();

            SelectedCustomer                = null;
            // Empty collections, not null, so ApplySearchParams produces empty Id lists instead of
            // null ones.
            SelectedCustomerTypes           = new ObservableRangeCollection<CustomerTypeDto>();
            SelectedItemClasses             = new ObservableRangeCollection<NameDescriptionDto>();
            SelectedBrands                  = new ObservableRangeCollection<BrandDto>();
            SelectedCategories              = new ObservableRangeCollection<CategoryDto>();
            SelectedDepartments             = new ObservableRangeCollection<NameDto>();
            SelectedWarehouses              = new ObservableRangeCollection<WarehouseDto>();

            OnlyItemsWithNotZeroQty         = false;
            ExcludeInReview                 = false;
            IncludeInTransitInvoiced        = false;
            ShowCost                        = true;
            IncludeInactiveItems            = true;
            // Setting this to false also raises ShowReconciliationBridge, which hides the panel.
            ShowQbReconciliation            = false;

            // Cleared here because RefreshCounters keeps the previous bridge when the totals call
            // returns null.
            ReconciliationLines.Clear();

            SearchItemViewModel.Clear();

            _selectAll = false;
            RaisePropertyChanged(nameof(SelectAll));

            // Reload with the reset filter.
            await RefreshData();
        }

        /// <summary>
        /// Refreshes the totals strip from the keyed totals procedure and recomputes the reconciliation formula.
        /// </summary>
        protected override async Task RefreshCounters()
        {
            // Totals come from a separate call using the same Filter, so they cover the whole
            // filtered set and not just the loaded rows.
            InventoryValuationReportTotals totals = await _reportService.LoadInventoryValuationSummaryReportTotals(Filter);

            // When no totals are returned, the totals strip keeps its last values.
            if (totals == null)
            {
                // Returning early also skips the bucket fields and RefreshReconciliation, so the
                // bridge keeps its previous lines.
                return;
            }

            TotalInStock         = totals.TotalInStock;
            TotalAssetValue      = totals.TotalAssetValue;
            TotalRetailValue     = totals.TotalRetailValue;
            TotalLandedCost      = totals.TotalLandedCost;
            TotalNetTotal        = totals.TotalNetTotal;
            TotalNetPercent      = totals.TotalNetPercent;
            TotalIn              = totals.TotalIn;
            TotalOut             = totals.TotalOut;
            // TotalDiff is filled from the totals' TotalNet field.
            TotalDiff            = totals.TotalNet;
            TotalInReviewBillsAmount = totals.TotalInReviewBillsAmount;

            // Buckets are stored in fields rather than properties; only RefreshReconciliation
            // reads them.
            _miscExpenseToIa              = totals.MiscExpenseToInventoryAsset;
            _nonTrackableItemCost         = totals.NonTrackableItemCost;
            _vendorCreditExpenseToIa      = totals.VendorCreditExpenseToInventoryAsset;
            _inventoryTrackedNet          = totals.InventoryTrackedNet;

            // Runs after TotalAssetValue is set, because the formula reads it.
            await RefreshReconciliation();
        }

        /// <summary>
        /// Recomputes the expected QB asset and builds the bridge lines from the procedure-keyed buckets:
        ///   Expected QB Asset = AssetValue + MiscExpenseToIa + NonTrackableItemCost + VendorCreditExpenseToIa + ValuationGap
        /// where ValuationGap = InventoryTrackedNet - AssetValue.
        /// </summary>
        private Task RefreshReconciliation()
        {
            // Lines are rebuilt from scratch on every call, so the bridge never mixes old and new
            // amounts.
            ReconciliationLines.Clear();

            // When the overlay is off, the per-row and total QB values are zeroed and no bridge
            // lines are built.
            if (!ShowQbReconciliation) { ClearQbOverlay(); return Task.CompletedTask; }

            var assetValue                = TotalAssetValue;
            var omsToIa                   = _miscExpenseToIa;
            var nonTrackableItemCost      = _nonTrackableItemCost;
            var vcReversalsToIa           = _vendorCreditExpenseToIa;
            // The gap is the tracked net minus the OMS asset value, so once it is added in the sum
            // below, the asset value cancels out. Example: asset 1000, tracked net 1050 gives gap
            // 50.
            var valuationGap              = _inventoryTrackedNet - assetValue;

            // With asset 1000, misc 20, non-trackable 30, vendor credit 5 and gap 50, bridgeAmount
            // = 1000 + 20 + 30 + 5 + 50 = 1105, which equals tracked net plus the three buckets.
            decimal bridgeAmount     = assetValue + omsToIa + nonTrackableItemCost + vcReversalsToIa + valuationGap;

            TotalQbAssetValue = bridgeAmount;
            // Continuing the example, 1000 - 1105 = -105; the difference is the negative sum of
            // the four bridge adjustments.
            TotalQbDifference = assetValue - bridgeAmount;

            // Rows get their own asset value, or 0 when it is null, and a zero difference; the
            // reconciliation is computed only on the totals.
            if (Items is not null)
                foreach (InventoryValuationSummaryReportItemViewModel row in Items)
                {
                    row.QbAssetValue = row.AssetValue ?? 0m;
                    row.QbDifference = 0m;
                }

            // The lines walk from the expected QB asset down to the OMS value. Each bucket is
            // shown negated, so the first anchor plus the signed lines equals the last anchor:
            // 1105 - 20 - 30 - 5 - 50 = 1000. Section headers carry no Amount.
            ReconciliationLines.AddRange(new[]
            {
                new InventoryReconciliationBridgeLine { Label = "Expected QuickBooks Inventory Asset (OMS-computed)", Amount = bridgeAmount, IsAnchor = true },
                new InventoryReconciliationBridgeLine { Label = "In the QuickBooks asset, NOT in OMS inventory valuation — remove:", IsSectionHeader = true },
                new InventoryReconciliationBridgeLine { Label = "Misc expense coded to Inventory Asset", Amount = -omsToIa, Bucket = InventoryReconciliationBucket.QbTransaction },
                new InventoryReconciliationBridgeLine
                {
                    Label   = "Non-trackable item cost (StockItem = 0)",
                    Amount  = -nonTrackableItemCost,
                    Bucket  = InventoryReconciliationBucket.QbTransaction,
                },
                new InventoryReconciliationBridgeLine { Label = "In OMS inventory valuation, NOT in the QuickBooks asset — add:", IsSectionHeader = true },
                new InventoryReconciliationBridgeLine { Label = "Vendor-credit expense reversals to Inventory Asset", Amount = -vcReversalsToIa, Bucket = InventoryReconciliationBucket.QbTransaction },
                new InventoryReconciliationBridgeLine { Label = "Valuation basis (OMS moving-average vs QB posted cost)", Amount = -valuationGap, Bucket = InventoryReconciliationBucket.ValuationGap },
                new InventoryReconciliationBridgeLine { Label = "OMS Inventory Valuation (on-hand)", Amount = assetValue, IsAnchor = true },
            });
            // Runs synchronously, but returns a Task so RefreshCounters can await it.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Zeroes the row-level and total QB values so stale reconciliation numbers do not stay
        /// visible after the overlay is switched off.
        /// </summary>
        private void ClearQbOverlay()
        {
            // Items may be null before the first load, so the row loop is guarded.
            if (Items is not null)
                foreach (InventoryValuationSummaryReportItemViewModel row in Items) { row.QbAssetValue = 0m; row.QbDifference = 0m; }
            TotalQbAssetValue = 0m; TotalQbDifference = 0m;
        }

        /// <summary>
        /// Only the panel visibility changes. ShowReconciliationBridge still needs
        /// ShowQbReconciliation to be true, so toggling while the overlay is off has no visible
        /// effect until the overlay is turned on.
        /// </summary>
        private void ToggleReconciliationBridge()
        {
            _bridgeVisible = !_bridgeVisible;
            RaisePropertyChanged(nameof(ShowReconciliationBridge));
        }

        /// <summary>
        /// Builds the column list for the picker. Each entry has a default checked state and an
        /// optional visibility condition.
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            List<ColumnSelectorItemViewModel> columns = new();

            // Local helper: resolves a fresh column view model and maps the name, default state
            // and condition into it, keeping the columns in the order they are added.
            void AddColumn(string name, bool isChecked, Func<bool> canShow = null)
            {
                ColumnSelectorItemViewModel column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                column.Map(name, isChecked, canShow);
                columns.Add(column);
            }

            AddColumn("Item Name", true);
            AddColumn("Item Description", true);
            AddColumn("In Stock", true);
            AddColumn("UOM", true);
            // The condition is a lambda, so it reads ShowCost each time it is evaluated, not once
            // when the column is created.
            AddColumn("Landed Cost", true, () => ShowCost);
            AddColumn("Avg COGS", true, () => ShowCost);
            // The only column off by default.
            AddColumn("Avg Unit Cost", false, () => ShowCost);
            AddColumn("Asset Value", true, () => ShowCost);
            AddColumn("% of Total Asset", true, () => ShowCost);
            // Price- and retail-based columns have no condition, so they do not depend on
            // ShowCost.
            AddColumn("Avg Sales Price", true);
            AddColumn("Retail Value", true);
            AddColumn("% of Total Retail", true);
            AddColumn("Net Total", true, () => ShowCost);
            AddColumn("Net %", true, () => ShowCost);

            // The string is the key under which the picker stores column choices; changing it
            // would separate saved choices from this report.
            return await ColumnSelector.Init(columns, "InventoryValuationSummaryReportColumns");
        }

        /// <summary>
        /// Undoes the parent link made in the constructor and releases the column picker after the
        /// base teardown.
        /// </summary>
        protected override void DestroyInternal()
        {
            base.DestroyInternal();
            SearchItemViewModel.ParentViewModel = null;
            // Null-conditional because the column picker may not be set.
            ColumnSelector?.Destroy();
        }

        /// <summary>
        /// Reports false when there is no date range filter.
        /// </summary>
        private bool CanSearch() => ListFilterDateRange?.CanSearch() ?? false;

        /// <summary>
        /// Paging search: a page with Skip 0 starts a new result list, and later pages are appended
        /// to it.
        /// </summary>
        private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
        {
            IList<CustomerShortDto> customers = await _customerService.SearchCustomersByName(filter);
            // Skip 0 means a new search, so the list is replaced, which also raises Customers.
            if (filter.Skip == 0)
            {
                Customers = new ObservableRangeCollection<CustomerShortDto>(customers);
            }
            else
            {
                // Appends in place to the existing collection without raising Customers, so this
                // branch expects Customers to have been created by an earlier Skip 0 call.
                Customers.AddRange(customers);
            }

            // Returns whether this page returned any rows.
            return customers.Any();
        }

        /// <summary>
        /// Asks for a target file, gets the workbook for the current Filter from the report
        /// service, and writes it to disk.
        /// </summary>
        private async Task ExportExcel()
        {
            // The suggested name is the view title plus today's date, for example "Title
            // 03-15-2024" in MM-dd-yyyy form.
            SaveFileDialog saveFileDialog = new SaveFileDialog
            {
                Title = ViewParams.Title,
                FileName = $"{ViewParams.Title} {DateTime.Now:MM-dd-yyyy}",
                Filter = "Excel Files|*.xlsx"
            };

            // ShowDialog returns a nullable bool, so a cancel or a null result both skip the
            // export.
            if (saveFileDialog.ShowDialog() == true)
            {
                using (var stream = await _reportService.BuildInventoryValuationSummaryExcelReport(Filter))
                {
                    // FileMode.Create overwrites an existing file with the same name.
                    await using FileStream fs = new FileStream(saveFileDialog.FileName, FileMode.Create, FileAccess.Write);
                    // The copy is synchronous and completes inside the using block, before the
                    // notification is shown.
                    stream.CopyTo(fs);
                }

                // Shown only after the file has been written, with the chosen path.
                _dialogHelper.ShowNotification("Excel",
                    $"{ViewParams.Title} successfully exported in {saveFileDialog.FileName}."
                );
            }
        }

        /// <summary>
        /// Opens detail report for selected item. <br/>
        /// Charges with item filter set and all other filters from parent form.
        /// </summary>
        private void OpenDetailReport()
        {
            // Without a selected row there is no item Id to pass, so nothing happens.
            if (SelectedModel is null) return;
            // Reuses the "InputFilterParams" key that InitViewParamsInternal reads. The detail
            // filter carries the date range, Id lists, customer, the selected row's Id as ItemId,
            // and the OnlyItemsWithNotZeroQty, IncludeInactiveItems and ShowCost flags.
            ViewParams["InputFilterParams"] = new InventoryValuationDetailReportFilter
            {
                DateFrom         = ListFilterDateRange?.DateRange?.StartDate,
                DateTo           = ListFilterDateRange?.DateRange?.EndDate,
                BrandIds         = SelectedBrands?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                CategoryIds      = SelectedCategories?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                DepartmentIds    = SelectedDepartments?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                ItemClassIds     = SelectedItemClasses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                CustomerTypesIds = SelectedCustomerTypes?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                SalesRepIds     = SelectedSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                CustomerId       = SelectedCustomer?.Id,
                ItemId           = SelectedModel?.Id,
                OnlyItemsWithNotZeroQty = OnlyItemsWithNotZeroQty,

                WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                IncludeInactiveItems = IncludeInactiveItems,
                ShowCost = ShowCost
            };

            // Navigation happens after the filter is written into ViewParams.
            _navigationExplorer.ShowInventoryValuationDetailReport();
        }

        #endregion Methods
    }
}
