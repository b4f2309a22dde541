/*
 * Drives a receiving-by-item summary report screen: it loads the dictionary lists for its filter
 * pickers, turns the user's picks into the shared Filter, and maps search rows into row view
 * models. InitializeInternal fills the vendor-independent lists in parallel and adds a placeholder
 * entry with Id -1 to categories, item classes, brands and departments, then hands off to the base
 * initialization. ApplySearchParams copies the picks into Filter, and RefreshCounters sends that
 * same Filter to load the totals. ClearFilter resets every pick and reloads, while
 * OpenDetailReport builds a separate detail filter from the current picks and stores it in
 * ViewParams before it navigates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Dictionaries.Department;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Dictionaries.ItemClass;
using OMS.Models.Shared.Filter.Receiving;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Reports.Receiving;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.ECommerce;
using OMS.Remote.Services.User;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item;
using static OMS.ViewModels.Core.Locators.DependencyLocatorBase;
#pragma warning disable CS8632

namespace OMS.ViewModels.Reports.ReceivingByItemSummaryReport
{
    public partial class ReceivingByItemSummaryReportViewModel : BaseSalesRepReportViewModel<ReceivingByItemSummaryListItemDto, ReceivingByItemSummaryReportFilter, ReceivingByItemSummaryReportItemViewModel>
    {
        /// <summary>
        /// Services and helpers injected through the constructor; they are held for the view
        /// model's lifetime and never reassigned.
        /// </summary>
        private readonly ReportDataSourceService _reportService;
        private readonly VendorService _vendorService;
        private readonly WarehouseService _warehouseService;
        private readonly ItemClassService _itemClassService;
        private readonly BrandService _brandService;
        private readonly CategoryService _categoryService;
        private readonly DepartmentService _departmentService;
        private readonly DialogHelper _dialogHelper;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly CompanySettingsProvider _companySettingsProvider;

        /// <summary>
        /// Picker sources and the user's picks from them; a null or empty pick collection leaves
        /// that dimension unfiltered in ApplySearchParams.
        /// </summary>
        private ObservableRangeCollection<VendorListDto> _vendors;
        private VendorListDto _selectedVendor = null;
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;
        private ObservableRangeCollection<NameDescriptionDto> _itemClasses;
        private ObservableRangeCollection<NameDescriptionDto> _selectedItemClasses;
        private ObservableRangeCollection<BrandDto> _brands;
        private ObservableRangeCollection<BrandDto> _selectedBrands;
        private ObservableRangeCollection<CategoryDto> _categories;
        private ObservableRangeCollection<CategoryDto> _selectedCategories;
        private ObservableRangeCollection<NameDto> _departments;
        private ObservableRangeCollection<NameDto> _selectedDepartments;

        //FLAGS
        private bool _includeAllBrands;
        private bool _includeAllCategories;
        private bool _includeAllItemClasses;
        private bool _showPurchaseOrders;
        private bool _showCost;
        private bool _hideExcludeItems;

        //COUNTERS
        private decimal _totalQtyReceived;
        private decimal _totalReceived;
        private decimal _totalQtyReturnedFromVendor;
        private decimal _totalQtySold;
        private decimal _totalQtyAvailableInStock;
        private decimal _totalQtyAllocated;
        private decimal _totalQtyRequested;
        private decimal _totalLandedCost;
        private decimal _totalCostInStock;
        private decimal _totalAmountInStock;
        /// <summary>
        /// Header check-box state; SelectionChanged recomputes it from the rows instead of it being
        /// set by rows directly.
        /// </summary>
        private bool _selectAll;

        public ReceivingByItemSummaryReportViewModel(ViewParams viewParams,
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
            NavigationExplorer navigationExplorer,
            DialogHelper dialogHelper,
            CheckAdminVerificationManager checkAdminVerificationManager,
            ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
            SearchItemViewModel searchItemViewModel,
            ITransactionNavigationHelper transactionNavigationHelper,
            UserService userService,
            CompanySettingsProvider companySettingsProvider)
            : base(viewParams,
                service,
                navigationManager,
                messenger,
                salesRepService,
                securityManager,
                eCommerceChannelService,
                dynamicDictionaryService,
                listFilterDateRangeRequiredViewModel,
                userService,
                navigationExplorer)
        {
            _reportService = service;
            _vendorService = vendorService;
            _warehouseService = warehouseService;
            _itemClassService = itemClassService;
            _brandService = brandService;
            _departmentService = departmentService;
            _categoryService = categoryService;
            _dialogHelper = dialogHelper;
            _navigationExplorer = navigationExplorer;
            _checkAdminVerificationManager = checkAdminVerificationManager;
            _transactionNavigationHelper = transactionNavigationHelper;
            _companySettingsProvider = companySettingsProvider;
            ColumnSelector = columnSelector;
            SearchItemViewModel = searchItemViewModel;
            // The item picker is shared with this report and set up once here, with this view
            // model as its parent and with the three options it keeps for the screen's lifetime.
            SearchItemViewModel.ParentViewModel = this;
            SearchItemViewModel.IsNotNeedRefresh = true;
            SearchItemViewModel.SearchInactiveItem = true;
        }

        /// <summary>
        /// Paged vendor lookup used by the vendor picker; each page request runs
        /// SearchVendorsByName.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchVendorsByNameCommand, SearchVendorsByName);

        public SimpleAsyncDelegateCommand OpenDetailReportCommand => GetAsyncCommand(() => OpenDetailReportCommand, OpenDetailReport);

        public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);

        /// <summary>
        /// Opens the transaction named by a row's NameDto, such as a purchase order line shown when
        /// ShowPurchaseOrders is on.
        /// </summary>
        public DelegateCommand OpenOrderCommand =>
            GetCommand<DelegateCommand, NameDto>(() => OpenOrderCommand, OpenOrder);

        public ObservableRangeCollection<VendorListDto> Vendors
        {
            get => _vendors;
            set { _vendors = value; RaisePropertyChanged(() => Vendors); }
        }

        /// <summary>
        /// Null means no vendor restriction: ApplySearchParams and OpenDetailReport then pass a
        /// null VendorId.
        /// </summary>
        public VendorListDto? SelectedVendor
        {
            get => _selectedVendor;
            set { _selectedVendor = value; RaisePropertyChanged(() => SelectedVendor); }
        }
        
        public SearchItemViewModel SearchItemViewModel { get; }

        public ObservableRangeCollection<WarehouseDto> Warehouses
        {
            get => _warehouses;
            set { _warehouses = value; RaisePropertyChanged(() => Warehouses); }
        }

        /// <summary>
        /// A null collection becomes a null id list in the filter, while an empty collection
        /// becomes an empty list; ClearFilter always leaves the empty form.
        /// </summary>
        public ObservableRangeCollection<WarehouseDto>? SelectedWarehouses
        {
            get => _selectedWarehouses;
            set { _selectedWarehouses = value; RaisePropertyChanged(() => SelectedWarehouses); }
        }

        /// <summary>
        /// Includes the "NO Item Class" entry with Id -1, added in InitializeInternal, so picking
        /// it sends -1 among the ids.
        /// </summary>
        public ObservableRangeCollection<NameDescriptionDto>? ItemClasses
        {
            get => _itemClasses;
            set { _itemClasses = value; RaisePropertyChanged(() => ItemClasses); }
        }

        public ObservableRangeCollection<NameDescriptionDto>? SelectedItemClasses
        {
            get => _selectedItemClasses;
            set { _selectedItemClasses = value; RaisePropertyChanged(() => SelectedItemClasses); }
        }

        public ObservableRangeCollection<BrandDto>? Brands
        {
            get => _brands;
            set { _brands = value; RaisePropertyChanged(() => Brands); }
        }

        public ObservableRangeCollection<BrandDto>? SelectedBrands
        {
            get => _selectedBrands;
            set { _selectedBrands = value; RaisePropertyChanged(() => SelectedBrands); }
        }

        public ObservableRangeCollection<CategoryDto>? Categories
        {
            get => _categories;
            set { _categories = value; RaisePropertyChanged(() => Categories); }
        }

        public ObservableRangeCollection<CategoryDto>? SelectedCategories
        {
            get => _selectedCategories;
            set { _selectedCategories = value; RaisePropertyChanged(() => SelectedCategories); }
        }

        public ObservableRangeCollection<NameDto>? Departments
        {
            get => _departments;
            set { _departments = value; RaisePropertyChanged(() => Departments); }
        }

        public ObservableRangeCollection<NameDto>? SelectedDepartments
        {
            get => _selectedDepartments;
            set { _selectedDepartments = value; RaisePropertyChanged(() => SelectedDepartments); }
        }

        /// <summary>
        /// Copied into Filter and into the detail filter next to CategoryIds; its effect on the
        /// result is decided by the report service.
        /// </summary>
        public bool IncludeAllCategories
        {
            get => _includeAllCategories;
            set { _includeAllCategories = value; RaisePropertyChanged(() => IncludeAllCategories); }
        }

        public bool IncludeAllBrands
        {
            get => _includeAllBrands;
            set { _includeAllBrands = value; RaisePropertyChanged(() => IncludeAllBrands); }
        }

        public bool IncludeAllItemClasses
        {
            get => _includeAllItemClasses;
            set { _includeAllItemClasses = value; RaisePropertyChanged(() => IncludeAllItemClasses); }
        }

        /// <summary>
        /// Also drives the visibility of the purchase-order columns through the constraints
        /// registered in InitColumnPicker.
        /// </summary>
        public bool ShowPurchaseOrders
        {
            get => _showPurchaseOrders;
            set { _showPurchaseOrders = value; RaisePropertyChanged(() => ShowPurchaseOrders); }
        }

        /// <summary>
        /// Also drives the visibility of the cost and amount columns registered in
        /// InitColumnPicker.
        /// </summary>
        public bool ShowCost
        {
            get => _showCost;
            set { _showCost = value; RaisePropertyChanged(() => ShowCost); }
        }

        /// <summary>
        /// Starts from the company setting HideExcludeItemsByDefault at initialization, but
        /// ClearFilter sets it to false.
        /// </summary>
        public bool HideExcludeItems
        {
            get => _hideExcludeItems;
            set { _hideExcludeItems = value; RaisePropertyChanged(() => HideExcludeItems); }
        }

        /// <summary>
        /// The Total properties are written only by RefreshCounters, from the totals the service
        /// computes for the whole filter and not from the loaded rows.
        /// </summary>
        public decimal TotalQtyReceived
        {
            get => _totalQtyReceived;
            set { _totalQtyReceived = value; RaisePropertyChanged(() => TotalQtyReceived); }
        }

        public decimal TotalReceived
        {
            get => _totalReceived;
            set { _totalReceived = value; RaisePropertyChanged(() => TotalReceived); }
        }

        public decimal TotalQtyReturnedFromVendor
        {
            get => _totalQtyReturnedFromVendor;
            set { _totalQtyReturnedFromVendor = value; RaisePropertyChanged(() => TotalQtyReturnedFromVendor); }
        }

        public decimal TotalQtySold
        {
            get => _totalQtySold;
            set { _totalQtySold = value; RaisePropertyChanged(() => TotalQtySold); }
        }

        public decimal TotalQtyAvailableInStock
        {
            get => _totalQtyAvailableInStock;
            set { _totalQtyAvailableInStock = value; RaisePropertyChanged(() => TotalQtyAvailableInStock); }
        }

        public decimal TotalQtyAllocated
        {
            get => _totalQtyAllocated;
            set { _totalQtyAllocated = value; RaisePropertyChanged(() => TotalQtyAllocated); }
        }

        public decimal TotalQtyRequested
        {
            get => _totalQtyRequested;
            set { _totalQtyRequested = value; RaisePropertyChanged(() => TotalQtyRequested); }
        }

        public decimal TotalLandedCost
        {
            get => _totalLandedCost;
            set { _totalLandedCost = value; RaisePropertyChanged(() => TotalLandedCost); }
        }

        public decimal TotalCostInStock
        {
            get => _totalCostInStock;
            set { _totalCostInStock = value; RaisePropertyChanged(() => TotalCostInStock); }
        }

        public decimal TotalAmountInStock
        {
            get => _totalAmountInStock;
            set { _totalAmountInStock = value; RaisePropertyChanged(() => TotalAmountInStock); }
        }

        public bool SelectAll
        {
            get => _selectAll;
            set { _selectAll = value; RaisePropertyChanged(() => SelectAll); }
        }

        /// <summary>
        /// Recomputes the header check box from the rows. Enumerable.All returns true on an empty
        /// sequence, so with no rows loaded SelectAll becomes true. It also raises
        /// CanExecuteChanged so commands that depend on row selection re-evaluate.
        /// </summary>
        public void SelectionChanged()
        {
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Returns a fresh Guid, so every call yields a different id, even for equal ViewParams.
        /// </summary>
        public override object GetHashId(ViewParams viewParams)
        {
            return Guid.NewGuid();
        }

        protected override async Task<bool> InitializeInternal()
        {
            // Runs the six lookups at once and waits for all of them; if any lookup throws,
            // WhenAll faults and the base initialization below is not reached.
            await Task.WhenAll(
                Task.Run(async () =>
                {
                    var settings = await _companySettingsProvider.Get();
                    HideExcludeItems = settings.HideExcludeItemsByDefault;
                }),
                Task.Run(async () =>
                {
                    // ToList makes a list copy so the placeholder can be appended. Id -1 stands
                    // for items with no category and is sent as -1 when picked.
                    var items = (await _categoryService.GetAll()).ToList();
                    items.Add(new CategoryDto
                    {
                        Id = -1,
                        Name = "NO Category"
                    });

                    Categories = new ObservableRangeCollection<CategoryDto>(items);
                }),
                Task.Run(async () =>
                {
                    // Warehouses get no placeholder entry; the argument true is passed straight to
                    // the service.
                    var items = await _warehouseService.GetAll(true);

                    Warehouses = new ObservableRangeCollection<WarehouseDto>(items);
                }),
                Task.Run(async () =>
                {
                    var items = (await _itemClassService.GetAll()).ToList();
                    items.Add(new ItemClassDto
                    {
                        Id = -1,
                        Name = "NO Item Class",
                    });

                    ItemClasses = new ObservableRangeCollection<NameDescriptionDto>(items);
                }),
                Task.Run(async () =>
                {
                    var items = (await _brandService.GetAll()).ToList();
                    items.Add(new BrandDto
                    {
                        Id = -1,
                        Name = "NO Brand",
                    });

                    Brands = new ObservableRangeCollection<BrandDto>(items);
                }),
                Task.Run(async () =>
                {
                    // The returned collection is appended to directly, with no ToList copy as in
                    // the other lookups.
                    var items = await _departmentService.GetAll();
                    items.Add(new DepartmentDto
                    {
                        Id = -1,
                        Name = "NO Department",
                    });

                    Departments = new ObservableRangeCollection<NameDto>(items);
                })
            );

            // The base initialization runs only after every lookup list above is assigned.
            return await base.InitializeInternal();
        }

        /// <summary>
        /// Copies the user's picks into the shared Filter after the base copies its own parameters,
        /// such as the date range. Entries without an Id are dropped. For example, brands with Ids
        /// 3 and -1 give BrandIds [3, -1], and a null SelectedBrands gives BrandIds null.
        /// </summary>
        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();

            Filter.VendorId = SelectedVendor?.Id;
            // Filters by one item at most: a one-element list when an item with an Id is chosen,
            // otherwise null, which means no item restriction.
            Filter.Ids = SearchItemViewModel?.SelectedItem?.Id != null
                ? new List<long>
                {
                    SearchItemViewModel.SelectedItem.Id.Value
                }
                : null;
            Filter.WarehouseIds = SelectedWarehouses?
                .Where(x => x.Id.HasValue)
                .Select(x => x.Id.Value)
                .ToList();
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
            // The flags are copied as they are, so a flag left false is sent as false, not
            // omitted.
            Filter.ShowPurchaseOrders = ShowPurchaseOrders;
            Filter.ShowCost = ShowCost;
            Filter.HideExcludeItems = HideExcludeItems;
            Filter.IncludeAllBrands = IncludeAllBrands;
            Filter.IncludeAllCategories = IncludeAllCategories;
            Filter.IncludeAllItemClasses = IncludeAllItemClasses;
        }

        /// <summary>
        /// Resets every pick after the base reset, then reloads. Each pick collection is replaced
        /// by an empty one, not null, so the next ApplySearchParams sends empty id lists.
        /// </summary>
        protected override async Task ClearFilter()
        {
            await base.ClearFilter();

            SelectedVendor = null;
            SearchItemViewModel?.Clear();
            SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
            SelectedItemClasses = new ObservableRangeCollection<NameDescriptionDto>();
            SelectedBrands = new ObservableRangeCollection<BrandDto>();
            SelectedCategories = new ObservableRangeCollection<CategoryDto>();
            SelectedDepartments = new ObservableRangeCollection<NameDto>();

            // ShowPurchaseOrders and ShowCost are cleared through their fields and announced by
            // name; the effect is the same as using the setters.
            _showPurchaseOrders = false;
            RaisePropertyChanged(nameof(ShowPurchaseOrders));

            _showCost = false;
            RaisePropertyChanged(nameof(ShowCost));

            // Resets to false, not to the company default that InitializeInternal applied.
            HideExcludeItems = false;
            IncludeAllBrands = false;
            IncludeAllCategories = false;
            IncludeAllItemClasses = false;
            _selectAll = false;
            RaisePropertyChanged(nameof(SelectAll));

            // Reloads with the cleared filter so the rows and totals match the reset pickers.
            await RefreshData();
        }

        /// <summary>
        /// Wraps each result row in a row view model resolved from the container. Select is lazy,
        /// so each enumeration of the result resolves new view models again. ParentViewModel gives
        /// each row a link back to this report.
        /// </summary>
        protected override IEnumerable<ReceivingByItemSummaryReportItemViewModel> MapSearchResultToItems(IEnumerable<ReceivingByItemSummaryListItemDto> items)
        {
            return items.Select(x =>
            {
                var viewModel = DependencyContainer.Resolve<ReceivingByItemSummaryReportItemViewModel>();
                viewModel.ParentViewModel = this;
                viewModel.Model = x;

                return viewModel;
            });
        }

        /// <summary>
        /// Loads the grand totals for the current Filter. On a null result it returns early, so the
        /// previous totals stay on screen rather than being zeroed.
        /// </summary>
        protected override async Task RefreshCounters()
        {
            var result = await _reportService.LoadReceivingByItemSummaryReportTotals(Filter);

            if (result == null)
            {
                return;
            }

            TotalQtyReceived = result.TotalQtyReceived;
            TotalReceived = result.TotalReceived;
            TotalQtyReturnedFromVendor = result.TotalQtyReturnedFromVendor;
            TotalQtySold = result.TotalQtySold;
            TotalQtyAvailableInStock = result.TotalQtyAvailableInStock;
            TotalQtyAllocated = result.TotalQtyAllocated;
            TotalQtyRequested = result.TotalQtyRequested;
            TotalLandedCost = result.TotalLandedCost;
            TotalCostInStock = result.TotalCostInStock;
            TotalAmountInStock = result.TotalAmountInStock;
        }

        /// <summary>
        /// Builds the column list in display order and passes it to the column selector with a
        /// fixed name. Each column is resolved fresh from the container.
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            var items = new List<ColumnSelectorItemViewModel>();

            // The optional constraint is a lambda that reads the current flag each time it is
            // invoked, so toggling ShowPurchaseOrders or ShowCost later changes visibility without
            // rebuilding the columns.
            void AddColumn(string name, Func<bool> visibilityConstraint = null)
            {
                var column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                column.Map(name, true, visibilityConstraint, null);
                items.Add(column);
            }

            AddColumn("Item Name");
            AddColumn("Item Description");
            AddColumn("UOM");
            // The nine purchase-order columns depend on ShowPurchaseOrders. Quantity columns with
            // no constraint depend on no flag.
            AddColumn("PO Date", () => ShowPurchaseOrders);
            AddColumn("PO #", () => ShowPurchaseOrders);
            AddColumn("SLT #", () => ShowPurchaseOrders);
            AddColumn("Vendor Name", () => ShowPurchaseOrders);
            AddColumn("Vendor PO #", () => ShowPurchaseOrders);
            AddColumn("Expected Date", () => ShowPurchaseOrders);
            AddColumn("Qty on PO / Open on Order Qty", () => ShowPurchaseOrders);
            AddColumn("PO Amount / Received Amount", () => ShowPurchaseOrders);
            AddColumn("PO Status", () => ShowPurchaseOrders);
            AddColumn("Qty Received");
            // Money columns are tied to ShowCost, while their quantity counterparts, such as Qty
            // Received, have no constraint.
            AddColumn("Received", () => ShowCost);
            AddColumn("Qty Returned from Vendor");
            AddColumn("Returned from Vendor", () => ShowCost);
            AddColumn("Qty Sold");
            AddColumn("Qty Available in Stock");
            AddColumn("Qty Allocated");
            AddColumn("Qty not Reserved");
            AddColumn("Qty Requested");
            AddColumn("Landed Cost", () => ShowCost);
            AddColumn("Total Cost in Stock", () => ShowCost);
            AddColumn("Total Amount in Stock", () => ShowCost);

            return await ColumnSelector.Init(items, "ReceivingByItemSummaryReportColumns", true);
        }

        /// <summary>
        /// The base teardown runs first; the column selector is then destroyed if one was set.
        /// </summary>
        protected override void DestroyInternal()
        {
            base.DestroyInternal();

            ColumnSelector?.Destroy();
        }

        /// <summary>
        /// Supports paging. When Skip is 0 it replaces the list; otherwise it appends to the
        /// existing list. For example, a first page of 20 vendors replaces Vendors, and a request
        /// with Skip 20 that finds 0 vendors appends nothing. The return value reports whether this
        /// page had any vendors, which lets the caller stop asking for more pages.
        /// </summary>
        private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
        {
            var vendors = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter()));

            if (filter.Skip == 0)
            {
                Vendors = new ObservableRangeCollection<VendorListDto>(vendors);
            }
            else
            {
                Vendors.AddRange(vendors);
            }

            return vendors.Any();
        }

        /// <summary>
        /// With no date-range filter it returns false, since the null result falls through to
        /// false.
        /// </summary>
        private bool CanSearch()
        {
            return ListFilterDateRange?.CanSearch() ?? false;
        }

        /// <summary>
        /// Opens the detail report for the selected row. Without a selection it does nothing.
        /// </summary>
        private async Task OpenDetailReport()
        {
            if (SelectedModel == null)
            {
                return;
            }

            // Copies the current picks straight from the pickers rather than from Filter. It also
            // includes the color and size picks held by the base class, and it uses the selected
            // row's Id as the item.
            var parameters = new ReceivingByItemDetailReportFilter()
            {
                DateFrom = ListFilterDateRange?.DateRange?.StartDate,
                DateTo = ListFilterDateRange?.DateRange?.EndDate,
                ItemId = SelectedModel?.Id,
                VendorId = SelectedVendor?.Id,
                WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                ItemClassIds = SelectedItemClasses?.NotEmptyList(x => x.Id),
                IncludeAllItemClasses = IncludeAllItemClasses,
                BrandIds = SelectedBrands?.NotEmptyList(x => x.Id),
                IncludeAllBrands = IncludeAllBrands,
                CategoryIds = SelectedCategories?.NotEmptyList(x => x.Id),
                IncludeAllCategories = IncludeAllCategories,
                DepartmentIds = SelectedDepartments?.NotEmptyList(x => x.Id),
                ColorIds = SelectedColors?.NotEmptyList(x => x.Id),
                IncludeAllColors = IncludeAllColors,
                SizeIds = SelectedSizes?.NotEmptyList(x => x.Id),
                IncludeAllSizes = IncludeAllSizes,
                ShowPurchaseOrders = ShowPurchaseOrders,
                ShowCost = ShowCost,
                HideExcludeItems = HideExcludeItems
            };

            // The filter is stored in the shared ViewParams under "InputFilterParams" before
            // navigation, so that the detail screen can read it when it opens.
            ViewParams["InputFilterParams"] = parameters;
            _navigationExplorer.ShowReceivingByItemDetailReport();
        }

        /// <summary>
        /// Passes the row's business-object type and id to the navigation helper, which decides
        /// which transaction screen to open.
        /// </summary>
        private void OpenOrder(NameDto order)
        {
            _transactionNavigationHelper.OpenTransaction(order.BusinessObjectType, order.Id);
        }
    }
}
