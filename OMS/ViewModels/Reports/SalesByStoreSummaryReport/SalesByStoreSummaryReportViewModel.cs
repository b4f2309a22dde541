/*
 * Drives the sales-by-store summary report. Initialization loads the warehouse list for the
 * filter. Applying a search copies the selected warehouse ids into Filter, result DTOs are mapped
 * into row view models that point back here, and grand totals come from a separate totals call.
 * Filter is the shared state: ApplySearchParams writes it, while RefreshCounters, the Excel export
 * and the drill-down to the sales transactions report all read its current values. The drill-down
 * passes the dates and the selected row's warehouse through ViewParams before navigating.
 */
using DevExpress.Xpf.Editors;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Models.Shared.Filter.Reports.Transaction;
using OMS.Models.Shared.Reports.Transaction;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Reports.Client.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.IO;

namespace OMS.ViewModels.Reports.SalesByStoreSummaryReport
{
    public partial class SalesByStoreSummaryReportViewModel : BaseReportViewModel<DailyTransactionListItemDto, DailyTransactionFilter,
        SalesByStoreSummaryReportItemViewModel>
    {
        #region Private Members

        private readonly WarehouseService _warehouseService;

        private readonly NavigationExplorer _navigationExplorer;
        
        /// <summary>
        /// Receives the constructor's reportService argument, which is separate from the service
        /// passed to the base; it is used for totals and the Excel export.
        /// </summary>
        private readonly ReportDataSourceService _reportService;

        private readonly DialogHelper _dialogHelper;

        private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;
        private ObservableRangeCollection<WarehouseDto> _warehouses;

        /// <summary>
        /// Changed only by SelectionChanged and ClearFilter, since SelectAll exposes no setter.
        /// </summary>
        private bool _selectAll;

        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
        /// <summary>
        /// These hold the grand totals returned by RefreshCounters, not sums computed from the
        /// loaded rows.
        /// </summary>
        private decimal _totalNetSales;
        private decimal _totalGiftCards;
        private decimal _total;
        private decimal _totalVoucherSales;
        #endregion
        #region Commands

        public SimpleAsyncDelegateCommand ExportExcelCommand =>
           GetAsyncCommand(() => this.ExportExcelCommand, this.ExportExcelAsync);

        /// <summary>
        /// Enabled only while a row is selected; SelectionChanged calls RaiseCanExecuteChanged so
        /// this state is re-queried.
        /// </summary>
        public DelegateCommand OpenSalesTransactionsReportCommand => GetCommand(() => this.OpenSalesTransactionsReportCommand, OpenSalesTransactionsReport, CanOpenSalesTransactionsReport);

        #endregion

        #region Public Properties

        public bool SelectAll => _selectAll;

        public override bool AutoLoadOnInit => false;

        /// <summary>
        /// Declared with new, so it hides a base member of the same name; every use of
        /// SelectedWarehouses in this class resolves to this property.
        /// </summary>
        public new ObservableRangeCollection<WarehouseDto> SelectedWarehouses
        {
            get => _selectedWarehouses;
            set
            {
                _selectedWarehouses = value;
                RaisePropertyChanged(() => SelectedWarehouses);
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

        public decimal TotalNetSales
        {
            get => _totalNetSales;
            set
            {
                _totalNetSales = value;
                RaisePropertyChanged(() => TotalNetSales);
            }
        }

        public decimal TotalGiftCards
        {
            get => _totalGiftCards;
            set
            {
                _totalGiftCards = value;
                RaisePropertyChanged(() => TotalGiftCards);
            }
        }

        public decimal TotalVoucherSales
        {
            get => _totalVoucherSales;
            set
            {
                _totalVoucherSales = value;
                RaisePropertyChanged(() => TotalVoucherSales);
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

        #endregion

        #region ctor

        public SalesByStoreSummaryReportViewModel(ViewParams viewParams, ReportDataSourceService service,
            NavigationManager navigationManager, Messenger messenger, WarehouseService warehouseService, ReportDataSourceService reportService,
            DialogHelper dialogHelper,
            ColumnSelectorViewModel columnSelector, ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
            ICheckAdminVerificationManager checkAdminVerificationManager, DynamicDictionaryService dynamicDictionaryService, NavigationExplorer navigationExplorer) :
            base(viewParams, service, navigationManager, messenger, dynamicDictionaryService, listFilterDateRangeRequiredViewModel, navigationExplorer)
        {
            ColumnSelector = columnSelector;
            _warehouseService = warehouseService;
            _navigationExplorer = navigationExplorer;
            _reportService = reportService;
            _dialogHelper = dialogHelper;
            _checkAdminVerificationManager = checkAdminVerificationManager;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Each call returns a fresh Guid, so no two requests ever produce the same id.
        /// </summary>
        public override object GetHashId(ViewParams viewParams) => Guid.NewGuid();

        public void SelectionChanged()
        {
            // All returns true on an empty sequence, so an empty grid reports SelectAll as true.
            _selectAll = this.Items.All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
            this.RaiseCanExecuteChanged();
        }

        #endregion

        #region Protected Methods

        protected override async Task<bool> InitColumnPicker()
        {
            // Each column is a new container-resolved item mapped with its header text; the list
            // order below sets the column order handed to the selector.
            ColumnSelectorItemViewModel CreateColumn(string name)
            {
                var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                column.Map(name, true);
                return column;
            }

            List<ColumnSelectorItemViewModel> columnSelectorDataSource = new List<ColumnSelectorItemViewModel>
            {
                CreateColumn("Store"),
                CreateColumn("Net Sales"),
                CreateColumn("Gift Card Sales"),
                CreateColumn("Voucher Sales"),
                CreateColumn("Total")
            };

            return await ColumnSelector.Init(columnSelectorDataSource, "SalesByStoreSummaryReportColumns", true);
        }

        protected override async Task<bool> InitializeInternal()
        {
            // The base initialization runs first, and the warehouse list is loaded only after it
            // completes.
            await base.InitializeInternal();

            var items = await _warehouseService.GetAll(true);

            Warehouses = new ObservableRangeCollection<WarehouseDto>(items);

            RaisePropertyChanged(() => this.Warehouses);

            return true;
        }

        protected override async Task RefreshCounters()
        {
            // Totals come from their own service call using the current Filter, not from the
            // displayed rows.
            var item = await _reportService.LoadSalesByStoreSummaryTotals(Filter);

            // On a null result the previously shown totals are left in place.
            if (item == null)
                return;

            TotalNetSales = item.TotalNetSales;
            TotalGiftCards = item.TotalGiftCardSales;
            TotalVoucherSales = item.TotalVoucherSales;
            Total = item.Total;
        }

        protected override IEnumerable<SalesByStoreSummaryReportItemViewModel> MapSearchResultToItems(
            IEnumerable<DailyTransactionListItemDto> items)
        {
            // Select is deferred, so each enumeration of the result resolves new row view models.
            // ParentViewModel is set before Model on each one.
            var result = items.Select(x =>
            {
                var item = DependencyLocatorBase.DependencyContainer.Resolve<SalesByStoreSummaryReportItemViewModel>();

                item.ParentViewModel = this;
                item.Model = x;
                // The row's Id is an auto-property that does not read Model, so it is copied
                // explicitly here.
                item.Id = x.Id;
                return item;
            });

            return result;
        }

        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();

            // Warehouses without an Id are skipped; for example, selected Ids {3, null, 7} give
            // [3, 7]. A null SelectedWarehouses makes WarehouseIds null, while an empty selection
            // gives an empty list.
            Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue)
                .Select(x => x.Id.Value).ToList();

            Filter.CalculateSalesByStoreReport = true;
        }

        protected override async Task ClearFilter()
        {
            await base.ClearFilter();

            // A new empty collection, rather than null, makes the next ApplySearchParams produce
            // an empty id list.
            SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
            _selectAll = false;
            RaisePropertyChanged(nameof(SelectAll));
            // Reloads straight away so the grid matches the cleared filter.
            await this.RefreshData();
        }

        #endregion

        #region Private Methods

        private bool CanSearch()
        {
            // Returns false when no date-range filter view model is present.
            return this.ListFilterDateRange?.CanSearch() ?? false;
        }

        private bool CanOpenSalesTransactionsReport()
        {
            return this.SelectedModel != null;
        }

        /// <summary>
        /// Opens the sales transactions report for the selected store row over the dates of the
        /// last applied search.
        /// </summary>
        private void OpenSalesTransactionsReport()
        {
            // The command's CanExecute already requires a selection; this check repeats it in case
            // the method is reached directly.
            if (this.SelectedModel == null)
            {
                return;
            }

            // The target filter is written into ViewParams under "InputFilterParams" before
            // navigation. Dates come from the current Filter, and a row without a WarehouseId
            // sends null instead of a one-item list.
            ViewParams["InputFilterParams"] = new SalesTransactionsFilter()
            {
                DateFrom = Filter.DateFrom,
                DateTo = Filter.DateTo,
                WarehouseIds = this.SelectedModel.Model.WarehouseId.HasValue ? new List<long> { this.SelectedModel.Model.WarehouseId.Value } : null
            };

            _navigationExplorer.ShowSalesTransactionReport();
        }

        private async Task ExportExcelAsync()
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog()
            {
                Filter = "Excel Files (*.xlsx)|*.xlsx",
                Title = "Save As",
                FileName = $"Sales by Store Summary Report({DateTime.Now:M-d-yyyy}).xlsx"
            };

            // ShowDialog returns a nullable bool; null or false means the user cancelled, and
            // nothing is exported.
            if (saveFileDialog.ShowDialog().GetValueOrDefault(false))
            {
                // The workbook is built from the current Filter only after a path is chosen. The
                // returned stream is disposed asynchronously when the block ends.
                await using var stream = await _reportService.BuildSalesByStoreSummaryExcelReport(this.Filter);

                // FileMode.Create overwrites any existing file at the chosen path.
                using (FileStream fs = new FileStream(saveFileDialog.FileName, FileMode.Create, System.IO.FileAccess.Write))
                {
                    await stream.CopyToAsync(fs);
                }

                // Shown only after the copy finishes; an exception earlier in the block skips it.
                _dialogHelper.ShowNotification("Success", $"Excel export successful.");
            }
        }
        #endregion
    }
}
