/*
 * Runs a sales summary report grouped by customer type. It loads the option lists for the filter
 * pickers and turns the user's picks into the shared Filter. It fills report rows and their totals
 * from the report data service, exports the report to an Excel file, and opens a detail report
 * seeded with the current filters. Initialization fetches channels, item classes, brands,
 * categories, departments, customer types and warehouses, and appends an entry with Id -1 to five
 * of those lists. RefreshCounters and ExportExcel send Filter as it stands, so what they request
 * is whatever ApplySearchParams last wrote into it.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.ECommerce.Models.Channel;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.Department;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Dictionaries.ItemClass;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Filter.Reports.SalesByReports;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.Reports.SalesByReports;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.ECommerce;
using OMS.Reports.Client.Services;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.Navigation;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Utils.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.Reports.SalesByCustomerTypeReport
{
    /// <summary>
    /// Report view model that hands the grouping and filter specifics to the generic report base,
    /// with summary rows as DTOs, the filter type, and one item view model per row.
    /// </summary>
    public class SalesByCustomerTypeSummaryReportViewModel : BaseReportViewModel<SalesByItemDictionariesSummaryListItemDto, SalesByItemDictionariesSummaryFilter, SalesByCustomerTypeItemViewModel>
    {
        private readonly ReportDataSourceService _reportService;
        private readonly WarehouseService _warehouseService;
        private readonly ItemClassService _itemClassService;
        private readonly BrandService _brandService;
        private readonly CategoryService _categoryService;
        private readonly DepartmentService _departmentService;
        private readonly DialogHelper _dialogHelper;
        private readonly CustomerTypeService _customerTypeService;
        private readonly ECommerceChannelService _eCommerceChannelService;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly OMS.Navigation.NavigationExplorer _navigationExplorer;
        /// <summary>
        /// Cached result of the last SelectionChanged call, exposed read-only through SelectAll.
        /// </summary>
        private bool _selectAll;
        private ObservableRangeCollection<CustomerTypeDto> _selectedCustomerTypes;
        private ObservableRangeCollection<NameDescriptionDto> _selectedItemClasses;
        private ObservableRangeCollection<BrandDto> _selectedBrands;
        private ObservableRangeCollection<NameDto> _selectedDepartments;
        private ObservableRangeCollection<CategoryDto> _selectedCategories;
        private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;
        private bool _excludeInReview;
        private bool _includeProforma;
        private bool _hideExcludeItems;
        private decimal _totalSales;
        private decimal _totalCredits;
        private decimal _totalDiscount;
        private decimal _total;
        private decimal _totalQtySold;
        private decimal _totalQtyReturned;
        /// <summary>
        /// Starts as an empty collection rather than null, so the Any() check in InitializeInternal
        /// and the customer id extraction in ApplySearchParams have something to read before the
        /// user picks a channel.
        /// </summary>
        private ObservableCollection<ECommerceChannelListItemDto> _selectedChannels = new();
        private bool _excludeChannels;

        public DelegateCommand OpenDetailReportCommand => GetCommand(() => OpenDetailReportCommand, OpenDetailReport);
        public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);

        /// <summary>
        /// Inside this class it is only ever set to false, after an export has been written.
        /// </summary>
        public bool HasUnsavedChanges { get; private set; }
        public ObservableRangeCollection<CustomerTypeDto> CustomerTypes { get; private set; }
        public ObservableRangeCollection<NameDescriptionDto> ItemClasses { get; private set; }
        public ObservableRangeCollection<CustomerTypeDto> SelectedCustomerTypes { get => _selectedCustomerTypes; set { _selectedCustomerTypes = value; RaisePropertyChanged(() => SelectedCustomerTypes); } }
        public ObservableRangeCollection<NameDescriptionDto> SelectedItemClasses { get => _selectedItemClasses; set { _selectedItemClasses = value; RaisePropertyChanged(() => SelectedItemClasses); } }

        public ObservableRangeCollection<BrandDto> Brands { get; private set; }
        public ObservableRangeCollection<BrandDto> SelectedBrands { get => _selectedBrands; set { _selectedBrands = value; RaisePropertyChanged(() => SelectedBrands); } }

        public ObservableRangeCollection<NameDto> SelectedDepartments { get => _selectedDepartments; set { _selectedDepartments = value; RaisePropertyChanged(() => SelectedDepartments); } }

        public ObservableRangeCollection<CategoryDto> Categories { get; private set; }
        public ObservableRangeCollection<CategoryDto> SelectedCategories { get => _selectedCategories; set { _selectedCategories = value; RaisePropertyChanged(() => SelectedCategories); } }

        public ObservableRangeCollection<NameDto> Departments { get; private set; }

        public ObservableRangeCollection<WarehouseDto> Warehouses { get; private set; }
        public ObservableRangeCollection<WarehouseDto> SelectedWarehouses { get => _selectedWarehouses; set { _selectedWarehouses = value; RaisePropertyChanged(() => SelectedWarehouses); } }

        public bool ExcludeInReview { get => _excludeInReview; set { _excludeInReview = value; RaisePropertyChanged(() => ExcludeInReview); } }
        public bool IncludeProforma { get => _includeProforma; set { _includeProforma = value; RaisePropertyChanged(() => IncludeProforma); } }
        public bool HideExcludeItems { get => _hideExcludeItems; set { _hideExcludeItems = value; RaisePropertyChanged(() => HideExcludeItems); } }

        /// <summary>
        /// The six totals change only in RefreshCounters; when the service returns null they keep
        /// their previous values.
        /// </summary>
        public decimal TotalSales { get => _totalSales; private set { _totalSales = value; RaisePropertyChanged(() => TotalSales); } }
        public decimal TotalCredits { get => _totalCredits; private set { _totalCredits = value; RaisePropertyChanged(() => TotalCredits); } }
        public decimal TotalDiscount { get => _totalDiscount; private set { _totalDiscount = value; RaisePropertyChanged(() => TotalDiscount); } }
        public decimal Total { get => _total; private set { _total = value; RaisePropertyChanged(() => Total); } }
        public decimal TotalQtySold { get => _totalQtySold; private set { _totalQtySold = value; RaisePropertyChanged(() => TotalQtySold); } }
        public decimal TotalQtyReturned { get => _totalQtyReturned; private set { _totalQtyReturned = value; RaisePropertyChanged(() => TotalQtyReturned); } }
        public ObservableCollection<ECommerceChannelListItemDto> Channels { get; private set; } = new();
        public ObservableCollection<ECommerceChannelListItemDto> SelectedChannels { get => _selectedChannels; set { _selectedChannels = value; RaisePropertyChanged(() => SelectedChannels); } }
        public bool ExcludeChannels { get => _excludeChannels; set { _excludeChannels = value; RaisePropertyChanged(() => ExcludeChannels); } }

        /// <summary>
        /// True when every row in Items is selected. Because All() returns true on an empty
        /// sequence, it also reads true when there are no rows.
        /// </summary>
        public bool SelectAll => _selectAll;


        /// <summary>
        /// Two ReportDataSourceService parameters arrive: service goes to the base class and
        /// reportService is kept here for totals and Excel export. NavigationExplorer is both
        /// passed to the base and stored for OpenDetailReport.
        /// </summary>
        public SalesByCustomerTypeSummaryReportViewModel(
            MireDex.Client.Utils.ViewParams viewParams,
            ReportDataSourceService service,
            NavigationManager navigationManager,
            OMS.Utils.Helpers.Messenger.Messenger messenger,
            ReportDataSourceService reportService,
            WarehouseService warehouseService,
            DialogHelper dialogHelper,
            ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
            ColumnSelectorViewModel columnSelector,
            CustomerTypeService customerTypeService,
            ItemClassService itemClassService,
            BrandService brandService,
            CategoryService categoryService,
            DepartmentService departmentService,
            ECommerceChannelService eCommerceChannelService,
            ICheckAdminVerificationManager checkAdminVerificationManager,
            DynamicDictionaryService dynamicDictionaryService,
            CompanySettingsProvider companySettingsProvider,
            OMS.Navigation.NavigationExplorer navigationExplorer)
            : base(viewParams, service, navigationManager, messenger,
                dynamicDictionaryService, listFilterDateRangeRequiredViewModel, navigationExplorer)
        {
            _reportService = reportService;
            _warehouseService = warehouseService;
            _dialogHelper = dialogHelper;
            _navigationExplorer = navigationExplorer;
            // ColumnSelector is a base-class property; InitColumnPicker and DestroyInternal depend
            // on it being set here.
            ColumnSelector = columnSelector;
            _customerTypeService = customerTypeService;
            _itemClassService = itemClassService;
            _brandService = brandService;
            _categoryService = categoryService;
            _departmentService = departmentService;
            _eCommerceChannelService = eCommerceChannelService;
            _checkAdminVerificationManager = checkAdminVerificationManager;
            _companySettingsProvider = companySettingsProvider;
        }

        /// <summary>
        /// Recomputes SelectAll from the rows' Selected flags and raises CanExecuteChanged so
        /// command availability is re-evaluated against the new selection.
        /// </summary>
        public void SelectionChanged()
        {
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
            RaiseCanExecuteChanged();
        }

        protected override async Task<bool> InitializeInternal()
        {
            // The base initialization runs first, before any option lists here are loaded.
            await base.InitializeInternal();

            // Skip 0 and Take int.MaxValue request every channel in a single page.
            var channels = await _eCommerceChannelService.Search(new SearchFilterModel {Skip = 0, Take = int.MaxValue});
            Channels = new ObservableCollection<ECommerceChannelListItemDto>(channels.ToList());

            // Channels placed in SelectedChannels before initialization are swapped for the
            // matching objects from the freshly loaded list, matched by CustomerId. Prefilled
            // entries with no CustomerId, or with one absent from the loaded list, are dropped.
            // For example, prefilled CustomerIds {5, null} against loaded channels with CustomerId
            // 5 and 7 leave only the loaded channel with 5. Two loaded channels sharing CustomerId
            // 5 would both be selected.
            if (SelectedChannels.Any())
            {
                var alreadyPrefilledSelectedChannelCustomerIds = SelectedChannels.Where(s => s.CustomerId.HasValue).Select(s => s.CustomerId).ToArray();
                var itemsToBeAdded = Channels.Where(s => s.CustomerId.HasValue).Where(s => alreadyPrefilledSelectedChannelCustomerIds.Contains(s.CustomerId.Value)).Select(s => s);

                SelectedChannels = new ObservableCollection<ECommerceChannelListItemDto>(itemsToBeAdded);
            }

            var itemClasses = (await _itemClassService.GetAll()).ToList();
            // The -1 entry is appended after the real item classes. ApplySearchParams treats it
            // like any other Id because its Id has a value, so picking it sends -1 in
            // ItemClassIds. The same pattern follows for brands, categories, departments and
            // customer types.
            itemClasses.Add(new ItemClassDto { Id = -1, Name = "NO Item Class" });
            ItemClasses = new ObservableRangeCollection<NameDescriptionDto>(itemClasses);

            var brands = (await _brandService.GetAll()).ToList();
            brands.Add(new BrandDto { Id = -1, Name = "NO Brand" });
            Brands = new ObservableRangeCollection<BrandDto>(brands);

            var categories = (await _categoryService.GetAll(false, false)).ToList();
            categories.Add(new CategoryDto { Id = -1, Name = "NO Category" });
            Categories = new ObservableRangeCollection<CategoryDto>(categories);

            var departments = (await _departmentService.Search(new DepartmentsFilter())).ToList();
            departments.Add(new DepartmentDto { Id = -1, Name = "NO Department" });
            Departments = new ObservableRangeCollection<NameDto>(departments);

            var customerTypes = (await _customerTypeService.Search(new CustomerTypeFilter())).ToList();
            customerTypes.Add(new CustomerTypeDto() { Id = -1, Name = "NO Customer Type" });
            CustomerTypes = new ObservableRangeCollection<CustomerTypeDto>(customerTypes);

            var settings = await _companySettingsProvider.Get();

            // When the company setting is on, no allocation type is passed. Otherwise only the
            // Store type is requested. The cast gives both branches the same nullable type so the
            // conditional compiles.
            var warehouseType = settings.ShowWarehouseTypeStoreInStoreDropdown 
                ? null 
                : WarehouseAllocationType.Store as WarehouseAllocationType?;

            var warehouses =
                await _warehouseService.GetAllByAllocationType(warehouseType);
            // Each initialization reseeds HideExcludeItems from the company default, overwriting
            // any value set earlier.
            HideExcludeItems = settings.HideExcludeItemsByDefault;
            Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);
            // Warehouses is an auto-property with no change notification of its own, so the view
            // is notified explicitly.
            RaisePropertyChanged(() => Warehouses);

            return true;
        }

        /// <summary>
        /// Wraps each summary DTO in an item view model resolved from the container and linked back
        /// to this view model as its parent. The Select is deferred, so every enumeration of the
        /// result resolves a fresh set of item view models.
        /// </summary>
        protected override IEnumerable<SalesByCustomerTypeItemViewModel> MapSearchResultToItems(
            IEnumerable<SalesByItemDictionariesSummaryListItemDto> items)
        {
            return items.Select(x =>
            {
                var vm = DependencyLocatorBase.DependencyContainer.Resolve<SalesByCustomerTypeItemViewModel>();
                vm.ParentViewModel = this;
                vm.Model = x;
                return vm;
            });
        }

        protected override async Task RefreshCounters()
        {
            // Totals come from a separate service call that uses the same Filter as the rows. They
            // cover the whole filtered result rather than being summed from the loaded items.
            var totals = await _reportService.LoadSalesByItemDictionariesSummaryTotals(Filter);
            if (totals == null)
                return;

            TotalSales = totals.TotalSales;
            // The service's TotalReturns figure is shown as TotalCredits.
            TotalCredits = totals.TotalReturns;
            TotalDiscount = totals.DiscountTotal;
            Total = totals.TotalAmount;
            TotalQtySold = totals.TotalQtySold;
            TotalQtyReturned = totals.TotalQtyReturned;
        }

        /// <summary>
        /// Builds the eight report columns in display order, all visible by default.
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            var headers = new List<ColumnSelectorItemViewModel>();

            var item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Customer Type", true);
            headers.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Qty Sold", true);
            headers.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Total Sales", true);
            headers.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Qty Returned", true);
            headers.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Total Credits", true);
            headers.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Discount", true);
            headers.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            // Only this column receives a callback; it reads HideExcludeItems at the moment Map
            // invokes it, not when the column is built.
            item.Map("Excluded Item Sales", true, () => HideExcludeItems);
            headers.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Total", true);
            headers.Add(item);

            // The headers are registered with the column selector under a fixed key string that is
            // specific to this report.
            return await ColumnSelector.Init(headers, "SalesByCustomerTypeSummaryReportColumns", true);
        }

        protected override void DestroyInternal()
        {
            base.DestroyInternal();
            // The null-conditional call skips cleanup when no column selector was ever assigned.
            ColumnSelector?.Destroy();
        }

        /// <summary>
        /// Copies the picker state into Filter after the base class has applied its own parameters.
        /// For each selection, a null collection yields a null list, an empty collection yields an
        /// empty list, and entries without an Id are skipped.
        /// </summary>
        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();
            Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.ExcludeInReview = ExcludeInReview;
            // The UI flag is inverted: IncludeProforma false (the cleared state) sends
            // ExcludeProforma true.
            Filter.ExcludeProforma = !IncludeProforma;
            // Grouping is fixed to customer type whatever the other filters are.
            Filter.GroupBy = GroupByReports.CustomerType;

            Filter.CustomerTypeIds = SelectedCustomerTypes?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.ItemClassIds = SelectedItemClasses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.BrandIds = SelectedBrands?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.CategoryIds = SelectedCategories?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.DepartmentIds = SelectedDepartments?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();

            // The summary filter identifies channels by their customer ids, while OpenDetailReport
            // sends channel Ids for the same selection.
            Filter.ChannelCustomerIds = SelectedChannels.ExtractCustomerIds();
            Filter.ExcludeChannels = ExcludeChannels;

            Filter.HideExcludeItems = HideExcludeItems;

        }

        /// <summary>
        /// Resets every picker to an empty collection rather than null, so the next
        /// ApplySearchParams produces empty id lists. It then reloads the report with the cleared
        /// state.
        /// </summary>
        protected override async Task ClearFilter()
        {
            await base.ClearFilter();
            SelectedItemClasses = new ObservableRangeCollection<NameDescriptionDto>();
            SelectedBrands = new ObservableRangeCollection<BrandDto>();
            SelectedCategories = new ObservableRangeCollection<CategoryDto>();
            SelectedDepartments = new ObservableRangeCollection<NameDto>();
            SelectedCustomerTypes = new ObservableRangeCollection<CustomerTypeDto>();
            SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
            ExcludeInReview = false;
            IncludeProforma = false;
            // Resets to false, not to the company default that InitializeInternal applies.
            HideExcludeItems = false;
            SelectedChannels = new ObservableRangeCollection<ECommerceChannelListItemDto>();
            ExcludeChannels = false;

            // The backing field is set directly because SelectAll has no setter, so the change is
            // raised by hand.
            _selectAll = false;
            RaisePropertyChanged(() => SelectAll);

            // The reload runs only after every filter value above has been reset.
            await RefreshData();
        }

        private bool CanSearch()
        {
            // Returns false when no date range view model is present.
            return ListFilterDateRange?.CanSearch() ?? false;
        }

        private async Task ExportExcel()
        {
            var saveFileDialog = new SaveFileDialog
            {
                DefaultExt = ".xlsx", Filter = "Excel files (.xlsx) |*.xlsx"
            };

            // ShowDialog returns a nullable bool, so both cancellation (false) and a null result
            // end the export before any file is opened.
            if (saveFileDialog.ShowDialog() != true)
                return;

            // The opened stream is cast to FileStream; a null result means there is no file to
            // write, and the export stops.
            var fileStream = (System.IO.FileStream)await saveFileDialog.OpenFileAsync();

            if (fileStream == null)
                return;

            // The workbook is built from the current Filter without reapplying search params, so
            // it reflects the filters of the last search rather than unapplied picker changes.
            await (await _reportService.BuildSalesByItemDictionariesSummaryExcelReport(Filter)).CopyToAsync(fileStream);

            // The stream is disposed only after the report bytes have been copied into it.
            await fileStream.DisposeAsync();
            HasUnsavedChanges = false;
        }

        /// <summary>
        /// Opens the per-customer summary for the selected customer-type row, carrying over the
        /// active filters.
        /// </summary>
        private void OpenDetailReport()
        {
            // With no row selected there is nothing to drill into, so nothing happens.
            if (SelectedModel == null)
            {
                return;
            }

            // Values come from three places: dates from the date range view model, dictionary ids
            // from the last applied Filter, and warehouses and channels from the live selections.
            // Picker changes made since the last search therefore reach warehouses and channels
            // but not item classes, brands, categories or departments. Sizes and colors come from
            // base-class selections.
            var inputFilter = new CustomerSalesRepSummaryFilter
            {
                DateFrom = ListFilterDateRange?.DateRange?.StartDate,
                DateTo = ListFilterDateRange?.DateRange?.EndDate,
                CustomerTypesIds = SelectedModel.Model.GetIds(),
                ItemClassIds = Filter.ItemClassIds,
                BrandIds = Filter.BrandIds,
                CategoryIds = Filter.CategoryIds,
                DepartmentIds = Filter.DepartmentIds,
                WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                ChannelIds = SelectedChannels?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                ExcludeChannels = ExcludeChannels,
                HideExcludeItems = HideExcludeItems,
                ExcludeInReview = ExcludeInReview,
                ExcludeProforma = !IncludeProforma,
                SizeIds = SelectedSizes.NotEmptyList(x => x.Id),
                ColorIds = SelectedColors.NotEmptyList(x => x.Id),
            };

            // The filter is stored in the shared ViewParams under this key before navigating, so
            // it is already in place when the next view is shown.
            ViewParams["InputFilterParams"] = inputFilter;
            _navigationExplorer.ShowSalesByCustomerSummary();
        }

    }
}
