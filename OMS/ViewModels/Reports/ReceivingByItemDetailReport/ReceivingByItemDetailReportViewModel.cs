/*
 * Drives the receiving-by-item detail report screen: it gathers filter choices, copies them into
 * the report filter, loads result rows and totals, and lets the user open the orders behind
 * selected rows. On startup it can take a preset ReceivingByItemDetailReportFilter from the view
 * parameters. It then loads vendor, warehouse, item class, brand, category and department lists in
 * parallel and preselects the entries whose ids the preset names. ApplySearchParams turns the
 * current selections into ids and flags on Filter, and RefreshCounters reloads the footer totals
 * from the report service using that same Filter. The column picker ties some columns to the
 * ShowPurchaseOrders and ShowCost flags.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Base.Security;
using OMS.Models.Shared.Base;
using OMS.Navigation;
using OMS.Reports.Client.Services;
using OMS.Models.Shared.Filter.Receiving;
using OMS.Shared.Common;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Reports.Receiving;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.User;
using OMS.Core.Providers;
using OMS.Models.Shared.Dictionaries.ItemClass;
using OMS.Models.Shared.Dictionaries.Department;

namespace OMS.ViewModels.Reports.ReceivingByItemDetailReport
{
    public partial class ReceivingByItemDetailReportViewModel : BaseSalesRepReportViewModel<ReceivingByItemDetailListItemDto, ReceivingByItemDetailReportFilter, ReceivingByItemDetailReportItemViewModel>
    {
        #region Private Properties

        /// <summary>
        /// Same service instance that is passed to the base class; here it is used only to load the
        /// totals shown under the grid.
        /// </summary>
        private readonly ReportDataSourceService _reportService;
        private readonly VendorService _vendorService;
        private readonly WarehouseService _warehouseService;
        private readonly ItemClassService _itemClassService;
        private readonly BrandService _brandService;
        private readonly CategoryService _categoryService;
        private readonly DepartmentService _departmentService;
        private readonly DialogHelper _dialogHelper;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly CompanySettingsProvider _companySettingsProvider;

        /// <summary>
        /// Holds either the single vendor preset by InitFilter or the pages returned by vendor
        /// search; it stays null until one of those runs.
        /// </summary>
        private ObservableRangeCollection<VendorListDto> _vendors;
        private VendorListDto _selectedVendor;

        private ObservableRangeCollection<WarehouseDto> _warehouses;
        /// <summary>
        /// Each Selected* collection is null until a loader preselects from InitFilter or
        /// ClearFilter replaces it with an empty collection. ApplySearchParams turns null into a
        /// null id list and empty into an empty list.
        /// </summary>
        private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;

        private ObservableRangeCollection<NameDescriptionDto> _itemClasses;
        private ObservableRangeCollection<NameDescriptionDto> _selectedItemClasses;

        private ObservableRangeCollection<BrandDto> _brands;
        private ObservableRangeCollection<BrandDto> _selectedBrands;

        private ObservableRangeCollection<CategoryDto> _categories;
        private ObservableRangeCollection<CategoryDto> _selectedCategories;

        private ObservableRangeCollection<NameDto> _departments;
        private ObservableRangeCollection<NameDto> _selectedDepartments;

        /// <summary>
        /// These include-all and show/hide flags are copied as they are into Filter by
        /// ApplySearchParams and reset to false by ClearFilter.
        /// </summary>
        private bool _includeAllBrands;

        private bool _includeAllCategories;

        private bool _includeAllItemClasses;

        private bool _showPurchaseOrders;

        private bool _showCost;

        private bool _hideExcludeItems;


        /// <summary>
        /// Footer totals are written only by RefreshCounters, and only when the service returns a
        /// non-null totals object.
        /// </summary>
        private decimal _totalReceivedQty;
        private decimal _totalReceivedAmount;
        private decimal _totalQtyReturn;
        private decimal _totalReturnAmount;
        private decimal _totalLandedCost;
        private decimal _totalCost;
        private decimal _totalQtyAvailableInStock;
        private decimal _totalQtyAllocated;
        private decimal _totalCostOnInStockItems;
        private decimal _totalSold;

        /// <summary>
        /// Reflects whether every row is selected. SelectionChanged recomputes it and ClearFilter
        /// resets it; no setter exists.
        /// </summary>
        private bool _selectAll = false;

        #endregion

        #region Commands

        #region Search

        /// <summary>
        /// Vendor lookup for the vendor picker. The filter's Skip value decides whether a call
        /// starts a new list or appends the next page.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand =>
            GetAsyncCommand(() => SearchVendorsByNameCommand, SearchVendorsByName);

        #endregion

        #region Print

        public SimpleAsyncDelegateCommand ExportExcelCommand =>
            GetAsyncCommand(() => ExportExcelCommand, ExportExcel);

        #endregion

        /// <summary>
        /// The NameDto argument reaches OpenOrder, which acts on the grid's selected rows instead.
        /// </summary>
        public DelegateCommand OpenOrderCommand =>
            GetCommand<DelegateCommand, NameDto>(() => OpenOrderCommand, OpenOrder);
        #endregion

        #region Public Properties

        /// <summary>
        /// Setting any of these list properties replaces the whole collection and raises a change
        /// notification for it. Editing a collection in place, as vendor paging does, relies on the
        /// collection's own notifications.
        /// </summary>
        public ObservableRangeCollection<VendorListDto> Vendors { get => _vendors; set { _vendors = value; RaisePropertyChanged(nameof(Vendors)); } }

        public VendorListDto SelectedVendor { get => _selectedVendor; set { _selectedVendor = value; RaisePropertyChanged(nameof(SelectedVendor)); } }

        /// <summary>
        /// Injected item picker whose selected item supplies Filter.ItemId. InitializeInternal can
        /// preset it from InitFilter.ItemId.
        /// </summary>
        public SearchItemViewModel SearchItemViewModel { get; }

        public ObservableRangeCollection<WarehouseDto> Warehouses { get => _warehouses; set { _warehouses = value; RaisePropertyChanged(nameof(Warehouses)); } }

        public ObservableRangeCollection<WarehouseDto> SelectedWarehouses { get => _selectedWarehouses; set { _selectedWarehouses = value; RaisePropertyChanged(nameof(SelectedWarehouses)); } }

        public ObservableRangeCollection<NameDescriptionDto> ItemClasses { get => _itemClasses; set { _itemClasses = value; RaisePropertyChanged(nameof(ItemClasses)); } }

        public ObservableRangeCollection<NameDescriptionDto> SelectedItemClasses { get => _selectedItemClasses; set { _selectedItemClasses = value; RaisePropertyChanged(nameof(SelectedItemClasses)); } }

        public ObservableRangeCollection<BrandDto> Brands { get => _brands; set { _brands = value; RaisePropertyChanged(nameof(Brands)); } }

        public ObservableRangeCollection<BrandDto> SelectedBrands { get => _selectedBrands; set { _selectedBrands = value; RaisePropertyChanged(nameof(SelectedBrands)); } }

        public ObservableRangeCollection<CategoryDto> Categories { get => _categories; set { _categories = value; RaisePropertyChanged(nameof(Categories)); } }

        public ObservableRangeCollection<CategoryDto> SelectedCategories { get => _selectedCategories; set { _selectedCategories = value; RaisePropertyChanged(nameof(SelectedCategories)); } }

        public ObservableRangeCollection<NameDto> Departments { get => _departments; set { _departments = value; RaisePropertyChanged(nameof(Departments)); } }

        public ObservableRangeCollection<NameDto> SelectedDepartments { get => _selectedDepartments; set { _selectedDepartments = value; RaisePropertyChanged(nameof(SelectedDepartments)); } }

        public bool IncludeAllCategories { get => _includeAllCategories; set { _includeAllCategories = value; RaisePropertyChanged(nameof(IncludeAllCategories)); } }

        public bool IncludeAllBrands { get => _includeAllBrands; set { _includeAllBrands = value; RaisePropertyChanged(nameof(IncludeAllBrands)); } }

        public bool IncludeAllItemClasses { get => _includeAllItemClasses; set { _includeAllItemClasses = value; RaisePropertyChanged(nameof(IncludeAllItemClasses)); } }

        public bool ShowPurchaseOrders { get => _showPurchaseOrders; set { _showPurchaseOrders = value; RaisePropertyChanged(nameof(ShowPurchaseOrders)); } }

        public bool ShowCost { get => _showCost; set { _showCost = value; RaisePropertyChanged(nameof(ShowCost)); } }
        public bool HideExcludeItems { get => _hideExcludeItems; set { _hideExcludeItems = value; RaisePropertyChanged(nameof(HideExcludeItems)); } }

        public decimal TotalReceivedQty { get => _totalReceivedQty; set { _totalReceivedQty = value; RaisePropertyChanged(nameof(TotalReceivedQty)); } }
        public decimal TotalReceivedAmount { get => _totalReceivedAmount; set { _totalReceivedAmount = value; RaisePropertyChanged(nameof(TotalReceivedAmount)); } }
        public decimal TotalQtyReturn { get => _totalQtyReturn; set { _totalQtyReturn = value; RaisePropertyChanged(nameof(TotalQtyReturn)); } }
        public decimal TotalReturnAmount { get => _totalReturnAmount; set { _totalReturnAmount = value; RaisePropertyChanged(nameof(TotalReturnAmount)); } }
        public decimal TotalLandedCost { get => _totalLandedCost; set { _totalLandedCost = value; RaisePropertyChanged(nameof(TotalLandedCost)); } }
        public decimal TotalCost { get => _totalCost; set { _totalCost = value; RaisePropertyChanged(nameof(TotalCost)); } }
        public decimal TotalQtyAvailableInStock { get => _totalQtyAvailableInStock; set { _totalQtyAvailableInStock = value; RaisePropertyChanged(nameof(TotalQtyAvailableInStock)); } }
        public decimal TotalQtyAllocated { get => _totalQtyAllocated; set { _totalQtyAllocated = value; RaisePropertyChanged(nameof(TotalQtyAllocated)); } }
        public decimal TotalCostOnInStockItems { get => _totalCostOnInStockItems; set { _totalCostOnInStockItems = value; RaisePropertyChanged(nameof(TotalCostOnInStockItems)); } }
        public decimal TotalSold { get => _totalSold; set { _totalSold = value; RaisePropertyChanged(nameof(TotalSold)); } }

        /// <summary>
        /// Read-only to bindings. Because it has no setter, code that changes _selectAll must raise
        /// the notification itself.
        /// </summary>
        public bool SelectAll => _selectAll;
        /// <summary>
        /// Filled by InitViewParamsInternal when the view parameters carry a preset filter, and
        /// null otherwise. Every use below guards it with ?. so a plain open falls back to
        /// defaults.
        /// </summary>
        public ReceivingByItemDetailReportFilter InitFilter { get; set; }

        #endregion

        /// <summary>
        /// Keeps the services this report uses beyond what the base class takes, and sets up the
        /// shared item picker before initialization can call it.
        /// </summary>
        public ReceivingByItemDetailReportViewModel(ViewParams viewParams,
            ReportDataSourceService service,
            NavigationManager navigationManager,
            Messenger messenger,
            ColumnSelectorViewModel columnSelector,
            VendorService vendorService,
            WarehouseService warehouseService,
            SalesRepresentativeService salesRepService,
            ItemClassService itemClassService,
            BrandService brandService,
            DepartmentService departmentService,
            CategoryService categoryService,
            DynamicDictionaryService dynamicDictionaryService,
            SecurityManager securityManager,
            ECommerceChannelService eCommerceChannelService,
            DialogHelper dialogHelper,
            CheckAdminVerificationManager checkAdminVerificationManager,
            ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
            SearchItemViewModel searchItemViewModel,
            ITransactionNavigationHelper transactionNavigationHelper,
            UserService userService,
            CompanySettingsProvider companySettingsProvider,
            NavigationExplorer navigationExplorer
        ) : base(viewParams, service, navigationManager, messenger, salesRepService, securityManager, eCommerceChannelService, dynamicDictionaryService, listFilterDateRangeRequiredViewModel, userService, navigationExplorer)
        {
            _reportService = service;
            _vendorService = vendorService;
            _warehouseService = warehouseService;
            _itemClassService = itemClassService;
            _brandService = brandService;
            _departmentService = departmentService;
            _categoryService = categoryService;
            _dialogHelper = dialogHelper;
            _checkAdminVerificationManager = checkAdminVerificationManager;
            // ColumnSelector is a base-class property. InitColumnPicker fills it and
            // DestroyInternal tears it down.
            ColumnSelector = columnSelector;
            SearchItemViewModel = searchItemViewModel;
            _transactionNavigationHelper = transactionNavigationHelper;
            _companySettingsProvider = companySettingsProvider;

            // These settings are applied once here, so they are already in place when
            // InitializeInternal calls SetItemIdAsync on the picker.
            SearchItemViewModel.ParentViewModel = this;
            SearchItemViewModel.IsNotNeedRefresh = true;
            SearchItemViewModel.SearchInactiveItem = true;
        }

        #region Methods

        /// <summary>
        /// Returns a new Guid on every call, so no two calls produce the same id, even for
        /// identical ViewParams.
        /// </summary>
        public override object GetHashId(ViewParams viewParams) => Guid.NewGuid();

        protected override void InitViewParamsInternal()
        {
            // Reads the preset filter only when the "InputFilterParams" key holds a value of this
            // filter type; any other content leaves InitFilter null.
            if(ViewParams.HasValue<ReceivingByItemDetailReportFilter>("InputFilterParams"))
            {
                InitFilter = ViewParams.Get<ReceivingByItemDetailReportFilter>("InputFilterParams");
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            // A range is built when either bound is present, so a preset with only DateFrom gives
            // a range whose DateTo is null.
            if(InitFilter?.DateFrom is not null || InitFilter?.DateTo is not null)
            {
                InitDateRange = new OMS.Shared.Common.DateRange.DateRange(InitFilter.DateFrom, InitFilter.DateTo);
            }

            var tasks = new List<Task>();

            if(InitFilter?.ItemId is not null)
            {
                // Presetting the item is started directly, not through Task.Run, and is awaited
                // together with the loaders below.
                tasks.Add(SearchItemViewModel.SetItemIdAsync(InitFilter.ItemId));
            }

            // Each loader runs concurrently on the thread pool and writes only its own list and
            // selection properties. The exception is the company-settings task, whose
            // HideExcludeItems value can be replaced after the WhenAll below.
            tasks.Add(Task.Run(HideExcludeItemsByDefault));
            tasks.Add(Task.Run(LoadVendors));
            tasks.Add(Task.Run(LoadWarehouses));
            tasks.Add(Task.Run(LoadItemClasses));
            tasks.Add(Task.Run(LoadBrands));
            tasks.Add(Task.Run(LoadCategories));
            tasks.Add(Task.Run(LoadDepartments));

            // These assignments run while the loaders are still in flight; none of them depends on
            // a loaded list.
            IncludeAllItemClasses = InitFilter?.IncludeAllItemClasses ?? false;
            IncludeAllBrands = InitFilter?.IncludeAllBrands ?? false;
            IncludeAllCategories = InitFilter?.IncludeAllCategories ?? false;

            InitColorIds = InitFilter?.ColorIds;
            InitSizeIds = InitFilter?.SizeIds;

            ShowCost = InitFilter?.ShowCost ?? false;
            ShowPurchaseOrders = InitFilter?.ShowPurchaseOrders ?? false;

            // This runs only after every loader has finished, so it is the final value. With no
            // InitFilter it keeps what HideExcludeItemsByDefault set from company settings.
            await Task.WhenAll(tasks);

            HideExcludeItems = InitFilter?.HideExcludeItems ?? HideExcludeItems;

            // The base initialization runs only after every list and preselection has been set.
            return await base.InitializeInternal();
        }

        protected override void ApplySearchParams()
        {
            // The base fills its own part of Filter first; the lines below then add this report's
            // fields.
            base.ApplySearchParams();

            // With no vendor chosen, VendorId becomes null; likewise ItemId when the picker has no
            // selection.
            Filter.VendorId = SelectedVendor?.Id;
            Filter.ItemId = SearchItemViewModel?.SelectedItem?.Id;
            // Entries without an Id are dropped and the "NO …" entries pass through with -1.
            // Example: selected warehouses with Ids 3, null and 7 give [3, 7], and item classes
            // with Ids 5 and -1 give [5, -1].
            Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.ItemClassIds = SelectedItemClasses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.BrandIds = SelectedBrands?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.CategoryIds = SelectedCategories?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.DepartmentIds = SelectedDepartments?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();

            Filter.ShowPurchaseOrders = ShowPurchaseOrders;
            Filter.ShowCost = ShowCost;
            Filter.HideExcludeItems = HideExcludeItems;
            Filter.IncludeAllBrands = IncludeAllBrands;
            Filter.IncludeAllCategories = IncludeAllCategories;
            Filter.IncludeAllItemClasses = IncludeAllItemClasses;
        }

        protected override async Task ClearFilter()
        {
            await base.ClearFilter();

            SelectedVendor = null;
            SearchItemViewModel?.Clear();
            // Selections become empty collections rather than null, so after a clear
            // ApplySearchParams sends empty id lists instead of null ones.
            SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
            SelectedItemClasses = new ObservableRangeCollection<NameDescriptionDto>();
            SelectedBrands = new ObservableRangeCollection<BrandDto>();
            SelectedCategories = new ObservableRangeCollection<CategoryDto>();
            SelectedDepartments = new ObservableRangeCollection<NameDto>();
            IncludeAllBrands = false;
            IncludeAllCategories = false;
            IncludeAllItemClasses = false;
            // Assigns the backing fields and raises the notifications explicitly; the resulting
            // state and notifications match what the property setters would produce.
            _showPurchaseOrders = false;
            RaisePropertyChanged(nameof(ShowPurchaseOrders));
            _showCost = false;
            RaisePropertyChanged(nameof(ShowCost));
            // Cleared to false, not back to the company-settings default that initialization
            // applies.
            HideExcludeItems = false;
            _selectAll = false;
            RaisePropertyChanged(nameof(SelectAll));

            // Reloads the report at once with the cleared filter.
            await RefreshData();
        }

        protected override IEnumerable<ReceivingByItemDetailReportItemViewModel> MapSearchResultToItems(IEnumerable<ReceivingByItemDetailListItemDto> items)
        {
            // Select is deferred, so each enumeration of the result resolves new item view models
            // from the container. Each item is wired to this parent and to its row model.
            return items.Select(x =>
            {
                var instance = DependencyLocatorBase.DependencyContainer.Resolve<ReceivingByItemDetailReportItemViewModel>();
                instance.ParentViewModel = this;
                instance.Model = x;
                return instance;
            });
        }

        protected override async Task RefreshCounters()
        {
            // Totals are requested with the same Filter as the rows, so they cover the whole
            // filtered result, not just the rows on screen.
            var totals = await _reportService.LoadReceivingByItemDetailReportTotals(Filter);

            // A null response leaves the previously shown totals as they were.
            if(totals == null)
            {
                return;
            }

            TotalReceivedQty = totals.TotalReceivedQty;
            TotalReceivedAmount = totals.TotalReceivedAmount;
            TotalQtyReturn = totals.TotalQtyReturn;
            TotalReturnAmount = totals.TotalReturnAmount;
            TotalLandedCost = totals.TotalLandedCost;
            TotalCost = totals.TotalCost;
            TotalQtyAvailableInStock = totals.TotalQtyAvailableInStock;
            TotalQtyAllocated = totals.TotalQtyAllocated;
            TotalCostOnInStockItems = totals.TotalCostOnInStockItems;
            TotalSold = totals.TotalSold;
        }

        #region Load Lists

        private async Task LoadVendors()
        {
            // The property pattern matches only a non-null VendorId. Without one, Vendors stays
            // unset until the user searches.
            if (InitFilter?.VendorId is { } vendorId)
            {
                // The preset vendor is loaded by id, becomes the only entry in Vendors, and is
                // selected.
                var vendor = await _vendorService.LoadById(vendorId);
                Vendors = new ObservableRangeCollection<VendorListDto>(new[] { vendor });
                SelectedVendor = vendor;
            }
        }

        private async Task LoadWarehouses()
        {
            var result = await _warehouseService.GetAll(true);
            Warehouses = new ObservableRangeCollection<WarehouseDto>(result);

            // A null InitFilter or null id list makes the lifted comparison false, so nothing is
            // preselected and SelectedWarehouses keeps its current value.
            if(InitFilter?.WarehouseIds?.Count > 0)
            {
                // Preselection matches the filter's ids against the warehouses just loaded.
                var selectedWarehouses = Warehouses.WhereInBy(InitFilter.WarehouseIds, (warehouse, id) => warehouse.Id == id).ToList();
                SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>(selectedWarehouses);
            }
        }

        private async Task LoadItemClasses()
        {
            var result = (await _itemClassService.GetAll()).ToList();
            // Adds a "NO Item Class" choice with Id -1 at the end of the list. Its Id passes the
            // HasValue check in ApplySearchParams, so choosing it sends -1 in ItemClassIds.
            var itemClassWithNoClass = new ItemClassDto()
            {
                Id = -1,
                Name = "NO Item Class",
            };
            result.Add(itemClassWithNoClass);
            ItemClasses = new ObservableRangeCollection<NameDescriptionDto>(result);

            if(InitFilter?.ItemClassIds?.Count > 0)
            {
                var selectedItemClasses = ItemClasses.WhereInBy(InitFilter.ItemClassIds, (itemClass, id) =>  itemClass.Id == id).ToList();
                SelectedItemClasses = new ObservableRangeCollection<NameDescriptionDto>(selectedItemClasses);
            }
        }

        private async Task LoadBrands()
        {
            var result = (await _brandService.GetAll()).ToList();
            // Adds a "NO Brand" choice with Id -1, sent in BrandIds when selected.
            var brandWithNoBrand = new BrandDto()
            {
                Id = -1,
                Name = "NO Brand",
            };
            result.Add(brandWithNoBrand);
            Brands = new ObservableRangeCollection<BrandDto>(result);

            if(InitFilter?.BrandIds?.Count > 0)
            {
                var selectedBrands = Brands.WhereInBy(InitFilter.BrandIds, (brand, id) => brand.Id == id).ToList();
                SelectedBrands = new ObservableRangeCollection<BrandDto>(selectedBrands);
            }
        }

        private async Task LoadCategories()
        {
            // Inactive categories are requested as well, and a "NO Category" choice with Id -1 is
            // appended after them.
            var result = (await _categoryService.GetAll(excludeInactive: false)).ToList();
            var categoryWithNoCategory = new CategoryDto()
            {
                Id = -1,
                Name = "NO Category",
            };
            result.Add(categoryWithNoCategory);

            Categories = new ObservableRangeCollection<CategoryDto>(result);

            if(InitFilter?.CategoryIds?.Count > 0)
            {
                var selectedCategories = Categories.WhereInBy(InitFilter.CategoryIds, (category, id) => category.Id == id).ToList();
                SelectedCategories = new ObservableRangeCollection<CategoryDto>(selectedCategories);
            }
        }

        private async Task LoadDepartments()
        {
            var result = await _departmentService.GetAll();
            // The service result is added to directly, without ToList, before a "NO Department"
            // choice with Id -1 is appended.
            var departmentWithNoDepartment = new DepartmentDto()
            {
                Id = -1,
                Name = "NO Department",
            };
            result.Add(departmentWithNoDepartment);

            Departments = new ObservableRangeCollection<NameDto>(result);

            if(InitFilter?.DepartmentIds?.Count > 0)
            {
                // A preset id of -1 matches the appended "NO Department" entry, so a preset filter
                // can reselect it.
                var selectedDepartments = Departments.WhereInBy(InitFilter.DepartmentIds, (department, id) => department.Id == id).ToList();
                SelectedDepartments = new ObservableRangeCollection<NameDto>(selectedDepartments);
            }
        }

        #endregion

        protected override async Task<bool> InitColumnPicker()
        {
            var columns = new List<ColumnSelectorItemViewModel>();

            // Each column is resolved from the container and mapped with the same second argument,
            // true. The optional isVisible delegate captures this view model, so each call reads
            // the flag's current value.
            void AddColumn(string name, Func<bool> isVisible = null)
            {
                var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                column.Map(name, true, isVisible, null);
                columns.Add(column);
            }

            AddColumn("Order Type");
            AddColumn("Item Name");
            AddColumn("Item Description");
            AddColumn("UOM");
            // The purchase-order columns are tied to ShowPurchaseOrders and the cost columns to
            // ShowCost; columns without a delegate pass null.
            AddColumn("Vendor Name", () => ShowPurchaseOrders);
            AddColumn("PO Date", () => ShowPurchaseOrders);
            AddColumn("PO #", () => ShowPurchaseOrders);
            AddColumn("SLT #", () => ShowPurchaseOrders);
            AddColumn("Vendor PO #", () => ShowPurchaseOrders);
            AddColumn("Expected Date", () => ShowPurchaseOrders);
            AddColumn("Qty on PO / Open on Order Qty", () => ShowPurchaseOrders);
            AddColumn("PO Amount / Received Amount", () => ShowPurchaseOrders);
            AddColumn("PO Status", () => ShowPurchaseOrders);
            AddColumn("Bill # / VC #");
            AddColumn("Reference #");
            AddColumn("Received Qty");
            AddColumn("Received Amount");
            AddColumn("Qty Return");
            AddColumn("Return Amount");
            AddColumn("Landed Cost", () => ShowCost);
            AddColumn("Total Cost", () => ShowCost);
            AddColumn("Qty Available in Stock");
            AddColumn("Qty Allocated");
            AddColumn("Total Cost on in-stock Items", () => ShowCost);
            AddColumn("Total Sold");
            AddColumn("Store");

            // The column set is registered under the name "ReceivingByItemDetailReportColumns"
            // together with the flag true.
            return await ColumnSelector.Init(columns, "ReceivingByItemDetailReportColumns", true);
        }

        protected override void DestroyInternal()
        {
            base.DestroyInternal();
            // The base class is torn down first, then the column selector, which is skipped if it
            // is null.
            ColumnSelector?.Destroy();
        }

        /// <summary>
        /// Opens every selected row that has an Id as a transaction of its OrderType; the command
        /// parameter is not used.
        /// </summary>
        private void OpenOrder(NameDto item)
        {
            // Rows without an Id are skipped, so a selected row with no Id opens nothing. Each
            // remaining selected row opens its own transaction.
            foreach (var order in Items.Where(x => x.Selected && x.Id.HasValue))
            {
                _transactionNavigationHelper.OpenTransaction(order.OrderType, order.Id);
            }
        }

        #region Search

        private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
        {
            // The picker's filter is turned into a name-based vendor filter before the search.
            var vendors = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter()));

            // Skip 0 marks a new search and replaces the list; any other Skip appends the page to
            // the existing collection.
            if(filter.Skip == 0)
            {
                Vendors = new ObservableRangeCollection<VendorListDto>(vendors);
            }
            else
            {
                Vendors.AddRange(vendors);
            }

            // Reports whether this page returned anything. Example: a second page with zero
            // vendors appends nothing and returns false.
            return vendors.Any();
        }

        private bool CanSearch()
        {
            // Searching is allowed only when the date-range filter exists and itself allows
            // searching; a null date range gives false.
            return ListFilterDateRange?.CanSearch() ?? false;
        }

        #endregion

        private async Task HideExcludeItemsByDefault()
        {
            // Sets the initial HideExcludeItems from the company settings. InitializeInternal
            // replaces it when InitFilter carries a value.
            var companySettings = await _companySettingsProvider.Get();
            HideExcludeItems = companySettings.HideExcludeItemsByDefault;
        }

        #endregion

        public void SelectionChanged()
        {
            // Recomputed from every row on each call. Because All is true for an empty sequence,
            // SelectAll becomes true when Items holds no rows.
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
            // Asks the commands to re-check whether they can run, since the row selection has
            // changed.
            RaiseCanExecuteChanged();
        }
    }
}
