/*
 * Drives the inventory item scan log report screen. Before each search it copies the date range,
 * selected item and grouping choice into Filter. It turns the returned DTO rows into item view
 * models resolved from the container and loads the adjusted quantity total in a separate call. It
 * can export the filtered report to an xlsx file that the user chooses, or open a row's inventory
 * order. The child filter view models get this instance as their parent in the constructor, and
 * their references are dropped in DestroyInternal.
 */
using System.IO;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Measurements;
using OMS.Models.Shared.Filter.Reports;
using OMS.Models.Shared.Reports;
using OMS.Remote.Services.Interfaces;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item;

namespace OMS.ViewModels.Reports.InventoryItemScanLogReport
{
    public class InventoryItemScanLogReportViewModel : ListViewModel<InventoryItemScanLogReportListItemDto, InventoryItemScanLogReportFilter, InventoryItemScanLogReportItemViewModel>
    {
        #region Constructor
      
        public InventoryItemScanLogReportViewModel(ViewParams viewParams,
            ReportDataSourceService service,
            NavigationManager navigationManager,
            SearchItemViewModel searchItemViewModel,
            ListFilterDateRangeRequiredViewModel listFilterDateRange,
            Messenger messenger,
            ITransactionNavigationHelper transactionNavigationHelper,
            ColumnSelectorViewModel columnSelector,
            DialogHelper dialogHelper,
            ICheckAdminVerificationManager checkAdminVerificationManager)
            : base(viewParams, service, navigationManager, messenger)
        {
            SearchItemViewModel = searchItemViewModel;
            SearchItemViewModel.ParentViewModel = this;
            SearchItemViewModel.IsNotNeedRefresh = true;
            // The item search also finds inactive items, so scan logs of items that are no longer
            // active can still be filtered by item.
            SearchItemViewModel.SearchInactiveItem = true;

            ListFilterDateRange = listFilterDateRange;
            ListFilterDateRange.ParentViewModel = this;
            ListFilterDateRange.DisabledValidation = true;
            _reportService = service;

            _transactionNavigationHelper = transactionNavigationHelper;
            _dialogHelper = dialogHelper;
            _checkAdminVerificationManager = checkAdminVerificationManager;

            ColumnSelector = columnSelector;
        }

        #endregion

        #region Fields

        private readonly ReportDataSourceService _reportService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly DialogHelper _dialogHelper;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;

        #endregion

        #region Properties       

        public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);
        public DelegateCommand OpenCommand => GetCommand(() => OpenCommand, OpenSelectedItem);

        public SearchItemViewModel SearchItemViewModel { get; set; }
        public ListFilterDateRangeRequiredViewModel ListFilterDateRange { get; set; }

        private bool _selectAll;
        public bool SelectAll => _selectAll;

        /// <summary>
        /// Starts as true, and ClearFilter resets it to true. It is copied into Filter.GroupByDate
        /// and is also passed to the Date column mapping in InitColumnPicker.
        /// </summary>
        private bool _groupByDate = true;
        public bool GroupByDate
        {
            get => _groupByDate;
            set
            {
                _groupByDate = value;
                RaisePropertyChanged(() => GroupByDate);
            }
        }

        private decimal _totalAdjustedQty;
        public decimal TotalAdjustedQty
        {
            get => _totalAdjustedQty;
            set
            {
                _totalAdjustedQty = value;
                RaisePropertyChanged(() => TotalAdjustedQty);
            }
        }
      
        #endregion

        #region Methods

        public void SelectionChanged()
        {
            // True only when every row is selected. All returns true for an empty sequence, so an
            // empty list also reports SelectAll as true.
            _selectAll = Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
            RaiseCanExecuteChanged();
        }

        private int _busyCount;

        /// <summary>
        /// Running operations; the screen shows as busy while there is at least one.
        /// </summary>
        private int BusyCount
        {
            get => _busyCount;
            set
            {
                _busyCount = value;
                // Wait is called on every change, with true while the counter is above zero. For
                // example, two overlapping operations move the counter 0→1→2→1 and the screen
                // stays busy, and only the final step to 0 clears it.
                Wait(_busyCount > 0);
            }
        }

        private async Task ExportExcel()
        {
            // Nothing happens when no rows are loaded, even though the export itself is built from
            // Filter and not from Items.
            if (!Items.Any())
          return;

            try
            {
                // Incremented inside try, so the finally block decrements it on every exit,
                // including a cancelled dialog or a failed service call.
                BusyCount++;
                string filename = $"Inventory_Item_ScanLog_Report.xlsx";

               SaveFileDialog saveFileDialog = new()
                {
                    FileName = filename,
                    Filter = "Excel file|*.xlsx",
                    Title = "Save as"
                };

                // Only an explicit false result from the dialog stops the export.
                if (saveFileDialog.ShowDialog() == false)
                       return;

                // The service builds the workbook from Filter as it was last applied, so filter
                // edits made since the last search are not included.
                await using var stream = await _reportService.BuildItemScanLogExcelReportAsync(Filter);

                // FileMode.Create replaces any existing file with the chosen name. Both streams
                // are disposed at the end of the method, after the notification.
                await using var fileStream = new FileStream(saveFileDialog.FileName, FileMode.Create);
                await stream.CopyToAsync(fileStream);

                _dialogHelper.ShowNotification("INVENTORY ITEM SCAN LOG", $"Inventory Item Scan Log Report was exported!");             
            }
            finally
            {
                BusyCount--;
            }
        }

        private void OpenSelectedItem()
        {
            // Nothing opens when the selected row has no model or its Id is 0.
            if (SelectedModel.Model == null || SelectedModel.Model.Id == 0)
                return;

            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.InventoryOrder, SelectedModel.Model.Id, null, null);
        }

        protected override IEnumerable<InventoryItemScanLogReportItemViewModel> MapSearchResultToItems(IEnumerable<InventoryItemScanLogReportListItemDto> items)
        {
            var result = new List<InventoryItemScanLogReportItemViewModel>();

            foreach (var item in items)
            {
                // Each row gets a fresh instance from the container, and its parent, model and
                // machine numbers are set before it is added.
                var itemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<InventoryItemScanLogReportItemViewModel>();

                itemViewModel.ParentViewModel = this;
                itemViewModel.Model = item;
                itemViewModel.MachineNumbers = item.ItemScanLogDetails;

                result.Add(itemViewModel);
            }

            return result;
        }

        protected override async Task<bool> InitializeInternal()
        {
            // The date range is initialized before the base initialization runs.
            await ListFilterDateRange.Initialize();
            return await base.InitializeInternal();
        }

        protected override void ApplySearchParams()
        {
            // The base parameters are applied first, then the report-specific fields. A missing
            // child view model or no selected item leaves the matching filter field null.
            base.ApplySearchParams();
            Filter.DateFrom = ListFilterDateRange?.DateRange?.StartDate;
            Filter.DateTo = ListFilterDateRange?.DateRange?.EndDate;
            Filter.ItemId = SearchItemViewModel?.SelectedItem?.Id;
            Filter.GroupByDate = GroupByDate;
        }

        protected override async Task ClearFilter()
        {
            SearchItemViewModel.Clear();
            ListFilterDateRange.Clear();
            GroupByDate = true;

            // SelectAll is reset directly instead of through SelectionChanged, and the data is
            // reloaded only after all filters are cleared.
            _selectAll = false;
            RaisePropertyChanged(() => SelectAll);
            await RefreshData();
        }

        protected override async Task RefreshCounters()
        {
            InventoryItemScanLogReportTotals result = await _reportService.LoadInventoryItemScanLogReportTotalAsync(Filter);

            // A null result leaves the previously shown TotalAdjustedQty unchanged.
            if (result is null)
                return;

            TotalAdjustedQty = result.TotalAdjustedQty;
        }
        
        protected override async Task<bool> InitColumnPicker()
        {
            // Seven columns in a fixed order. Only the Date column is mapped with extra arguments,
            // which tie it to GroupByDate.
            List<ColumnSelectorItemViewModel> items = new List<ColumnSelectorItemViewModel>();

            var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Date", true, () => GroupByDate);
            items.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Item Name");
            items.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Description");
            items.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Available Qty");
            items.Add(column);           

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Adjusted Qty");
            items.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("UOM");
            items.Add(column);

            column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            column.Map("Machine #");
            items.Add(column);
                      
            return await ColumnSelector.Init(items, "InventoryItemScanLogReportColumns", true);
        }

        protected override void DestroyInternal()
        {
            // The base teardown runs first, then the references to the child filter view models
            // are dropped.
            base.DestroyInternal();

            SearchItemViewModel = null;
            ListFilterDateRange = null;
        }

        #endregion
    }
}
