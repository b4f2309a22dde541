/*
 * Drives the daily store summary report: it loads the warehouse list, turns the date range and
 * chosen warehouses into a DailyTransactionFilter, and lays the server rows out as per-date
 * groups. Each group is a header row, the detail rows and a footer row with the group's sums. The
 * grand totals come separately from LoadDailyStoreSummaryTotals. Rows the user selects feed the
 * Excel export, and the selected row opens the sales transactions report for that single day and
 * the same warehouses. Filter, Items and SelectedModel come from BaseReportViewModel and are
 * shared by the search, export and navigation steps.
 */
using MireDex.Client.Commands;
using Microsoft.Win32;
using MireDex.Client.Utils;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Filter.Reports.Transaction;
using OMS.Models.Shared.Invoice;
using OMS.Models.Shared.Reports.Transaction;
using OMS.Models.Shared.User;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Reports.Client.Services;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item;
using System;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel.Design;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace OMS.ViewModels.Reports.DailyStoreSummaryReport
{
    public class DailyStoreSummaryReportViewModel : BaseReportViewModel<DailyTransactionListItemDto, DailyTransactionFilter, DailyStoreSummaryReportItemViewModel>
    {
        private readonly WarehouseService _warehouseService;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly ReportDataSourceService _reportService;
        private readonly DialogHelper _dialogHelper;
        private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;

        #region Collections
        /// <summary>
        /// Warehouses is the full list offered for picking; SelectedWarehouses is the user's choice
        /// and stays null until something assigns it.
        /// </summary>
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        private ObservableRangeCollection<WarehouseDto> _selectedWarehouses;
        #endregion
        /// <summary>
        /// Has no setter. SelectionChanged and ClearFilter recompute it and raise the change
        /// themselves.
        /// </summary>
        private bool _selectAll;
        /// <summary>
        /// These seven grand totals are filled only by RefreshCounters and are not summed from the
        /// footer rows.
        /// </summary>
        private decimal _totalSales;
        private decimal _totalReturn;
        private decimal _totalDiscount;
        private decimal _netSales;
        private decimal _totalGiftCardSales;
        private decimal _totalVoucherSales;
        private decimal _total;

        public DailyStoreSummaryReportViewModel(ViewParams viewParams,
            ReportDataSourceService service,
            NavigationManager navigationManager,
            ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
            Messenger messenger,
            WarehouseService warehouseService,
            ColumnSelectorViewModel columnSelector,
            ReportDataSourceService reportService,
            DialogHelper dialogHelper,
            ICheckAdminVerificationManager checkAdminVerificationManager,
            DynamicDictionaryService dynamicDictionaryService,
            NavigationExplorer navigationExplorer)
            : base(viewParams, service, navigationManager, messenger, dynamicDictionaryService, listFilterDateRangeRequiredViewModel, navigationExplorer)
        {
            ColumnSelector = columnSelector;

            this._warehouseService = warehouseService;
            this._navigationExplorer = navigationExplorer;
            this._reportService = reportService;
            this._dialogHelper = dialogHelper;
            this._checkAdminVerificationManager = checkAdminVerificationManager;
        }

        #region Commands
        /// <summary>
        /// Both commands are built through the base helpers GetAsyncCommand and GetCommand, keyed
        /// by the property expression. The second one is enabled only while a row is selected.
        /// </summary>
        public SimpleAsyncDelegateCommand ExportExcelCommand { get { return GetAsyncCommand(() => ExportExcelCommand, ExportExcelAsync); } }
        public DelegateCommand OpenSalesTransactionsReportCommand { get { return GetCommand(() => OpenSalesTransactionsReportCommand, OpenSalesTransactionsReport, CanOpenSalesTransactionsReport); } }
        #endregion

        #region Properties

        public override bool AutoLoadOnInit => false;

        public bool SelectAll => _selectAll;

        public ObservableRangeCollection<WarehouseDto> SelectedWarehouses
        {
            get => _selectedWarehouses;
            set { _selectedWarehouses = value; RaisePropertyChanged(() => SelectedWarehouses); }
        }

        public ObservableRangeCollection<WarehouseDto> Warehouses
        {
            get => _warehouses;
            set { _warehouses = value; RaisePropertyChanged(() => Warehouses); }
        }

        public decimal TotalSales
        {
            get => _totalSales;
            set { _totalSales = value; RaisePropertyChanged(() => TotalSales); }
        }

        public decimal TotalReturn
        {
            get => _totalReturn;
            set { _totalReturn = value; RaisePropertyChanged(() => TotalReturn); }
        }

        public decimal TotalDiscount
        {
            get => _totalDiscount;
            set { _totalDiscount = value; RaisePropertyChanged(() => TotalDiscount); }
        }

        public decimal NetSales
        {
            get => _netSales;
            set { _netSales = value; RaisePropertyChanged(() => NetSales); }
        }

        public decimal TotalGiftCardSales
        {
            get => _totalGiftCardSales;
            set { _totalGiftCardSales = value; RaisePropertyChanged(() => TotalGiftCardSales); }
        }

        public decimal TotalVoucherSales
        {
            get => _totalVoucherSales;
            set { _totalVoucherSales = value; RaisePropertyChanged(() => TotalVoucherSales); }
        }

        public decimal Total
        {
            get => _total;
            set { _total = value; RaisePropertyChanged(() => Total); }
        }
        #endregion

        /// <summary>
        /// Returns a new Guid on every call, so no two calls ever give the same id.
        /// </summary>
        public override object GetHashId(ViewParams viewParams)
        {
            return System.Guid.NewGuid();
        }

        /// <summary>
        /// Must be called after a row's selection changes. SelectAll becomes true only when every
        /// row in Items is selected, header and footer rows included, and it is also true when
        /// Items is empty. RaiseCanExecuteChanged then refreshes the command states.
        /// </summary>
        public void SelectionChanged()
        {
            _selectAll = Items.All(x => x.Selected);

            RaisePropertyChanged(() => SelectAll);
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Registers the nine report columns in display order and passes them to ColumnSelector
        /// under the "DailyStoreSummaryReportColumns" key.
        /// </summary>
        protected override async Task<bool> InitColumnPicker()
        {
            var items = new List<ColumnSelectorItemViewModel>();

            // Each column item is resolved fresh from the container, so no item instance is shared
            // between columns.
            void AddColumn(string columnKey)
            {
                var item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                item.Map(columnKey, true, null, null);
                items.Add(item);
            }

            AddColumn("Date");
            AddColumn("Store");
            AddColumn("Sales");
            AddColumn("Returns");
            AddColumn("Discount");
            AddColumn("Net Sales");
            AddColumn("Gift Card Sales");
            AddColumn("Voucher Sales");
            AddColumn("Total");

            return await ColumnSelector.Init(items, "DailyStoreSummaryReportColumns", true);
        }

        /// <summary>
        /// Runs the base initialization first, then fills Warehouses.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            var warehouses = await _warehouseService.GetAll(true);
            Warehouses = new ObservableRangeCollection<WarehouseDto>(warehouses);
            RaisePropertyChanged(() => Warehouses);

            return true;
        }

        /// <summary>
        /// Exports only selected rows that have both a date and a warehouse id. Header rows and
        /// footer rows without a warehouse id are skipped.
        /// </summary>
        private async Task ExportExcelAsync()
        {
            List<long> warehouseIds = new List<long>();
            List<DateTime> dailyReportDateList = new List<DateTime>();
          
            foreach(var filteredItem in Items.Where(x=>x.Selected && x.Date.HasValue && x.Model.WarehouseId.HasValue))
            {
                warehouseIds.Add(filteredItem.Model.WarehouseId.Value);
                dailyReportDateList.Add(filteredItem.Date.Value);
            }

            // The request carries the distinct warehouse ids, the distinct dates and the exact
            // pairs. For example, selecting warehouse 1 on day A and warehouse 2 on day B gives
            // ids {1,2}, dates {A,B} and pairs {(1,A),(2,B)}. Only the pair set shows that
            // warehouse 1 on day B was not chosen.
            warehouseIds = warehouseIds.Distinct().ToList();
            dailyReportDateList = dailyReportDateList.Distinct().ToList();

            List<KeyValuePair<long, DateTime>> collection = new List<KeyValuePair<long, DateTime>>();
            // Repeats the same selection test as above, so every pair here matches one id and one
            // date already collected.
            foreach (DailyStoreSummaryReportItemViewModel x in Items.Where(x=>x.Selected && x.Date.HasValue && x.Model.WarehouseId.HasValue).ToList())
            {
                collection.Add(new KeyValuePair<long, DateTime>(x.Model.WarehouseId.Value, x.Date.Value));
            }

            var request = new DailySoldByStoreOverviewExportRequest(warehouseIds, dailyReportDateList, collection.ToHashSet());

            SaveFileDialog saveFileDialog = new SaveFileDialog()
            {
                Filter = "Excel Files (*.xlsx)|*.xlsx",
                Title = "Save As",
                FileName = $"Daily Store Summary Report({DateTime.Now:M-d-yyyy}).xlsx"
            };

            // The export runs only when the dialog returns true; false or null means cancel, and
            // nothing is requested from the server.
            if (saveFileDialog.ShowDialog().GetValueOrDefault(false))
            {
                // The server stream is disposed when the method leaves this block. FileMode.Create
                // overwrites an existing file of the same name.
                await using var stream = await _reportService.GetDailyStoreSalesOverviewExcelFile(request);

                using (FileStream fs = new FileStream(saveFileDialog.FileName, FileMode.Create, System.IO.FileAccess.Write))
                {
                    await stream.CopyToAsync(fs);
                }

                _dialogHelper.ShowNotification("Success", $"Excel export successful.");
            }
        }

        /// <summary>
        /// GroupBy keeps the order in which each OrderDate first appears, so the groups follow the
        /// order of the server results, not a sort.
        /// </summary>
        protected override IEnumerable<DailyStoreSummaryReportItemViewModel> MapSearchResultToItems(IEnumerable<DailyTransactionListItemDto> items)
        {
            var result = new List<DailyStoreSummaryReportItemViewModel>();

            foreach (var groupedByDate in items.GroupBy(x => x.OrderDate).ToList())
            {
                //Add header row
                var headerViewModel = DependencyLocatorBase.DependencyContainer.Resolve<DailyStoreSummaryReportItemViewModel>();
                headerViewModel.ParentViewModel = this;
                headerViewModel.IsHeader = true;
                // The header's model holds only the group's date, which gives the view the date to
                // show above the group.
                headerViewModel.Model = new DailyTransactionListItemDto()
                {
                    OrderDate = groupedByDate.Key
                };
                result.Add(headerViewModel);

                //Add item rows
                foreach (var item in groupedByDate)
                {
                    var itemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<DailyStoreSummaryReportItemViewModel>();
                    itemViewModel.ParentViewModel = this;
                    itemViewModel.Model = item;

                    result.Add(itemViewModel);
                }

                //Add footer row
                var footerViewModel = DependencyLocatorBase.DependencyContainer.Resolve<DailyStoreSummaryReportItemViewModel>();
                footerViewModel.Model = new DailyTransactionListItemDto();
                footerViewModel.IsFooter = true;
                footerViewModel.ParentViewModel = this;

                // Null amounts count as zero. For example, rows with TotalSales 100 and null give
                // a footer TotalSales of 100.
                decimal totalSales = groupedByDate.Sum(x => x.TotalSales ?? 0);
                decimal totalReturn = groupedByDate.Sum(x => x.ReturnAmount ?? 0);
                decimal totalDiscount = groupedByDate.Sum(x => x.DiscountAmount ?? 0);
                decimal dailyNetSales = groupedByDate.Sum(x => x.DailyNetSales ?? 0);
                decimal totalGiftCards = groupedByDate.Sum(x => x.TotalGiftCards ?? 0);
                decimal totalVoucherSales = groupedByDate.Sum(x => x.TotalVoucherSales ?? 0);
                decimal total = groupedByDate.Sum(x => x.Total ?? 0);
                // A group always has at least one row, so the footer date matches the group key.
                DailyTransactionListItemDto firstItem = groupedByDate.FirstOrDefault();
                footerViewModel.Model = new DailyTransactionListItemDto()
                {
                    OrderDate = firstItem?.OrderDate,
                    TotalSales = totalSales,
                    ReturnAmount = totalReturn,
                    DiscountAmount = totalDiscount,
                    DailyNetSales = dailyNetSales,
                    TotalGiftCards = totalGiftCards,
                    TotalVoucherSales = totalVoucherSales,
                    Total = total,
                };
                result.Add(footerViewModel);
            }

            return result;
        }


        /// <summary>
        /// Null SelectedWarehouses leaves WarehouseIds null, while an empty collection sends an
        /// empty list. Warehouses without an Id are dropped. CalculateDailyStoreReport is set to
        /// true on every search.
        /// </summary>
        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();

            Filter.WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
            Filter.CalculateDailyStoreReport = true;
        }
        /// <summary>
        /// Resets the warehouse choice to an empty collection rather than null, clears SelectAll
        /// with its notice and reloads at once. The following search therefore sends an empty
        /// warehouse list.
        /// </summary>
        protected override async Task ClearFilter()
        {
            await base.ClearFilter();

            SelectedWarehouses = new ObservableRangeCollection<WarehouseDto>();
            _selectAll = false;
            RaisePropertyChanged(() => SelectAll);

            await RefreshData();
        }
        /// <summary>
        /// A null result leaves the previous totals on screen unchanged.
        /// </summary>
        protected override async Task RefreshCounters()
        {
            DailyStoreSummaryTotals? totals = await _reportService.LoadDailyStoreSummaryTotals(Filter);

            if (totals == null)
            {
                return;
            }

            TotalSales = totals.TotalSales;
            TotalReturn = totals.TotalReturn;
            TotalDiscount = totals.TotalDiscount;
            NetSales = totals.NetSales;
            TotalGiftCardSales = totals.TotalGiftCardSales;
            TotalVoucherSales = totals.TotalVoucherSales;
            Total = totals.Total;
        }
        private bool CanSearch() => ListFilterDateRange?.CanSearch() ?? false;

        private void OpenSalesTransactionsReport()
        {
            if (SelectedModel == null)
            {
                return;
            }

            // Widens the row's date to the whole day. A row at 14:20 gives 00:00:00 to 23:59:59 of
            // that same day. A row without a date gives null for both bounds.
            DateTime? dateFrom = SelectedModel.Date?.Date;
            DateTime? dateTo = SelectedModel.Date?.Date.AddDays(1).AddSeconds(-1);

            // The filter is stored in the shared ViewParams under "InputFilterParams" before the
            // navigation call, and it reuses the warehouse choice from this report.
            ViewParams["InputFilterParams"] = new SalesTransactionsFilter()
            {
                DateFrom = dateFrom,
                DateTo = dateTo,
                WarehouseIds = SelectedWarehouses?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList()
            };

            _navigationExplorer.ShowSalesTransactionReport();
        }

        private bool CanOpenSalesTransactionsReport()
        {
            return SelectedModel != null;
        }
    }
}
