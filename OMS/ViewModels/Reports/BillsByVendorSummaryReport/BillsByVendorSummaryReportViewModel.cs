/*
 * Runs the bills-by-vendor summary report screen on top of the generic ListViewModel search and
 * paging flow. Users set a date range, one vendor, several warehouses and an exclude-in-review
 * flag. ApplySearchParams copies these into Filter before each search. Result DTOs become row view
 * models, and the report totals are fetched separately in RefreshCounters. A selected row can open
 * the detail report: the current filter is passed along through ViewParams before navigating.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;

using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter.Reports.Vendor;
using OMS.Models.Shared.Reports.Vendor;

using OMS.Domain.Models.Filter;

using OMS.Models.Shared.Filter.Vendor;

using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;

using OMS.Navigation;

using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;

using OMS.Reports.Client.Services;

using OMS.Utils;
using OMS.Utils.Helpers;

using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;

using NLog;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.Reports.BillsByVendorSummaryReport
{
    public partial class BillsByVendorSummaryReportViewModel : ListViewModel<BillsByVendorSummaryListItemDto, BillsByVendorSummaryFilter, BillsByVendorSummaryReportItemViewModel>
    {
        #region Fields
        private readonly VendorService _vendorService;
        private readonly WarehouseService _warehouseService;
        /// <summary>
        /// Holds the same service instance that is passed to the base class. Both the row search
        /// and the totals query go through it.
        /// </summary>
        private readonly ReportDataSourceService _reportService;
        private readonly DialogHelper _dialogHelper;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
        /// <summary>
        /// Filled page by page by SearchVendorsByName for the vendor lookup. It is replaced on a
        /// first-page search and appended to on later pages.
        /// </summary>
        private ObservableRangeCollection<VendorListDto> _vendors;
        private VendorListDto _selectedVendor;
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        /// <summary>
        /// Stays null until ClearFilter runs or the view assigns it. ApplySearchParams tolerates
        /// null.
        /// </summary>
        private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;
        private bool _excludeInReview;

        /// <summary>
        /// These three totals come from a separate server query in RefreshCounters, not from
        /// summing the loaded rows.
        /// </summary>
        private decimal _totalBills;
        private decimal _totalCredits;
        private decimal _total;

        /// <summary>
        /// Changed only by SelectionChanged and ClearFilter. It is exposed read-only through
        /// SelectAll.
        /// </summary>
        private bool _selectAll;
        #endregion Fields

        #region Constructor
        /// <summary>
        /// The date range child gets this instance as its parent so it can refer back to the
        /// report.
        /// </summary>
        public BillsByVendorSummaryReportViewModel(ViewParams viewParams, ReportDataSourceService service, NavigationManager navigationManager, Utils.Helpers.Messenger.Messenger messenger,
            VendorService vendorService, WarehouseService warehouseService, DialogHelper dialogHelper, ColumnSelectorViewModel columnSelector, NavigationExplorer navigationExplorer,
            ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel, ICheckAdminVerificationManager checkAdminVerificationManager) : base(viewParams, service, navigationManager, messenger)
        {
            _reportService = service;
            _vendorService = vendorService;
            _warehouseService = warehouseService;
            _dialogHelper = dialogHelper;

            this._navigationExplorer = navigationExplorer;
            _checkAdminVerificationManager = checkAdminVerificationManager;

            ColumnSelector = columnSelector;

            ListFilterDateRange = listFilterDateRangeRequiredViewModel;
            ListFilterDateRange.ParentViewModel = this;
        }
        #endregion Constructor

        #region Commands
        /// <summary>
        /// The command's result is the bool from SearchVendorsByName, which is true when the
        /// requested page returned any vendors.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand => GetAsyncCommand(() => SearchVendorsByNameCommand, SearchVendorsByName);

        public DelegateCommand OpenDetailReportCommand => GetCommand(() => OpenDetailReportCommand, OpenDetailReport);

        public DelegateCommand ExportExcelCommand => GetCommand(() => ExportExcelCommand, ExportExcel);
        #endregion Commands

        #region Properties
        public ListFilterDateRangeRequiredViewModel ListFilterDateRange { get; set; }

        public ObservableRangeCollection<VendorListDto> Vendors
        {
            get => _vendors;
            set
            {
                _vendors = value;
                RaisePropertyChanged(() => Vendors);
            }
        }

        public VendorListDto SelectedVendor
        {
            get => _selectedVendor;
            set
            {
                _selectedVendor = value;
                RaisePropertyChanged(() => SelectedVendor);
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

        public bool ExcludeInReview
        {
            get => _excludeInReview;
            set
            {
                _excludeInReview = value;
                RaisePropertyChanged(() => ExcludeInReview);
            }
        }

        public decimal TotalBills
        {
            get => _totalBills;
            set
            {
                _totalBills = value;
                RaisePropertyChanged(() => TotalBills);
            }
        }

        public decimal TotalCredits
        {
            get => _totalCredits;
            set
            {
                _totalCredits = value;
                RaisePropertyChanged(() => TotalCredits);
            }
        }

        public decimal Total
        {
            get => _total;
            set
            {
                _total = value;
                RaisePropertyChanged(() => Total);
            }
        }

        public bool SelectAll => _selectAll;
        #endregion Properties

        #region Methods
        /// <summary>
        /// Rows call this after their selection changes. Enumerable.All is true on an empty
        /// sequence, so SelectAll becomes true when Items has no rows. RaiseCanExecuteChanged lets
        /// commands re-check their state against the new selection.
        /// </summary>
        public void SelectionChanged()
        {
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);

            RaiseCanExecuteChanged();
        }
        #endregion Methods

        #region ViewModelBase Methods
        /// <summary>
        /// The base initialization runs first, then the date range, then the warehouse list load.
        /// It reports success regardless of how many warehouses come back.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            ListFilterDateRange.Initialize();

            var warehouses = await _warehouseService.GetAll();
            Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);
            RaisePropertyChanged(() => Warehouses);

            return true;
        }

        /// <summary>
        /// Select is deferred, so each enumeration of the result resolves fresh row instances. Each
        /// row gets its parent and DTO before it is handed out.
        /// </summary>
        protected override IEnumerable<BillsByVendorSummaryReportItemViewModel> MapSearchResultToItems(IEnumerable<BillsByVendorSummaryListItemDto> items)
        {
            var resultedItems = items.Select(x =>
            {
                var result = DependencyLocatorBase.DependencyContainer.Resolve<BillsByVendorSummaryReportItemViewModel>();
                result.ParentViewModel = this;
                result.Model = x;

                return result;
            });

            return resultedItems;
        }

        /// <summary>
        /// Runs after the base parameters are applied, so these report-specific values are written
        /// last. Null-conditionals leave DateFrom, DateTo and VendorId null when their source is
        /// missing. Warehouses without an Id are dropped: for example, Ids 3, null and 7 give [3,
        /// 7]. A null SelectedWarehouses gives a null list, while an emptied one gives an empty
        /// list.
        /// </summary>
        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();

            Filter.DateFrom = ListFilterDateRange?.DateRange?.StartDate;
            Filter.DateTo = ListFilterDateRange?.DateRange?.EndDate;
            Filter.VendorId = SelectedVendor?.Id;
            Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.ExcludeInReview = ExcludeInReview;
        }

        /// <summary>
        /// Resets every input to its default. SelectedWarehouses becomes an empty collection rather
        /// than null. The data is then reloaded so the rows and totals match the cleared filter.
        /// </summary>
        protected override async Task ClearFilter()
        {
            SelectedVendor = null;
            SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
            ExcludeInReview = false;

            ListFilterDateRange?.Clear();

            // The field is set directly, so the change must be raised here by hand.
            _selectAll = false;
            RaisePropertyChanged(() => SelectAll);

            await RefreshData();
        }

        /// <summary>
        /// Uses the same Filter as the row search, so the totals cover the whole filtered result
        /// and not just the loaded page. A null response leaves the previous totals on screen.
        /// </summary>
        protected override async Task RefreshCounters()
        {
            var result = await _reportService.LoadBillsByVendorSummaryReportTotals(Filter);
            if (result == null)
            {
                return;
            }

            TotalBills = result.TotalBills;
            TotalCredits = result.TotalCredits;
            Total = result.Total;
        }
        /// <summary>
        /// Declares the four grid columns in display order. The string key passed to
        /// ColumnSelector.Init identifies this report's column set.
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            var columns = new List<ColumnSelectorItemViewModel>();

            var item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Vendor");
            columns.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Total Bills");
            columns.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Total Credits");
            columns.Add(item);

            item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map("Total");
            columns.Add(item);


            var result = await ColumnSelector.Init(columns, "BillsByVendorSummaryReportColumns");
            return result;
        }

        protected override void DestroyInternal()
        {
            base.DestroyInternal();

            ColumnSelector?.Destroy();
        }
        #endregion ViewModelBase Methods

        #region Helpers
        /// <summary>
        /// A request with Skip 0 starts a new search and replaces Vendors. Any later page is
        /// appended to the existing collection. It returns false once a page comes back empty.
        /// </summary>
        private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
        {
            var items = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter()));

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
        /// Without a date range child this always returns false, so a search cannot proceed.
        /// </summary>
        private bool CanSearch()
        {
            return ListFilterDateRange?.CanSearch() ?? false;
        }

        /// <summary>
        /// Declared async void, so the caller cannot await it and any exception is not returned to
        /// the command. It does nothing when no row is selected.
        /// </summary>
        private async void OpenDetailReport()
        {
            if (SelectedModel == null)
            {
                return;
            }

            // The detail filter copies the current inputs, but the vendor is taken from the
            // selected row's Id, not from SelectedVendor. Warehouse Ids are filtered the same way
            // as in ApplySearchParams.
            ViewParams["InputFilterParams"] = new BillsByVendorDetailFilter
            {
                DateFrom = ListFilterDateRange?.DateRange?.StartDate,
                DateTo = ListFilterDateRange?.DateRange?.EndDate,
                VendorId = SelectedModel.Id,
                WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                ExcludeInReview = ExcludeInReview,
            };

            // The vendor is loaded only when the row has an Id. Otherwise no InputModel is
            // written, and the detail screen opens with just the filter.
            if (SelectedModel.Id.HasValue)
            {
                var vendor = await _vendorService.Get(SelectedModel.Id.Value);
                ViewParams["InputModel"] = vendor;
            }

            _navigationExplorer.ShowBillsByVendorDetail();
        }
        #endregion Helpers
    }
}
