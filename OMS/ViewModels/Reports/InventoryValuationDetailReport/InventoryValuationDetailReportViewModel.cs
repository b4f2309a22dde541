/*
 * Drives an inventory valuation detail report screen. It loads lookup lists for customer types,
 * item classes, brands, categories, departments and warehouses, can restore selections from an
 * incoming filter, and turns the user's choices into the report Filter before each search. Setup
 * runs in a fixed order: InitViewParamsInternal captures any incoming filter and date range, then
 * InitializeInternal loads sales reps and lookup lists, matches restored ids against those lists,
 * and calls the base initialization last. The overrides for ApplySearchParams,
 * MapSearchResultToItems and RefreshCounters supply the filter, wrap result rows and fetch footer
 * totals, while the item search child view model and the column selector are detached in
 * DestroyInternal.
 */
using System;
using System.Collections.Generic;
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
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Filter.Reports;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.Item;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item;

namespace OMS.ViewModels.Reports.InventoryValuationDetailReport
{
    public partial class InventoryValuationDetailReportViewModel : BaseSalesRepReportViewModel<InventoryValuationDetailListItemDto, InventoryValuationDetailReportFilter, InventoryValuationDetailReportItemViewModel>
    {
        /// <summary>
        /// The same ReportDataSourceService instance is also passed to the base constructor; here
        /// it is used only for the separate totals request in RefreshCounters.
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
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly ItemService _itemService;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
        /// <summary>
        /// The company settings are read once during initialization and only decide which
        /// warehouses are loaded.
        /// </summary>
        private readonly CompanySettingsProvider _companySettingsProvider;

        /// <summary>
        /// Customers is replaced when a name search asks for its first page and extended for later
        /// pages, so it holds the accumulated results of the current search text.
        /// </summary>
        private ObservableRangeCollection<CustomerShortDto> _customers;
        /// <summary>
        /// SelectedCustomer is a single selection, set by the user or, when an input filter carries
        /// a CustomerId, by loading that customer directly.
        /// </summary>
        private CustomerShortDto _selectedCustomer;

        private ObservableRangeCollection<CustomerTypeDto> _customerTypes;
        /// <summary>
        /// The Selected* collections start null until a restore or ClearFilter assigns them, and
        /// ApplySearchParams turns a null selection into a null id list.
        /// </summary>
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
        /// These flags are copied one-to-one into the Filter in ApplySearchParams, but only the
        /// first three are restored from an input filter.
        /// </summary>
        private bool _onlyItemsWithNotZeroQty;
        private bool _showCost;
        private bool _includeInactiveItems;
        private bool _showQbReconciliation;
        private bool _includeInTransitInvoiced;
        private bool _excludeInReview;
        private string _documentNumber;
        
        /// <summary>
        /// The totals are written only by RefreshCounters from the server totals response and are
        /// never recomputed from the loaded Items.
        /// </summary>
        private decimal _totalInStock;
        private decimal _totalAssetValue;
        private decimal _totalLandedCost;
        private decimal _totalTransactionAmountBase;
        private decimal _totalInReviewBillsAmount;

        /// <summary>
        /// _inputFilter is set only when the navigation parameters carry "InputFilterParams"; while
        /// it is null, InitializeInternal applies the default flag values instead of restoring
        /// selections.
        /// </summary>
        private InventoryValuationDetailReportFilter _inputFilter;
        /// <summary>
        /// _selectAll changes only in SelectionChanged and ClearFilter, which is why both raise the
        /// SelectAll change themselves.
        /// </summary>
        private bool _selectAll;

        /// <summary>
        /// Most dependencies are forwarded to the base report view model; the lookup services, item
        /// and customer services, column selector and item search child are kept here for
        /// initialization, searching and navigation.
        /// </summary>
        public InventoryValuationDetailReportViewModel(ViewParams viewParams,
            ReportDataSourceService service,
            ItemClassService itemClassService,
            BrandService brandService,
            CategoryService categoryService,
            DepartmentService departmentService,
            CustomerService customerService,
            CustomerTypeService customerTypeService,
            WarehouseService warehouseService,
            NavigationManager navigationManager,
            OMS.Utils.Helpers.Messenger.Messenger messenger,
            SalesRepresentativeService salesRepService,
            SecurityManager securityManager,
            DialogHelper dialogHelper,
            ColumnSelectorViewModel columnSelector,
            SearchItemViewModel searchItemViewModel,
            ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
            ITransactionNavigationHelper transactionNavigationHelper,
            ItemService itemService,
            ECommerceChannelService eCommerceChannelService,
            ICheckAdminVerificationManager checkAdminVerificationManager,
            DynamicDictionaryService dynamicDictionaryService,
            OMS.Remote.Services.User.UserService userService,
            CompanySettingsProvider companySettingsProvider,
            OMS.Navigation.NavigationExplorer navigationExplorer)
            : base(viewParams, service, navigationManager, messenger,
                salesRepService, securityManager, eCommerceChannelService, dynamicDictionaryService, listFilterDateRangeRequiredViewModel,
                userService, navigationExplorer)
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
            _checkAdminVerificationManager = checkAdminVerificationManager;
            _companySettingsProvider = companySettingsProvider;
            // The column selector is only stored here; it gets its columns later, when
            // InitColumnPicker runs.
            ColumnSelector = columnSelector;
            _transactionNavigationHelper = transactionNavigationHelper;
            _itemService = itemService;

            SearchItemViewModel = searchItemViewModel;
            // The item search reports back to this report as parent and does not refresh on its
            // own.
            SearchItemViewModel.ParentViewModel = this;
            SearchItemViewModel.IsNotNeedRefresh = true;

            // Inactive items are searchable so reports on discontinued stock can still be filtered
            // by item.
            SearchItemViewModel.SearchInactiveItem = true;
        }

        /// <summary>
        /// The bool returned by SearchCustomersByName reaches the command, so a paging picker can
        /// tell whether the last page returned anything.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand =>
            GetAsyncCommand(() => SearchCustomersByNameCommand,
                SearchCustomersByName);

        /// <summary>
        /// ShowQuickViewCommand takes a row model as INameModel and opens its transaction by
        /// BusinessObjectType and Id.
        /// </summary>
        public DelegateCommand ShowQuickViewCommand =>
            GetCommand<DelegateCommand, INameModel>(() => ShowQuickViewCommand, ShowQuickView);

        /// <summary>
        /// ExportExcelCommand wraps ExportExcel as a parameterless async command.
        /// </summary>
        public SimpleAsyncDelegateCommand ExportExcelCommand =>
            GetAsyncCommand(() => ExportExcelCommand, ExportExcel);

        public SearchItemViewModel SearchItemViewModel { get; }
        /// <summary>
        /// The report does not search on open; the user starts it, which avoids an unfiltered load
        /// of every transaction.
        /// </summary>
        public override bool AutoLoadOnInit => false;

        /// <summary>
        /// Customers is the source for a paged customer picker and is filled only by
        /// SearchCustomersByName, never during initialization.
        /// </summary>
        public ObservableRangeCollection<CustomerShortDto> Customers
        {
            get => _customers;
            set
            {
                _customers = value;
                RaisePropertyChanged(() => Customers);
            }
        }

        public CustomerShortDto SelectedCustomer
        {
            get => _selectedCustomer;
            set
            {
                _selectedCustomer = value;
                RaisePropertyChanged(() => SelectedCustomer);
            }
        }

        public ObservableRangeCollection<CustomerTypeDto> CustomerTypes
        {
            get => _customerTypes;
            set
            {
                _customerTypes = value;
                RaisePropertyChanged(() => CustomerTypes);
            }
        }

        public ObservableRangeCollection<CustomerTypeDto> SelectedCustomerTypes
        {
            get => _selectedCustomerTypes;
            set
            {
                _selectedCustomerTypes = value;
                RaisePropertyChanged(() => SelectedCustomerTypes);
            }
        }

        public ObservableRangeCollection<NameDescriptionDto> ItemClasses
        {
            get => _itemClasses;
            set
            {
                _itemClasses = value;
                RaisePropertyChanged(() => ItemClasses);
            }
        }

        public ObservableRangeCollection<NameDescriptionDto> SelectedItemClasses
        {
            get => _selectedItemClasses;
            set
            {
                _selectedItemClasses = value;
                RaisePropertyChanged(() => SelectedItemClasses);
            }
        }

        public ObservableRangeCollection<BrandDto> Brands
        {
            get => _brands;
            set
            {
                _brands = value;
                RaisePropertyChanged(() => Brands);
            }
        }

        public ObservableRangeCollection<BrandDto> SelectedBrands
        {
            get => _selectedBrands;
            set
            {
                _selectedBrands = value;
                RaisePropertyChanged(() => SelectedBrands);
            }
        }

        public ObservableRangeCollection<CategoryDto> Categories
        {
            get => _categories;
            set
            {
                _categories = value;
                RaisePropertyChanged(() => Categories);
            }
        }

        public ObservableRangeCollection<CategoryDto> SelectedCategories
        {
            get => _selectedCategories;
            set
            {
                _selectedCategories = value;
                RaisePropertyChanged(() => SelectedCategories);
            }
        }

        public ObservableRangeCollection<NameDto> Departments
        {
            get => _departments;
            set
            {
                _departments = value;
                RaisePropertyChanged(() => Departments);
            }
        }

        public ObservableRangeCollection<NameDto> SelectedDepartments
        {
            get => _selectedDepartments;
            set
            {
                _selectedDepartments = value;
                RaisePropertyChanged(() => SelectedDepartments);
            }
        }

        public ObservableRangeCollection<WarehouseDto> Warehouses
        {
            get => _warehouses;
            set
            {
                _warehouses = value;
                RaisePropertyChanged(() => Warehouses);
            }
        }

        public ObservableRangeCollection<WarehouseDto> SelectedWarehouses
        {
            get => _selectedWarehouses;
            set
            {
                _selectedWarehouses = value;
                RaisePropertyChanged(() => SelectedWarehouses);
            }
        }

        /// <summary>
        /// OnlyItemsWithNotZeroQty ends up false after initialization unless an input filter sets
        /// it to true.
        /// </summary>
        public bool OnlyItemsWithNotZeroQty
        {
            get => _onlyItemsWithNotZeroQty;
            set
            {
                _onlyItemsWithNotZeroQty = value;
                RaisePropertyChanged(() => OnlyItemsWithNotZeroQty);
            }
        }

        /// <summary>
        /// ShowCost is read live by the isVisible callbacks of the cost columns in
        /// InitColumnPicker, and it defaults to true when no input filter is given.
        /// </summary>
        public bool ShowCost
        {
            get => _showCost;
            set
            {
                _showCost = value;
                RaisePropertyChanged(() => ShowCost);
            }
        }

        /// <summary>
        /// IncludeInactiveItems defaults to true without an input filter, but ClearFilter sets it
        /// to false.
        /// </summary>
        public bool IncludeInactiveItems
        {
            get => _includeInactiveItems;
            set
            {
                _includeInactiveItems = value;
                RaisePropertyChanged(() => IncludeInactiveItems);
            }
        }

        public bool ShowQbReconciliation
        {
            get => _showQbReconciliation;
            set
            {
                _showQbReconciliation = value;
                RaisePropertyChanged(() => ShowQbReconciliation);
            }
        }

        public bool IncludeInTransitInvoiced
        {
            get => _includeInTransitInvoiced;
            set
            {
                _includeInTransitInvoiced = value;
                RaisePropertyChanged(() => IncludeInTransitInvoiced);
            }
        }

        public bool ExcludeInReview
        {
            get => _excludeInReview;
            set
            {
                _excludeInReview = value;
                RaisePropertyChanged(() => ExcludeInReview);
            }
        }

        public string DocumentNumber
        {
            get => _documentNumber;
            set
            {
                _documentNumber = value;
                RaisePropertyChanged(() => DocumentNumber);
            }
        }

        /// <summary>
        /// SelectAll has no setter and reports the value last computed by SelectionChanged or reset
        /// by ClearFilter.
        /// </summary>
        public bool SelectAll => _selectAll;

        public decimal TotalInStock
        {
            get => _totalInStock;
            set
            {
                _totalInStock = value;
                RaisePropertyChanged(() => TotalInStock);
            }
        }

        public decimal TotalAssetValue
        {
            get => _totalAssetValue;
            set
            {
                _totalAssetValue = value;
                RaisePropertyChanged(() => TotalAssetValue);
            }
        }

        public decimal TotalLandedCost
        {
            get => _totalLandedCost;
            set
            {
                _totalLandedCost = value;
                RaisePropertyChanged(() => TotalLandedCost);
            }
        }

        public decimal TotalTransactionAmountBase
        {
            get => _totalTransactionAmountBase;
            set
            {
                _totalTransactionAmountBase = value;
                RaisePropertyChanged(() => TotalTransactionAmountBase);
            }
        }

        public decimal TotalInReviewBillsAmount
        {
            get => _totalInReviewBillsAmount;
            set
            {
                _totalInReviewBillsAmount = value;
                RaisePropertyChanged(() => TotalInReviewBillsAmount);
            }
        }

        /// <summary>
        /// SelectionChanged recomputes SelectAll from the current Items and must be called after
        /// any change to a row's Selected value, because nothing else updates _selectAll. For
        /// example, three data rows with two selected give false; selecting the third gives true,
        /// whatever header or footer rows are present.
        /// </summary>
        public void SelectionChanged()
        {
            // Header and total footer rows are ignored so "select all" reflects data rows only;
            // with no data rows All returns true.
            _selectAll = Items.Where(x => !x.IsHeader && !x.IsTotalFooter).All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);

            // Commands whose availability depends on the row selection are asked to re-evaluate
            // after the new SelectAll value is raised.
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// A new Guid on every call means no two instances share a hash id, so each navigation to
        /// this report opens a separate view even with identical parameters.
        /// </summary>
        public override object GetHashId(ViewParams viewParams)
        {
            return Guid.NewGuid();
        }

        protected override void InitViewParamsInternal()
        {
            // The base parameters are processed first; this override then looks only for the
            // optional input filter.
            base.InitViewParamsInternal();

            if (ViewParams.HasValue<InventoryValuationDetailReportFilter>("InputFilterParams"))
            {
                _inputFilter = ViewParams.Get<InventoryValuationDetailReportFilter>("InputFilterParams");
                // The incoming DateFrom and DateTo seed InitDateRange, so a report opened from
                // another screen starts on the caller's date range.
                InitDateRange = new DateRange { StartDate = _inputFilter.DateFrom, EndDate = _inputFilter.DateTo };
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            // Sales reps are loaded before everything else because the restore step below matches
            // incoming ids against SalesReps and checks CanChangeSalesRep.
            await InitializeSalesRepsInternal();

            // This early reset is overwritten by both branches of the restore step further down.
            OnlyItemsWithNotZeroQty = false;

            var settings = await _companySettingsProvider.Get();
            // Each lookup list is materialized with ToList so its sentinel entry can be appended
            // before it is wrapped in an observable collection.
            var customerTypesList = (await _customerTypeService.Search(new CustomerTypeFilter())).ToList();
            // The -1 entries are sentinels appended after the server lists so each picker offers a
            // "none assigned" choice; ApplySearchParams sends -1 as an ordinary id, so the filter
            // must treat -1 as "no value" and real ids must never be -1.
            customerTypesList.Add(new CustomerTypeDto { Id = -1, Name = "NO Customer Type" });
            CustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(customerTypesList);

            // The target-typed new() creates a NameDescriptionDto here because it is added to that
            // list; the brand, category and department lines work the same way.
            var itemClasses = (await _itemClassService.GetAll()).ToList();
            itemClasses.Add(new() { Id = -1, Name = "NO Item Class" });
            ItemClasses = new ObservableRangeCollection<NameDescriptionDto>(itemClasses);

            var brands = (await _brandService.GetAll()).ToList();
            brands.Add(new() { Id = -1, Name = "NO Brand" });
            Brands = new ObservableRangeCollection<BrandDto>(brands);

            var categories = (await _categoryService.GetAll(false, false)).ToList();
            categories.Add(new() { Id = -1, Name = "NO Category" });
            Categories = new ObservableRangeCollection<CategoryDto>(categories);

            var departments = (await _departmentService.Search(new DepartmentsFilter())).ToList();
            departments.Add(new() { Id = -1, Name = "NO Department" });
            Departments = new ObservableRangeCollection<NameDto>(departments);
            // A null allocation type loads every warehouse; otherwise only Sellable ones are
            // offered, following the company setting.
            var warehouses = await _warehouseService
                .GetAllByAllocationType(settings.ShowSalesTypeStoreInAllocationStoreDropdown
                    ? null
                    : OMS.Shared.Common.Enums.WarehouseAllocationType.Sellable);
            // Unlike the other lookup lists, the warehouses get no -1 sentinel, so there is no "no
            // warehouse" choice.
            Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);

            // Restoring from an input filter must run after every lookup list is loaded, since
            // selections are matched against those lists by id.
            if (_inputFilter != null)
            {
                // The item is restored by loading that one selling item by id and setting it on
                // the child search view model, which ApplySearchParams later reads back.
                if (_inputFilter.ItemId != null)
                    SearchItemViewModel.SelectedItem = await _itemService.LoadSingleSellingItemById(new LoadSellingItemsByIdsModel
                    {
                        Ids = new List<long> { _inputFilter.ItemId.Value }
                    });

                if (_inputFilter.CustomerId != null)
                {
                    // The customer is loaded by id because Customers is filled only by name
                    // searches and so cannot be used to match the incoming id.
                    var customer = await _customerService.LoadById(_inputFilter.CustomerId.Value);
                    SelectedCustomer = customer;
                }

                // Incoming sales rep ids are applied only when the user may change the sales rep,
                // so a caller cannot widen a rep-restricted user's view through the input filter.
                if (_inputFilter.SalesRepIds?.Count > 0 && CanChangeSalesRep)
                {
                    // WhereInBy keeps only ids present in the loaded list; an id that no longer
                    // exists is dropped silently instead of failing initialization.
                    var salesReps = SalesReps
                        .WhereInBy(_inputFilter.SalesRepIds, (salesRep, id) => salesRep.Id == id).ToList();

                    SelectedSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(salesReps);
                }

                // Restored ids are matched against the loaded list, including the sentinel. For
                // example, CustomerTypesIds of 3, -1 and 99, where 99 is not loaded, select type 3
                // and "NO Customer Type".
                if (_inputFilter.CustomerTypesIds?.Count > 0)
                {
                    var customerTypes = CustomerTypes
                        .WhereInBy(_inputFilter.CustomerTypesIds, (customerType, id) => customerType.Id == id).ToList();

                    SelectedCustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(customerTypes);
                }

                if (_inputFilter.ItemClassIds?.Count > 0)
                {
                    var itemsClasses = ItemClasses
                        .WhereInBy(_inputFilter.ItemClassIds, (itemClass, id) => itemClass.Id == id).ToList();

                    SelectedItemClasses = new ObservableRangeCollection<NameDescriptionDto>(itemsClasses);
                }

                if (_inputFilter.DepartmentIds?.Count > 0)
                {
                    var departaments = Departments
                        .WhereInBy(_inputFilter.DepartmentIds, (department, id) => department.Id == id).ToList();

                    SelectedDepartments = new ObservableRangeCollection<NameDto>(departaments);
                }

                if (_inputFilter.BrandIds?.Count > 0)
                {
                    var brandsFiltered = Brands.WhereInBy(_inputFilter.BrandIds,
                        (brand, id) => brand.Id == id).ToList();

                    SelectedBrands = new ObservableRangeCollection<BrandDto>(brandsFiltered);
                }

                if (_inputFilter.CategoryIds?.Count > 0)
                {
                    var categoriesFiltered = Categories
                        .WhereInBy(_inputFilter.CategoryIds, (category, id) => category.Id == id).ToList();

                    SelectedCategories = new ObservableRangeCollection<CategoryDto>(categoriesFiltered);
                }

                // Warehouses are matched only among those loaded for the current allocation
                // setting, so an id of a non-sellable warehouse is dropped when that setting
                // limits the list to Sellable.
                if (_inputFilter.WarehouseIds?.Any() == true)
                {
                    var warehousesFiltered = Warehouses
                        .WhereInBy(_inputFilter.WarehouseIds, (warehouse, id) => warehouse.Id == id)
                        .ToList();

                    SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>(warehousesFiltered);
                }

                // Only these three flags come from the input filter; ShowQbReconciliation,
                // IncludeInTransitInvoiced, ExcludeInReview and DocumentNumber keep their false or
                // null defaults.
                OnlyItemsWithNotZeroQty = _inputFilter.OnlyItemsWithNotZeroQty;
                ShowCost = _inputFilter.ShowCost;
                IncludeInactiveItems = _inputFilter.IncludeInactiveItems;
            }
            else
            {
                // Without an input filter the screen opens with costs shown and inactive items
                // included.
                OnlyItemsWithNotZeroQty = false;
                ShowCost = true;
                IncludeInactiveItems = true;
            }

            // The base initialization runs last, after all filter state is set, so the first
            // search sees the restored filters.
            return await base.InitializeInternal();
        }

        /// <summary>
        /// Each result DTO gets a fresh row view model from the dependency container. Because
        /// Select is lazy, the rows are resolved only when the result is enumerated.
        /// </summary>
        protected override IEnumerable<InventoryValuationDetailReportItemViewModel>
            MapSearchResultToItems(IEnumerable<InventoryValuationDetailListItemDto> items)
            => items.Select(x =>
            {
                var listItem = DependencyLocatorBase.DependencyContainer.Resolve<InventoryValuationDetailReportItemViewModel>();
                // The row gets this report as its parent before its Model is assigned.
                listItem.ParentViewModel = this;
                listItem.Model = x;
                return listItem;
            });

        protected override void ApplySearchParams()
        {
            // The base parameters are applied first, and the assignments below then set this
            // report's own filter fields on the same Filter.
            base.ApplySearchParams();

            // Every filter list is rebuilt from the current selections; a null selection leaves
            // the list null and entries without an Id are skipped, so the -1 sentinels still pass
            // through.
            Filter.ItemId = SearchItemViewModel?.SelectedItem?.Id;
            Filter.CustomerId = SelectedCustomer?.Id;
            // For example, SelectedBrands holding ids 5 and -1 gives BrandIds of 5 and -1, while
            // an empty selection after ClearFilter gives an empty list rather than null.
            Filter.SalesRepIds = SelectedSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.CustomerTypesIds = SelectedCustomerTypes?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.ItemClassIds = SelectedItemClasses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.BrandIds = SelectedBrands?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.CategoryIds = SelectedCategories?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.DepartmentIds = SelectedDepartments?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            // Each flag and the document number are passed as they are at search time, so changing
            // a checkbox affects only the next search.
            Filter.OnlyItemsWithNotZeroQty = OnlyItemsWithNotZeroQty;
            Filter.ShowCost = ShowCost;
            Filter.IncludeInactiveItems = IncludeInactiveItems;
            Filter.ShowQbReconciliation = ShowQbReconciliation;
            Filter.IncludeInTransitInvoiced = IncludeInTransitInvoiced;
            Filter.ExcludeInReview = ExcludeInReview;
            Filter.DocumentNumber = DocumentNumber;
        }

        /// <summary>
        /// ShowCost is not reset here, so clearing keeps the cost columns as they were;
        /// IncludeInactiveItems becomes false even though initialization defaults it to true.
        /// </summary>
        protected override async Task ClearFilter()
        {
            // The base filter is cleared first, and then this report's own selections are reset.
            await base.ClearFilter();

            SelectedCustomer = null;

            // After clearing, the selections are empty collections rather than null, so the next
            // ApplySearchParams sends empty id lists.
            SelectedCustomerTypes = new ObservableRangeCollection<CustomerTypeDto>();
            SelectedItemClasses = new ObservableRangeCollection<NameDescriptionDto>();
            SelectedBrands = new ObservableRangeCollection<BrandDto>();
            SelectedCategories = new ObservableRangeCollection<CategoryDto>();
            SelectedDepartments = new ObservableRangeCollection<NameDto>();
            SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();

            OnlyItemsWithNotZeroQty = false;
            IncludeInactiveItems = false;
            ShowQbReconciliation = false;
            IncludeInTransitInvoiced = false;
            ExcludeInReview = false;
            DocumentNumber = null;

            // The item search is cleared separately because its selection lives in the child view
            // model, not in this one.
            SearchItemViewModel.Clear();

            // The backing field is set directly and the change raised by hand because SelectAll
            // has no setter.
            _selectAll = false;

            RaisePropertyChanged(() => SelectAll);

            // Clearing always reruns the search so the grid matches the emptied filter.
            await RefreshData();
        }

        /// <summary>
        /// RefreshCounters sets all five footer totals from a single response, so they stay
        /// consistent with each other.
        /// </summary>
        protected override async Task RefreshCounters()
        {
            // Totals come from a separate request with the same filter; a null response leaves the
            // previous totals on screen.
            var counters = await _reportService.LoadInventoryValuationDetailTotals(Filter);

            // If the totals response is null, the previous totals stay on screen.
            if (counters == null)
                return;

            TotalInStock = counters.TotalInStock;
            TotalAssetValue = counters.TotalAssetValue;
            TotalLandedCost = counters.TotalLandedCost;
            TotalTransactionAmountBase = counters.TotalTransactionAmountBase;
            TotalInReviewBillsAmount = counters.TotalInReviewBillsAmount;
        }

        /// <summary>
        /// InitColumnPicker builds the column list in display order and hands it to the column
        /// selector with a storage key.
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            var columns = new List<ColumnSelectorItemViewModel>();

            // A column with an isVisible callback is offered only while that returns true; the
            // cost columns depend on ShowCost being read at that moment.
            void AddColumn(string name, bool isSelected, Func<bool> isVisible = null)
            {
                var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                column.Map(name, isSelected, isVisible);
                columns.Add(column);
            }

            // Columns without an isVisible callback are always offered, and the second argument is
            // only their initial selection.
            AddColumn("Item Name", true);
            AddColumn("Item Description", true);
            AddColumn("Order Type", true);
            AddColumn("Order Number", true);
            AddColumn("Invoice #", true);
            AddColumn("Bill #", true);
            AddColumn("Bill Reference #", true);
            AddColumn("Shipped Date", true);
            AddColumn("Name", true);
            AddColumn("Qty", true);
            AddColumn("On Hand", true);
            AddColumn("UOM", true);
            AddColumn("Landed Unit Cost", true, () => ShowCost);
            // Unit Cost starts hidden even when costs are shown; the user can turn it on.
            AddColumn("Unit Cost", false, () => ShowCost);
            AddColumn("Avg COGS", true, () => ShowCost);
            AddColumn("Landed Cost", true, () => ShowCost);
            AddColumn("Total Landed", true, () => ShowCost);
            AddColumn("Transaction Amount Base", true, () => ShowCost);
            AddColumn("Transaction Amount", true, () => ShowCost);
            AddColumn("Asset Value", true, () => ShowCost);
            // The source document column does not depend on ShowCost.
            AddColumn("Inv. Source Document", true);

            // The key stores the user's column choices, so renaming it or a column name loses
            // saved layouts.
            return await ColumnSelector.Init(columns, "InventoryValuationDetailReportColumns", true);
        }

        protected override void DestroyInternal()
        {
            // The base teardown runs first, and then this report's own children are released.
            base.DestroyInternal();

            // The child search view model is detached from this parent so it holds no reference
            // after the report closes.
            SearchItemViewModel.ParentViewModel = null;
            // The column selector is destroyed with the report.
            ColumnSelector?.Destroy();
        }

        /// <summary>
        /// Without a date range view model, CanSearch is false; otherwise the date range decides.
        /// </summary>
        private bool CanSearch() => ListFilterDateRange?.CanSearch() ?? false;

        /// <summary>
        /// The second argument is passed to the customer service as is, and the page position comes
        /// from filter.Skip.
        /// </summary>
        private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
        {
            // Paged customer search: a Skip of 0 starts a new list, any later page is appended.
            var result = await _customerService.SearchCustomersByName(filter, true);

            // For example, a Skip of 0 replaces Customers with the first page, while a Skip of 20
            // appends the next page to the list already shown.
            if (filter.Skip == 0)
                Customers = new ObservableRangeCollection<CustomerShortDto>(result);
            else
                Customers.AddRange(result);

            // Returning whether the page had results tells the caller whether to request another
            // page.
            return result.Any();
        }

        /// <summary>
        /// Opening the transaction is fired without awaiting, so the grid stays responsive; a
        /// failure in it does not reach this command.
        /// </summary>
        private void ShowQuickView(INameModel order) => _transactionNavigationHelper
            .OpenTransaction(order.BusinessObjectType, order.Id).Forget();
    }
}
