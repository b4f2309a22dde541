/*
 * Drives a sales summary report grouped by brand. It loads the filter dictionaries, restores a
 * filter passed in through view parameters, and turns the user's selections into a
 * SalesByItemDictionariesSummaryFilter. It then shows per-brand rows along with report-wide
 * totals. InitViewParamsInternal captures the incoming filter in _initFilter, and
 * InitializeInternal uses it to preselect sales reps, brands, warehouses, customer types and
 * channels before handing over to the base initialization. ApplySearchParams copies every
 * selection into Filter and pins GroupBy to Brand, and RefreshCounters sends that same Filter to
 * fetch totals. OpenDetailReport packs the current filters and the selected row's brands into an
 * init model and navigates to the item summary report.
 */
using Microsoft.VisualStudio.Threading;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.Win32;
using NLog;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Providers;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Item;
using OMS.ECommerce.Models.Channel;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.Reports.SalesByReports;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Extensions;
using OMS.ViewModels.Reports.Commands;
using OMS.Reports.Client.Services;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.Models.Shared.Filter.Reports.SalesByReports;
using OMS.Models.Shared.Settings;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.ECommerce;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Remote.Services.User;
using OMS.Utils;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Warehouse;
using OMS.Models.Shared.Dictionaries.ItemClass;
using OMS.Models.Shared.Filter;
using OMS.Shared.Common.Enums;
using OMS.Domain.Models.Filter;

namespace OMS.ViewModels.Reports.SalesByBrandSummaryReport
{
    public partial class SalesByBrandSummaryReportViewModel : BaseSalesRepReportViewModel<
        SalesByItemDictionariesSummaryListItemDto,
        SalesByItemDictionariesSummaryFilter,
        SalesByBrandSummaryReportItemViewModel>,
        ICustomerReportViewModel
    {
        /// <summary>
        /// The same instance is given to the base class as its data source; it is kept here for the
        /// totals call in RefreshCounters.
        /// </summary>
        private readonly ReportDataSourceService _reportService;
        private readonly ItemClassService _itemClassService;
        private readonly BrandService _brandService;
        private readonly CategoryService _categoryService;
        private readonly DepartmentService _departmentService;
        private readonly WarehouseService _warehouseService;
        private readonly CustomerService _customerService;
        private readonly CustomerTypeService _customerTypeService;
        private readonly OMS.Utils.Helpers.DialogHelper _dialogHelper;
        private readonly OMS.Navigation.NavigationExplorer _navigationExplorer;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;

        /// <summary>
        /// Each pair below holds a full dictionary list, filled once in InitializeInternal, and the
        /// user's current selection from it. The selections are read in ApplySearchParams and reset
        /// to empty collections in ClearFilter.
        /// </summary>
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
        /// Customers is filled page by page by SearchCustomersByName, while only a single customer
        /// can be selected.
        /// </summary>
        private ObservableRangeCollection<CustomerShortDto> _customers;
        private CustomerShortDto _selectedCustomer;

        private ObservableRangeCollection<CustomerTypeDto> _customerTypes;
        private ObservableRangeCollection<CustomerTypeDto> _selectedCustomerTypes;

        /// <summary>
        /// Null is passed on unchanged to the filter and is the value ClearFilter restores.
        /// </summary>
        private SaleOrderShippingStatus? _selectedSaleOrderShippingStatus;

        private bool _excludeInReview;
        /// <summary>
        /// Report-wide totals, overwritten together by RefreshCounters from a single totals
        /// response.
        /// </summary>
        private decimal _totalSales;
        private decimal _totalCredits;
        private decimal _totalDiscount;
        private decimal _total;
        private decimal _totalCOGS;
        private decimal _totalLandedCost;
        private decimal _totalGrossMargin;
        private decimal _totalGrossMarginPercent;
        /// <summary>
        /// Written only by SelectionChanged and ClearFilter; SelectAll exposes it read-only.
        /// </summary>
        private bool _selectAll;
        private decimal _totalCost;
        /// <summary>
        /// Filter passed in under the "InputFilterParams" view parameter. It stays null when none
        /// was given, and each restore step in InitializeInternal checks for that.
        /// </summary>
        private SalesByItemDictionariesSummaryFilter _initFilter;

        private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
        private readonly PresetSubCustomersOnReportsCommand _presetSubCustomersOnReportsCommand;

        /// <summary>
        /// Set in InitColumnPicker from the form builder's rate-per-piece display name.
        /// </summary>
        private string _totalPiecesHeaderName;
        private decimal _totalPieces;
        private bool _managePiecePerUnitOnSaleOrder;
        private decimal _totalQtySold;
        private decimal _totalQtyReturned;
        private bool _includeAllBrands;
        private bool _includeAllCategories;
        private bool _includeAllItemClasses;
        private bool _hideExcludeItems;
        /// <summary>
        /// Kept as the inverse of the filter's ExcludeProforma, both when restoring and when
        /// building Filter.
        /// </summary>
        private bool _includeProforma;

        /// <summary>
        /// Most services go to the base class; the ones this report needs for its own dictionaries,
        /// totals and navigation are kept in fields.
        /// </summary>
        public SalesByBrandSummaryReportViewModel(
            ViewParams viewParams,
            ReportDataSourceService service,
            NavigationManager navigationManager,
            OMS.Utils.Helpers.Messenger.Messenger messenger,
            SalesRepresentativeService salesRepService,
            OMS.Core.Base.Security.SecurityManager securityManager,
            Core.ColumnPicker.ColumnSelectorViewModel columnSelector,
            ItemClassService itemClassService,
            BrandService brandService,
            CategoryService categoryService,
            DepartmentService departmentService,
            WarehouseService warehouseService,
            CustomerService customerService,
            CustomerTypeService customerTypeService,
            ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
            OMS.Utils.Helpers.DialogHelper dialogHelper,
            OMS.Navigation.NavigationExplorer navigationExplorer,
            SearchItemViewModel searchItemViewModel,
            CompanySettingsProvider companySettingsProvider,
            SalesByItemSummaryReport.CommissionDetailed.SalesByItemSummaryReportCommissionDetailedViewModel
                commissionDetailedViewModel,
            ECommerceChannelService eCommerceChannelService,
            ICheckAdminVerificationManager checkAdminVerificationManager,
            IFormBuilderSettingsManager formBuilderSettingsManager,
            PresetSubCustomersOnReportsCommand presetSubCustomersOnReportsCommand,
            DynamicDictionaryService dynamicDictionaryService,
            UserService userService) : base(viewParams,
            service, navigationManager, messenger,
            salesRepService, securityManager, eCommerceChannelService, dynamicDictionaryService, listFilterDateRangeRequiredViewModel, userService, navigationExplorer)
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
            _companySettingsProvider = companySettingsProvider;
            _checkAdminVerificationManager = checkAdminVerificationManager;
            _formBuilderSettingsManager = formBuilderSettingsManager;
            _presetSubCustomersOnReportsCommand = presetSubCustomersOnReportsCommand;
            CommissionDetailedViewModel = commissionDetailedViewModel;
            ColumnSelector = columnSelector;
            SearchItemViewModel = searchItemViewModel;
            // Ties the item search back to this view model. Its selected item later feeds
            // Filter.ItemId and the detail report's ItemId.
            SearchItemViewModel.ParentViewModel = this;
            SearchItemViewModel.IsNotNeedRefresh = true;
            SearchItemViewModel.SearchInactiveItem = true;
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCustomersByNameCommand, SearchCustomersByName);

        public DelegateCommand OpenDetailReportCommand => GetCommand(() => OpenDetailReportCommand, OpenDetailReport);
        public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);

        private SearchItemViewModel _searchItemViewModel;
        public SearchItemViewModel SearchItemViewModel { get => _searchItemViewModel; set { _searchItemViewModel = value; RaisePropertyChanged(() => SearchItemViewModel); } }

        public SalesByItemSummaryReport.CommissionDetailed.SalesByItemSummaryReportCommissionDetailedViewModel CommissionDetailedViewModel { get; }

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

        public ObservableRangeCollection<CustomerShortDto> Customers
        {
            get => _customers;
            set { _customers = value; RaisePropertyChanged(() => Customers); }
        }
        public CustomerShortDto SelectedCustomer
        {
            get => _selectedCustomer;
            // Every assignment, including the null from ClearFilter, starts the sub-customer
            // preset command without awaiting it. Forget lets it run on, so the setter returns
            // before the command finishes.
            set { _selectedCustomer = value; RaisePropertyChanged(() => SelectedCustomer); _presetSubCustomersOnReportsCommand.ExecuteAsync(this).Forget(); }
        }
        /// <summary>
        /// This class only reads it, passing it to Filter.CustomerIds as-is in ApplySearchParams.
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
        public bool ExcludeInReview
        {
            get => _excludeInReview;
            set { _excludeInReview = value; RaisePropertyChanged(() => ExcludeInReview); }
        }
        /// <summary>
        /// Stored inverted in the filter: true here means Filter.ExcludeProforma is false.
        /// </summary>
        public bool IncludeProforma
        {
            get => _includeProforma;
            set { _includeProforma = value; RaisePropertyChanged(() => IncludeProforma); }
        }
        public bool HideExcludeItems
        {
            get => _hideExcludeItems;
            set { _hideExcludeItems = value; RaisePropertyChanged(() => HideExcludeItems); }
        }
        public SaleOrderShippingStatus? SelectedSaleOrderShippingStatus
        {
            get => _selectedSaleOrderShippingStatus;
            set { _selectedSaleOrderShippingStatus = value; RaisePropertyChanged(() => SelectedSaleOrderShippingStatus); }
        }

        /// <summary>
        /// Plain auto-property with no change notification, so code that changes it raises
        /// PropertyChanged by hand. The cost columns' visibility checks in InitColumnPicker read
        /// it.
        /// </summary>
        public bool ShowCost { get; set; }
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
        public decimal TotalCost
        {
            get => _totalCost;
            set { _totalCost = value; RaisePropertyChanged(() => TotalCost); }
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
        public decimal TotalPieces
        {
            get => _totalPieces;
            set { _totalPieces = value; RaisePropertyChanged(() => TotalPieces); }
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
        public bool ManagePiecePerUnitOnSaleOrder
        {
            get => _managePiecePerUnitOnSaleOrder;
            set { _managePiecePerUnitOnSaleOrder = value; RaisePropertyChanged(() => ManagePiecePerUnitOnSaleOrder); }
        }
        public bool SelectAll => _selectAll;
        public string TotalPiecesHeaderName
        {
            get => _totalPiecesHeaderName;
            set { _totalPiecesHeaderName = value; RaisePropertyChanged(() => TotalPiecesHeaderName); }
        }

        /// <summary>
        /// Recomputes the select-all flag from the rows. It is true only when every row is
        /// Selected, and also true when Items is empty, because All holds for no elements.
        /// RaiseCanExecuteChanged then makes commands re-query whether they can run.
        /// </summary>
        public void SelectionChanged()
        {
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Returns a fresh Guid on every call, so no two calls yield the same id.
        /// </summary>
        public override object GetHashId(ViewParams viewParams) => Guid.NewGuid();

        /// <summary>
        /// After base setup, keeps a summary filter passed under "InputFilterParams" in
        /// _initFilter. It also seeds InitDateRange from that filter's DateFrom and DateTo.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            base.InitViewParamsInternal();

            if (ViewParams.HasValue<SalesByItemDictionariesSummaryFilter>("InputFilterParams"))
            {
                _initFilter = ViewParams.Get<SalesByItemDictionariesSummaryFilter>("InputFilterParams");
                InitDateRange = new DateRange { StartDate = _initFilter.DateFrom, EndDate = _initFilter.DateTo };
            }
        }

        /// <summary>
        /// Loads every dictionary first, because each restore step below matches the passed-in ids
        /// against these lists. The base initialization runs last, after the selections are in
        /// place.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await InitializeSalesRepsInternal();

            var itemClasses = (await _itemClassService.GetAll()).ToList();
            // Every dictionary except warehouses gets an extra entry with Id -1 as its "NO ..."
            // choice. The entry has a value, so ApplySearchParams passes -1 through in the id
            // lists like any other id.
            itemClasses.Add(new ItemClassDto { Id = -1, Name = "NO Item Class" });
            ItemClasses = new ObservableRangeCollection<NameDescriptionDto>(itemClasses);

            var brands = (await _brandService.GetAll()).ToList();
            brands.Add(new BrandDto { Id = -1, Name = "NO Brand" });
            Brands = new ObservableRangeCollection<BrandDto>(brands);

            var categories = (await _categoryService.GetAll(false, false)).ToList();
            categories.Add(new CategoryDto { Id = -1, Name = "NO Category" });
            Categories = new ObservableRangeCollection<CategoryDto>(categories);

            var departments = (await _departmentService.Search(new DepartmentsFilter())).ToList();
            departments.Add(new OMS.Models.Shared.Dictionaries.Department.DepartmentDto { Id = -1, Name = "NO Department"});
            Departments = new ObservableRangeCollection<NameDto>(departments);

            var customerTypes = await _customerTypeService.Search(new CustomerTypeFilter());
            var customerTypesNotInGroup = customerTypes.ToList();
            customerTypesNotInGroup.Add(new CustomerTypeDto {Id = -1, Name = "NO Customer Type"});
            CustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(customerTypesNotInGroup);

            var companySettings = await _companySettingsProvider.Get();
            // When ShowWarehouseTypeStoreInStoreDropdown is on, null is passed as the allocation
            // type; otherwise only WarehouseAllocationType.Base is requested.
            var warehouses = await _warehouseService.GetAllByAllocationType(companySettings.ShowWarehouseTypeStoreInStoreDropdown ? null : WarehouseAllocationType.Base);
            // Company default only; a passed-in filter overwrites it further down.
            HideExcludeItems = companySettings.HideExcludeItemsByDefault;
            Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);
            // Without a passed-in filter, costs start hidden. The manual RaisePropertyChanged is
            // needed because ShowCost does not notify on its own.
            ShowCost = _initFilter?.ShowCost ?? false;
            RaisePropertyChanged(()=>ShowCost);

            // Sales reps are restored only when the user may change them and the passed list has
            // at least one id. A null list makes the ?. chain null, and null > 0 evaluates to
            // false.
            if (_initFilter?.SalesRepIds?.Count > 0 && CanChangeSalesRep)
            {
                var salesRepsFiltered = SalesReps.WhereInBy(_initFilter.SalesRepIds, (salesRep, id) => salesRep.Id == id).ToList();
                SelectedSalesReps = new ObservableRangeCollection<SalesRepresentativeDto>(salesRepsFiltered);
            }

            if (_initFilter?.StringIds?.Count > 0)
            {
                // Each string may hold several ids joined by ';'. For example, "3; 7" splits into
                // "3" and " 7", is trimmed, and becomes 3 and 7. A non-numeric part makes
                // Convert.ToInt64 throw.
                var brandIds = _initFilter.StringIds.SelectMany(x => x.Split(";")).Select(x => Convert.ToInt64(x.TrimStart())).ToList();
                var selectedBrands = Brands.WhereInBy(brandIds, (brand, id) => brand.Id == id).ToList();
                // True when none of the restored brands is the -1 "NO Brand" entry. It is also
                // true when no id matched anything, since All holds for an empty list.
                _includeAllBrands = selectedBrands.All(x => x.Id != -1);
                SelectedBrands = new ObservableRangeCollection<BrandDto>(selectedBrands);
            }

            // A customer id passed in the view parameters is loaded and preselected.
            var id = ViewParams.Get<long?>("CustomerId");
            if (id != null)
            {
                // The backing field is written instead of the property, so the setter's
                // fire-and-forget preset does not start. The command is awaited once on the next
                // line instead.
                _selectedCustomer = await _customerService.LoadById(id.Value, false);
                await _presetSubCustomersOnReportsCommand.ExecuteAsync(this);
            }

            // The == true comparison turns the null from a missing list into false.
            if (_initFilter?.WarehouseIds?.Any() == true)
            {
                var selectedWarehouses = Warehouses.WhereInBy(_initFilter.WarehouseIds, (warehouse, id) => warehouse.Id == id).ToList();
                SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>(selectedWarehouses);
            }

            if (_initFilter?.CustomerTypeIds?.Any() == true)
            {
                // Matches against the same list that backs CustomerTypes, so a saved -1 restores
                // the "NO Customer Type" entry too.
                var selectedCustomerTypes = customerTypesNotInGroup.WhereInBy(_initFilter.CustomerTypeIds, (customerType, id) => customerType.Id == id).ToList();
                SelectedCustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(selectedCustomerTypes);
            }

            // These values are written to backing fields, bypassing the property setters, and
            // override the company default for HideExcludeItems set above.
            if (_initFilter != null)
            {
                _hideExcludeItems = _initFilter.HideExcludeItems;
                _selectedSaleOrderShippingStatus = _initFilter.SaleOrderShippingStatus;
                ExcludeChannels = _initFilter.ExcludeChannels;
                // The stored flag is inverted: ExcludeProforma true becomes IncludeProforma false.
                _includeProforma = !_initFilter.ExcludeProforma;
                _excludeInReview = _initFilter.ExcludeInReview;

                if (_initFilter.ChannelCustomerIds?.Count > 0)
                {
                    // Narrows the available Channels list itself, not just the selection, to
                    // channels whose CustomerId is in the passed list. Channels with no CustomerId
                    // are dropped.
                    var channelList = Channels.Where(s=>s.CustomerId != null).Where(s => _initFilter.ChannelCustomerIds.Contains(s.CustomerId.Value)).Select(s=>s);
                    Channels = new ObservableCollection<ECommerceChannelListItemDto>(channelList);
                }
            }

            return await base.InitializeInternal();
        }

        /// <summary>
        /// The Select is deferred, so each enumeration of the result resolves new row view models
        /// from the container. Each row gets this view model as its parent and wraps one DTO.
        /// </summary>
        protected override IEnumerable<SalesByBrandSummaryReportItemViewModel> MapSearchResultToItems(IEnumerable<SalesByItemDictionariesSummaryListItemDto> items)
        {
            return items.Select(x =>
            {
                var model = DependencyLocatorBase.DependencyContainer.Resolve<SalesByBrandSummaryReportItemViewModel>();
                model.ParentViewModel = this;
                model.Model = x;
                return model;
            });
        }

        /// <summary>
        /// Builds Filter from the current selections after the base class has applied its own
        /// parameters.
        /// </summary>
        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();
            // A null selection collection leaves the id list null, not empty. Entries whose Id is
            // null are dropped, while the -1 "NO ..." entries are kept.
            Filter.ItemClassIds = SelectedItemClasses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.BrandIds = SelectedBrands?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.CategoryIds = SelectedCategories?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.DepartmentIds = SelectedDepartments?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.SalesRepIds = SelectedSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            // Fixed to Brand regardless of any other setting, which is what makes this summary a
            // per-brand report.
            Filter.GroupBy = GroupByReports.Brand;
            Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.CustomerIds = CustomerIds;
            Filter.ChannelCustomerIds = SelectedChannels.ExtractCustomerIds();
            Filter.ExcludeChannels = ExcludeChannels;
            Filter.CustomerTypeIds = SelectedCustomerTypes?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.ExcludeInReview = ExcludeInReview;
            Filter.ExcludeProforma = !IncludeProforma;
            Filter.ShowCost = ShowCost;
            // Null when no item has been chosen in the item search.
            Filter.ItemId = SearchItemViewModel?.SelectedItem?.Id;
            Filter.IncludeAllBrands = IncludeAllBrands;
            Filter.IncludeAllCategories= IncludeAllCategories;
            Filter.IncludeAllItemClasses = IncludeAllItemClasses;
            Filter.HideExcludeItems = HideExcludeItems;
            Filter.SaleOrderShippingStatus = SelectedSaleOrderShippingStatus;
            Filter.CreatedBy = SelectedUser?.Id;
            Filter.AltSalesRepIds = SelectedAltSalesReps?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            // Raised after Filter.ShowCost is set, so bindings see the current value.
            // ColumnSelector.Refresh then follows, and the ShowCost-gated columns read that same
            // property.
            RaisePropertyChanged(nameof(ShowCost));
            ColumnSelector.Refresh();
        }

        /// <summary>
        /// Resets this report's own selections and flags after the base reset, then reloads data
        /// with the emptied filter.
        /// </summary>
        protected override async Task ClearFilter()
        {
            await base.ClearFilter();
            SelectedItemClasses = new ObservableRangeCollection<NameDescriptionDto>();
            SelectedBrands = new ObservableRangeCollection<BrandDto>();
            SelectedCategories = new ObservableRangeCollection<CategoryDto>();
            SelectedDepartments = new ObservableRangeCollection<NameDto>();
            SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
            // Going through the property here runs the preset command again, this time for no
            // customer.
            SelectedCustomer = null;
            SelectedCustomerTypes = new ObservableRangeCollection<CustomerTypeDto>();
            ExcludeInReview = false;
            // After a clear, the next Filter has ExcludeProforma set to true.
            IncludeProforma = false;
            HideExcludeItems = false;
            SelectedSaleOrderShippingStatus = null;
            IncludeAllBrands = false;
            IncludeAllCategories= false;
            IncludeAllItemClasses = false;
            _selectAll = false;
            RaisePropertyChanged(()=>SelectAll);
            SearchItemViewModel?.Clear();
            await RefreshData();
        }

        /// <summary>
        /// Sends the same Filter used for the rows, so the totals match the current search.
        /// </summary>
        protected override async Task RefreshCounters()
        {
            var res = await _reportService.LoadSalesByItemDictionariesSummaryTotals(Filter);
            // If no totals come back, the previous totals stay on screen.
            if (res == null) return;

            TotalSales = res.TotalSales;
            // Some names differ between the DTO and this view model: TotalReturns feeds
            // TotalCredits, DiscountTotal feeds TotalDiscount, and TotalAmount feeds Total.
            TotalCredits = res.TotalReturns;
            TotalDiscount = res.DiscountTotal;
            Total = res.TotalAmount;
            TotalCost = res.TotalCost;
            TotalCOGS = res.TotalCOGS;
            TotalLandedCost = res.TotalLandedCost;
            TotalGrossMargin = res.TotalGrossMargin;
            TotalGrossMarginPercent = res.TotalGrossMarginPercent;
            TotalPieces = res.TotalPieces;
            TotalQtySold = res.TotalQtySold;
            TotalQtyReturned = res.TotalQtyReturned;
        }

        /// <summary>
        /// Builds the column list in display order, then hands it to the column selector under a
        /// fixed settings key.
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            var companySettings = await _companySettingsProvider.Get();
            var cols = new List<Core.ColumnPicker.ColumnSelectorItemViewModel>();

            // Each column gets its own resolved item view model. isVisible and displayName are
            // lambdas, so they are evaluated when the selector asks, not when the column is added.
            void AddColumn(string name, Func<bool> isVisible = null, Func<string> displayName = null)
            {
                var column = DependencyLocatorBase.DependencyContainer.Resolve<Core.ColumnPicker.ColumnSelectorItemViewModel>();
                column.Map(name, true, isVisible, displayName);
                cols.Add(column);
            }

            AddColumn("Brand");
            AddColumn("Qty Sold");
            AddColumn("Sales");
            // Cost-related columns all depend on ShowCost, so toggling it and refreshing the
            // selector shows or hides them together.
            AddColumn("Shipping Charge", () => ShowCost);
            AddColumn("Qty Returned");
            AddColumn("Credits");
            AddColumn("Discount");
            AddColumn("Total Sales");
            AddColumn("Percent");

            // If Item or RatePerPiece is null, the interpolation yields just " Total", because
            // null interpolates as an empty string.
            TotalPiecesHeaderName = $"{_formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.RatePerPiece?.DisplayName} Total";
            ManagePiecePerUnitOnSaleOrder = companySettings.ManagePiecePerUnitOnSaleOrder;

            // Shown only when the company manages pieces per unit on sale orders. Its header text
            // is recomputed from the form builder settings each time it is asked for.
            AddColumn("{0} Total", () => ManagePiecePerUnitOnSaleOrder, () => $"{_formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.RatePerPiece?.DisplayName} Total");
            AddColumn("Total Cost", () => ShowCost);
            AddColumn("COGS", () => ShowCost);
            AddColumn("Landed Cost", () => ShowCost);
            AddColumn("Channel Commission", () => ShowCost);
            AddColumn("Channel Fee", () => ShowCost);
            AddColumn("Freight Charge", () => ShowCost);
            AddColumn("Other Cost", () => ShowCost);
            AddColumn("Net Total", () => ShowCost);
            AddColumn("Net %", () => ShowCost);

            return await ColumnSelector.Init(cols, "SalesByBrandSummaryReportColumns", true);
        }

        /// <summary>
        /// Pages customer search results: Skip 0 replaces the list with a fresh collection, while
        /// any other Skip, such as 50, appends the page to the existing one.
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

            // True while the page just returned had at least one customer, which the paging caller
            // can use to decide whether to ask for more.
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

        /// <summary>
        /// Does nothing without a selected row. Otherwise it opens the item summary with the
        /// current filters plus the brands of the selected row.
        /// </summary>
        private void OpenDetailReport()
        {
            if (SelectedModel == null) return;

            // Sales reps, categories, item classes and departments are taken from Filter as last
            // applied by ApplySearchParams. Warehouses, channels, customer types, the customer and
            // the item are read from the live selections.
            var filter = new SalesByItemDetailReportInitModel
            {
                DateFrom = ListFilterDateRange?.DateRange?.StartDate,
                DateTo = ListFilterDateRange?.DateRange?.EndDate,
                ShowCost = ShowCost,
                HideExcludeItems = HideExcludeItems,
                WarehouseIds = SelectedWarehouses?.Where(x=>x.Id.HasValue).Select(x=>x.Id.Value).ToList(),
                ExcludeChannels = ExcludeChannels,
                ChannelIds = SelectedChannels?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                CustomerTypes = SelectedCustomerTypes?.Where(x=>x.Id.HasValue).Select(x=>x.Id.Value).ToList(),
                SalesRepIds = Filter.SalesRepIds,
                AltSalesRepIds = Filter.AltSalesRepIds,
                CustomerId = SelectedCustomer?.Id,
                ItemId = SearchItemViewModel.SelectedItem?.Id,
                ExcludeInReview = ExcludeInReview,
                Categories = Filter.CategoryIds,
                ItemClasses = Filter.ItemClassIds,
                Departments = Filter.DepartmentIds,
                SizeIds = SelectedSizes.NotEmptyList(x=>x.Id),
                ColorIds = SelectedColors.NotEmptyList(x=>x.Id),
                SaleOrderShippingStatus = SelectedSaleOrderShippingStatus,
                CreatedById = SelectedUser?.Id,
                IncludeProforma = IncludeProforma
            };

            // A row name may list several brands joined by ';'. For example, "A; B" becomes "A"
            // and "B", and each is matched by exact name against Brands. A row named exactly "NO
            // Brand" maps to the -1 entry.
            var brandNames = SelectedModel.Name.Split(';').Select(x=>x.TrimStart()).ToList();
            var brands = Brands?.Where(x => x.Id.HasValue && brandNames.Contains(x.Name)).Select(x => x.Id.Value).ToList();
            filter.Brands = brands;

            // The customer id and init model are stored under the same keys this view model reads
            // on startup, right before navigation is triggered.
            ViewParams["CustomerId"] = SelectedCustomer?.Id;
            ViewParams["InputFilterParams"] = filter;
            _navigationExplorer.ShowSalesByItemSummary();
        }
    }
}
