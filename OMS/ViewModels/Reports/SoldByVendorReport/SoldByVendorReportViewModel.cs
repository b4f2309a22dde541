/*
 * Drives the sold-by-vendor report screen: it gathers filter input (vendor, item, description,
 * categories and a required date range), copies it into the report filter, and maps result rows to
 * item view models that point back to this screen. Initialization loads categories first. When the
 * screen is opened with an input filter, it pre-fills dates, vendor and item from that filter
 * before the base initialization runs. Totals come from a separate service call, and Excel export
 * writes the current filter's results to a file the user picks. The constructor links the shared
 * item search to this screen, and teardown removes that link.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Filter.Reports;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Reports.Vendor;
using OMS.Models.Shared.Vendor;
using OMS.Reports.Client.Services;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item;
using OMS.Models.Shared.SqlTypes;
using OMS.Navigation;
using OMS.Shared.Common.DateRange;

namespace OMS.ViewModels.Reports.SoldByVendorReport
{
    public class SoldByVendorReportViewModel : BaseReportViewModel<
        SoldByVendorListItemDto,
        SoldByVendorFilter,
        SoldByVendorReportItemViewModel>
    {
        private readonly VendorService _vendorService;
        private readonly ReportDataSourceService _reportService;
        private readonly DialogHelper _dialogHelper;
        private readonly CategoryService _categoryService;
        private readonly ItemService _itemService;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;

        private string _description;
        private ObservableRangeCollection<VendorListDto> _vendors;
        private VendorListDto _selectedVendor;
        private ObservableRangeCollection<CategoryDto> _categories;
        private ObservableRangeCollection<CategoryDto> _selectedCategories;
        private decimal _totalSales;
        private decimal _totalDiscount;
        private decimal _totalAmount;
        /// <summary>
        /// Filter passed in through view parameters; InitViewParamsInternal reads it and
        /// InitializeInternal consumes it, and it stays null when the screen opens without one.
        /// </summary>
        private SoldByVendorFilter _initFilter;
        /// <summary>
        /// Cached result of SelectionChanged, exposed read-only so that only SelectionChanged and
        /// ClearFilter change it.
        /// </summary>
        private bool _selectAll;

        /// <summary>
        /// Paged vendor lookup; SearchVendorsByName decides whether a page replaces the list or is
        /// appended to it.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand =>
            GetAsyncCommand(() => SearchVendorsByNameCommand, SearchVendorsByName);

        public SimpleAsyncDelegateCommand ExportExcelCommand =>
            GetAsyncCommand(() => ExportExcelCommand, ExportExcel);

        public SoldByVendorReportViewModel(
            ViewParams viewParams,
            ReportDataSourceService service,
            NavigationManager navigationManager,
            Messenger messenger,
            VendorService vendorService,
            DialogHelper dialogHelper,
            SearchItemViewModel searchItemViewModel,
            ColumnSelectorViewModel columnSelector,
            CategoryService categoryService,
            ItemService itemService,
            ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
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
            _vendorService = vendorService;
            _reportService = service;
            _categoryService = categoryService;
            _itemService = itemService;
            _dialogHelper = dialogHelper;
            _checkAdminVerificationManager = checkAdminVerificationManager;
            // The injected item search gets this screen as its parent and is configured once here,
            // before any use.
            SearchItemViewModel = searchItemViewModel;
            SearchItemViewModel.ParentViewModel = this;
            SearchItemViewModel.IsNotNeedRefresh = true;
            SearchItemViewModel.SearchInactiveItem = true;
            ColumnSelector = columnSelector;
        }

        public SearchItemViewModel SearchItemViewModel { get; }

        public string Description
        {
            get => _description;
            set { _description = value; RaisePropertyChanged(() => Description); }
        }

        public ObservableRangeCollection<VendorListDto> Vendors
        {
            get => _vendors;
            set { _vendors = value; RaisePropertyChanged(() => Vendors); }
        }

        public VendorListDto SelectedVendor
        {
            get => _selectedVendor;
            set { _selectedVendor = value; RaisePropertyChanged(() => SelectedVendor); }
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

        public bool SelectAll => _selectAll;

        /// <summary>
        /// Recomputes the select-all state from every row, then refreshes command availability. All
        /// is true on an empty sequence, so an empty Items list sets SelectAll to true.
        /// </summary>
        public void SelectionChanged()
        {
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Returns a new Guid on every call, so two instances of this report never share a hash id,
        /// whatever their view parameters.
        /// </summary>
        public override object GetHashId(ViewParams viewParams)
        {
            return Guid.NewGuid();
        }

        protected override void InitViewParamsInternal()
        {
            base.InitViewParamsInternal();

            // The filter is taken only when the key holds a SoldByVendorFilter; otherwise
            // _initFilter keeps its current value.
            if (ViewParams.HasValue<SoldByVendorFilter>("InputFilterParams"))
                _initFilter = ViewParams.Get<SoldByVendorFilter>("InputFilterParams");
        }

        protected override async Task<bool> InitializeInternal()
        {
            // Categories are loaded on every initialization, whether or not an input filter is
            // present.
            Categories = new ObservableRangeCollection<CategoryDto>(await _categoryService.GetAll());

            if (_initFilter != null)
            {
                // The date range comes from the input filter and is set before
                // base.InitializeInternal runs at the end of this method.
                InitDateRange = new DateRange { StartDate = _initFilter.DateFrom, EndDate = _initFilter.DateTo };

                // VendorId -1 becomes a local placeholder entry with Id -1, with no service call.
                // Any other non-null id is fetched so its display name can be shown, and a null id
                // leaves SelectedVendor untouched.
                if (_initFilter.VendorId == -1)
                {
                    SelectedVendor = new VendorListDto { Id = -1, Name = "NO Vendor" };
                }
                else if (_initFilter.VendorId != null)
                {
                    var vendor = await _vendorService.Get(_initFilter.VendorId.Value);
                    SelectedVendor = new VendorListDto { Id = vendor.Id, Name = vendor.DisplayName };
                }

                // The item is restored by id through the item search, so Filter.ItemId is later
                // read from its SelectedItem.
                if (_initFilter.ItemId != null)
                    await SearchItemViewModel.SetItemIdAsync(_initFilter.ItemId.Value);
            }

            return await base.InitializeInternal();
        }

        protected override IEnumerable<SoldByVendorReportItemViewModel> MapSearchResultToItems(IEnumerable<SoldByVendorListItemDto> items)
        {
            // Select is lazy, so each enumeration of the result resolves a fresh set of view
            // models from the container. Each one gets this screen as its parent and its row as
            // Model.
            return items.Select(x =>
            {
                var vm = DependencyLocatorBase.DependencyContainer.Resolve<SoldByVendorReportItemViewModel>();
                vm.ParentViewModel = this;
                vm.Model = x;

                return vm;
            });
        }

        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();
            // Null UI values become null filter values; for example, with no selected vendor,
            // VendorId is cleared. Categories without an Id are dropped: selected ids 3, null and
            // 7 give CategoryIds [3, 7]. A null SelectedCategories yields null, because the
            // null-conditional skips the whole chain.
            Filter.VendorId = SelectedVendor?.Id;
            Filter.ItemId = SearchItemViewModel?.SelectedItem?.Id;
            Filter.Description = Description;
            Filter.CategoryIds = SelectedCategories?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
        }

        protected override async Task ClearFilter()
        {
            // After the base reset, every filter input this class owns is cleared. The select-all
            // flag is set to false directly rather than through SelectionChanged, and then data is
            // reloaded with the cleared filter.
            await base.ClearFilter();
            Description = null;
            SelectedVendor = null;
            SelectedCategories = new ObservableRangeCollection<CategoryDto>();
            SearchItemViewModel.Clear();
            _selectAll = false;
            RaisePropertyChanged(nameof(SelectAll));
            await RefreshData();
        }

        protected override async Task RefreshCounters()
        {
            // Totals are loaded for the same Filter the list uses. A null reply returns early and
            // leaves the previously shown totals in place.
            var totals = await _reportService.LoadSoldByVendorReportTotals(Filter);

            if (totals == null)
            {
                return;
            }

            TotalSales = totals.TotalSales;
            TotalDiscount = totals.TotalDiscount;
            TotalAmount = totals.TotalAmount;
        }

        protected override async Task<bool> InitColumnPicker()
        {
            // Builds ten column entries in the same order as the properties named in ExportExcel,
            // then hands them to the column selector under the SoldByVendorReportColumns key.
            var columnItems = new List<ColumnSelectorItemViewModel>();

            var viewModelForName = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            viewModelForName.Map("Name", true);
            columnItems.Add(viewModelForName);

            var viewModelForMPN = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            viewModelForMPN.Map("MPN", true);
            columnItems.Add(viewModelForMPN);

            var viewModelForDescription = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            viewModelForDescription.Map("Description", true);
            columnItems.Add(viewModelForDescription);

            var viewModelForSoldQty = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            viewModelForSoldQty.Map("Sold Qty", true);
            columnItems.Add(viewModelForSoldQty);

            var viewModelForReturnQty = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            viewModelForReturnQty.Map("Return Qty", true);
            columnItems.Add(viewModelForReturnQty);

            var viewModelForItemPrice = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            viewModelForItemPrice.Map("Item Price", true);
            columnItems.Add(viewModelForItemPrice);

            var viewModelForTotalSales = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            viewModelForTotalSales.Map("Total Sales", true);
            columnItems.Add(viewModelForTotalSales);

            var viewModelForDiscount = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            viewModelForDiscount.Map("Discount", true);
            columnItems.Add(viewModelForDiscount);

            var viewModelForAmount = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            viewModelForAmount.Map("Amount", true);
            columnItems.Add(viewModelForAmount);

            var viewModelForVendor = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            viewModelForVendor.Map("Vendor", true);
            columnItems.Add(viewModelForVendor);

            return await ColumnSelector.Init(columnItems, "SoldByVendorReportColumns", true);
        }

        protected override void DestroyInternal()
        {
            base.DestroyInternal();
            // Drops the back-reference set in the constructor, so the item search no longer points
            // at this screen after teardown.
            SearchItemViewModel.ParentViewModel = null;
            ColumnSelector?.Destroy();
        }

        private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
        {
            // Only active vendors are searched. A Skip of 0 marks a first page and replaces
            // Vendors with a new collection, and any other Skip appends to the existing one. The
            // method returns true only when this page had rows; for example, an empty second page
            // returns false.
            var items = await _vendorService.SearchVendors(
                VendorBaseFilter.FromNameFilter(filter.GetNameFilter(), ActiveState.Active));

            if (filter.Skip == 0)
            {
                Vendors = new ObservableRangeCollection<VendorListDto>(items);
            }
            else
            {
                Vendors.AddRange(items);
            }

            return items.Any();
        }

        /// <summary>
        /// Needs a date range view model that reports it can search; when none is attached this
        /// returns false.
        /// </summary>
        private bool CanSearch()
        {
            return ListFilterDateRange?.CanSearch() ?? false;
        }

        private async Task ExportExcel()
        {
            // FilterIndex is 1-based, so 2 preselects the .xlsx entry.
            var dialog = new SaveFileDialog { Filter = "Excel work book| *.xls|Excel work book 2007| *.xlsx", FilterIndex = 2 };

            // ShowDialog returns a nullable bool, so cancel or close (false or null) ends the
            // export before any file is created.
            if (dialog.ShowDialog() != true)
            {
                return;
            }

            // FileMode.Create overwrites an existing file, and the using block disposes the stream
            // once the service call completes, even if it throws.
            using (var fileStream = new FileStream(dialog.FileName, FileMode.Create))
            {
                // Column names come from nameof on the UI model, so renaming a property there
                // carries through to this list; the order matches the entries built in
                // InitColumnPicker.
                await _reportService.LoadSoldByVendorAsExcel(Filter, fileStream,
                    nameof(SoldByVendorReportUIModel.Name),
                    nameof(SoldByVendorReportUIModel.MPN),
                    nameof(SoldByVendorReportUIModel.Description),
                    nameof(SoldByVendorReportUIModel.SoldQty),
                    nameof(SoldByVendorReportUIModel.ReturnQty),
                    nameof(SoldByVendorReportUIModel.ItemPrice),
                    nameof(SoldByVendorReportUIModel.TotalSales),
                    nameof(SoldByVendorReportUIModel.Discount),
                    nameof(SoldByVendorReportUIModel.Amount),
                    nameof(SoldByVendorReportUIModel.Vendor));
            }
        }
    }
}
