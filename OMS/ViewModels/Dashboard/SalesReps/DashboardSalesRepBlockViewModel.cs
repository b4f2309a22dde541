/*
 * Holds the data for one sales representative's dashboard block and opens the A/R aging summary
 * from it. Outside code fills the block through the Map overloads and the settable properties.
 * Each Map call builds new collections or totals from the data it is given and stores them in the
 * fields that the read-only properties return. Each aging command builds an ARSummaryFilter with a
 * chosen set of aging columns and passes it to one shared routine. That routine adds the customer
 * name and the selected representatives, puts the filter in ViewParams and navigates to the
 * summary.
 */
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Navigation;
using OMS.Shared.Common.Enums.Dashboard;
using OMS.Models.Shared.Dashboard.BlockModels;
using OMS.Models.Shared.Dashboard.SalesReps;
using OMS.Models.Shared.Reports.Payment;
using OMS.Models.Shared.Reports.ARSummary;
using OMS.Models.Shared.Reports.SaleOrder;
using OMS.Models.Shared.Reports.SalesByReports;
using OMS.Models.Shared.Filter.Reports.AccountReceivable;

namespace OMS.ViewModels.Dashboard.SalesReps
{
    public class DashboardSalesRepBlockViewModel : BaseViewModel
    {
        private readonly NavigationExplorer _navigationExplorer;
        private ObservableRangeCollection<PaymentDailySummaryListItemDto> _dailyPaymentSummaryItems;

        private ObservableRangeCollection<SalesByItemDictionariesSummaryListItemDto> _salesByItemModels;
        private ARSummaryInfoDtoTotals _arAgingSummaryModel;
        private DashboardCommissionInfoModel _commissionInfo;
        private DraftOpenSOReportTotalsDto _draftAndOpenSaleOrdersInfo;

        private ObservableRangeCollection<DiagramItemModel> _circleDiagramItems;

        /// <summary>
        /// Pairs of year label and amount, newest year first, built by the Map overload that takes
        /// year-over-year models.
        /// </summary>
        private List<KeyValuePair<string, decimal>> _yearsChartItems;
        /// <summary>
        /// Two Map overloads write this field, the daily payment one and the sales-by-item one, so
        /// TotalAmount shows whichever of them ran last.
        /// </summary>
        private decimal _totalAmount;

        private ObservableRangeCollection<SalesYearOverYearModel> _salesYearOverYearModels;
        private decimal _totalPieces;
        private bool _managePiecePerUnitOnSaleOrder;

        public DashboardSalesRepBlockViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams, NavigationExplorer navigationExplorer) : base(navigationManager, messenger, viewParams)
        {
            _navigationExplorer = navigationExplorer;
        }

        /// <summary>
        /// Each aging command comes from GetCommand with its own property expression and runs one
        /// of the filter builders below.
        /// </summary>
        public DelegateCommand OpenArAgingReportCommand =>
            GetCommand(() => OpenArAgingReportCommand, OpenArAgingReport);

        public DelegateCommand OpenCurrentAgingReportCommand =>
            GetCommand(() => OpenCurrentAgingReportCommand, OpenCurrentAgingReport);

        public DelegateCommand OpenArAgingReport31Command =>
            GetCommand(() => OpenArAgingReport31Command, OpenArAging31Report);

        public DelegateCommand OpenArAgingReport50Command =>
            GetCommand(() => OpenArAgingReport50Command, OpenArAging50Report);

        public DelegateCommand OpenArAgingReport60Command =>
            GetCommand(() => OpenArAgingReport60Command, OpenArAging60Report);

        public DelegateCommand OpenArAgingReport80Command =>
            GetCommand(() => OpenArAgingReport80Command, OpenArAging80Report);

        public DelegateCommand OpenArAgingReport90Command =>
            GetCommand(() => OpenArAgingReport90Command, OpenArAging90Report);

        public DelegateCommand OpenArAgingReportOver90Command =>
            GetCommand(() => OpenArAgingReportOver90Command, OpenArAgingOver90Report);

        public ObservableRangeCollection<PaymentDailySummaryListItemDto> DailyPaymentSummaryItems =>
            _dailyPaymentSummaryItems;

        public ObservableRangeCollection<SalesByItemDictionariesSummaryListItemDto> SalesByItemModels =>
            _salesByItemModels;

        public ObservableRangeCollection<SalesYearOverYearModel> SalesYearOverYearModels =>
            _salesYearOverYearModels;

        /// <summary>
        /// The setter raises the change under the property's own name, so bindings refresh when the
        /// group block assigns new draft and open order totals.
        /// </summary>
        public DraftOpenSOReportTotalsDto DraftAndOpenSaleOrdersInfo { get => _draftAndOpenSaleOrdersInfo; set { _draftAndOpenSaleOrdersInfo = value; RaisePropertyChanged(nameof(DraftAndOpenSaleOrdersInfo)); } }

        public decimal TotalAmount => _totalAmount;

        public decimal TotalPieces => _totalPieces;

        /// <summary>
        /// The block's representative; the aging report takes the representatives of
        /// <see cref="SelectedSalesRepIds"/> in its filter.
        /// </summary>
        public long SalesRepId { get; set; }
        public string CustomerName { get; set; }

        public bool ManagePiecePerUnitOnSaleOrder { get => _managePiecePerUnitOnSaleOrder; set { _managePiecePerUnitOnSaleOrder = value; RaisePropertyChanged(nameof(ManagePiecePerUnitOnSaleOrder)); } }

        /// <summary>
        /// DateTime.Today is evaluated on every read, so the value is today's local date at the
        /// time of binding, not the date the block was created.
        /// </summary>
        public DateTime CurrentDate => DateTime.Today;

        public ARSummaryInfoDtoTotals ArAgingSummaryModel => _arAgingSummaryModel;

        /// <summary>
        /// The A/R aging totals the block shows (ArAgingSummaryModel), as the group block sets them.
        /// </summary>
        public ARSummaryInfoDtoTotals AccountsReceivableData
        {
            get => _arAgingSummaryModel;
            // Both properties share _arAgingSummaryModel, so assigning here raises the change for
            // ArAgingSummaryModel, the name the view reads the totals from.
            set { _arAgingSummaryModel = value; RaisePropertyChanged(nameof(ArAgingSummaryModel)); }
        }

        /// <summary>
        /// The representatives the A/R aging totals were loaded for.
        /// </summary>
        public IList<long> SelectedSalesRepIds { get; set; }
        public DashboardCommissionInfoModel CommissionInfo { get => _commissionInfo; set { _commissionInfo = value; RaisePropertyChanged(nameof(CommissionInfo)); } }

        public ObservableRangeCollection<DiagramItemModel> CircleDiagramItems => _circleDiagramItems;

        public List<KeyValuePair<string, decimal>> YearsChartItems => _yearsChartItems;

        public void Map(IList<SalesYearOverYearModel> items)
        {
            // A new collection is created from items and replaces any earlier one.
            _salesYearOverYearModels = new ObservableRangeCollection<SalesYearOverYearModel>(items);

            var salesByYearsList = new List<KeyValuePair<string, decimal>>();

            // ToList gives a separate sorted list, so items keeps the order it was passed in,
            // while the chart list starts with the latest year.
            var sources = items.OrderByDescending(x => x.Year).ToList();

            foreach (var source in sources)
            {
                // A year's amount is the PreviousAmount of its first Year-type item. If the year
                // has only items of other date types, the pair gets its year text and 0.
                var item =
                    new KeyValuePair<string, decimal>(source.Year.ToString(),
                        source.Items.FirstOrDefault(x => x.DateType == DashboardDateType.Year)?.PreviousAmount ?? 0);

                salesByYearsList.Add(item);
            }

            _yearsChartItems = salesByYearsList;
        }

        public void Map(DashboardSalesRepDailyPaymentSummaryModel model)
        {
            // Overwrites any total set by the sales-by-item Map with the payment model's Total.
            _totalAmount = model.Total;

            // The daily payment rows replace the previous collection as a whole; nothing is
            // merged.
            _dailyPaymentSummaryItems = new ObservableRangeCollection<PaymentDailySummaryListItemDto>(model.Items);
        }

        public void Map(List<SalesByItemDictionariesSummaryListItemDto> items, decimal total, decimal totalPieces)
        {
            // Overwrites any payment total set earlier. The piece count is stored only here, so
            // TotalPieces stays 0 until this overload runs.
            _totalAmount = total;
            _totalPieces = totalPieces;
            _salesByItemModels = new ObservableRangeCollection<SalesByItemDictionariesSummaryListItemDto>(items);
        }

        public void Map(List<SalesByItemDictionariesSummaryListItemDto> items)
        {
            // Each sales-by-item row becomes one diagram item that keeps Id and Ids and uses Name
            // as its label. A null TotalAmount counts as 0, so a row without an amount still
            // appears, with an amount of 0.
            var sources = items.Select(x => new DiagramItemModel()
            {
                Id = x.Id,
                Ids = x.Ids,
                Label = x.Name,
                TotalAmount = x.TotalAmount ?? 0
            }).ToList();
            _circleDiagramItems = new ObservableRangeCollection<DiagramItemModel>(sources);
        }

        private void OpenArAgingReport(ARSummaryFilter filter)
        {
            // The block's CustomerName and SelectedSalesRepIds replace whatever the filter held,
            // so every aging command reports for the same customer and representatives.
            filter.CustomerName = CustomerName;

            filter.SalesRepIds = SelectedSalesRepIds;
            // The filter is stored under InputFilterParams and the flag under IsSalesAgingReport
            // before ShowARAgingSummary runs, so both are already in ViewParams when the summary
            // opens.
            ViewParams["InputFilterParams"] = filter;

            // The flag is always false from this block, and ShowARAgingSummary is also called with
            // false.
            ViewParams["IsSalesAgingReport"] = false;
            _navigationExplorer.ShowARAgingSummary(false);
        }

        private void OpenArAgingReport()
        {
            // Turns on every past-due column. ShowCurrent is not set here, so it keeps whatever
            // value a new ARSummaryFilter starts with.
            ARSummaryFilter filter = new ARSummaryFilter()
            {
                ShowBalance31 = true,
                ShowBalance50 = true,
                ShowBalance60 = true,
                ShowBalance80 = true,
                ShowBalance90 = true,
                ShowBalanceOver90 = true
            };

            OpenArAgingReport(filter);
        }

        private void OpenCurrentAgingReport()
        {
            // Only the current column is on, and every past-due flag is set to false explicitly
            // rather than left at the filter's starting values.
            ARSummaryFilter filter = new ARSummaryFilter()
            {
                ShowCurrent = true,
                ShowBalance31 = false,
                ShowBalance50 = false,
                ShowBalance60 = false,
                ShowBalance80 = false,
                ShowBalance90 = false,
                ShowBalanceOver90 = false
            };

            OpenArAgingReport(filter);
        }

        private void OpenArAging31Report()
        {
            // Like the other single-column builders, exactly one flag is true and the rest are
            // false, so the report shows only the 31 column.
            ARSummaryFilter filter = new ARSummaryFilter()
            {
                ShowCurrent = false,
                ShowBalance31 = true,
                ShowBalance50 = false,
                ShowBalance60 = false,
                ShowBalance80 = false,
                ShowBalance90 = false,
                ShowBalanceOver90 = false
            };

            OpenArAgingReport(filter);
        }

        private void OpenArAging50Report()
        {
            // Only the 50 column is shown; all other aging flags, including ShowCurrent, are set
            // to false.
            ARSummaryFilter filter = new ARSummaryFilter()
            {
                ShowCurrent = false,
                ShowBalance31 = false,
                ShowBalance50 = true,
                ShowBalance60 = false,
                ShowBalance80 = false,
                ShowBalance90 = false,
                ShowBalanceOver90 = false
            };

            OpenArAgingReport(filter);
        }

        private void OpenArAging60Report()
        {
            ARSummaryFilter filter = new ARSummaryFilter()
            {
                ShowCurrent = false,
                ShowBalance31 = false,
                ShowBalance50 = false,
                ShowBalance60 = true,
                ShowBalance80 = false,
                ShowBalance90 = false,
                ShowBalanceOver90 = false
            };

            OpenArAgingReport(filter);
        }

        private void OpenArAging80Report()
        {
            // Only the 80 column is shown, with the same all-false pattern for the other flags.
            ARSummaryFilter filter = new ARSummaryFilter()
            {
                ShowCurrent = false,
                ShowBalance31 = false,
                ShowBalance50 = false,
                ShowBalance60 = false,
                ShowBalance80 = true,
                ShowBalance90 = false,
                ShowBalanceOver90 = false
            };

            OpenArAgingReport(filter);
        }

        private void OpenArAging90Report()
        {
            ARSummaryFilter filter = new ARSummaryFilter()
            {
                ShowCurrent = false,
                ShowBalance31 = false,
                ShowBalance50 = false,
                ShowBalance60 = false,
                ShowBalance80 = false,
                ShowBalance90 = true,
                ShowBalanceOver90 = false
            };

            OpenArAgingReport(filter);
        }

        private void OpenArAgingOver90Report()
        {
            // Only the over-90 column is shown. The filter then goes through the same shared
            // routine, so it gets the same customer and representatives as the other commands.
            ARSummaryFilter filter = new ARSummaryFilter()
            {
                ShowCurrent = false,
                ShowBalance31 = false,
                ShowBalance50 = false,
                ShowBalance60 = false,
                ShowBalance80 = false,
                ShowBalance90 = false,
                ShowBalanceOver90 = true
            };

            OpenArAgingReport(filter);
        }
    }
}
