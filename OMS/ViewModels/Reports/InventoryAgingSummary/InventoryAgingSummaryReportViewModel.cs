/*
 * Drives the inventory aging summary report screen by collecting filter inputs: a date range, one
 * item, warehouses, a zero-quantity toggle and seven aging-bucket toggles. ApplySearchParams
 * copies these inputs into Filter, MapSearchResultToItems wraps each result DTO in a row view
 * model, and RefreshCounters loads the bucket totals with a separate service call.
 * InitializeInternal sets defaults and loads warehouses before the base initialization runs, and
 * ClearFilter restores the same defaults and reloads. OpenDetailReport hands the current filter
 * and a chosen aging bucket to the detail report through ViewParams before navigating. ExportExcel
 * saves a workbook built by the service for the current Filter.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Core.Providers;
using OMS.Models.Shared.Filter.Reports.Inventory;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Reports.Enums;
using OMS.Models.Shared.Reports.Inventory;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using static OMS.ViewModels.Core.Locators.DependencyLocatorBase;

namespace OMS.ViewModels.Reports.InventoryAgingSummary
{
    /// <summary>
    ///     View model
    /// </summary>
    public class InventoryAgingSummaryReportViewModel : ListViewModel<InventoryAgingSummaryReportItemDto, InventoryAgingSummaryReportFilter, InventoryAgingSummaryReportItemViewModel>
    {
        /// <summary>
        /// The same service instance is passed to the base list as its data source and is also used
        /// here for totals and Excel export.
        /// </summary>
        private readonly ReportDataSourceService _reportService;
        private readonly WarehouseService _warehouseService;
        private readonly DialogHelper _dialogHelper;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
        private readonly CompanySettingsProvider _companySettingsProvider;
        /// <summary>
        /// Holds the full warehouse choice list, filled once in InitializeInternal.
        /// </summary>
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        /// <summary>
        /// Holds the user's picks and stays null until something assigns it. ClearFilter replaces
        /// it with an empty collection.
        /// </summary>
        private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;
        private bool _onlyItemsWithNotZeroQty;
        /// <summary>
        /// Each of the seven bucket flags is copied to the Filter in ApplySearchParams, and all of
        /// them are set to true on init and on clear.
        /// </summary>
        private bool _showTotal30;
        private bool _showTotal60;
        private bool _showTotal90;
        private bool _showTotal120;
        private bool _showTotal180;
        private bool _showTotal365;
        private bool _showTotalOver365;
        /// <summary>
        /// Bucket totals come from LoadInventoryAgingSummaryTotals and are not summed from the
        /// loaded rows.
        /// </summary>
        private decimal _total30DaysQty;
        private decimal _total60DaysQty;
        private decimal _total90DaysQty;
        private decimal _total120DaysQty;
        private decimal _total180DaysQty;
        private decimal _total365DaysQty;
        private decimal _totalOver365DaysQty;
        private decimal _totalQty;
        /// <summary>
        /// Only SelectionChanged, InitializeInternal and ClearFilter write this field, and the
        /// public SelectAll property is read-only.
        /// </summary>
        private bool _selectAll;

        public InventoryAgingSummaryReportViewModel(ViewParams viewParams,
            ReportDataSourceService service,
            NavigationManager navigationManager,
            Messenger messenger,
            ColumnSelectorViewModel columnSelector,
            WarehouseService warehouseService,
            ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
            DialogHelper dialogHelper,
            NavigationExplorer navigationExplorer,
            SearchItemViewModel searchItemViewModel,
            ICheckAdminVerificationManager checkAdminVerificationManager,
            CompanySettingsProvider companySettingsProvider)
            : base(viewParams, service, navigationManager, messenger)
        {
            // dependencies:
            _reportService = service;
            _warehouseService = warehouseService;
            _dialogHelper = dialogHelper;
            _navigationExplorer = navigationExplorer;
            _checkAdminVerificationManager = checkAdminVerificationManager;
            _companySettingsProvider = companySettingsProvider;

            // properties:
            ColumnSelector = columnSelector;

            // The date range picker gets this view as parent and has validation turned off, so its
            // state is read directly in ApplySearchParams and OpenDetailReport.
            ListFilterDateRange = listFilterDateRangeRequiredViewModel;
            ListFilterDateRange.ParentViewModel = this;
            ListFilterDateRange.DisabledValidation = true;

            // These item picker flags are set only here, and ClearFilter just calls Clear on the
            // picker, so they persist across filter resets.
            SearchItemViewModel = searchItemViewModel;
            SearchItemViewModel.ParentViewModel = this;
            SearchItemViewModel.IsNotNeedRefresh = true;
            SearchItemViewModel.SearchInactiveItem = true;
        }

        /// <summary>
        ///     Command for open detail report
        /// </summary>
        public DelegateCommand OpenDetailReportCommand => GetCommand<DelegateCommand, InventoryAging>(() => OpenDetailReportCommand, OpenDetailReport);

        /// <summary>
        ///     Export excel command
        /// </summary>
        public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => ExportExcelCommand, ExportExcel);

        public ListFilterDateRangeRequiredViewModel ListFilterDateRange { get; set; }
        public SearchItemViewModel SearchItemViewModel { get; set; }

        public ObservableRangeCollection<WarehouseDto> Warehouses
        {
            get => _warehouses;
            set { _warehouses = value; RaisePropertyChanged(() => Warehouses, raiseOldNewEventArgs: true); }
        }

        public ObservableRangeCollection<WarehouseDto> SelectedWarehouses
        {
            get => _selectedWarehouses;
            set { _selectedWarehouses = value; RaisePropertyChanged(() => SelectedWarehouses, raiseOldNewEventArgs: true); }
        }

        public bool OnlyItemsWithNotZeroQty
        {
            get => _onlyItemsWithNotZeroQty;
            set { _onlyItemsWithNotZeroQty = value; RaisePropertyChanged(() => OnlyItemsWithNotZeroQty, raiseOldNewEventArgs: true); }
        }

        public bool ShowTotal30
        {
            get => _showTotal30;
            set { _showTotal30 = value; RaisePropertyChanged(() => ShowTotal30, raiseOldNewEventArgs: true); }
        }

        public bool ShowTotal60
        {
            get => _showTotal60;
            set { _showTotal60 = value; RaisePropertyChanged(() => ShowTotal60, raiseOldNewEventArgs: true); }
        }

        public bool ShowTotal90
        {
            get => _showTotal90;
            set { _showTotal90 = value; RaisePropertyChanged(() => ShowTotal90, raiseOldNewEventArgs: true); }
        }

        public bool ShowTotal120
        {
            get => _showTotal120;
            set { _showTotal120 = value; RaisePropertyChanged(() => ShowTotal120, raiseOldNewEventArgs: true); }
        }

        public bool ShowTotal180
        {
            get => _showTotal180;
            set { _showTotal180 = value; RaisePropertyChanged(() => ShowTotal180, raiseOldNewEventArgs: true); }
        }

        public bool ShowTotal365
        {
            get => _showTotal365;
            set { _showTotal365 = value; RaisePropertyChanged(() => ShowTotal365, raiseOldNewEventArgs: true); }
        }

        public bool ShowTotalOver365
        {
            get => _showTotalOver365;
            set { _showTotalOver365 = value; RaisePropertyChanged(() => ShowTotalOver365, raiseOldNewEventArgs: true); }
        }

        public decimal Total30DaysQty
        {
            get => _total30DaysQty;
            set { _total30DaysQty = value; RaisePropertyChanged(() => Total30DaysQty, raiseOldNewEventArgs: true); }
        }

        public decimal Total60DaysQty
        {
            get => _total60DaysQty;
            set { _total60DaysQty = value; RaisePropertyChanged(() => Total60DaysQty, raiseOldNewEventArgs: true); }
        }

        public decimal Total90DaysQty
        {
            get => _total90DaysQty;
            set { _total90DaysQty = value; RaisePropertyChanged(() => Total90DaysQty, raiseOldNewEventArgs: true); }
        }

        public decimal Total120DaysQty
        {
            get => _total120DaysQty;
            set { _total120DaysQty = value; RaisePropertyChanged(() => Total120DaysQty, raiseOldNewEventArgs: true); }
        }

        public decimal Total180DaysQty
        {
            get => _total180DaysQty;
            set { _total180DaysQty = value; RaisePropertyChanged(() => Total180DaysQty, raiseOldNewEventArgs: true); }
        }

        public decimal Total365DaysQty
        {
            get => _total365DaysQty;
            set { _total365DaysQty = value; RaisePropertyChanged(() => Total365DaysQty, raiseOldNewEventArgs: true); }
        }

        public decimal TotalOver365DaysQty
        {
            get => _totalOver365DaysQty;
            set { _totalOver365DaysQty = value; RaisePropertyChanged(() => TotalOver365DaysQty, raiseOldNewEventArgs: true); }
        }

        public decimal TotalQty
        {
            get => _totalQty;
            set { _totalQty = value; RaisePropertyChanged(() => TotalQty, raiseOldNewEventArgs: true); }
        }

        /// <summary>
        /// Raised by name with the old and new event arguments, because the backing field is
        /// written directly instead of through a setter.
        /// </summary>
        public bool SelectAll => _selectAll;

        /// <summary>
        /// Recomputes SelectAll from the current Items. All() returns true for an empty sequence,
        /// so with no rows SelectAll becomes true.
        /// </summary>
        public void SelectionChanged()
        {
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll, raiseOldNewEventArgs: true);

            // Lets commands re-check whether they can run after the row selection changes.
            RaiseCanExecuteChanged();
        }

        protected override async Task<bool> InitializeInternal()
        {
            // The date range is initialized first so it is ready before the base initialization
            // runs any search.
            await ListFilterDateRange.Initialize();
            
            OnlyItemsWithNotZeroQty = true;

            var company = await _companySettingsProvider.Get();
            // When the company setting ShowSalesTypeStoreInAllocationStoreDropdown is false, only
            // warehouses of the Allocation type are requested. When it is true, a null allocation
            // type is passed instead.
            Warehouses = new ObservableRangeCollection<WarehouseDto>(await _warehouseService.GetAllByAllocationType(!company.ShowSalesTypeStoreInAllocationStoreDropdown ? WarehouseAllocationType.Allocation : (WarehouseAllocationType?)null));

            ShowTotal30 = true;
            ShowTotal60 = true;
            ShowTotal90 = true;
            ShowTotal120 = true;
            ShowTotal180 = true;
            ShowTotal365 = true;
            ShowTotalOver365 = true;

            _selectAll = false;
            // Sets the flag straight to false without checking rows, since no rows from a new
            // search exist yet.
            RaisePropertyChanged("SelectAll", false, true);

            // Runs last so every filter default above is in place when the base initialization
            // continues.
            return await base.InitializeInternal();
        }

        
        /// <summary>
        /// Select is deferred, so each enumeration of the returned sequence resolves new row view
        /// models. The caller should enumerate it once.
        /// </summary>
        protected override IEnumerable<InventoryAgingSummaryReportItemViewModel> MapSearchResultToItems(IEnumerable<InventoryAgingSummaryReportItemDto> items)
        {
            return items.Select(x =>
            {
                var vm = DependencyContainer.Resolve<InventoryAgingSummaryReportItemViewModel>();
                // Each row gets this view as parent before its model is set.
                vm.ParentViewModel = this;
                vm.Model = x;

                return vm;
            });
        }

        protected override void ApplySearchParams()
        {
            // The base parameters are applied first, and the report-specific fields then overwrite
            // the matching Filter values.
            base.ApplySearchParams();
            Filter.DateFrom = ListFilterDateRange?.DateRange?.StartDate;
            Filter.DateTo = ListFilterDateRange?.DateRange?.EndDate;
            Filter.ItemId = SearchItemViewModel?.SelectedItem?.Id;
            // Warehouses without an Id are dropped, so picks with Ids 4, null and 9 give [4, 9]. A
            // null SelectedWarehouses gives a null list, while an empty one gives an empty list.
            Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            // Both names mean the same thing: a true value here hides zero-quantity rows.
            Filter.HideZeroQtyItems = OnlyItemsWithNotZeroQty;
            Filter.ShowTotal30 = ShowTotal30;
            Filter.ShowTotal60 = ShowTotal60;
            Filter.ShowTotal90 = ShowTotal90;
            Filter.ShowTotal120 = ShowTotal120;
            Filter.ShowTotal180 = ShowTotal180;
            Filter.ShowTotal365 = ShowTotal365;
            Filter.ShowTotalOver365 = ShowTotalOver365;
        }

        /// <summary>
        /// Resets the same defaults as InitializeInternal except the warehouse list, which is kept,
        /// and then reloads through RefreshData.
        /// </summary>
        protected override async Task ClearFilter()
        {
            SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
            OnlyItemsWithNotZeroQty = true;
         
            ShowTotal30 = true;
            ShowTotal60 = true;
            ShowTotal90 = true;
            ShowTotal120 = true;
            ShowTotal180 = true;
            ShowTotal365 = true;
            ShowTotalOver365 = true;
            
            // The sub view models are cleared before RefreshData, so the reload's
            // ApplySearchParams reads their empty state.
            ListFilterDateRange?.Clear();
            SearchItemViewModel?.Clear();
            
            _selectAll = false;
            RaisePropertyChanged("SelectAll", false, true);

            await RefreshData();

        }

        /// <summary>
        /// Uses the Filter as it stands when called, so the totals match the last applied search
        /// parameters.
        /// </summary>
        protected override async Task RefreshCounters()
        {
            var result = await _reportService.LoadInventoryAgingSummaryTotals(Filter);

            // A null result leaves the previous totals on screen instead of zeroing them.
            if (result is null)
                return;
            
            Total30DaysQty = result.Total30DaysQty;
            Total60DaysQty = result.Total60DaysQty;
            Total90DaysQty = result.Total90DaysQty;
            Total120DaysQty = result.Total120DaysQty;
            Total180DaysQty = result.Total180DaysQty;
            Total365DaysQty = result.Total365DaysQty;
            TotalOver365DaysQty = result.TotalOver365DaysQty;
            TotalQty = result.TotalQty;
        }

        /// <summary>
        /// Builds twelve column entries, each hideable, and returns the result of
        /// ColumnSelector.Init for the key InventoryAgingSummaryReportColumns. The names run from
        /// item details through the seven day buckets to the overall total.
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            var listColumns = new List<ColumnSelectorItemViewModel>();
            var column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Item Name", canBeHidden: true);
            listColumns.Add(column);
            
            column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Item Description", canBeHidden: true);
            listColumns.Add(column);
            
            column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Avg Days in Stock", canBeHidden: true);
            listColumns.Add(column);
            
            column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Current Qty", canBeHidden: true);
            listColumns.Add(column);

            column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("1 - 30 Days", canBeHidden: true);
            listColumns.Add(column);

            column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("31 - 60 Days", canBeHidden: true);
            listColumns.Add(column);

            column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("61 - 90 Days", canBeHidden: true);
            listColumns.Add(column);

            column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("91 - 120 Days", canBeHidden: true);
            listColumns.Add(column);

            column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("121 - 180 Days", canBeHidden: true);
            listColumns.Add(column);

            column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("181 - 365 Days", canBeHidden: true);
            listColumns.Add(column);

            column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("> 365 Days", canBeHidden: true);
            listColumns.Add(column);

            column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Total", canBeHidden: true);
            listColumns.Add(column);
            
            return await ColumnSelector.Init(listColumns, "InventoryAgingSummaryReportColumns", true);
        }

        protected override void DestroyInternal()
        {
            // The base cleanup runs first, and then the column selector, which was given to this
            // view in the constructor, is destroyed.
            base.DestroyInternal();

            ColumnSelector?.Destroy();
        }

        /// <summary>
        ///     Check if model can search
        /// </summary>
        /// <returns></returns>
        private bool CanSearch() => (ListFilterDateRange?.CanSearch() ?? false) || true;

        /// <summary>
        /// Uses the current Filter without calling ApplySearchParams, so the export reflects the
        /// last applied search.
        /// </summary>
        private async Task ExportExcel()
        {
            var save = new SaveFileDialog
            {
                FileName = "Inventory Aging Summary.xlsx",
                DefaultExt = ".xlsx",
                Filter = "Excel documents (.xlsx)|*.xlsx"
            };

            // ShowDialog returns bool?, and only an explicit false cancels, so a null result still
            // goes on to export.
            if (save.ShowDialog() == false)
                return;

            // The report stream is fetched only after a file has been chosen.
            using var stream = await _reportService.BuildInventoryAgingSummaryExcelReport(Filter);

            // FileMode.Create replaces any existing file at the chosen path.
            await using var fileStream = new FileStream(save.FileName, FileMode.Create, FileAccess.Write);
            stream.CopyTo(fileStream);
        }

        /// <summary>
        /// Does nothing without a selected row. Dates, warehouses and the zero-quantity flag come
        /// from this screen's live controls, not from Filter.
        /// </summary>
        private void OpenDetailReport(InventoryAging aging)
        {
            if (SelectedModel == null)
                return;

            // Warehouses is handed over as the same collection reference, not a copy.
            var initModel = new InventoryAgingDetailReportInitModel
            {
                DateFrom = ListFilterDateRange?.DateRange?.StartDate,
                DateTo = ListFilterDateRange?.DateRange?.EndDate,
                Warehouses = SelectedWarehouses,
                OnlyItemsWithNotZeroQty = OnlyItemsWithNotZeroQty,
                Aging = aging
            };

            // The item is pre-set for the detail report only when the selected row has an Id, and
            // it carries just that Id and the Name.
            if (SelectedModel.Id.HasValue)
            {
                var itemDto = new SellingItemModel
                {
                    Id = SelectedModel.Id,
                    Name = SelectedModel.Name
                };
                
                initModel.ItemModel = itemDto;
            }
            
            // The init model is stored under the key InputModel in the shared ViewParams before
            // ShowInventoryAgingDetailReport is called.
            ViewParams["InputModel"] = initModel;

            _navigationExplorer.ShowInventoryAgingDetailReport();
        }
    }
}
