/*
 * Drives the sales-by-size summary report screen: it loads the filter dictionaries, turns the
 * user's selections into a size-grouped filter, fills result rows and totals, exports to Excel,
 * and opens a detail report for one row. InitViewParamsInternal runs first and may capture an
 * incoming filter, which InitializeInternal then uses to preselect warehouses, customer types,
 * sales reps, channels and sizes before the base initialization runs. ApplySearchParams copies the
 * current selections into Filter, and RefreshCounters, ExportExcel and OpenDetailReport all read
 * from that Filter. ClearFilter resets the selections and reloads the data.
 */
using Microsoft.VisualStudio.Threading;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Client.Data;
using OMS.Domain.Models.Filter;
using OMS.ECommerce.Models.Channel;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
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
using OMS.Reports.Client.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.ECommerce;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item;
using OMS.ViewModels.Reports.Commands;
using OMS.ViewModels.Reports.SalesByItemSummaryReport.CommissionDetailed;
using OMS.Core.Base.Security;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.Core.Providers;
using static OMS.ViewModels.Core.Locators.DependencyLocatorBase;

namespace OMS.ViewModels.Reports.SalesBySizeSummaryReport
{
    /// <summary>
    /// Summary report view model that adds dictionary filters, customer filters, totals and column
    /// selection on top of the sales-rep report base, with each result row wrapped in a
    /// SalesBySizeSummaryReportItemViewModel.
    /// </summary>
    public class SalesBySizeSummaryReportViewModel :
        BaseSalesRepReportViewModel<SalesByItemDictionariesSummaryListItemDto, SalesByItemDictionariesSummaryFilter,
            SalesBySizeSummaryReportItemViewModel>, ICustomerReportViewModel
    {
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
        private readonly PresetSubCustomersOnReportsCommand _presetSubCustomersOnReportsCommand;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
        private readonly CompanySettingsProvider _companySettingsProvider;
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
        /// Filter passed in under the "InputFilterParams" key; it stays null when the screen opens
        /// without one, and every later use checks for null.
        /// </summary>
        private SalesByItemDictionariesSummaryFilter _initFilter;
        private decimal _totalQtySold;
        private decimal _totalQtyReturned;
        private bool _includeAllItemClasses;
        private bool _includeAllBrands;
        private bool _includeAllCategories;
        private bool _hideExcludeItems;
        private bool _includeProforma;

        /// <summary>
        /// Keeps the services this screen uses itself and hands the shared ones to the base. The
        /// item search is set up here so it already points back to this view model before
        /// initialization.
        /// </summary>
        public SalesBySizeSummaryReportViewModel(ViewParams viewParams, ReportDataSourceService service,
            NavigationManager navigationManager, Messenger messenger, SalesRepresentativeService salesRepService,
            SecurityManager securityManager, ColumnSelectorViewModel columnSelector, ItemClassService itemClassService,
            BrandService brandService, CategoryService categoryService, DepartmentService departmentService,
            WarehouseService warehouseService, CustomerService customerService, CustomerTypeService customerTypeService,
            ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel, DialogHelper dialogHelper,
            NavigationExplorer navigationExplorer, SearchItemViewModel searchItemViewModel,
            SalesByItemSummaryReportCommissionDetailedViewModel commissionDetailedViewModel,
            ECommerceChannelService eCommerceChannelService,
            ICheckAdminVerificationManager checkAdminVerificationManager,
            PresetSubCustomersOnReportsCommand presetSubCustomersOnReportsCommand,
            DynamicDictionaryService dynamicDictionaryService,
            OMS.Remote.Services.User.UserService userService,
            CompanySettingsProvider companySettingsProvider)
            : base(viewParams, service, navigationManager, messenger, salesRepService, securityManager, eCommerceChannelService, dynamicDictionaryService, listFilterDateRangeRequiredViewModel, userService, navigationExplorer)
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
            // The item search reports to this screen as its parent, does not refresh on its own,
            // and also finds inactive items.
            SearchItemViewModel.ParentViewModel = this;
            SearchItemViewModel.IsNotNeedRefresh = true;
            SearchItemViewModel.SearchInactiveItem = true;
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand =>
            GetAsyncCommand(() => SearchCustomersByNameCommand, SearchCustomersByName);

        public DelegateCommand OpenDetailReportCommand => GetCommand(() => OpenDetailReportCommand, OpenDetailReport);
        private SearchItemViewModel _searchItemViewModel;
        public SearchItemViewModel SearchItemViewModel { get => _searchItemViewModel; set => SetProperty(() => SearchItemViewModel, ref _searchItemViewModel, value); }

        public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);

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
        /// The field is set first, and then the sub-customer preset command runs fire-and-forget.
        /// The setter returns before that command finishes, and any exception it raises is not
        /// observed here.
        /// </summary>
        public CustomerShortDto SelectedCustomer { get => _selectedCustomer; set { SetProperty(() => SelectedCustomer, ref _selectedCustomer, value); _presetSubCustomersOnReportsCommand.ExecuteAsync(this).Forget(); } }
        /// <summary>
        /// This list is sent to the filter as it stands in ApplySearchParams. It is not computed
        /// from SelectedCustomer in this class.
        /// </summary>
        public IList<long> CustomerIds { get; set; }

        public ObservableRangeCollection<CustomerTypeDto> CustomerTypes { get => _customerTypes; set => SetProperty(() => CustomerTypes, ref _customerTypes, value); }

        public ObservableRangeCollection<CustomerTypeDto> SelectedCustomerTypes { get => _selectedCustomerTypes; set => SetProperty(() => SelectedCustomerTypes, ref _selectedCustomerTypes, value); }

        public bool ExcludeInReview { get => _excludeInReview; set => SetProperty(() => ExcludeInReview, ref _excludeInReview, value); }
        public bool IncludeProforma { get => _includeProforma; set => SetProperty(() => IncludeProforma, ref _includeProforma, value); }
        public bool HideExcludeItems { get => _hideExcludeItems; set => SetProperty(() => HideExcludeItems, ref _hideExcludeItems, value); }
        /// <summary>
        /// Plain auto-property with no change notification; ApplySearchParams raises the
        /// notification for it.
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

        public void SelectionChanged()
        {
            // Enumerable.All returns true on an empty sequence, so SelectAll becomes true when
            // there are no rows at all.
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);

            // Commands whose availability depends on the row selection are asked to re-check it.
            RaiseCanExecuteChanged();
        }

        public override object GetHashId(ViewParams viewParams)
        {
            // Returns a new Guid on every call, so two sets of view parameters never map to the
            // same id.
            return Guid.NewGuid();
        }

        protected override void InitViewParamsInternal()
        {
            base.InitViewParamsInternal();

            // The incoming filter is optional. When present, its date range becomes the starting
            // range for the date filter.
            if (ViewParams.HasValue<SalesByItemDictionariesSummaryFilter>("InputFilterParams"))
            {
                _initFilter = ViewParams.Get<SalesByItemDictionariesSummaryFilter>("InputFilterParams");
                InitDateRange = new DateRange { StartDate = _initFilter.DateFrom, EndDate = _initFilter.DateTo };
            }
        }

        /// <summary>
        /// Order matters here. The dictionary lists are loaded first, then the company settings
        /// defaults are applied, then the values from the incoming filter, and the base
        /// initialization runs last, after every list and preselection is in place.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await InitializeSalesRepsInternal();
            var itemClasses = (await _itemClassService.GetAll()).ToList();
            // Appends a pseudo-entry with Id -1 so it can be picked like a real item class.
            // Because its Id has a value, the -1 passes through ApplySearchParams into
            // Filter.ItemClassIds. The same pattern repeats for brands, categories, departments
            // and customer types.
            itemClasses.Add(new ItemClassDto {Id = -1, Name = "NO Item Class"});
            ItemClasses = new ObservableRangeCollection<NameDescriptionDto>(itemClasses);
            var brands = (await _brandService.GetAll()).ToList();
            brands.Add(new BrandDto {Id = -1, Name = "NO Brand"});
            Brands = new ObservableRangeCollection<BrandDto>(brands);
            var categories = (await _categoryService.GetAll()).ToList();
            categories.Add(new CategoryDto {Id = -1, Name = "NO Category"});
            Categories = new ObservableRangeCollection<CategoryDto>(categories);
            var departments = (await _departmentService.Search(new DepartmentsFilter())).ToList();
            departments.Add(new DepartmentDto {Id = -1, Name = "NO Department"});
            Departments = new ObservableRangeCollection<NameDto>(departments);
            var customerTypes = await _customerTypeService.Search(new CustomerTypeFilter());
            var customerTypesList = customerTypes.ToList();
            customerTypesList.Add(new CustomerTypeDto {Id = -1, Name = "NO Customer Type"});
            CustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(customerTypesList);

            var settings = await _companySettingsProvider.Get();
            // Passes null in place of WarehouseAllocationType.Default when
            // ShowWarehouseTypeStoreInStoreDropdown is on, so the warehouse list is not narrowed
            // to the default allocation type.
            var warehouses = await _warehouseService.GetAllByAllocationType(settings.ShowWarehouseTypeStoreInStoreDropdown
                ? null
                : WarehouseAllocationType.Default);
            Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);

            // Company default for hiding excluded items. It is overwritten further down when an
            // incoming filter exists.
            HideExcludeItems = settings.HideExcludeItemsByDefault;

            // With no incoming filter or no sales rep ids, the ?. chain yields null, and null > 0
            // is false. Sales reps are preselected only when the user is allowed to change them.
            if (_initFilter?.SalesRepIds?.Count > 0 && CanChangeSalesRep)
            {
                var salesRepsList =
                    SalesReps.WhereInBy(_initFilter.SalesRepIds, (salesRep, id) => salesRep.Id == id).ToList();
                SelectedSalesReps =
                    new ObservableRangeCollection<SalesRepresentativeDto>(salesRepsList);
            }

            var customerId = ViewParams.Get<long?>("CustomerId");
            if (customerId != null)
            {
                var customer = await _customerService.LoadById(customerId.Value);

                // Sets the backing field instead of the property. The setter would start the
                // preset command fire-and-forget, so this way the command runs once and
                // initialization waits for it.
                _selectedCustomer = customer;

                await _presetSubCustomersOnReportsCommand.ExecuteAsync(this);
            }

            // Any() reached through ?. gives a bool?, so the result is compared to true to treat a
            // null list as false.
            if (_initFilter?.WarehouseIds?.Any() == true)
            {
                var selectedWarehouses = Warehouses
                    .WhereInBy(_initFilter.WarehouseIds, (warehouse, id) => warehouse.Id == id).ToList();
                SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>(selectedWarehouses);
            }

            if (_initFilter?.CustomerTypeIds?.Any() == true)
            {
                // Matches against the local customer type list, which also holds the Id -1 entry,
                // so a -1 in the incoming ids selects the "NO Customer Type" entry.
                var selectedCustomerTypes = customerTypesList
                    .WhereInBy(_initFilter.CustomerTypeIds, (customerType, id) => customerType.Id == id).ToList();
                SelectedCustomerTypes =
                    new ObservableRangeCollection<CustomerTypeDto>(selectedCustomerTypes);
            }

            if (_initFilter != null)
            {
                // These backing fields are written directly, without going through the property
                // setters, and they replace the company default set above.
                _hideExcludeItems = _initFilter.HideExcludeItems;
                excludeChannels = _initFilter.ExcludeChannels;
                // The filter stores the inverse flag. For example, ExcludeProforma = true gives
                // IncludeProforma = false, and ApplySearchParams inverts it back.
                _includeProforma = !_initFilter.ExcludeProforma;
                _excludeInReview = _initFilter.ExcludeInReview;
                if (_initFilter.ChannelCustomerIds?.Count > 0)
                {
                    // Only channels that have a CustomerId can match, because the incoming filter
                    // names channels by customer id.
                    var channels = Channels.Where(s => s.CustomerId.HasValue)
                        .Where(s => _initFilter.ChannelCustomerIds.Contains(s.CustomerId.Value)).Select(s => s);
                    selectedChannels = new ObservableCollection<ECommerceChannelListItemDto>(channels);
                }

                if (_initFilter.Ids?.Count > 0)
                {
                    // Each string may hold several ids separated by ';'. For example, "3; 7"
                    // splits into "3" and " 7", which are trimmed and parsed to 3 and 7. Text that
                    // is not a number makes Convert.ToInt64 throw.
                    var sizeIds = _initFilter.StringIds.SelectMany(x => x.Split(";")).Select(x => Convert.ToInt64(x.TrimStart())).ToList();
                    InitSizeIds = sizeIds;
                    IncludeAllSizes = true;
                }
            }
            
            return await base.InitializeInternal();
        }

        protected override IEnumerable<SalesBySizeSummaryReportItemViewModel> MapSearchResultToItems(
            IEnumerable<SalesByItemDictionariesSummaryListItemDto> items)
        {
            // Select is deferred, so each pass over the result resolves new row view models. Each
            // row is linked back to this screen and holds its DTO.
            var result = items.Select(x =>
            {
                var item = DependencyContainer.Resolve<SalesBySizeSummaryReportItemViewModel>();
                item.ParentViewModel = this;
                item.Model = x;
                return item;
            });

            return result;
        }

        /// <summary>
        /// Runs after the base has filled its own part of Filter. Every "Selected" list keeps only
        /// the entries that have an Id, and a null selection leaves the matching filter list null
        /// rather than empty.
        /// </summary>
        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();

            Filter.ItemClassIds = SelectedItemClasses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.BrandIds = SelectedBrands?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.CategoryIds = SelectedCategories?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.DepartmentIds = SelectedDepartments?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.SalesRepIds = SelectedSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            // Grouping is fixed to size whatever the selections are; that is what makes this the
            // by-size summary.
            Filter.GroupBy = GroupByReports.Size;
            Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.CustomerIds = CustomerIds;
            Filter.ChannelCustomerIds = SelectedChannels.ExtractCustomerIds();
            Filter.ExcludeChannels = ExcludeChannels;
            Filter.CustomerTypeIds = SelectedCustomerTypes?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.ExcludeInReview = ExcludeInReview;
            // IncludeProforma is shown to the user while the filter carries the opposite flag.
            Filter.ExcludeProforma = !IncludeProforma;
            Filter.ShowCost = ShowCost;
            // With no item picked, ItemId stays null.
            Filter.ItemId = SearchItemViewModel?.SelectedItem?.Id;
            Filter.IncludeAllBrands = IncludeAllBrands;
            Filter.IncludeAllCategories = IncludeAllCategories;
            Filter.IncludeAllItemClasses = IncludeAllItemClasses;
            Filter.HideExcludeItems = HideExcludeItems;
            Filter.CreatedBy = SelectedUser?.Id;
            Filter.AltSalesRepIds = SelectedAltSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();

            // ShowCost has no notifying setter, so its change is raised here. The column selector
            // is then refreshed so the cost columns, whose visibility reads ShowCost, are
            // evaluated again.
            RaisePropertyChanged(() => ShowCost);

            ColumnSelector.Refresh();
        }

        /// <summary>
        /// The base filter is reset first, then this screen's selections, and only after that is
        /// the data reloaded.
        /// </summary>
        protected override async Task ClearFilter()
        {
            await base.ClearFilter();
            SelectedItemClasses = new ObservableRangeCollection<NameDescriptionDto>();
            SelectedBrands = new ObservableRangeCollection<BrandDto>();
            SelectedCategories = new ObservableRangeCollection<CategoryDto>();
            SelectedDepartments = new ObservableRangeCollection<NameDto>();
            SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
            // Goes through the property, so the sub-customer preset command also runs for the
            // cleared customer.
            SelectedCustomer = null;
            SelectedCustomerTypes = new ObservableRangeCollection<CustomerTypeDto>();
            ExcludeInReview = false;
            IncludeProforma = false;
            HideExcludeItems = false;
            IncludeAllBrands = false;
            IncludeAllCategories = false;
            IncludeAllItemClasses = false;
            // SelectAll is read-only, so the field is reset and the change is raised by hand.
            _selectAll = false;
            RaisePropertyChanged(() => SelectAll);

            SearchItemViewModel?.Clear();
            await RefreshData();
        }

        protected override async Task RefreshCounters()
        {
            // Totals are fetched with the same Filter as the rows. A null response leaves the
            // previous totals showing.
            var totals = await _reportService.LoadSalesByItemDictionariesSummaryTotals(Filter);
            if (totals == null) return;
            TotalSales = totals.TotalSales;
            // The service's returns total is shown as credits.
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

        protected override async Task<bool> InitColumnPicker()
        {
            var columns = new List<ColumnSelectorItemViewModel>();

            // Local helper that resolves a new column view model, maps it and collects it. Without
            // a visibility function the column is not tied to ShowCost. Without a header function
            // the column name is used as given.
            void AddColumn(string name, Func<bool> isVisible = null, Func<string> header = null)
            {
                var column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                column.Map(name, true, isVisible, header);
                columns.Add(column);
            }

            // The header of the size column comes from SizeDictionaryName each time it is
            // evaluated, rather than from a fixed string.
            AddColumn("Size", null, () => SizeDictionaryName);
            AddColumn("Qty Sold");
            AddColumn("Sales");
            // Cost-related columns take the ShowCost callback, so their visibility follows that
            // flag after ColumnSelector.Refresh.
            AddColumn("Shipping Charge", () => ShowCost);
            AddColumn("Qty Returned");
            AddColumn("Credits");
            AddColumn("Discount");
            AddColumn("Total Sales");
            AddColumn("Total Cost", () => ShowCost);
            AddColumn("COGS", () => ShowCost);
            AddColumn("Landed Cost", () => ShowCost);
            AddColumn("Channel Commission", () => ShowCost);
            AddColumn("Channel Fee", () => ShowCost);
            AddColumn("Freight Charge", () => ShowCost);
            AddColumn("Other Cost", () => ShowCost);
            AddColumn("Net Total", () => ShowCost);
            AddColumn("Net %", () => ShowCost);

            // The string key names this report's column set for ColumnSelector.Init.
            return await ColumnSelector.Init(columns, "SalesBySizeSummaryReportColumns", true);
        }

        protected override void DestroyInternal()
        {
            base.DestroyInternal();
            // The column selector was injected but is torn down together with this screen.
            ColumnSelector?.Destroy();
        }

        private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
        {
            var customers = await _customerService.SearchCustomersByName(filter, true);

            // Skip of zero means a new search and replaces the list; any other value is a later
            // page and is appended. For example, a first call with Skip 0 loads the first page,
            // and a call with Skip 50 adds to it.
            if (filter.Skip == 0)
                Customers = new ObservableRangeCollection<CustomerShortDto>(customers);
            else
                Customers.AddRange(customers);

            // Returns false when the page came back empty.
            return customers.Any();
        }

        private bool CanSearch()
        {
            // A missing date range filter counts as not searchable.
            return ListFilterDateRange?.CanSearch() ?? false;
        }

        /// <summary>
        /// Shows the screen as busy while the export is made.
        /// </summary>
        private void SendProcessingState()
        {
            Wait(true);
        }

        /// <summary>
        /// Ends the busy state and tells the user the export is done.
        /// </summary>
        private void SendSuccessState()
        {
            Wait(false);
            _dialogHelper.ShowDialogExport();
        }

        private async Task ExportExcel()
        {
            var sfd = new SaveFileDialog
            {
                FileName = "SalesBySizeSummary",
                Filter = "Excel documents (.XLSX)|*.xlsx"
            };

            // ShowDialog returns a bool?. Cancel or close gives false or null, and the export is
            // skipped.
            if (sfd.ShowDialog() != true) return;

            // Built from Filter, which holds whatever ApplySearchParams last wrote, not the
            // controls' current state.
            var filter = Filter.ToInternalFilter<SalesByItemDictionariesSummaryFilter>();

            SendProcessingState();
            // The report service call is asked for the same dictionaries summary with its second
            // argument set to true. Both streams are disposed by await using when the method ends.
            await using var stream = await _reportService.LoadSalesByItemDictionariesSummaryReport(filter, true);
            // FileMode.Create overwrites a file that already exists at the chosen path.
            await using var fileStream = new FileStream(sfd.FileName, FileMode.Create, FileAccess.Write);
            await stream.CopyToAsync(fileStream);
            SendSuccessState();
        }

        private void OpenDetailReport()
        {
            // With no row selected there is nothing to drill into.
            if (SelectedModel == null) return;
            
            // Warehouses, channels, customer types, customer and item come from the current
            // on-screen selections. Brands, categories, departments and sales reps come from
            // Filter, so they reflect the last applied search.
            var p = new SalesByItemDetailReportInitModel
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
                Departments = Filter.DepartmentIds,
                SalesRepIds = Filter.SalesRepIds,
                AltSalesRepIds = Filter.AltSalesRepIds,
                ExcludeInReview = ExcludeInReview,
                SizeIds = SelectedSizes.NotEmptyList(x => x.Id),
                ColorIds = SelectedColors.NotEmptyList(x => x.Id),
                CreatedById = SelectedUser?.Id,
                IncludeProforma = IncludeProforma
            };

            // A row's name may join several size names with ';'. For example, "S; M" gives "S" and
            // "M", and every size whose Value equals one of them contributes its Id.
            var sizeNames = SelectedModel.Name.Split(';').Select(x => x.TrimStart()).ToList();
            var sizeIds = Sizes.Where(x => x.Id.HasValue && sizeNames.Contains(x.Value)).Select(x => x.Id.Value).ToList();
            
            // Replaces the size ids taken from SelectedSizes, so the drill-down is narrowed to the
            // sizes of the chosen row.
            p.SizeIds = sizeIds;

            // These two keys are the same ones this class reads in InitViewParamsInternal and
            // InitializeInternal.
            ViewParams["CustomerId"] = SelectedCustomer?.Id;
            ViewParams["InputFilterParams"] = p;
            _navigationExplorer.ShowSalesByItemSummary();
        }
    }
}
