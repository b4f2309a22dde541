/*
 * Drives a sales-by-department summary report screen: it loads the lookup lists the filter panel
 * offers, seeds selections from an incoming filter and a customer id passed in view parameters,
 * and turns the user's choices into a SalesByItemDictionariesSummaryFilter grouped by department.
 * InitViewParamsInternal stores the incoming filter first, and InitializeInternal later reads it
 * to preselect departments, warehouses, customer types, sales reps, channels and flags.
 * ApplySearchParams copies every selection into the inherited Filter, and RefreshCounters,
 * ExportExcel and OpenDetailReport all reuse that Filter. Row view models come from the dependency
 * container with this view model as parent, and a row's comma-separated Ids drive the drill-down
 * into the item summary screen.
 */
using Microsoft.VisualStudio.Threading;
using DevExpress.Xpf.Grid;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Domain.Models.Filter;
using OMS.ECommerce.Models.Channel;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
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
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Customer;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item;
using OMS.ViewModels.Reports.Commands;
using OMS.ViewModels.Reports.SalesByItemSummaryReport.CommissionDetailed;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using OMS.Shared.Common.Constants;
using static OMS.ViewModels.Core.Locators.DependencyLocatorBase;

namespace OMS.ViewModels.Reports.SalesByDepartmentSummaryReport
{
    /// <summary>
    /// Reports Sales by Department
    /// </summary>
    public class SalesByDepartmentSummaryReportViewModel : BaseSalesRepReportViewModel<SalesByItemDictionariesSummaryListItemDto, SalesByItemDictionariesSummaryFilter, SalesByDepartmentSummaryReportItemViewModel>, ICustomerReportViewModel
    {
        /// <summary>
        /// Report data source: RefreshCounters uses it for totals and ExportExcel uses it to build
        /// the Excel stream, both from the current Filter.
        /// </summary>
        private readonly ReportDataSourceService _reportService;
        private readonly ItemClassService _itemClassService;
        private readonly BrandService _brandService;
        private readonly CategoryService _categoryService;
        private readonly DepartmentService _departmentService;
        private readonly CustomerService _customerService;
        private readonly WarehouseService _warehouseService;
        private readonly CustomerTypeService _customerTypeService;
        private readonly DialogHelper _dialogHelper;
        private readonly NavigationExplorer _navigationExplorer;
        /// <summary>
        /// Command run with this view model whenever SelectedCustomer is set through its setter,
        /// and awaited directly when a customer id arrives in view parameters.
        /// </summary>
        private readonly PresetSubCustomersOnReportsCommand _presetSubCustomersOnReportsCommand;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;

        /// <summary>
        /// Supplies company settings that decide which warehouse allocation type is loaded and the
        /// default for HideExcludeItems.
        /// </summary>
        private OMS.Core.Providers.CompanySettingsProvider _companySettingsProvider;

        private ObservableRangeCollection<NameDescriptionDto> _itemClasses;
        private ObservableRangeCollection<NameDescriptionDto> _selectedItemClasses;

        private ObservableRangeCollection<BrandDto> _brands;
        private ObservableRangeCollection<BrandDto> _selectedBrands;

        private ObservableRangeCollection<CategoryDto> _categories;
        private ObservableRangeCollection<CategoryDto> _selectedCategories ;

        private ObservableRangeCollection<NameDto> _departments;
        private ObservableRangeCollection<NameDto> _selectedDepartments;

        private ObservableRangeCollection<WarehouseDto> _warehouses;
        private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;

        private ObservableRangeCollection<CustomerShortDto> _customers;
        private CustomerShortDto _selectedCustomer;       

        private ObservableRangeCollection<CustomerTypeDto> _customerTypes;
        private ObservableRangeCollection<CustomerTypeDto> _selectedCustomerTypes;        

        private SaleOrderShippingStatus? _selectedSaleOrderShippingStatus;       
        private bool _excludeInReview;
        private bool _hideExcludeItems;
        private bool _includeProforma;
        private decimal _totalSales;  
        private decimal _totalCredits;
        private decimal _totalDiscount;
        private decimal _total;
        private decimal _totalCost;
        private decimal _totalCOGS;
        private decimal _totalLandedCost;       
        private decimal _totalGrossMargin;
        private decimal _totalGrossMarginPercent;
        private bool _selectAll;

        /// <summary>
        /// Filter handed in through the "InputFilterParams" view parameter. It is set only in
        /// InitViewParamsInternal and read in InitializeInternal; while it is null, every
        /// preselection branch there is skipped.
        /// </summary>
        private SalesByItemDictionariesSummaryFilter _initFilter;

        private decimal _totalQtySold;
        private decimal _totalQtyReturned;
        #region Constructors

        /// <summary>
        /// Stores the services and shared helpers, then configures the item search child so that it
        /// points back to this view model, does not refresh on its own and also finds inactive
        /// items.
        /// </summary>
        public SalesByDepartmentSummaryReportViewModel(ViewParams viewParams,
            ReportDataSourceService service,
            NavigationManager navigationManager,
            Messenger messenger,
            OMS.Remote.Services.Dictionaries.SalesRepresentativeService salesRepService,
            OMS.Core.Base.Security.SecurityManager securityManager,
            ColumnSelectorViewModel columnSelector,
            ItemClassService itemClassService,
            BrandService brandService,
            CategoryService categoryService,
            DepartmentService departmentService,
            WarehouseService warehouseService,
            CustomerService customerService,
            CustomerTypeService customerTypeService,
            ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
            DialogHelper dialogHelper,
            NavigationExplorer navigationExplorer,
            SearchItemViewModel searchItemViewModel,
            SalesByItemSummaryReportCommissionDetailedViewModel commissionDetailedViewModel,
            OMS.Remote.Services.ECommerce.ECommerceChannelService eCommerceChannelService,
            ICheckAdminVerificationManager checkAdminVerificationManager,
            PresetSubCustomersOnReportsCommand presetSubCustomersOnReportsCommand,
            OMS.Remote.Services.Dictionaries.DynamicDictionaryService dynamicDictionaryService,
            OMS.Remote.Services.User.UserService userService,
            OMS.Core.Providers.CompanySettingsProvider companySettingsProvider)
            : base(viewParams, service, navigationManager, messenger, salesRepService, securityManager, eCommerceChannelService, dynamicDictionaryService, listFilterDateRangeRequiredViewModel,userService, navigationExplorer)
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

            // The column selector is kept in the inherited ColumnSelector so that
            // InitColumnPicker, ApplySearchParams and DestroyInternal all work on the same
            // instance.
            ColumnSelector = columnSelector;
            SearchItemViewModel = searchItemViewModel;
            SearchItemViewModel.ParentViewModel = this;
            SearchItemViewModel.IsNotNeedRefresh = true;
            SearchItemViewModel.SearchInactiveItem = true;
            CommissionDetailedViewModel = commissionDetailedViewModel;
        }

        #endregion

        #region DelegateCommands/AsyncDelegateCommands

        /// <summary>
        /// Paged customer lookup command. SearchCustomersByName returns whether the page was
        /// non-empty.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand => GetAsyncCommand(() => SearchCustomersByNameCommand, SearchCustomersByName);

        /// <summary>
        /// Opens the item summary drill-down for SelectedModel. It does nothing when no row is
        /// selected.
        /// </summary>
        public DelegateCommand OpenDetailReportCommand => GetCommand(() => OpenDetailReportCommand, OpenDetailReport);
       
        /// <summary>
        /// Exports the current Filter to an .xlsx file chosen by the user.
        /// </summary>
        public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);

        #endregion

        #region Properties

        /// <summary>
        /// Commission detail child view model. It is taken from the container and not replaced
        /// afterwards.
        /// </summary>
        public SalesByItemSummaryReportCommissionDetailedViewModel CommissionDetailedViewModel { get; }

        private SearchItemViewModel _searchItemViewModel;
        /// <summary>
        /// Item search child. Its SelectedItem id becomes Filter.ItemId and the drill-down ItemId,
        /// and ClearFilter clears it.
        /// </summary>
        public SearchItemViewModel SearchItemViewModel { get => _searchItemViewModel; set { _searchItemViewModel = value; RaisePropertyChanged(() => SearchItemViewModel); } }

        /// <summary>
        /// List of ItemClasses
        /// </summary>
        public ObservableRangeCollection<NameDescriptionDto> ItemClasses
        {
            get => _itemClasses;
            set { _itemClasses = value; RaisePropertyChanged(() => ItemClasses); }
        }

        /// <summary>
        /// List of selected ItemClasses
        /// </summary>
        public ObservableRangeCollection<NameDescriptionDto> SelectedItemClasses
        {
            get => _selectedItemClasses;
            set { _selectedItemClasses = value; RaisePropertyChanged(() => SelectedItemClasses); }
        }

        /// <summary>
        /// List of Brands
        /// </summary>
        public ObservableRangeCollection<BrandDto> Brands
        {
            get => _brands;
            set { _brands = value; RaisePropertyChanged(() => Brands); }
        }

        /// <summary>
        /// List of selected Brands
        /// </summary>
        public ObservableRangeCollection<BrandDto> SelectedBrands
        {
            get => _selectedBrands;
            set { _selectedBrands = value; RaisePropertyChanged(() => SelectedBrands); }
        }

        /// <summary>
        /// List of Categories
        /// </summary>
        public ObservableRangeCollection<CategoryDto> Categories
        {
            get => _categories;
            set { _categories = value; RaisePropertyChanged(() => Categories); }
        }

        /// <summary>
        /// List of selected Categories
        /// </summary>
        public ObservableRangeCollection<CategoryDto> SelectedCategories
        {
            get => _selectedCategories;
            set { _selectedCategories = value; RaisePropertyChanged(() => SelectedCategories); }
        }

        /// <summary>
        /// List of Departments
        /// </summary>
        public ObservableRangeCollection<NameDto> Departments
        {
            get => _departments;
            set { _departments = value; RaisePropertyChanged(() => Departments); }
        }

        /// <summary>
        /// List of selected Departments
        /// </summary>
        public ObservableRangeCollection<NameDto> SelectedDepartments
        {
            get => _selectedDepartments;
            set { _selectedDepartments = value; RaisePropertyChanged(() => SelectedDepartments); }
        }

        /// <summary>
        /// ListofWarehouses
        /// </summary>
        public ObservableRangeCollection<WarehouseDto> Warehouses
        {
            get => _warehouses;
            set { _warehouses = value; RaisePropertyChanged(() => Warehouses); }
        }

        /// <summary>
        /// List of selected Warehouses
        /// </summary>
        public ObservableRangeCollection<WarehouseDto> SelectedWarehouses
        {
            get => _selectedWarehouses;
            set { _selectedWarehouses = value; RaisePropertyChanged(() => SelectedWarehouses); }
        }


        /// <summary>
        /// List of Customers
        /// </summary>
        public ObservableRangeCollection<CustomerShortDto> Customers
        {
            get => _customers;
            set { _customers = value; RaisePropertyChanged(() => Customers); }
        }

        /// <summary>
        /// Selected Customer
        /// </summary>
        public CustomerShortDto SelectedCustomer
        {
            get => _selectedCustomer;
            // Setting a customer raises the change and then starts the preset command without
            // awaiting it, so the command runs after the setter returns. Assigning null from
            // ClearFilter also triggers it.
            set { _selectedCustomer = value; RaisePropertyChanged(() => SelectedCustomer); _presetSubCustomersOnReportsCommand.ExecuteAsync(this).Forget(); }
        }

        /// <summary>
        /// Copied unchanged into Filter.CustomerIds by ApplySearchParams. SelectedCustomer itself
        /// is not written to Filter there, only to the drill-down model.
        /// </summary>
        public IList<long> CustomerIds { get; set; }
        
        /// <summary>
        /// List of CustomerTypes
        /// </summary>
        public ObservableRangeCollection<CustomerTypeDto> CustomerTypes
        {
            get => _customerTypes;
            set { _customerTypes = value; RaisePropertyChanged(() => CustomerTypes); }
        }

        /// <summary>
        /// List of selected CustomerTypes
        /// </summary>
        public ObservableRangeCollection<CustomerTypeDto> SelectedCustomerTypes
        {
            get => _selectedCustomerTypes;
            set { _selectedCustomerTypes = value; RaisePropertyChanged(() => SelectedCustomerTypes); }
        }

        /// <summary>
        /// Exclude items with InReview Ticket if true
        /// </summary>
        public bool ExcludeInReview
        {
            get => _excludeInReview;
            set { _excludeInReview = value; RaisePropertyChanged(() => ExcludeInReview); }
        }

        /// <summary>
        /// Include items from Proforma SaleOrders if true
        /// </summary>
        public bool IncludeProforma
        {
            get => _includeProforma;
            set { _includeProforma = value; RaisePropertyChanged(() => IncludeProforma); }
        }

        /// <summary>
        /// Hide exclude items if true
        /// </summary>
        public bool HideExcludeItems
        {
            get => _hideExcludeItems;
            set { _hideExcludeItems = value; RaisePropertyChanged(() => HideExcludeItems); }
        }

        /// <summary>
        /// Selected SaleOrder ShippingStatus 
        /// </summary>
        public SaleOrderShippingStatus? SelectedSaleOrderShippingStatus
        {
            get => _selectedSaleOrderShippingStatus;
            set { _selectedSaleOrderShippingStatus = value; RaisePropertyChanged(() => SelectedSaleOrderShippingStatus); }
        }


        /// <summary>
        /// Key of security which give permission see Cost in report
        /// </summary>
        public bool ShowCost { get; set; }


        /// <summary>
        /// Total sales
        /// </summary>
        public decimal TotalSales
        {
            get => _totalSales;
            set { _totalSales = value; RaisePropertyChanged(() => TotalSales); }
        }

        /// <summary>
        /// Total credits(Returns)
        /// </summary>
        public decimal TotalCredits
        {
            // Filled from the totals' TotalReturns value, not from a field named credits.
            get => _totalCredits;
            set { _totalCredits = value; RaisePropertyChanged(() => TotalCredits); }
        }

        /// <summary>
        /// Total discount
        /// </summary>
        public decimal TotalDiscount
        {
            // Filled from the totals' DiscountTotal value.
            get => _totalDiscount;
            set { _totalDiscount = value; RaisePropertyChanged(() => TotalDiscount); }
        }

        /// <summary>
        /// Total     
        /// </summary>
        public decimal Total
        {
            // Filled from the totals' TotalAmount value.
            get => _total;
            set { _total = value; RaisePropertyChanged(() => Total); }
        }

        /// <summary>
        /// Total cost
        /// </summary>
        public decimal TotalCost
        {
            get => _totalCost;
            set { _totalCost = value; RaisePropertyChanged(() => TotalCost); }
        }

        /// <summary>
        /// Total COGS
        /// </summary>
        public decimal TotalCOGS
        {
            get => _totalCOGS;
            set { _totalCOGS = value; RaisePropertyChanged(() => TotalCOGS); }
        }

        /// <summary>
        /// Total landed cost
        /// </summary>
        public decimal TotalLandedCost
        {
            get => _totalLandedCost;
            set { _totalLandedCost = value; RaisePropertyChanged(() => TotalLandedCost); }
        }

        /// <summary>
        /// Total gross margin
        /// </summary>
        public decimal TotalGrossMargin
        {
            get => _totalGrossMargin;
            set { _totalGrossMargin = value; RaisePropertyChanged(() => TotalGrossMargin); }
        }

        /// <summary>
        /// TotalQtySold
        /// </summary>
        public decimal TotalQtySold
        {
            get => _totalQtySold;
            set { _totalQtySold = value; RaisePropertyChanged(() => TotalQtySold); }
        }

        /// <summary>
        /// TotalQtyReturned
        /// </summary>
        public decimal TotalQtyReturned
        {
            get => _totalQtyReturned;
            set { _totalQtyReturned = value; RaisePropertyChanged(() => TotalQtyReturned); }
        }

        /// <summary>
        /// Total gross margin percent
        /// </summary>
        public decimal TotalGrossMarginPercent
        {
            get => _totalGrossMarginPercent;
            set { _totalGrossMarginPercent = value; RaisePropertyChanged(() => TotalGrossMarginPercent); }
        }

        /// <summary>
        /// Select all checkbox
        /// </summary>
        public bool SelectAll => _selectAll;

        /// <summary>
        /// Selection changed
        /// </summary>
        public void SelectionChanged()
        {
            // All over the rows decides the flag, so an empty Items list yields true. One
            // unselected row out of three yields false.
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
            // Re-evaluates command availability, because commands may depend on which rows are
            // selected.
            this.RaiseCanExecuteChanged();
        }
        public override object GetHashId(ViewParams viewParams)
        {
            // A fresh Guid on every call means no two requests for this view share an id, even
            // with identical view parameters.
            return Guid.NewGuid();
        }

        protected override void InitViewParamsInternal()
        {
            // Base parameters are read first, and the local filter is layered on top.
            base.InitViewParamsInternal();

            // The value is used only when it is actually a SalesByItemDictionariesSummaryFilter,
            // so a parameter of another type under the same key is ignored here.
            if (ViewParams.HasValue<SalesByItemDictionariesSummaryFilter>("InputFilterParams"))
            {
                _initFilter = ViewParams.Get<SalesByItemDictionariesSummaryFilter>("InputFilterParams");
                // The incoming DateFrom and DateTo become the initial date range, for example a
                // filter covering one month opens with that month preset.
                InitDateRange = new DateRange { StartDate = _initFilter.DateFrom, EndDate = _initFilter.DateTo };
            }
        }
        #endregion

        #region Protected/Public Methods

        /// <summary>
        /// Loads every lookup list before applying preselections, because the selections are picked
        /// out of those loaded lists by id. It finishes with the base initialization, whose result
        /// it returns.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            // Sales reps load first, because the SalesRepIds preselection below searches
            // SalesReps.
            await InitializeSalesRepsInternal();
            // Initializing ItemClasses collection
            var itemClasses = (await _itemClassService.GetAll()).ToList();
            // A synthetic entry with Id -1 is appended after the real classes. Selecting it sends
            // -1 in Filter.ItemClassIds like any other id.
            itemClasses.Add(new ItemClassDto
            {
                Id = -1,
                Name = "NO Item Class"
            });

            ItemClasses = new ObservableRangeCollection<NameDescriptionDto>(itemClasses);

            // Initializing Brands collection
            var brands = (await _brandService.GetAll()).ToList();
            // Same -1 sentinel pattern for brands, appended after the loaded brands.
            brands.Add(new BrandDto
            {
                Id = -1,
                Name = "NO Brand"
            });

            Brands = new ObservableRangeCollection<BrandDto>(brands);

            // Initializing Categories collection
            var categories = (await _categoryService.GetAll()).ToList();
            // Same -1 sentinel pattern for categories.
            categories.Add(new CategoryDto
            {
                Id = -1,
                Name = "NO Category"
            });

            Categories = new ObservableRangeCollection<CategoryDto>(categories);

            // Initializing Departments collection
            var departments = (await _departmentService.Search(new DepartmentsFilter())).ToList();
            // Same -1 sentinel for departments. A preset DepartmentIds list containing -1 will
            // therefore match it below.
            departments.Add(new DepartmentDto()
            {
                Id = -1,
                Name = "NO Department"
            });

            Departments = new ObservableRangeCollection<NameDto>(departments);

            // Customer types come from a search with an empty filter, and the -1 entry is appended
            // after them.
            var customerTypes = (await _customerTypeService.Search(new CustomerTypeFilter())).ToList(); 
            customerTypes.Add(new CustomerTypeDto
            {
                Id = -1,
                Name = "NO Customer Type"
            });

            CustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(customerTypes);

            var companySettings = await _companySettingsProvider.Get();

            // When the company setting is off, only warehouses of allocation type NoStoreInStore
            // are requested; when it is on, null is passed as the type.
            var warehouseTypes = !companySettings.ShowWarehouseTypeStoreInStoreDropdown
                ? WarehouseAllocationType.NoStoreInStore
                : (WarehouseAllocationType?)null;
            
            var warehouses = await _warehouseService.GetAllByAllocationType(warehouseTypes);

            // The company default is applied first. If an incoming filter exists, its
            // HideExcludeItems value overwrites this further down, so a default of true with a
            // filter value of false ends as false.
            HideExcludeItems = companySettings.HideExcludeItemsByDefault;
            
            Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);

            // The null-conditional chain compares null with 0, which is false, so a missing filter
            // or missing list skips this block.
            if (_initFilter?.DepartmentIds?.Count > 0)
            {
                // Selections are drawn from the loaded Departments list by matching Id, so the
                // selected objects are the same instances the list holds.
                var selectedDepartments =
                    Departments.WhereInBy(_initFilter.DepartmentIds, (department, id) => department.Id == id).ToList();

                SelectedDepartments = new ObservableRangeCollection<NameDto>(selectedDepartments);
            }


            // A customer id passed in view parameters (for example by a calling screen) presets
            // the customer.
            var customerId = ViewParams.Get<long?>("CustomerId");
            if (customerId.HasValue)
            {
                // The backing field is assigned so that the setter does not fire the preset
                // command a second time. The awaited call below runs it exactly once and waits for
                // it.
                _selectedCustomer = await _customerService.LoadById(customerId.Value);
                
                await _presetSubCustomersOnReportsCommand.ExecuteAsync(this);
            }

            if (_initFilter?.WarehouseIds?.Any() == true)
            {
                var selectedWarehouses =
                    Warehouses.WhereInBy(_initFilter.WarehouseIds, (warehouse, id) => warehouse.Id == id).ToList();

                SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>(selectedWarehouses);
            }

            if (_initFilter?.CustomerTypeIds?.Any() == true)
            {
                // Matches against the local customerTypes list, which holds the same items as
                // CustomerTypes, sentinel included.
                var selectedCustomerTypes =
                    customerTypes.WhereInBy(_initFilter.CustomerTypeIds,
                        (customerType, id) => customerType.Id == id).ToList();

                SelectedCustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(selectedCustomerTypes);
            }

            // Sales rep ids are preselected only when the user may change sales reps; otherwise
            // the incoming list is ignored.
            if (_initFilter?.SalesRepIds?.Count > 0 && CanChangeSalesRep)
            {
                var selectedSalesReps =
                    SalesReps.WhereInBy(_initFilter.SalesRepIds, (salesRep, id) => salesRep.Id == id).ToList();

                SelectedSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(selectedSalesReps);
            }
            
            // Without an incoming filter, cost is hidden. The raise is explicit because ShowCost
            // is an auto-property with no notification of its own.
            ShowCost = _initFilter?.ShowCost ?? false;
            RaisePropertyChanged(() => ShowCost);

            if (_initFilter != null)
            {
                // Backing fields are written directly, so these values change without raising
                // property notifications.
                _hideExcludeItems = _initFilter.HideExcludeItems;

                _selectedSaleOrderShippingStatus = _initFilter.SaleOrderShippingStatus;

                ExcludeChannels = _initFilter.ExcludeChannels;

                // The filter stores exclusion while the view shows inclusion, so ExcludeProforma
                // true becomes IncludeProforma false.
                _includeProforma = !_initFilter.ExcludeProforma;

                _excludeInReview = _initFilter.ExcludeInReview;

                // Channels are matched by their CustomerId against ChannelCustomerIds; channels
                // without a CustomerId can never be preselected.
                if (_initFilter.ChannelCustomerIds?.Count > 0)
                {
                    var selectedChannels = Channels.Where(s => s.CustomerId.HasValue)
                        .Where(s => _initFilter.ChannelCustomerIds.Contains(s.CustomerId.Value))
                        .Select(s => s);

                    SelectedChannels = new ObservableCollection<ECommerceChannelListItemDto>(selectedChannels);
                }
            }

            // Runs the base initialization after all presets, so it sees the seeded selections.
            return await base.InitializeInternal();
        }

        protected override IEnumerable<SalesByDepartmentSummaryReportItemViewModel> MapSearchResultToItems(IEnumerable<SalesByItemDictionariesSummaryListItemDto> items)
        {
            // Select is deferred, so row view models are resolved from the container only when the
            // result is enumerated, and a second enumeration resolves new instances.
            return items.Select(x =>
            {
                var viewModel = DependencyContainer.Resolve<SalesByDepartmentSummaryReportItemViewModel>();

                // The parent is set before Model, so a row can reach this view model as soon as
                // its model is assigned.
                viewModel.ParentViewModel = this;
                viewModel.Model = x;

                return viewModel;
            });
        }

        protected override void ApplySearchParams()
        {
            // Base parameters (date range and other inherited selections) are applied first, and
            // the assignments below overwrite only report-specific fields.
            base.ApplySearchParams();

            // Each selection list becomes a list of its non-null ids, and a null selection list
            // leaves the filter field null rather than empty. A selection of brands 5 and -1 gives
            // BrandIds [5, -1].
            Filter.ItemClassIds = SelectedItemClasses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();

            Filter.BrandIds = SelectedBrands?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();

            Filter.CategoryIds = SelectedCategories?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();

            Filter.DepartmentIds = SelectedDepartments?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();

            Filter.SalesRepIds = SelectedSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();

            // Grouping is fixed to department for this report, whatever the base applied.
            Filter.GroupBy = GroupByReports.Department;

            Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();

            Filter.CustomerIds = CustomerIds;

            // Channels are sent by their customer ids, unlike the drill-down, which sends channel
            // ids.
            Filter.ChannelCustomerIds = SelectedChannels.ExtractCustomerIds();
            Filter.ExcludeChannels = ExcludeChannels;

            Filter.CustomerTypeIds = SelectedCustomerTypes?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();

            Filter.ExcludeInReview = ExcludeInReview; 

            // Inverts the view flag back into the filter's exclusion flag.
            Filter.ExcludeProforma = !IncludeProforma;

            Filter.ShowCost = ShowCost;

            Filter.ItemId = SearchItemViewModel?.SelectedItem?.Id;
            Filter.HideExcludeItems = HideExcludeItems;

            Filter.SaleOrderShippingStatus = SelectedSaleOrderShippingStatus;

            Filter.CreatedBy = SelectedUser?.Id;

            Filter.AltSalesRepIds = SelectedAltSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            
            // ShowCost is re-announced and the column selector refreshed so that the cost column
            // conditions are looked at again against the current value.
            RaisePropertyChanged(nameof(ShowCost));
            
            ColumnSelector.Refresh();
        }

        protected override async Task ClearFilter()
        {
            // After the base reset, every local selection is replaced with an empty collection
            // rather than null, so ApplySearchParams then sends empty id lists.
            await base.ClearFilter();

            SelectedItemClasses = new ObservableRangeCollection<NameDescriptionDto>();
            SelectedBrands = new ObservableRangeCollection<BrandDto>();
            SelectedCategories = new ObservableRangeCollection<CategoryDto>();
            SelectedDepartments = new ObservableRangeCollection<NameDto>();
            SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
            // Goes through the setter, so the preset command fires with no customer.
            SelectedCustomer = null;
            SelectedCustomerTypes = new ObservableRangeCollection<CustomerTypeDto>();
            ExcludeInReview = false;
            // Clearing IncludeProforma means the next search sends ExcludeProforma as true.
            IncludeProforma = false;
            HideExcludeItems = false;
            SelectedSaleOrderShippingStatus = null;
            _selectAll = false;

            RaisePropertyChanged(nameof(SelectAll));

            SearchItemViewModel?.Clear();

            // Reloads data so the grid matches the cleared filter.
            await RefreshData();
        }

        protected override async Task RefreshCounters()
        {
            // Totals are fetched with the same Filter as the rows. A null result leaves the
            // previous totals on screen unchanged.
            var totals = await _reportService.LoadSalesByItemDictionariesSummaryTotals(Filter);
            if (totals == null)
                return;

            // Each total is assigned through its property so every bound summary field is
            // notified.
            TotalSales = totals.TotalSales;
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

        #endregion

        #region Private Methods

        /// <summary>
        /// Builds the column list in display order and hands it to the selector under the layout
        /// key "SalesByDepartmentReportColumns".
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            var columns = new List<ColumnSelectorItemViewModel>();

            // Every column is mapped as visible (second argument true), with an optional
            // visibility condition.
            void AddColumn(string name, Func<bool> condition = null)
            {
                var column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                column.Map(name, true, condition, null);
                columns.Add(column);
            }

            AddColumn("Department");
            AddColumn("Qty Sold");
            AddColumn("Sales");
            // Passing a lambda rather than a bool makes the condition read ShowCost each time it
            // is evaluated, not once at registration.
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

            return await ColumnSelector.Init(columns, "SalesByDepartmentReportColumns", true);
        }

        protected override void DestroyInternal()
        {
            // Base cleanup runs first, then the column selector is destroyed, if one exists.
            base.DestroyInternal();

            ColumnSelector?.Destroy();
        }

        private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
        {
            // The customer service is queried with fixed option arguments. Only the filter's
            // paging and search values vary between calls.
            var items = await _customerService.SearchCustomersByName(filter, true, null, null, false, false, false, true, null);

            // Skip of 0 starts a new result set and replaces the list. Later pages append, so Skip
            // 0 then Skip 20 leaves both pages in Customers.
            if (filter.Skip == 0)
            {
                Customers = new ObservableRangeCollection<CustomerShortDto>(items);
            }
            else
            {
                Customers.AddRange(items);
            }

            // True when the page had any customers, which lets the caller know whether to ask for
            // more.
            return items.Any();
        }

        /// <summary>
        /// Search is allowed only when the date range child exists and reports it can search; a
        /// null child gives false.
        /// </summary>
        bool CanSearch() => ListFilterDateRange?.CanSearch() == true;

        private async Task ExportExcel()
        {
            try
            {
                // The dialog offers only .xlsx files.
                SaveFileDialog dialog = new SaveFileDialog
                {
                    Filter = "Excel (*.xlsx)|*.xlsx",
                    FilterIndex = 1
                };

                var dialogResult = dialog.ShowDialog();

                // ShowDialog returns a nullable bool, so both a cancel (false) and null end the
                // export without any request.
                if (dialogResult != true)
                {
                    return;
                }

                // The report is built before the file is opened, so a failing service call leaves
                // no new file on disk. Both streams are disposed asynchronously at the end of the
                // block.
                await using var stream = await _reportService.BuildSalesByItemDictionariesSummaryExcelReport(Filter);

                // FileMode.Create overwrites an existing file with the same name.
                await using var fileStream = new System.IO.FileStream(dialog.FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write);

                await stream.CopyToAsync(fileStream);

                await fileStream.FlushAsync();

                // The file is opened only if the user confirms with OK.
                if (System.Windows.MessageBox.Show("Excel document was successfully downloaded. Do you want to open a document?", "Download document", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    FileHelperEx.OpenFile(dialog.FileName);
                }
            }
            catch (Exception exception)
            {
                // Any failure in the dialog, service, file or copy steps is shown to the user
                // instead of propagating.
                _dialogHelper.ShowException(exception);
            }
        }

        /// <summary>
        /// Builds a SalesByItemDetailReportInitModel from this report's state and the selected row,
        /// places it in the shared view parameters and navigates to the item summary screen.
        /// </summary>
        private void OpenDetailReport()
        {
            if (SelectedModel == null)
                return;

            // Dates, flags, warehouses, channels, customer types, customer and item come from the
            // current on-screen selections. Brands, categories and both sales rep lists come from
            // Filter, as set by the last ApplySearchParams.
            var dto = new SalesByItemDetailReportInitModel
            {
                DateFrom = ListFilterDateRange?.DateRange?.StartDate,
                DateTo = ListFilterDateRange?.DateRange?.EndDate,
                ShowCost = ShowCost,
                HideExcludeItems = HideExcludeItems,
                WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                ExcludeChannels = ExcludeChannels,
                ChannelIds = SelectedChannels?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),

                CustomerTypes = SelectedCustomerTypes?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),

                CustomerId = SelectedCustomer?.Id,
                ItemId = SearchItemViewModel.SelectedItem?.Id,
                Brands = Filter.BrandIds,
                Categories = Filter.CategoryIds,
                SalesRepIds = Filter.SalesRepIds,
                AltSalesRepIds = Filter.AltSalesRepIds,
                ExcludeInReview = ExcludeInReview,
                SizeIds = SelectedSizes.NotEmptyList(x => x.Id),
                ColorIds = SelectedColors.NotEmptyList(x => x.Id),
                SaleOrderShippingStatus = SelectedSaleOrderShippingStatus,
                CreatedById = SelectedUser?.Id,
                IncludeProforma = IncludeProforma
            };

            // The selected row's Ids string becomes the department list. For example "3,7" gives
            // [3, 7]. An empty or null string leaves Departments unset, and Convert.ToInt64 throws
            // on any part that is not a number.
            if (!string.IsNullOrEmpty(SelectedModel.Model.Ids))
                dto.Departments = SelectedModel.Model.Ids.Split(',').Select(x => Convert.ToInt64(x)).ToList();



            // Both keys are written into the shared ViewParams before navigation. The customer id
            // is written even when it is null.
            ViewParams["CustomerId"] = SelectedCustomer?.Id;
            ViewParams["InputFilterParams"] = dto;
            _navigationExplorer.ShowSalesByItemSummary();
        }

        #endregion
    }
}
