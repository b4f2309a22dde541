/*
 * Drives an item-sold-history report screen: it loads the lookup lists that the filter panel
 * offers, turns the user's filter choices into the shared Filter object, and lets the base report
 * class fetch rows, which are wrapped one by one into row view models. InitializeInternal fills
 * the lists, preselects entries from _initModel when it holds ids, and only then hands over to the
 * base initialization. Before each search, ApplySearchParams copies the panel state into Filter.
 * RefreshCounters loads the footer totals and ExportExcel builds the workbook from that same
 * Filter, so both follow the last applied search. The cost columns of the column picker follow
 * ShowCost.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Dictionaries.ItemClass;
using OMS.Models.Shared.Filter.Reports.Item;
using OMS.Models.Shared.Reports.Item;
using OMS.Navigation;
using OMS.Reports.Client.Services;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item;
using OMS.ViewModels.Reports.SalesByItemSummaryReport.CommissionDetailed;
using OMS.Remote.Services.Dictionaries;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using OMS.Models.Shared.Dictionaries.Department;
using OMS.Utils;
using OMS.Models.Shared.Reports.SalesByReports;
using OMS.Remote.Services.Customer;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;

namespace OMS.ViewModels.Reports.ItemSoldHistoryReport
{
    /// <summary>
    /// Report view model whose rows are ItemSoldHistoryListItemDto values, queried through
    /// ItemSoldHistoryFilter and shown as ItemSoldHistoryReportItemViewModel rows.
    /// </summary>
    public class ItemSoldHistoryReportViewModel : BaseReportViewModel<ItemSoldHistoryListItemDto, ItemSoldHistoryFilter, ItemSoldHistoryReportItemViewModel>
    {
        private readonly CustomerService _customerService;
        private readonly WarehouseService _warehouseService;
        /// <summary>
        /// Kept apart from the service handed to the base class. This one loads the totals and
        /// builds the Excel export.
        /// </summary>
        private readonly ReportDataSourceService _reportService;
        private readonly ItemClassService _itemClassService;
        private readonly BrandService _brandService;
        private readonly CategoryService _categoryService;
        private readonly DepartmentService _departmentService;
        private readonly DialogHelper _dialogHelper;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
        /// <summary>
        /// Backing fields for the filter panel. The Selected* collections hold what the user picked
        /// out of the matching full lookup lists.
        /// </summary>
        private string _upc;
        private string _description;
        private ObservableRangeCollection<CustomerShortDto> _customers;
        private CustomerShortDto _selectedCustomer;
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
        /// <summary>
        /// Null is the cleared state that ClearFilter sets, and it passes to Filter unchanged.
        /// </summary>
        private SaleOrderShippingStatus? _selectedSaleOrderShippingStatus;
        private bool _includeAllBrands;
        private bool _includeAllCategories;
        private bool _includeAllItemClasses;
        private bool _onlyItemsWithNotZeroQty;
        private bool _showOnlyReturns;
        private bool _showCost;
        /// <summary>
        /// Footer totals. RefreshCounters overwrites them only when the server returns a totals
        /// object.
        /// </summary>
        private decimal _totalSales;
        private decimal _totalDiscount;
        private decimal _totalAmount;
        private decimal _totalSold;
        private decimal _totalCost;
        private decimal _totalCogs;
        private decimal _landedCost;
        private decimal _totalGrossMargin;
        private decimal _totalGrossMarginPercent;
        /// <summary>
        /// Backing field for the header check box. SelectionChanged and ClearFilter write it
        /// directly and then raise the notification themselves.
        /// </summary>
        private bool _selectAll;
        private decimal _totalQty;
        private decimal _totalReturnQty;

        /// <summary>
        /// Two ReportDataSourceService parameters arrive here: service goes to the base class for
        /// row loading, and reportDataSourceService is kept for totals and export.
        /// </summary>
        public ItemSoldHistoryReportViewModel(
            ViewParams viewParams,
            ReportDataSourceService service,
            NavigationManager navigationManager,
            Messenger messenger,
            CustomerService customerService,
            WarehouseService warehouseService,
            ReportDataSourceService reportDataSourceService,
            ItemClassService itemClassService,
            BrandService brandService,
            CategoryService categoryService,
            DepartmentService departmentService,
            DialogHelper dialogHelper,
            SearchItemViewModel searchItemViewModel,
            ColumnSelectorViewModel columnSelector,
            ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
            SalesByItemSummaryReportCommissionDetailedViewModel commissionDetailedViewModel,
            ICheckAdminVerificationManager checkAdminVerificationManager,
            DynamicDictionaryService dynamicDictionaryService,
            NavigationExplorer navigationExplorer)
            : base(
                viewParams,
                service,
                navigationManager,
                messenger,
                dynamicDictionaryService,
                listFilterDateRangeRequiredViewModel,
                navigationExplorer)
        {
            _customerService = customerService;
            _warehouseService = warehouseService;
            _reportService = reportDataSourceService;
            _itemClassService = itemClassService;
            _brandService = brandService;
            _categoryService = categoryService;
            _departmentService = departmentService;
            _dialogHelper = dialogHelper;
            SearchItemViewModel = searchItemViewModel;
            // Back-reference from the item search child to this view model. DestroyInternal sets
            // it back to null.
            SearchItemViewModel.ParentViewModel = this;
            // The item search child gets its flags set here, before it is used. Their effect lives
            // inside SearchItemViewModel.
            SearchItemViewModel.IsNotNeedRefresh = true;
            SearchItemViewModel.SearchInactiveItem = true;
            ColumnSelector = columnSelector;
            CommissionDetailedViewModel = commissionDetailedViewModel;
            _checkAdminVerificationManager = checkAdminVerificationManager;
        }

        /// <summary>
        /// Paged customer lookup for the customer picker. Each page goes through
        /// SearchCustomersByName.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand => GetAsyncCommand(() => SearchCustomersByNameCommand, SearchCustomersByName);

        /// <summary>
        /// Export runs the permission check, then the save dialog, then the server-side workbook
        /// build, in that order.
        /// </summary>
        public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);

        /// <summary>
        /// Every setter below raises its change notification on each assignment, even when the
        /// value is the same.
        /// </summary>
        public string Upc
        {
            get => _upc;
            set { _upc = value; RaisePropertyChanged(() => Upc); }
        }

        public SearchItemViewModel SearchItemViewModel { get; }
        public SalesByItemSummaryReportCommissionDetailedViewModel CommissionDetailedViewModel { get; }

        public string Description
        {
            get => _description;
            set { _description = value; RaisePropertyChanged(() => Description); }
        }

        public ObservableRangeCollection<CustomerShortDto> Customers
        {
            get => _customers;
            set { _customers = value; RaisePropertyChanged(() => Customers); }
        }

        public CustomerShortDto SelectedCustomer
        {
            get => _selectedCustomer;
            set { _selectedCustomer = value; RaisePropertyChanged(() => SelectedCustomer); }
        }

        public ObservableRangeCollection<WarehouseDto> Warehouses
        {
            get => _warehouses;
            set { _warehouses = value; RaisePropertyChanged(() => Warehouses); }
        }

        public ObservableRangeCollection<WarehouseDto> SelectedWarehouses
        {
            get => _selectedWarehouses;
            set { _selectedWarehouses = value; RaisePropertyChanged(() => SelectedWarehouses); }
        }

        public decimal TotalQty
        {
            get => _totalQty;
            set { _totalQty = value; RaisePropertyChanged(() => TotalQty); }
        }

        public decimal TotalReturnQty
        {
            get => _totalReturnQty;
            set { _totalReturnQty = value; RaisePropertyChanged(() => TotalReturnQty); }
        }

        public decimal TotalSales
        {
            get => _totalSales;
            set { _totalSales = value; RaisePropertyChanged(() => TotalSales); }
        }

        public decimal TotalDiscount
        {
            get => _totalDiscount;
            set { _totalDiscount = value; RaisePropertyChanged(() => TotalDiscount); }
        }

        public decimal TotalAmount
        {
            get => _totalAmount;
            set { _totalAmount = value; RaisePropertyChanged(() => TotalAmount); }
        }

        public decimal TotalSold
        {
            get => _totalSold;
            set { _totalSold = value; RaisePropertyChanged(() => TotalSold); }
        }

        /// <summary>
        /// Bound to the header check box. Rows report their own changes through SelectionChanged,
        /// which keeps this in step.
        /// </summary>
        public bool SelectAll
        {
            get => _selectAll;
            set { _selectAll = value; RaisePropertyChanged(() => SelectAll); }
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

        public bool IncludeAllItemClasses
        {
            get => _includeAllItemClasses;
            set { _includeAllItemClasses = value; RaisePropertyChanged(() => IncludeAllItemClasses); }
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

        /// <summary>
        /// Copied to Filter.SaleOrderShippingStatus as is, so null adds no status condition on this
        /// side.
        /// </summary>
        public SaleOrderShippingStatus? SelectedSaleOrderShippingStatus
        {
            get => _selectedSaleOrderShippingStatus;
            set { _selectedSaleOrderShippingStatus = value; RaisePropertyChanged(() => SelectedSaleOrderShippingStatus); }
        }

        public bool OnlyItemsWithNotZeroQty
        {
            get => _onlyItemsWithNotZeroQty;
            set { _onlyItemsWithNotZeroQty = value; RaisePropertyChanged(() => OnlyItemsWithNotZeroQty); }
        }

        /// <summary>
        /// Besides going into Filter, this decides whether the cost columns are shown. The link is
        /// made through the lambdas registered in InitColumnPicker and refreshed in
        /// ApplySearchParams.
        /// </summary>
        public bool ShowCost
        {
            get => _showCost;
            set { _showCost = value; RaisePropertyChanged(() => ShowCost); }
        }

        public bool ShowOnlyReturns
        {
            get => _showOnlyReturns;
            set { _showOnlyReturns = value; RaisePropertyChanged(() => ShowOnlyReturns); }
        }

        public decimal TotalCost
        {
            get => _totalCost;
            set { _totalCost = value; RaisePropertyChanged(() => TotalCost); }
        }

        public decimal TotalCOGS
        {
            get => _totalCogs;
            set { _totalCogs = value; RaisePropertyChanged(() => TotalCOGS); }
        }

        /// <summary>
        /// Backed by _landedCost and filled from totals.TotalLandedCost.
        /// </summary>
        public decimal TotalLandedCost
        {
            get => _landedCost;
            set { _landedCost = value; RaisePropertyChanged(() => TotalLandedCost); }
        }

        public decimal TotalGrossMargin
        {
            get => _totalGrossMargin;
            set { _totalGrossMargin = value; RaisePropertyChanged(() => TotalGrossMargin); }
        }

        public decimal TotalGrossMarginPercent
        {
            get => _totalGrossMarginPercent;
            set { _totalGrossMarginPercent = value; RaisePropertyChanged(() => TotalGrossMarginPercent); }
        }

        /// <summary>
        /// Read only by InitializeInternal to preselect filter entries. While it is null, all five
        /// preselection blocks are skipped.
        /// </summary>
        private SalesByItemDetailReportInitModel _initModel;

        /// <summary>
        /// Called when a row's Selected flag changes. It sets SelectAll to true only when every row
        /// is selected; for an empty Items list, All returns true.
        /// </summary>
        public void SelectionChanged()
        {
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);

            // Lets commands re-check whether they can run now that the selection changed.
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// The order matters: the lists must be filled before the _initModel ids can be matched
        /// against them, and base.InitializeInternal runs last, once the filter panel is populated.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            var itemClasses = (await _itemClassService.GetAll()).ToList();
            // Adds a sentinel entry with Id -1 at the end of the list. It is selectable like any
            // other entry, and its -1 reaches Filter through ItemClassIds.
            itemClasses.Add(new ItemClassDto { Id = -1, Name = "NO Item Class" });

            ItemClasses = new ObservableRangeCollection<NameDescriptionDto>(itemClasses);

            var brands = (await _brandService.GetAll()).ToList();
            brands.Add(new BrandDto { Id = -1, Name = "NO Brand" });
            Brands = new(brands);

            var categories = (await _categoryService.GetAll()).ToList();
            categories.Add(new CategoryDto { Id = -1, Name = "NO Category" });
            Categories = new(categories);

            // Departments come from a search with a new, empty DepartmentsFilter, not from a
            // GetAll call. They also get the -1 sentinel.
            var departments = (await _departmentService.Search(new OMS.Models.Shared.Filter.DepartmentsFilter())).ToList();
            departments.Add(new DepartmentDto { Id = -1, Name = "NO Department" });
            Departments = new(departments);

            // Warehouses get no -1 sentinel, so only real warehouses can be picked.
            var warehouses = await _warehouseService.GetAll(true);
            Warehouses = new(warehouses);

            if (_initModel?.ItemClasses?.Count > 0)
            {
                // Keeps the ItemClasses entries whose Id matches one of the given ids. Ids with no
                // matching entry are dropped without notice.
                var classes = ItemClasses.WhereInBy(_initModel.ItemClasses, (@class, id) => @class.Id == id).ToList();
                SelectedItemClasses = new(classes);
            }

            if (_initModel?.Brands?.Count > 0)
            {
                var brands1 = Brands.WhereInBy(_initModel.Brands, (brand, id) => brand.Id == id).ToList();
                // IncludeAllBrands comes out false when the given ids contain the -1 "NO Brand"
                // sentinel. For example, {3, 5} gives true and {3, -1} gives false. The backing
                // field is written directly, so no notification is raised for it.
                _includeAllBrands = _initModel.Brands.All(x => x != -1);
                SelectedBrands = new(brands1);
            }

            if (_initModel?.Categories?.Count > 0)
            {
                var categories1 = Categories.WhereInBy(_initModel.Categories, (category, id) => category.Id == id).ToList();
                // Same rule for categories: any -1 in the given ids makes IncludeAllCategories
                // false. Item classes and departments leave their flags alone.
                _includeAllCategories = _initModel.Categories.All(x => x != -1);
                SelectedCategories = new(categories1);
            }

            if (_initModel?.Departments?.Count > 0)
            {
                var departments1 = Departments.WhereInBy(_initModel.Departments, (department, id) => department.Id == id).ToList();
                SelectedDepartments = new(departments1);
            }

            if (_initModel?.WarehouseIds?.Count > 0)
            {
                var warehouses1 = Warehouses.WhereInBy(_initModel.WarehouseIds, (warehouse, id) => warehouse.Id == id).ToList();
                SelectedWarehouses = new(warehouses1);
            }

            return await base.InitializeInternal();
        }

        /// <summary>
        /// Runs lazily: each row view model is resolved from the container and wired up only when
        /// the result is enumerated. Every row gets its own instance pointing back to this parent.
        /// </summary>
        protected override IEnumerable<ItemSoldHistoryReportItemViewModel> MapSearchResultToItems(IEnumerable<ItemSoldHistoryListItemDto> items)
        {
            foreach (var item in items)
            {
                var vm = DependencyLocatorBase.DependencyContainer.Resolve<ItemSoldHistoryReportItemViewModel>();
                // The parent link lets a row reach this view model, for example to call
                // SelectionChanged.
                vm.ParentViewModel = this;
                vm.Model = item;
                yield return vm;
            }
        }

        protected override void ApplySearchParams()
        {
            // The base class sets its part of Filter first, such as the date range, and the
            // report-specific fields are added on top.
            base.ApplySearchParams();
            Filter.UPC = Upc;
            // When no item is picked in the search child, the result is a null ItemId, meaning no
            // item condition.
            Filter.ItemId = SearchItemViewModel.SelectedItem?.Id;
            Filter.Description = Description;
            // Entries with a null Id are skipped. A null selection gives a null list rather than
            // an empty one. The same applies to the four id lists below.
            Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
            Filter.CustomerId = SelectedCustomer?.Id;
            Filter.SaleOrderShippingStatus = SelectedSaleOrderShippingStatus;
            Filter.ItemClassIds = SelectedItemClasses?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
            Filter.BrandIds = SelectedBrands?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
            Filter.CategoryIds = SelectedCategories?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
            Filter.DepartmentIds = SelectedDepartments?.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList();
            Filter.IncludeAllBrands = IncludeAllBrands;
            Filter.IncludeAllCategories = IncludeAllCategories;
            Filter.IncludeAllItemClasses = IncludeAllItemClasses;
            Filter.OnlyItemsWithNotZeroQty = OnlyItemsWithNotZeroQty;
            Filter.ShowCost = ShowCost;
            Filter.ShowOnlyReturns = ShowOnlyReturns;

            // The ShowCost change is announced again here, after the filter is built. ColumnSelector.Refresh then re-reads the
            // () => ShowCost lambdas given in InitColumnPicker, which show or hide the cost
            // columns.
            RaisePropertyChanged(() => ShowCost);

            ColumnSelector.Refresh();
        }

        /// <summary>
        /// Resets every panel field, including SelectedCustomer, but leaves the loaded Customers
        /// list in place. It then reloads at once, so the grid and totals follow the empty filter.
        /// </summary>
        protected override async Task ClearFilter()
        {
            Upc = null;
            Description = null;
            SelectedCustomer = null;
            SelectedSaleOrderShippingStatus = null;
            // Empty collections rather than null, so a list control bound to them still has a
            // collection to show. ApplySearchParams then sends empty id lists.
            SelectedItemClasses = new();
            SelectedBrands = new ObservableRangeCollection<BrandDto>();
            SelectedCategories = new();
            SelectedDepartments = new();
            IncludeAllBrands = false;
            IncludeAllCategories = false;
            IncludeAllItemClasses = false;
            OnlyItemsWithNotZeroQty = false;
            ShowCost = false;
            ShowOnlyReturns = false;
            SelectedWarehouses = new();
            SearchItemViewModel.Clear();

            // Written through the field and raised by hand, the same way SelectionChanged does it.
            _selectAll = false;
            RaisePropertyChanged(() => SelectAll);

            await RefreshData();
        }

        /// <summary>
        /// Uses the Filter as last built by ApplySearchParams. If the server returns null, the
        /// previous totals stay on screen.
        /// </summary>
        protected override async Task RefreshCounters()
        {
            var totals = await _reportService.LoadItemSoldHistoryReportTotals(Filter);
            if (totals == null)
            {
                return;
            }

            TotalQty = totals.TotalQty;
            TotalReturnQty = totals.TotalReturnQty;
            TotalSales = totals.TotalSales;
            TotalDiscount = totals.TotalDiscount;
            TotalAmount = totals.TotalAmount;
            // The TotalSold property is filled from the TotalSoldQty field of the totals object.
            TotalSold = totals.TotalSoldQty;
            TotalCost = totals.TotalCost;
            TotalLandedCost = totals.TotalLandedCost;
            TotalCOGS = totals.TotalCOGS;
            TotalGrossMargin = totals.TotalGrossMargin;
            TotalGrossMarginPercent = totals.TotalGrossMarginPercent;
        }

        /// <summary>
        /// Builds the picker entries in a fixed order. Entries given a () =&gt; ShowCost lambda
        /// follow that flag. The true or false passed with them is a separate Map setting.
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            var items = new List<ColumnSelectorItemViewModel>();

            var item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("UPC");
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Name");
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("MPN");
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Description");
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Sold Qty");
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Return Qty");
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Total Sold");
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Item Price");
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Total Sales");
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Discount");
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            // From here through "Net Total", every cost-related column is tied to ShowCost. The
            // plain columns before and after this group have no such tie.
            item.Map("Shipping Charge", true, () => ShowCost);
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Total Cost", true, () => ShowCost);
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Avg COGS", true, () => ShowCost);
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Total COGS", false, () => ShowCost);
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Avg Landed Cost", true, () => ShowCost);
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Landed Cost", false, () => ShowCost);
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Commission", false, () => ShowCost);
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Shipping Cost", false, () => ShowCost);
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Other Cost", false, () => ShowCost);
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Cost Per Item", true, () => ShowCost);
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Net %", false, () => ShowCost);
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Net Total", true, () => ShowCost);
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Amount");
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Customer");
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Store");
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Item Class");
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Brand");
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Category");
            items.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Department");
            items.Add(item);

            // The column set, a fixed name and a flag go to ColumnSelector.Init, and its result
            // becomes this method's result.
            return await ColumnSelector.Init(items, "ItemSoldHistoryReportColumns", true);
        }

        /// <summary>
        /// Runs the base teardown first, then breaks the child's back-reference so the item search
        /// no longer points at this view model.
        /// </summary>
        protected override void DestroyInternal()
        {
            base.DestroyInternal();
            SearchItemViewModel.ParentViewModel = null;

            ColumnSelector?.Destroy();
        }

        /// <summary>
        /// Paging works by Skip: a request with Skip 0 starts a new list, and any later page is
        /// added to the list already shown.
        /// </summary>
        private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
        {
            var customers = await _customerService.SearchCustomersByName(filter, true);

            if (filter.Skip == 0)
            {
                Customers = new(customers);
            }
            else
            {
                Customers.AddRange(customers);
            }

            // Returns false for an empty page, telling the caller this page added nothing.
            return customers.Any();
        }

        private bool CanSearch()
        {
            // Searching depends wholly on the date-range child. With no such child, the answer is
            // false.
            return ListFilterDateRange?.CanSearch() ?? false;
        }

        private async Task ExportExcel()
        {
            // Without the export permission the method returns quietly: no dialog opens and
            // nothing reaches the server.
            if (!_checkAdminVerificationManager.CanExport(OMS.Shared.Common.Enums.UserRoles.CanExportReports))
            {
                return;
            }

            // The suggested file name starts with today's date, for example "2024-03-05 Item Sold
            // Report". The dialog offers only .xlsx files.
            var dialog = new SaveFileDialog
            {
                Filter = "Excel Files|*.xlsx;",
                FileName = $"{DateTime.Now:yyyy-MM-dd} Item Sold Report"
            };

            var result = dialog.ShowDialog();

            // ShowDialog returns a nullable bool, and only true means the user confirmed a file,
            // so both cancel and null skip the export.
            if (result is true)
            {
                // FileMode.Create replaces an existing file of that name. The file is opened
                // before the server call, so a failed build can leave it empty.
                await using var destination = new System.IO.FileStream(dialog.FileName, System.IO.FileMode.Create, System.IO.FileAccess.Write);
                // Built from the current Filter. Both streams are disposed when the block ends,
                // after the copy and the notification.
                await using var stream = await _reportService.BuildItemSoldHistoryExcelReport(Filter);
                await stream.CopyToAsync(destination);
                _dialogHelper.ShowNotification($"The report has been successfully exported to the file {dialog.FileName}");
            }
        }
    }
}
