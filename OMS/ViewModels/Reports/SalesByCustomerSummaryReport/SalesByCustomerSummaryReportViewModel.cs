/*
 * Backs a sales-by-customer summary report screen. It loads lookup lists and presets selections
 * from an incoming filter, copies the user's choices into the report filter before each search,
 * and shows rows and totals loaded from the report data service. From the current state it also
 * opens drill-down reports and Excel exports. InitViewParamsInternal keeps the incoming filter in
 * _initFilter, and InitializeInternal later reads it to preset selections. ApplySearchParams fills
 * Filter, which the totals, the exports and the detail drill-down read. When ShowCommission is on,
 * commissions are loaded separately, per row after each load and as a total that is subtracted
 * from the gross margin.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Base.Security;
using OMS.Domain.Models.Filter;
using OMS.ECommerce.Models.Channel;
using OMS.Models.Schedule;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.CommissionSettingsRules;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.Department;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Dictionaries.ItemClass;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Filter.Reports.SalesByReports;
using OMS.Models.Shared.Reports.SalesByReports;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Reports.Client.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.CommissionSettings;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.ECommerce;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Enums.SaleOrder;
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
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using Microsoft.VisualStudio.Threading;
using static OMS.ViewModels.Core.Locators.DependencyLocatorBase;

namespace OMS.ViewModels.Reports.SalesByCustomerSummaryReport
{
    /// <summary>
    /// Report view model whose rows wrap CustomerSalesRepSummaryListItemDto results and which
    /// searches with a CustomerSalesRepSummaryFilter. Items, Filter, SelectedModel, the date range,
    /// sales rep, channel, size, color and user selections are not declared here and come from the
    /// generic base, and this class reads and sets them.
    /// </summary>
    public class SalesByCustomerSummaryReportViewModel : BaseSalesRepReportViewModel<CustomerSalesRepSummaryListItemDto,
        CustomerSalesRepSummaryFilter, SalesByCustomerSummaryReportItemViewModel>, ICustomerReportViewModel
    {
        #region Services
        /// <summary>
        /// Services kept from construction. The report data service is also handed to the base
        /// class, and it is the one used here for totals, commission totals and all three exports.
        /// </summary>
        private readonly CustomerService _customerService;
        private readonly WarehouseService _warehouseService;
        private readonly ReportDataSourceService _reportService;
        private readonly DialogHelper _dialogHelper;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
        private readonly CustomerTypeService _customerTypeService;
        private readonly ItemClassService _itemClassService;
        private readonly BrandService _brandService;
        private readonly CategoryService _categoryService;
        private readonly DepartmentService _departmentService;
        private readonly CommissionService _commissionService;
        private readonly PresetSubCustomersOnReportsCommand _presetSubCustomersOnReportsCommand;
        private readonly OMS.Core.Providers.CompanySettingsProvider _companySettingsProvider;
        /// <summary>
        /// Kept from construction, but published through CommissionDetailedViewModel only after
        /// InitializeInternal has awaited its Initialize.
        /// </summary>
        private readonly SalesByItemSummaryReportCommissionDetailedViewModel _commissionDetailedViewModel;
        #endregion

        #region Private properties

        /// <summary>
        /// Customer search results, replaced or extended page by page in SearchCustomersByName.
        /// </summary>
        private ObservableRangeCollection<CustomerShortDto> _customers;

        /// <summary>
        /// InitializeInternal writes this field directly when a CustomerId view parameter arrives.
        /// That bypasses the setter, so the preset command is awaited there instead of being
        /// started unawaited.
        /// </summary>
        private CustomerShortDto _selectedCustomer;

        private ObservableRangeCollection<WarehouseDto> _warehouses;

        private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;

        private ObservableRangeCollection<CustomerTypeDto> _customerTypes;

        private ObservableRangeCollection<CustomerTypeDto> _selectedCustomerTypes;

        private SaleOrderShippingStatus? _selectedSaleOrderShippingStatus;

        /// <summary>
        /// Report totals copied from the totals response in RefreshCounters. The gross margin and
        /// its percent are later lowered by RefreshCommissionTotal when commission is shown.
        /// </summary>
        private decimal _totalQtySold;
        private decimal _totalSales;
        private decimal _totalCredits;
        private decimal _totalDiscount;
        private decimal _total;
        private decimal _totalCOGS;
        private decimal _totalLandedCost;

        private decimal _totalGrossMargin;

        private decimal _totalGrossMarginPercent;
        /// <summary>
        /// Null while no commission total is known: before a load finishes, or when ShowCommission
        /// is off.
        /// </summary>
        private decimal? _totalCommission;
        /// <summary>
        /// Incremented on each RefreshCommissionTotal call. A response is applied only if no newer
        /// call started while that response was awaited.
        /// </summary>
        private int _commissionTotalVersion;

        /// <summary>
        /// The filter passed in through the InputFilterParams view parameter, or null when the
        /// report opens without one. InitializeInternal uses it to preset selections and flags.
        /// </summary>
        private CustomerSalesRepSummaryFilter _initFilter;
        /// <summary>
        /// Cached result of SelectionChanged, exposed read-only through SelectAll and reset by
        /// ClearFilter.
        /// </summary>
        private bool _selectAll;
        private decimal _totalCost;
        private decimal _totalQtyReturned;
        private bool _groupByChannel;
        private bool _groupByWholesale;
        private decimal _totalOpenBalance;
        private ObservableRangeCollection<NameDescriptionDto> _itemClasses;
        private ObservableRangeCollection<NameDescriptionDto> _selectedItemClasses;
        private bool _includeItemClasses;
        private ObservableRangeCollection<BrandDto> _brands;
        private bool _includeAllBrands;
        private ObservableRangeCollection<BrandDto> _selectedBrands;
        private ObservableRangeCollection<CategoryDto> _categories;
        private ObservableRangeCollection<CategoryDto> _selectedCategories;
        private bool _includeAllCategories;
        private ObservableRangeCollection<NameDto> _departments;
        private ObservableRangeCollection<NameDto> _selectedDepartments;
        private bool _excludeInReview;
        private bool _showCommission;
        private bool _hideExcludeItems;
        private bool _includeProforma;

        #endregion

        #region Constructor

        /// <summary>
        /// Stores the services and child view models. The item search is linked back to this view
        /// model, with IsNotNeedRefresh and SearchInactiveItem both set to true, so an item that is
        /// no longer active can still be picked as a filter.
        /// </summary>
        public SalesByCustomerSummaryReportViewModel(ViewParams viewParams,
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
            CustomerTypeService customerTypeService,
            SearchItemViewModel searchItemViewModel,
            SalesByItemSummaryReportCommissionDetailedViewModel commissionDetailedViewModel,
            ECommerceChannelService eCommerceChannelService,
            ICheckAdminVerificationManager checkAdminVerificationManager,
            ItemClassService itemClassService,
            BrandService brandService,
            DepartmentService departmentService,
            CategoryService categoryService,
            CommissionService commissionService,
            PresetSubCustomersOnReportsCommand presetSubCustomersOnReportsCommand,
            DynamicDictionaryService dynamicDictionaryService,
            OMS.Remote.Services.User.UserService userService,
            OMS.Core.Providers.CompanySettingsProvider companySettingsProvider,
            NavigationExplorer navigationExplorer)
            : base(viewParams, service, navigationManager, messenger, salesRepService, securityManager, eCommerceChannelService, dynamicDictionaryService, listFilterDateRangeRequiredViewModel, userService, navigationExplorer)
        {
            _reportService = service;
            _customerService = customerService;
            _warehouseService = warehouseService;
            _customerTypeService = customerTypeService;
            _dialogHelper = dialogHelper;
            _navigationExplorer = navigationExplorer;
            _checkAdminVerificationManager = checkAdminVerificationManager;
            _itemClassService = itemClassService;
            _brandService = brandService;
            _departmentService = departmentService;
            _categoryService = categoryService;
            _commissionService = commissionService;
            _presetSubCustomersOnReportsCommand = presetSubCustomersOnReportsCommand;
            _companySettingsProvider = companySettingsProvider;
            ColumnSelector = columnSelector;
            SearchItemViewModel = searchItemViewModel;
            SearchItemViewModel.ParentViewModel = this;
            SearchItemViewModel.IsNotNeedRefresh = true;
            SearchItemViewModel.SearchInactiveItem = true;
            _commissionDetailedViewModel = commissionDetailedViewModel;

        }

        #endregion

        #region Search Commands


        /// <summary>
        /// Each command comes from the inherited GetAsyncCommand helper and runs the private method
        /// of the same name. The customer search takes a paging filter, and the other commands take
        /// no argument.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand => GetAsyncCommand(() => SearchCustomersByNameCommand, SearchCustomersByName);

        public SimpleAsyncDelegateCommand OpenDetailReportCommand => GetAsyncCommand(() => OpenDetailReportCommand, OpenDetailReport);
        
        public SimpleAsyncDelegateCommand OpenSalesByItemSummaryReportCommand => GetAsyncCommand(() => OpenSalesByItemSummaryReportCommand, OpenSalesByItemSummaryReport);

        public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);

        public SimpleAsyncDelegateCommand ExportExcelGroupedByDateTypeCommand => GetAsyncCommand(() => ExportExcelGroupedByDateTypeCommand, ExportExcelGroupedByDateType);

        public SimpleAsyncDelegateCommand ExportSalesByCustomerSummaryGroupedByItemExcelCommand => GetAsyncCommand(() => ExportSalesByCustomerSummaryGroupedByItemExcelCommand, ExportSalesByCustomerSummaryGroupedByItemExcel);

        #endregion

        #region Public properties

        public ObservableRangeCollection<CustomerShortDto> Customers
        {
            get => _customers;
            set { _customers = value; RaisePropertyChanged(() => Customers); }
        }

        public CustomerShortDto SelectedCustomer
        {
            get => _selectedCustomer;
            // Changing the selected customer starts the sub-customer preset command with this view
            // model and does not wait for it, so code right after the assignment cannot rely on
            // its effects.
            set { _selectedCustomer = value; RaisePropertyChanged(() => SelectedCustomer); _presetSubCustomersOnReportsCommand.ExecuteAsync(this).Forget(); }
        }

        /// <summary>
        /// Plain property with no change notification. ApplySearchParams copies it into Filter as
        /// is, so a null value leaves Filter.CustomerIds null.
        /// </summary>
        public IList<long> CustomerIds { get; set; }

        public ObservableRangeCollection<CustomerTypeDto> CustomerTypes
        {
            get => _customerTypes;
            set { _customerTypes = value; RaisePropertyChanged(() => CustomerTypes); }
        }

        public ObservableRangeCollection<CustomerTypeDto> SelectedCustomerTypes
        {
            get => _selectedCustomerTypes;
            set { _selectedCustomerTypes = value; RaisePropertyChanged(() => SelectedCustomerTypes); }
        }

        public ObservableRangeCollection<WarehouseDto> Warehouses
        {
            get => _warehouses;
            set { _warehouses = value; RaisePropertyChanged(() => Warehouses); }
        }
        
        /// <summary>
        /// Item picker whose SelectedItem becomes Filter.ItemId. InitializeInternal presets it from
        /// the incoming filter, and ClearFilter clears it.
        /// </summary>
        public SearchItemViewModel SearchItemViewModel { get; }

        /// <summary>
        /// Null until InitializeInternal assigns it, and set back to null by DestroyInternal.
        /// </summary>
        public SalesByItemSummaryReportCommissionDetailedViewModel CommissionDetailedViewModel { get; set; }
        
        public ObservableRangeCollection<WarehouseDto> SelectedWarehouses
        {
            get => _selectedWarehouses;
            set { _selectedWarehouses = value; RaisePropertyChanged(() => SelectedWarehouses); }
        }

        public SaleOrderShippingStatus? SelectedSaleOrderShippingStatus
        {
            get => _selectedSaleOrderShippingStatus;
            set { _selectedSaleOrderShippingStatus = value; RaisePropertyChanged(() => SelectedSaleOrderShippingStatus); }
        }

        public ObservableRangeCollection<NameDescriptionDto> ItemClasses
        {
            get => _itemClasses;
            set { _itemClasses = value; RaisePropertyChanged(() => ItemClasses); }
        }

        public ObservableRangeCollection<NameDescriptionDto> SelectedItemClasses
        {
            get => _selectedItemClasses;
            set { _selectedItemClasses = value; RaisePropertyChanged(() => SelectedItemClasses); }
        }

        public bool IncludeItemClasses
        {
            get => _includeItemClasses;
            set { _includeItemClasses = value; RaisePropertyChanged(() => IncludeItemClasses); }
        }

        public ObservableRangeCollection<BrandDto> Brands
        {
            get => _brands;
            set { _brands = value; RaisePropertyChanged(() => Brands); }
        }

        public ObservableRangeCollection<BrandDto> SelectedBrands
        {
            get => _selectedBrands;
            set { _selectedBrands = value; RaisePropertyChanged(() => SelectedBrands); }
        }

        public bool IncludeAllBrands
        {
            get => _includeAllBrands;
            set { _includeAllBrands = value; RaisePropertyChanged(() => IncludeAllBrands); }
        }

        public ObservableRangeCollection<CategoryDto> Categories
        {
            get => _categories;
            set { _categories = value; RaisePropertyChanged(() => Categories); }
        }

        public ObservableRangeCollection<CategoryDto> SelectedCategories
        {
            get => _selectedCategories;
            set { _selectedCategories = value; RaisePropertyChanged(() => SelectedCategories); }
        }

        public bool IncludeAllCategories
        {
            get => _includeAllCategories;
            set { _includeAllCategories = value; RaisePropertyChanged(() => IncludeAllCategories); }
        }

        public ObservableRangeCollection<NameDto> Departments
        {
            get => _departments;
            set { _departments = value; RaisePropertyChanged(() => Departments); }
        }

        public ObservableRangeCollection<NameDto> SelectedDepartments
        {
            get => _selectedDepartments;
            set { _selectedDepartments = value; RaisePropertyChanged(() => SelectedDepartments); }
        }

        public bool ExcludeInReview
        {
            get => _excludeInReview;
            set { _excludeInReview = value; RaisePropertyChanged(() => ExcludeInReview); }
        }

        public bool IncludeProforma
        {
            get => _includeProforma;
            set { _includeProforma = value; RaisePropertyChanged(() => IncludeProforma); }
        }

        public bool GroupByChannel
        {
            get => _groupByChannel;
            set { _groupByChannel = value; RaisePropertyChanged(() => GroupByChannel); }
        }

        public bool GroupByWholesale
        {
            get => _groupByWholesale;
            set { _groupByWholesale = value; RaisePropertyChanged(() => GroupByWholesale); }
        }

        public bool HideExcludeItems
        {
            get => _hideExcludeItems;
            set { _hideExcludeItems = value; RaisePropertyChanged(() => HideExcludeItems); }
        }

        /// <summary>
        /// ShowCommission and ShowCost are auto-properties that raise no change notification
        /// themselves, so InitializeInternal and ApplySearchParams raise it explicitly.
        /// </summary>
        public bool ShowCommission { get; set; }

        public bool ShowCost { get; set; }

        public decimal TotalOpenBalance
        {
            get => _totalOpenBalance;
            set { _totalOpenBalance = value; RaisePropertyChanged(() => TotalOpenBalance); }
        }

        public decimal TotalQtySold
        {
            get => _totalQtySold;
            set { _totalQtySold = value; RaisePropertyChanged(() => TotalQtySold); }
        }

        public decimal TotalQtyReturned
        {
            get => _totalQtyReturned;
            set { _totalQtyReturned = value; RaisePropertyChanged(() => TotalQtyReturned); }
        }

        public decimal TotalSales
        {
            get => _totalSales;
            set { _totalSales = value; RaisePropertyChanged(() => TotalSales); }
        }

        public decimal TotalCredits
        {
            get => _totalCredits;
            set { _totalCredits = value; RaisePropertyChanged(() => TotalCredits); }
        }

        public decimal TotalDiscount
        {
            get => _totalDiscount;
            set { _totalDiscount = value; RaisePropertyChanged(() => TotalDiscount); }
        }

        public decimal Total
        {
            get => _total;
            set { _total = value; RaisePropertyChanged(() => Total); }
        }

        public decimal TotalGrossMargin
        {
            get => _totalGrossMargin;
            set { _totalGrossMargin = value; RaisePropertyChanged(() => TotalGrossMargin); }
        }

        public decimal TotalCOGS
        {
            get => _totalCOGS;
            set { _totalCOGS = value; RaisePropertyChanged(() => TotalCOGS); }
        }

        public decimal TotalLandedCost
        {
            get => _totalLandedCost;
            set { _totalLandedCost = value; RaisePropertyChanged(() => TotalLandedCost); }
        }

        public decimal TotalGrossMarginPercent
        {
            get => _totalGrossMarginPercent;
            set { _totalGrossMarginPercent = value; RaisePropertyChanged(() => TotalGrossMarginPercent); }
        }

        public decimal? TotalCommission
        {
            get => _totalCommission;
            set { _totalCommission = value; RaisePropertyChanged(() => TotalCommission); }
        }

        public decimal TotalCost
        {
            get => _totalCost;
            set { _totalCost = value; RaisePropertyChanged(() => TotalCost); }
        }

        /// <summary>
        /// The private field behind this can only be changed by SelectionChanged and ClearFilter,
        /// so it does not follow a reload of Items on its own.
        /// </summary>
        public bool SelectAll => _selectAll;

        #endregion

        #region Public Methods

        /// <summary>
        /// Recomputes SelectAll from the rows' Selected flags and refreshes command availability.
        /// Enumerable.All returns true for an empty sequence, so with no rows loaded SelectAll
        /// becomes true. With three rows of which one is unselected, it becomes false.
        /// </summary>
        public void SelectionChanged()
        {
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);

            RaiseCanExecuteChanged();
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Returns a new Guid on every call, so two calls with the same view parameters never
        /// produce equal ids.
        /// </summary>
        public override object GetHashId(ViewParams viewParams)
        {
            return Guid.NewGuid();
        }

        /// <summary>
        /// After a load, fills Commission for rows not yet marked CommissionInitialized, and only
        /// when ShowCommission is on. Rows that already have their commission are left alone, so
        /// rows added by a later load are the only ones fetched for.
        /// </summary>
        protected override async Task ActionAfterLoad(bool concat)
        {
            if (ShowCommission)
            {
                var notInitializedCommissionItems = Items
                    .Where(x => !x.CommissionInitialized).ToList();

                // Keys from all pending rows go into one list so commissions are fetched with a
                // single service call. Rows whose OrderItemIds is null or empty add no keys.
                var itemOrderKeys = notInitializedCommissionItems
                    .Where(x => x.Model.OrderItemIds?.Count > 0)
                    .SelectMany(x => x.Model.OrderItemIds)
                    .ToList();

                var commissions = await _commissionService.LoadCommissionsForOrderItems(itemOrderKeys);

                foreach (var notInitializedCommissionItem in notInitializedCommissionItems)
                {
                    // A commission belongs to a row when both its OrderItemId and its Type match
                    // one of the row's keys. The same id under a different business object type is
                    // not counted.
                    var appliedCommissions = commissions.WhereInBy(notInitializedCommissionItem.Model.OrderItemIds,
                        (commission, itemId) =>
                            commission.OrderItemId == itemId.Id &&
                            commission.Type == itemId.BusinessObjectType).ToList();

                    // A row gets null when none of its matched commissions has a value, and
                    // otherwise the sum with missing values counted as zero. For example, matches
                    // of 5, null and 3 give 8, while no matches or only nulls give null. This
                    // keeps "no commission" apart from a zero total.
                    notInitializedCommissionItem.Commission = !appliedCommissions.Any(x => x.Commission != null)
                    ? null
                        : appliedCommissions.Sum(x => x.Commission ?? 0);
                }
            }
        }

        /// <summary>
        /// Runs the base handling first. Then, when the view parameters carry a
        /// CustomerSalesRepSummaryFilter under InputFilterParams, it keeps that filter for
        /// InitializeInternal and presets the date range from its DateFrom and DateTo.
        /// InitializeInternal reads _initFilter, so the presets apply only if this method ran
        /// before it.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            base.InitViewParamsInternal();

            if (ViewParams.HasValue<CustomerSalesRepSummaryFilter>("InputFilterParams"))
            {
                var filter = ViewParams.Get<CustomerSalesRepSummaryFilter>("InputFilterParams");
                _initFilter = filter;

                // An optional sales rep under InputModel becomes the single selected rep.
                // InitializeInternal replaces this selection when the filter also lists
                // SalesRepIds.
                var rep = ViewParams.Get<SalesRepresentativeDto>("InputModel");

                if (rep != null)
                {
                    var collection = new ObservableRangeCollection<SalesRepresentativeDto>();
                    collection.Add(rep);
                    SelectedSalesReps = collection;
                }

                InitDateRange = new OMS.Shared.Common.DateRange.DateRange()
                {
                    StartDate = filter.DateFrom,
                    EndDate = filter.DateTo
                };
            }
        }

        /// <summary>
        /// Loads every lookup list and then applies the selections carried by _initFilter; a null
        /// filter leaves the defaults. Order matters here. Each selection is matched against a list
        /// loaded earlier in this method, and sales reps are matched only after
        /// InitializeSalesRepsInternal. Sizes and colors are matched only after the base
        /// initialization has been awaited. The commission detail view model is initialized before
        /// it is published.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await _commissionDetailedViewModel.Initialize();
            CommissionDetailedViewModel = _commissionDetailedViewModel;

            // The backing field is set here. A few lines below, the property setter applies the
            // incoming filter value, or the company default when there is no filter.
            _hideExcludeItems = _initFilter?.HideExcludeItems ?? false;
            
            // The company settings loaded here also decide which warehouse allocation type the
            // dropdown is limited to.
            var companySettings = await _companySettingsProvider.Get();

            // When the settings allow store-in-store warehouses in the dropdown, null is passed
            // instead of WarehouseAllocationType.Warehouse.
            var warehouses = await _warehouseService.GetAllByAllocationType(companySettings.ShowWarehouseTypeStoreInStoreDropdown
                    ? (WarehouseAllocationType?)null
                    : WarehouseAllocationType.Warehouse);

            // The company default is used only when no incoming filter supplies a
            // HideExcludeItems value.
            HideExcludeItems = _initFilter?.HideExcludeItems ?? companySettings.HideExcludeItemsByDefault;
            Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);

            // Only warehouses from the list just loaded can be selected, matched by Id against the
            // filter's WarehouseIds.
            if (_initFilter?.WarehouseIds?.Count > 0)
            {
                var selectedWarehouse = Warehouses
                    .WhereInBy(_initFilter.WarehouseIds,
                        (warehouse, id) => warehouse.Id == id)
                    .ToList();
                SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>(selectedWarehouse);
            }

            // Must run before the rep presets below, which match against SalesReps and
            // AltSalesReps.
            await InitializeSalesRepsInternal();

            // A pseudo entry with Id -1 is appended so the user can choose customers without a
            // type. Once selected, its -1 goes into Filter.CustomerTypesIds like any real id. The
            // item class, brand, category and department lists below get the same kind of -1
            // entry.
            var customerTypes = (await _customerTypeService.GetAll(false)).ToList();
            customerTypes.Add(new CustomerTypeDto { Id = -1, Name = "NO Customer Type" });
            CustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(customerTypes);

            // The item search is preset from the filter's ItemId, and ApplySearchParams later
            // reads the selected item back into Filter.ItemId.
            if (_initFilter?.ItemId != null)
                await SearchItemViewModel.SetItemIdAsync(_initFilter.ItemId);

            // These presets skip entries with a null Id and use Contains on the filter's id list.
            // A null or empty id list leaves the current selection untouched.
            if (_initFilter?.CustomerTypesIds?.Count > 0)
            {
                var selectedCustomerTypes = CustomerTypes
                    .Where(x => x.Id != null && _initFilter.CustomerTypesIds.Contains(x.Id.Value)).ToList();
                SelectedCustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(selectedCustomerTypes);
            }

            if (_initFilter?.SalesRepIds?.Count > 0)
            {
                var selectedSalesReps = SalesReps
                    .Where(x => x.Id != null && _initFilter.SalesRepIds.Contains(x.Id.Value)).ToList();
                SelectedSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(selectedSalesReps);
            }

            if (_initFilter?.AltSalesRepIds?.Count > 0)
            {
                var selectedAltSalesReps = AltSalesReps
                    .Where(x => x.Id != null && _initFilter.AltSalesRepIds.Contains(x.Id.Value)).ToList();
                SelectedAltSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(selectedAltSalesReps);
            }

            // Selected channels are written to the inherited selectedChannels member directly
            // rather than through a property.
            if (_initFilter?.ChannelIds?.Count > 0)
            {
                var selectedChannels = Channels
                    .Where(s => s.Id != null)
                    .Where(s => _initFilter.ChannelIds.Contains(s.Id.Value))
                    .Select(s => s);

                this.selectedChannels = new ObservableCollection<ECommerceChannelListItemDto>(selectedChannels);
            }

            // Loads the customer named by the CustomerId view parameter into the backing field,
            // which skips the setter's unawaited command start. It then awaits the preset command
            // directly, so that command finishes before the rest of initialization.
            var customerIdFilter = ViewParams.Get<long?>("CustomerId");

            if (customerIdFilter != null)
            {
                _selectedCustomer = await _customerService.LoadById(customerIdFilter.Value, false);
                await _presetSubCustomersOnReportsCommand.ExecuteAsync(this);
            }

            var itemClasses = (await _itemClassService.GetAll()).ToList();
            itemClasses.Add(new ItemClassDto() { Id = -1, Name = "NO Item Class" });
            ItemClasses = new ObservableRangeCollection<NameDescriptionDto>(itemClasses);

            var brands = (await _brandService.GetAll()).ToList();
            brands.Add(new BrandDto() { Id = -1, Name = "NO Brand" });
            Brands = new ObservableRangeCollection<BrandDto>(brands);

            var categories = (await _categoryService.GetAll(false, false)).ToList();
            categories.Add(new CategoryDto() { Id = -1, Name = "NO Category" });
            Categories = new ObservableRangeCollection<CategoryDto>(categories);

            var departments = await _departmentService.GetAll();
            departments.Add(new DepartmentDto() { Id = -1, Name = "NO Department" });
            Departments = new ObservableRangeCollection<NameDto>(departments);

            // The include-all flags are written to backing fields without change notification,
            // while ExcludeInReview, IncludeProforma and ExcludeChannels go through their setters.
            _includeAllBrands = _initFilter?.IncludeAllBrands ?? false;
            _includeAllCategories = _initFilter?.IncludeAllCategories ?? false;
            _includeItemClasses = _initFilter?.IncludeAllItemClasses ?? false;
            ExcludeInReview = _initFilter?.ExcludeInReview ?? false;
            // IncludeProforma is true only when the filter exists and its ExcludeProforma is
            // false. With no filter, null == false evaluates to false, so Filter.ExcludeProforma
            // ends up true by default.
            IncludeProforma = _initFilter?.ExcludeProforma == false;
            ExcludeChannels = _initFilter?.ExcludeChannels ?? false;
            // ShowCost is an auto-property, so the notification on the next line is raised by
            // hand.
            ShowCost = _initFilter?.ShowCost ?? false;
            RaisePropertyChanged(() => ShowCost);

            if (_initFilter?.ItemClassIds?.Count > 0)
            {
                var selectedItemClasses = ItemClasses
                    .WhereInBy(_initFilter.ItemClassIds,
                        (itemClass, id) => itemClass.Id == id)
                    .ToList();
                SelectedItemClasses = new ObservableRangeCollection<NameDescriptionDto>(selectedItemClasses);
            }

            if (_initFilter?.BrandIds?.Count > 0)
            {
                var selectedBrands = Brands
                    .WhereInBy(_initFilter.BrandIds,
                        (brand, id) => brand.Id == id)
                    .ToList();
                SelectedBrands = new ObservableRangeCollection<BrandDto>(selectedBrands);
            }

            if (_initFilter?.CategoryIds?.Count > 0)
            {
                var selectedCategories = Categories
                    .WhereInBy(_initFilter.CategoryIds,
                        (category, id) => category.Id == id)
                    .ToList();
                SelectedCategories = new ObservableRangeCollection<CategoryDto>(selectedCategories);
            }

            if (_initFilter?.DepartmentIds?.Count > 0)
            {
                var selectedDepartments = Departments
                    .WhereInBy(_initFilter.DepartmentIds,
                        (department, id) => department.Id == id)
                    .ToList();
                SelectedDepartments = new ObservableRangeCollection<NameDto>(selectedDepartments);
            }

            // The base initialization runs after this class's own lists are set. The size and
            // color presets below read Sizes and Colors only after it returns.
            await base.InitializeInternal();

            // Unlike the other presets, sizes and colors are assigned as plain lists built by
            // ToList.
            if (_initFilter?.SizeIds?.Count > 0)
            {
                SelectedSizes = Sizes
                    .WhereInBy(_initFilter.SizeIds,
                        (size, id) => size.Id == id)
                    .ToList();
            }

            if (_initFilter?.ColorIds?.Count > 0)
            {
                SelectedColors = Colors
                    .WhereInBy(_initFilter.ColorIds,
                        (color, id) => color.Id == id)
                    .ToList();
            }

            return true;
        }

        /// <summary>
        /// Wraps each result in an item view model resolved from the dependency container and
        /// linked back to this report. Select is deferred, so the item view models are created when
        /// the sequence is enumerated, and enumerating it twice creates a second set.
        /// </summary>
        protected override IEnumerable<SalesByCustomerSummaryReportItemViewModel> MapSearchResultToItems(
            IEnumerable<CustomerSalesRepSummaryListItemDto> items)
        {
            return items.Select(x =>
            {
                var result = DependencyLocatorBase.DependencyContainer.Resolve<SalesByCustomerSummaryReportItemViewModel>();
                result.ParentViewModel = this;
                result.Model = x;
                return result;
            });
        }

        /// <summary>
        /// Copies the current screen state into Filter before a search. Every id list drops entries
        /// with a null Id. A null selection gives a null list, while an empty selection gives an
        /// empty list. GroupByCustomer is always true here, and ExcludeProforma is the inverse of
        /// IncludeProforma.
        /// </summary>
        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();
            Filter.CustomerIds = CustomerIds;
            Filter.SalesRepIds = SelectedSalesReps?.Where(x => x.Id != null).Select(x => x.Id!.Value).ToList();
            Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id != null).Select(x => x.Id!.Value).ToList();
            Filter.SaleOrderShippingStatus = SelectedSaleOrderShippingStatus;
            Filter.GroupByCustomer = true;
            Filter.ExcludeInReview = ExcludeInReview;
            Filter.ExcludeProforma = !IncludeProforma;
            Filter.ShowCost = ShowCost;
            Filter.CustomerTypesIds = SelectedCustomerTypes?.Where(x => x.Id != null).Select(x => x.Id!.Value).ToList();
            Filter.ItemId = SearchItemViewModel?.SelectedItem?.Id;
            Filter.GroupByChannel = GroupByChannel;
            Filter.GroupByWholesale = GroupByWholesale;
            Filter.ExcludeChannels = ExcludeChannels;
            // Channel selection reaches the filter as customer ids extracted from the selected
            // channels rather than as channel ids.
            Filter.ChannelCustomerIds = SelectedChannels.ExtractCustomerIds();
            Filter.ItemClassIds = SelectedItemClasses?.Where(x => x.Id != null).Select(x => x.Id!.Value).ToList();
            Filter.BrandIds = SelectedBrands?.Where(x => x.Id != null).Select(x => x.Id!.Value).ToList();
            Filter.CategoryIds = SelectedCategories?.Where(x => x.Id != null).Select(x => x.Id!.Value).ToList();
            Filter.DepartmentIds = SelectedDepartments?.Where(x => x.Id != null).Select(x => x.Id!.Value).ToList();
            Filter.IncludeAllBrands = IncludeAllBrands;
            Filter.IncludeAllCategories = IncludeAllCategories;
            Filter.IncludeAllItemClasses = IncludeItemClasses;
            Filter.ShowCommission = ShowCommission;
            Filter.HideExcludeItems = HideExcludeItems;

            // Taken from the inherited user selection; null when no user is chosen.
            Filter.CreatedBy = SelectedUser?.Id;
            Filter.AltSalesRepIds = SelectedAltSalesReps?.Where(x => x.Id != null).Select(x => x.Id!.Value).ToList();

            // ShowCost and ShowCommission do not notify on their own, and several columns from
            // InitColumnPicker are shown by conditions on them. So notifications are raised and
            // the column selector is refreshed after every filter update.
            RaisePropertyChanged(nameof(ShowCost));
            RaisePropertyChanged(() => ShowCommission);
            ColumnSelector.Refresh();
        }
        
        /// <summary>
        /// Resets the base filter and every selection and flag owned by this class, then reloads
        /// data. HideExcludeItems becomes false here, not the company default that
        /// InitializeInternal applies.
        /// </summary>
        protected override async Task ClearFilter()
        {
            await base.ClearFilter();
            // Goes through the setter, so clearing the customer also starts the sub-customer
            // preset command unawaited.
            SelectedCustomer = null;
            SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
            ExcludeInReview = false;
            IncludeProforma = false;
            SelectedCustomerTypes = new ObservableRangeCollection<CustomerTypeDto>();
            GroupByChannel = false;
            GroupByWholesale = false;
            SelectedSaleOrderShippingStatus = null;
            SelectedItemClasses = new ObservableRangeCollection<NameDescriptionDto>();
            SelectedBrands = new ObservableRangeCollection<BrandDto>();
            SelectedCategories = new ObservableRangeCollection<CategoryDto>();
            SelectedDepartments = new ObservableRangeCollection<NameDto>();
            IncludeAllBrands = false;
            IncludeAllCategories = false;
            IncludeItemClasses = false;
            HideExcludeItems = false;

            _selectAll = false;
            RaisePropertyChanged(() => SelectAll);
            SearchItemViewModel?.Clear();

            // The reload runs only after every reset above, so it searches with the cleared state.
            await RefreshData();
        }

        /// <summary>
        /// Loads the report totals for the current Filter and then the commission total.
        /// </summary>
        protected override async Task RefreshCounters()
        {
            var res = await _reportService.LoadCustomerSalesRepSummaryReportTotals(Filter);

            // A null response returns early. The previous totals and commission total stay as they
            // were, and no commission request is made.
            if (res == null)
                return;

            TotalQtySold = res.TotalQtySold;
            TotalQtyReturned = res.TotalQtyReturned;
            TotalSales = res.TotalSales;
            TotalCredits = res.TotalCredits;
            TotalDiscount = res.TotalDiscount;
            Total = res.Total;
            TotalOpenBalance = res.OpenBalance;
            TotalCost = res.TotalCost;
            TotalCOGS = res.TotalCOGS;
            // These values are set from the response first. RefreshCommissionTotal then lowers
            // them by the commission, so it has to run after these assignments and only once per
            // response.
            TotalGrossMargin = res.TotalGrossMargin;
            TotalGrossMarginPercent = res.TotalGrossMarginPercent;
            TotalLandedCost = res.TotalLandedCost;

            // The commission total is awaited, so any exception it throws reaches the caller.
            await RefreshCommissionTotal();
        }

        /// <summary>
        /// Builds the column list for the column selector. The second Map argument is true for
        /// every column except Commission. Some columns also get a condition that reads a current
        /// flag: the cost columns depend on ShowCost, Excluded Item Sales on HideExcludeItems, and
        /// Commission on both ShowCost and ShowCommission.
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            var columnSelectorList = new List<ColumnSelectorItemViewModel>();
            var column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Customer", true);
            columnSelectorList.Add(column);
            column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Rep", true);
            columnSelectorList.Add(column);
            column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Alternative Rep", true);
            columnSelectorList.Add(column);
            column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Qty Sold", true);
            columnSelectorList.Add(column);
            column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Sales", true);
            columnSelectorList.Add(column);
            column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Qty Returned", true);
            columnSelectorList.Add(column);
            column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Credits", true);
            columnSelectorList.Add(column);
            column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Sales Count", true);
            columnSelectorList.Add(column);
            column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Credits Count", true);
            columnSelectorList.Add(column);
            column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Discount", true);
            columnSelectorList.Add(column);
            column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Excluded Item Sales", true, () => HideExcludeItems);
            columnSelectorList.Add(column);
            column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Total Sale", true);
            columnSelectorList.Add(column);
            column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Customer Open Balance", true);
            columnSelectorList.Add(column);

            column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Shipping Charge", true, () => ShowCost);
            columnSelectorList.Add(column);

            column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Total Cost", true, () => ShowCost);
            columnSelectorList.Add(column);
            column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("COGS", true, () => ShowCost);
            columnSelectorList.Add(column);
            column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Landed Cost", true, () => ShowCost);
            columnSelectorList.Add(column);
            column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Commission", false, () => ShowCost && ShowCommission);
            columnSelectorList.Add(column);
            column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Channel Commission", true, () => ShowCost);
            columnSelectorList.Add(column);
            column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Channel Fee", true, () => ShowCost);
            columnSelectorList.Add(column);
            column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Freight Charge", true, () => ShowCost);
            columnSelectorList.Add(column);
            column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Other Cost", true, () => ShowCost);
            columnSelectorList.Add(column);
            column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Net Total", true, () => ShowCost);
            columnSelectorList.Add(column);
            column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Net %", true, () => ShowCost);
            columnSelectorList.Add(column);

            // The list is passed to ColumnSelector.Init under the
            // SalesByCustomerSummaryReportColumns key, and that call's result becomes this
            // method's result.
            return await ColumnSelector.Init(columnSelectorList, "SalesByCustomerSummaryReportColumns");
        }
        /// <summary>
        /// Destroys the commission detail view model and clears the reference, so a second call
        /// skips it. The column selector is destroyed when present.
        /// </summary>
        protected override void DestroyInternal()
        {
            base.DestroyInternal();

            if (CommissionDetailedViewModel != null)
            {
                CommissionDetailedViewModel.Destroy();
                CommissionDetailedViewModel = null;
            }

            ColumnSelector?.Destroy();
        }
        #endregion

        #region Private Methods


        /// <summary>
        /// Recomputes the commission total and folds it into the gross margin. The total is cleared
        /// and the version bumped before anything else, so a call with ShowCommission off still
        /// invalidates any earlier request still awaiting its response.
        /// </summary>
        private async Task RefreshCommissionTotal()
        {
            TotalCommission = null;
            var version = ++_commissionTotalVersion;

            if (!ShowCommission)
                return;

            var totalCommission = await _reportService.LoadCustomerSalesRepSummaryReportCommissionTotal(Filter);
            // A changed version means a newer call started during the await, so this result is
            // dropped and the newer call sets the totals.
            if (version != _commissionTotalVersion)
                return;
            TotalCommission = totalCommission;

            // Worked example: sales 1000, credits 200, and a margin of 300 with a commission of
            // 40. The margin becomes 260, and the percent is 260 / 800 * 100 = 32.5.
            TotalGrossMargin -= TotalCommission ?? 0;

            var totalSales = TotalSales - TotalCredits;

            // When sales equal credits the divisor would be zero, so 100 is used instead. A margin
            // of -50 then gives -50 / 100 * 100 = -50.
            totalSales = totalSales != 0 ? totalSales : 100;
            TotalGrossMarginPercent = TotalGrossMargin / totalSales * 100;
        }

        /// <summary>
        /// Pages customer search results. A request with Skip 0 replaces the list, and any later
        /// page is appended to it. Returns whether this page had any results.
        /// </summary>
        private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
        {
            var res = await _customerService.SearchCustomersByName(filter, true);

            if (filter.Skip == 0)
            {
                Customers = new ObservableRangeCollection<CustomerShortDto>(res);
            }
            else
            {
                Customers.AddRange(res);
            }

            return res.Any();
        }

        /// <summary>
        /// Searching is allowed only when a date range view model exists and reports that it can
        /// search.
        /// </summary>
        private bool CanSearch()
        {
            return ListFilterDateRange?.CanSearch() ?? false;
        }

        #endregion

        #region Export Commands

        /// <summary>
        /// Asks for a target file named after the selected customer, or the all-customers text when
        /// none is selected. It then writes the export for the current Filter and the selected
        /// report columns, and opens the file. Cancelling the dialog does nothing.
        /// </summary>
        private async Task ExportExcel()
        {
            var saveFileDialog = new SaveFileDialog
            {
                Filter = string.Format(Utils.FileFilterStrings.Reports, Utils.FileFilterStrings.Xlsx),
                FileName = string.Format(OMS.Utils.ExcelTexts.ReportsFile_Name, "Sales By Customer",
                    $"{SelectedCustomer?.Name ?? ExcelTexts.AllCustomer}"),
                OverwritePrompt = true
            };

            if (saveFileDialog.ShowDialog() == true)
            {
                // Reads Filter as it stands, and this class updates Filter only in
                // ApplySearchParams. The column list comes from the column selector, so hidden
                // columns are passed as the selector reports them.
                await using var stream = await _reportService.ExportCustomerSalesRepSummaryReport(
                    Filter,
                    ColumnSelector.GetReportColumnList());

                // The file is created before the stream is checked, so a null response from the
                // service still leaves an empty file, which is then opened.
                await using var file = new FileStream(saveFileDialog.FileName, FileMode.Create, FileAccess.Write);

                if (stream != null)
                    await stream.CopyToAsync(file);

                await NavigationManager.OpenFilePath(saveFileDialog.FileName);
            }
        }

        private async Task ExportExcelGroupedByDateType()
        {
            // The date grouping is asked for before the save dialog, so it is chosen even when the
            // save is then cancelled. This export does not take the column selection.
            var dashboardDateType = await _dialogHelper.GeDashboardDateType();

            var saveFileDialog = new SaveFileDialog
            {
                Filter = string.Format(OMS.Utils.FileFilterStrings.Reports, OMS.Utils.FileFilterStrings.Xlsx),
                FileName = string.Format(OMS.Utils.ExcelTexts.ReportsFile_Name, "Sales By Customer",
                    $"{SelectedCustomer?.Name ?? ExcelTexts.AllCustomer}"),
                OverwritePrompt = true
            };

            if (saveFileDialog.ShowDialog() == true)
            {
                await using var stream =
                    await _reportService.ExportSalesByCutomerRepSummaryGroupByDateTypeReport(Filter, dashboardDateType);

                await using var file = new FileStream(saveFileDialog.FileName, FileMode.Create, FileAccess.Write);

                if (stream != null)
                    await stream.CopyToAsync(file);

                await NavigationManager.OpenFilePath(saveFileDialog.FileName);
            }
        }

        /// <summary>
        /// Same flow as ExportExcel for the grouped-by-item export, with the same default file name
        /// and without the column selection.
        /// </summary>
        private async Task ExportSalesByCustomerSummaryGroupedByItemExcel()
        {
            var saveFileDialog = new SaveFileDialog
            {
                Filter = string.Format(Utils.FileFilterStrings.Reports, Utils.FileFilterStrings.Xlsx),
                FileName = string.Format(OMS.Utils.ExcelTexts.ReportsFile_Name, "Sales By Customer",
                    $"{SelectedCustomer?.Name ?? ExcelTexts.AllCustomer}"),
                OverwritePrompt = true
            };

            if (saveFileDialog.ShowDialog() == true)
            {
                await using var stream =
                    await _reportService.ExportCustomerSalesRepSummaryGroupedByItemReport(
                        Filter);

                await using var file = new FileStream(saveFileDialog.FileName, FileMode.Create, FileAccess.Write);

                if (stream != null)
                    await stream.CopyToAsync(file);

                await NavigationManager.OpenFilePath(saveFileDialog.FileName);
            }
        }

        #endregion

        #region Report Items Commands

        /// <summary>
        /// Opens the customer detail report for the selected row, building a new detail filter from
        /// the current screen selections rather than copying Filter. Nothing happens when no row is
        /// selected.
        /// </summary>
        private async Task OpenDetailReport()
        {
            if (SelectedModel == null)
                return;

            var channels = await BuildChannelsFilterAsync();

            // The sales rep comes from the row itself, and is null when the row has none.
            // Alternative reps also come from the row, and a row with none sends the single id -1.
            // Channel item rows force ExcludeChannels on even when the screen has it off. Only
            // ItemId is taken from Filter.
            var itemDetailFilter = new CustomerSalesRepItemDetailFilter
            {
                DateFrom = ListFilterDateRange?.DateRange?.StartDate,
                DateTo = ListFilterDateRange?.DateRange?.EndDate,
                WarehouseIds = SelectedWarehouses?.Where(x => x.Id != null).Select(x => x.Id!.Value).ToList(),
                SalesRepIds = SelectedModel.Model.SalesRepId != null ? new List<long> { SelectedModel.Model.SalesRepId.Value } : null,
                AltSalesRepIds = SelectedModel.AltSalesReps.IsEmpty() ? new List<long>() { -1 } : SelectedModel.AltSalesReps.Where(x => x.Id != null).Select(x => x.Id!.Value).ToList(),
                ShowCost = ShowCost,
                ExcludeInReview = ExcludeInReview,
                ExcludeProforma = !IncludeProforma,
                ExcludeChannels = ExcludeChannels || SelectedModel.RowType == SalesByCustomerSummaryRowType.ChannelItem,
                ChannelCustomerIds = channels.ExtractCustomerIds(),
                ItemId = Filter.ItemId,
                ItemClassIds = SelectedItemClasses?.Where(x => x.Id != null).Select(x => x.Id!.Value).ToList(),
                BrandIds = SelectedBrands?.Where(x => x.Id != null).Select(x => x.Id!.Value).ToList(),
                CategoryIds = SelectedCategories?.Where(x => x.Id != null).Select(x => x.Id!.Value).ToList(),
                DepartmentIds = SelectedDepartments?.Where(x => x.Id != null).Select(x => x.Id!.Value).ToList(),
                IncludeAllItemClasses = IncludeItemClasses,
                IncludeAllBrands = IncludeAllBrands,
                IncludeAllCategories = IncludeAllCategories,
                ShowCommission = ShowCommission,
                HideExcludeItems = HideExcludeItems,
                SaleOrderShippingStatus = SelectedSaleOrderShippingStatus,
                SizeIds = SelectedSizes.NotEmptyList(x => x.Id),
                ColorIds = SelectedColors.NotEmptyList(x => x.Id),
                CreatedBy = SelectedUser?.Id,
            };

            // Only customer rows pass their Id as the customer; for every other row type
            // SetCustomer receives null.
            itemDetailFilter.SetCustomer(SelectedModel.RowType == SalesByCustomerSummaryRowType.Customer ? SelectedModel.Id : null);

            // The filter, and for customer rows the customer id, are written into this view's
            // ViewParams before navigating.
            ViewParams["InputFilterParams"] = itemDetailFilter;

            if (SelectedModel.Id != null && SelectedModel.RowType == SalesByCustomerSummaryRowType.Customer)
            {
                ViewParams["CustomerId"] = SelectedModel.Id.Value;
            }

            _navigationExplorer.ShowSalesByCustomerDetail();
        }

        /// <summary>
        /// Opens the item summary report for the selected row. Unlike OpenDetailReport, reps and
        /// customer types come from the screen selections rather than the row, and the item comes
        /// straight from the item search. IncludeProforma is also passed as is rather than inverted
        /// into ExcludeProforma.
        /// </summary>
        private async Task OpenSalesByItemSummaryReport()
        {
            if (SelectedModel == null)
                return;

            var channels = await BuildChannelsFilterAsync();

            var viewParams = ViewParams;
            viewParams["InputFilterParams"] = new SalesByItemDetailReportInitModel
            {
                DateFrom = ListFilterDateRange?.DateRange?.StartDate,
                DateTo = ListFilterDateRange?.DateRange?.EndDate,
                WarehouseIds = SelectedWarehouses?.Where(x => x.Id != null).Select(x => x.Id!.Value).ToList(),
                ExcludeChannels = ExcludeChannels || SelectedModel.RowType == SalesByCustomerSummaryRowType.ChannelItem,
                ChannelIds = channels?.Where(x => x.Id != null).Select(x => x.Id!.Value).ToList(),
                CustomerTypes = SelectedCustomerTypes?.Where(x => x.Id != null).Select(x => x.Id!.Value).ToList(),
                SalesRepIds = SelectedSalesReps?.Where(x => x.Id != null).Select(x => x.Id!.Value).ToList(),
                AltSalesRepIds = SelectedAltSalesReps?.Where(x => x.Id != null).Select(x => x.Id!.Value).ToList(),
                ShowCommission = ShowCommission,
                ItemId = SearchItemViewModel.SelectedItem?.Id,
                ShowCost = ShowCost,
                SaleOrderShippingStatus = SelectedSaleOrderShippingStatus,
                HideExcludeItems = HideExcludeItems,
                ExcludeInReview = ExcludeInReview,
                IncludeProforma = IncludeProforma
            };

            // As in OpenDetailReport, only customer rows with an Id add the CustomerId parameter.
            if (SelectedModel.Id != null && SelectedModel.RowType == SalesByCustomerSummaryRowType.Customer)
            {
                ViewParams["CustomerId"] = SelectedModel.Id.Value;
            }

            _navigationExplorer.ShowSalesByItemSummary();
        }

        /// <summary>
        /// Chooses the channels for a drill-down by row type. A channel order type row gets the
        /// channels whose Name equals the row's name, and a channel customer row gets every
        /// channel. Any other row gets the screen's selected channels, or an empty list when none
        /// are selected. SelectedModel must be non-null, and both callers check it.
        /// </summary>
        private async Task<IList<ECommerceChannelListItemDto>> BuildChannelsFilterAsync()
        {
            // All channels are fetched with Take set to int.MaxValue before the row type is
            // checked, so the call is made even when its result ends up unused.
            var allChannels = await ECommerceChannelService.Search(new SearchFilterModel()
            {
                Skip = 0, Take = int.MaxValue
            });

            var channels = new List<ECommerceChannelListItemDto>();

            if (SelectedModel.RowType == SalesByCustomerSummaryRowType.ChannelOrderType)
            {
                channels.AddRange(allChannels.Where(x => x.Name == SelectedModel.Model.Name));
            }
            else if (SelectedModel.RowType == SalesByCustomerSummaryRowType.ChannelCustomer)
            {
                channels.AddRange(allChannels);
            }
            else if (SelectedChannels?.Count > 0)
            {
                channels.AddRange(SelectedChannels);
            }

            return channels;
        }

        #endregion
    }
}
