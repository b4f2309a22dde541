/*
 * Loads and shows a point-of-sale dashboard group made of three child blocks (day revenue, hour
 * revenue and payment methods) plus a year-over-year sales collection. Initialization sets default
 * date ranges, initializes the three blocks, then refreshes all four reports in sequence from
 * DashboardService while the group shows its wait state. Each report kind has its own
 * CancellationTokenSource, and starting a new load of that kind first cancels the previous one.
 * The two open-report commands build a filter from the current ranges and warehouse, store it in
 * ViewParams under "InputFilterParams", and then navigate to the report.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.Dashboard;
using OMS.Models.Shared.Dashboard.BlockModels;
using OMS.Models.Shared.Dashboard.Filter;
using OMS.Models.Shared.Filter.Reports.Payment;
using OMS.Models.Shared.Filter.Reports.Transaction;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using MoreLinq.Extensions;
using MireDex.Client.Commands;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Dashboard
{
    public class DashboardPosGroupBlockViewModel : BaseViewModel
    {
        /// <summary>
        /// One source per report kind. Each Load method creates a fresh source after cancelling the
        /// old one, and the matching Cancel method cancels it and sets the field to null.
        /// </summary>
        protected CancellationTokenSource DayCancellationTokenSource;
        protected CancellationTokenSource HoursCancellationTokenSource;
        protected CancellationTokenSource YearCancellationTokenSource;
        protected CancellationTokenSource PaymentMethodsCancellationTokenSource;

        private readonly DashboardService _dashboardService;
        /// <summary>
        /// These ranges are assigned only in InitFilters, so the public properties are read-only
        /// views of them.
        /// </summary>
        private DateRange _dayRevenueDateRange;
        private DateRange _hourRevenueDateRange;
        private DateRange _paymentMethodsDateRange;
        private string _warehouseName;
        private ObservableRangeCollection<SalesYearOverYearModel> _salesYearOverYearModels;
        private readonly NavigationExplorer _navigationExplorer;

        public DashboardPosGroupBlockViewModel(NavigationManager navigationManager, Messenger messenger,
            ViewParams viewParams, DashboardService dashboardService, DashboardPosBlockViewModel dayRevenue, DashboardPosBlockViewModel hourRevenue, DashboardPosBlockViewModel paymentMethodListSalesReport,
            NavigationExplorer navigationExplorer) :
            base(navigationManager, messenger, viewParams)
        {
            _dashboardService = dashboardService;
            _navigationExplorer = navigationExplorer;

            DayRevenue = dayRevenue;
            HourRevenue = hourRevenue;
            PaymentMethodListSalesReport = paymentMethodListSalesReport;
        }

        public DelegateCommand OpenSalesTransactionsReportCommand => GetCommand(() => OpenSalesTransactionsReportCommand, OpenSalesTransactionsReport);
        /// <summary>
        /// The command parameter is an optional payment type, passed straight into the filter of
        /// the opened report.
        /// </summary>
        public DelegateCommand OpenSalesTransactionsByPaymentTypeReportCommand => GetCommand<DelegateCommand, DashboardPaymentType?>(() => OpenSalesTransactionsByPaymentTypeReportCommand, OpenSalesTransactionsByPaymentTypeReport);
        /// <summary>
        /// Reloads only the year-over-year data, not the other three blocks.
        /// </summary>
        public SimpleAsyncDelegateCommand RefreshYearsCommand => GetAsyncCommand(() => RefreshYearsCommand, LoadByYear);

        public DateRange DayRevenueDateRange => _dayRevenueDateRange;
        public DateRange HourRevenueDateRange => _hourRevenueDateRange;
        public DateRange PaymentMethodsDateRange => _paymentMethodsDateRange;

        public DashboardPosBlockViewModel DayRevenue { get; set; }
        public DashboardPosBlockViewModel HourRevenue { get; set; }
        public DashboardPosBlockViewModel PaymentMethodListSalesReport { get; set; }
        /// <summary>
        /// The setter replaces the whole collection and raises a change notification, so bindings
        /// pick up the new instance.
        /// </summary>
        public ObservableRangeCollection<SalesYearOverYearModel> SalesYearOverYearModels
        {
            get => _salesYearOverYearModels;
            private set
            {
                _salesYearOverYearModels = value;
                RaisePropertyChanged(() => SalesYearOverYearModels);
            }
        }

        public long WarehouseId { get; set; }
        /// <summary>
        /// Unlike SalesYearOverYearModels, setting this raises no property change notification.
        /// </summary>
        public string WarehouseName { get => _warehouseName; set => _warehouseName = value; }

        public ObservableCollection<DataPoint> Data { get; set; }

        /// <summary>
        /// Cancels only when a source exists and has not already been cancelled. The field is
        /// cleared in every case, so a later load always creates a new source.
        /// </summary>
        public async Task CancelDayToken()
        {
            if (DayCancellationTokenSource != null && !DayCancellationTokenSource.IsCancellationRequested)
            {
                await DayCancellationTokenSource.CancelAsync();
            }
            DayCancellationTokenSource = null;
        }
        
        public async Task CancelHourToken()
        {
            if (HoursCancellationTokenSource != null && !HoursCancellationTokenSource.IsCancellationRequested)
            {
                await HoursCancellationTokenSource.CancelAsync();
            }
            HoursCancellationTokenSource = null;
        }
        
        public async Task CancelYearToken()
        {
            if (YearCancellationTokenSource != null && !YearCancellationTokenSource.IsCancellationRequested)
            {
                await YearCancellationTokenSource.CancelAsync();
            }
            YearCancellationTokenSource = null;
        }
        
        public async Task CancelPaymentMethodsToken()
        {
            if (PaymentMethodsCancellationTokenSource != null && !PaymentMethodsCancellationTokenSource.IsCancellationRequested)
            {
                await PaymentMethodsCancellationTokenSource.CancelAsync();
            }
            PaymentMethodsCancellationTokenSource = null;
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            // Filters must be set before Refresh, because every load reads the date ranges to
            // build its request.
            InitFilters();

            // The group wait state covers block initialization and the first refresh; the finally
            // clears it even when an exception is thrown.
            Wait(true);
            try
            {
                await DayRevenue.Initialize();
                await HourRevenue.Initialize();
                await PaymentMethodListSalesReport.Initialize();

                await Refresh();
            }
            finally
            {
                Wait(false);
            }

            return true;
        }

        protected override void DestroyInternal()
        {
            base.DestroyInternal();

            // DestroyInternal is synchronous, so the cancel tasks are started and left to finish
            // with Forget instead of being awaited.
            CancelDayToken().Forget();
            CancelHourToken().Forget();
            CancelYearToken().Forget();
            CancelPaymentMethodsToken().Forget();
        }

        /// <summary>
        /// Cancels any running day load, then requests the day report for the week range and maps
        /// the result into DayRevenue. The finally ends the block's wait state even if the request
        /// throws. The new source stays in the field after the load completes.
        /// </summary>
        private async Task LoadByDay()
        {
            try
            {
                await CancelDayToken();

                DayCancellationTokenSource = new CancellationTokenSource();
                DayRevenue.Wait(true);
                var filter = new DashboardRevenueFilterModel
                {
                    DateFrom = DayRevenueDateRange.StartDate,
                    DateTo = DayRevenueDateRange.EndDate,
                    WarehouseIds = GetWarehouseIds()
                };
                // Hands the token source to the filter, so cancelling the day token can affect
                // this request.
                filter.SetCounterCancellationToken(DayCancellationTokenSource);
                var reportModel = await _dashboardService.LoadSalesDayRevenueReport(filter);
                DayRevenue.Map(reportModel);
            }
            finally
            {
                DayRevenue.Wait(false);
            }
        }
        
        /// <summary>
        /// Follows the same steps as LoadByDay for the single-day hour range. The finally also
        /// clears the source field once the load ends.
        /// </summary>
        private async Task LoadByHour()
        {
            try
            {
                await CancelHourToken();

                HoursCancellationTokenSource = new CancellationTokenSource();
                var filter = new DashboardRevenueFilterModel
                {
                    DateFrom = HourRevenueDateRange.StartDate,
                    DateTo = HourRevenueDateRange.EndDate,
                    WarehouseIds = GetWarehouseIds()
                };
                filter.SetCounterCancellationToken(HoursCancellationTokenSource);
                HourRevenue.Wait(true);
                var reportModel = await _dashboardService.LoadSalesHourRevenueReport(filter);
                HourRevenue.Map(reportModel);
            }
            finally
            {
                HourRevenue.Wait(false);
                HoursCancellationTokenSource = null;
            }
        }
        
        /// <summary>
        /// Follows the same steps for the payment-methods range and maps the result into
        /// PaymentMethodListSalesReport.
        /// </summary>
        private async Task LoadPaymentMethods()
        {
            try
            {
                await CancelPaymentMethodsToken();

                PaymentMethodsCancellationTokenSource = new CancellationTokenSource();
                var filter = new DashboardRevenueFilterModel
                {
                    DateFrom = PaymentMethodsDateRange.StartDate,
                    DateTo = PaymentMethodsDateRange.EndDate,
                    WarehouseIds = GetWarehouseIds()
                };
                filter.SetCounterCancellationToken(PaymentMethodsCancellationTokenSource);
                PaymentMethodListSalesReport.Wait(true);
                var reportModel = await _dashboardService.LoadPaymentMethodRevenueReport(filter);
                PaymentMethodListSalesReport.Map(reportModel);
            }
            finally
            {
                PaymentMethodListSalesReport.Wait(false);
                PaymentMethodsCancellationTokenSource = null;
            }
        }

        /// <summary>
        /// The local copy of the source lets the finally tell whether a newer load has replaced the
        /// field in the meantime. Only this call's own source is cleared.
        /// </summary>
        private async Task LoadByYear()
        {
            CancellationTokenSource tokenSource = null;
            try
            {
                await CancelYearToken();

                tokenSource = new CancellationTokenSource();
                YearCancellationTokenSource = tokenSource;

                var salesYear = await _dashboardService.LoadRevenueByYear(GetWarehouseId(), tokenSource);
                // If another year load or CancelYearToken cancelled this one during the await, the
                // stale result is dropped and the collection is left unchanged.
                if (tokenSource.IsCancellationRequested)
                {
                    return;
                }
                // Hides the percentage on each item of the first returned year. This relies on the
                // service returning at least one year.
                salesYear[0].Items.ForEach(x => x.HidePercent = true);
                
                SalesYearOverYearModels = new ObservableRangeCollection<SalesYearOverYearModel>(salesYear);
            }
            finally
            {
                if (YearCancellationTokenSource == tokenSource)
                {
                    YearCancellationTokenSource = null;
                }
            }
        }

        /// <summary>
        /// Resets all three ranges to their defaults. The day range is the current
        /// Sunday-to-Saturday week; the hour and payment-methods ranges are today from 00:00:00 to
        /// 23:59:59.
        /// </summary>
        private void InitFilters()
        {
            var countDays = 7;
            // DayOfWeek counts from Sunday as 0, so this gives the number of days since Sunday.
            // For example, Wednesday gives (3 - 0 + 7) % 7 = 3.
            var dayOfWeek = (Convert.ToInt32(DateTime.Now.DayOfWeek) - 0 /*is DayOfWeek.Sunday*/ + 7) % 7;// DayOfWeek.Sunday = 0
            // Continuing the example, three days are subtracted and the time is truncated to
            // midnight, which gives the preceding Sunday at 00:00.
            var startDay = DateTime.Now.AddDays(-1 * dayOfWeek).Date;
            
            _dayRevenueDateRange = new DateRange
            {
                StartDate = startDay,
                EndDate = startDay.AddDays(countDays).AddSeconds(-1)
            };
            RaisePropertyChanged(() => DayRevenueDateRange);
            
            _hourRevenueDateRange = new DateRange
            {
                StartDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0),
                EndDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59)
            };
            RaisePropertyChanged(() => HourRevenueDateRange);
            
            _paymentMethodsDateRange = new DateRange
            {
                StartDate = DateTime.Now.Date,
                EndDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59)
            };
            RaisePropertyChanged(() => PaymentMethodsDateRange);
        }

        /// <summary>
        /// The loads run one after another. An exception in one load stops the loads after it.
        /// </summary>
        public async Task Refresh()
        {
            await LoadByDay();
            await LoadByHour();
            await LoadPaymentMethods();
            await LoadByYear();
        }
        
        /// <summary>
        /// Discards any edited ranges by rebuilding the defaults, then reloads every block.
        /// </summary>
        public async Task Clear()
        {
            InitFilters();
            await Refresh();
        }

        /// <summary>
        /// Uses the payment-methods range, so the opened report covers the same period as that
        /// block.
        /// </summary>
        private void OpenSalesTransactionsByPaymentTypeReport(DashboardPaymentType? paymentType)
        {
            var filter = new SalesTransactionsPaymentFilter
            {
                DateFrom = PaymentMethodsDateRange?.StartDate,
                DateTo = PaymentMethodsDateRange?.EndDate,
                WarehouseIds = GetWarehouseIds(),
                PaymentType = paymentType
            };
            
            // The filter is placed in the shared ViewParams before navigation so the opened report
            // can read it.
            ViewParams["InputFilterParams"] = filter;
            _navigationExplorer.ShowTransactionTotalByPaymentType();
        }
        
        /// <summary>
        /// Uses the week range of the day-revenue block for the transactions report.
        /// </summary>
        private void OpenSalesTransactionsReport()
        {
            var filter = new SalesTransactionsFilter
            {
                DateFrom = DayRevenueDateRange?.StartDate,
                DateTo = DayRevenueDateRange?.EndDate,
                WarehouseIds = GetWarehouseIds()
            };
            
            ViewParams["InputFilterParams"] = filter;
            _navigationExplorer.ShowSalesTransactionReport();
        }

        /// <summary>
        /// A WarehouseId of -1 becomes an empty list. Any other value becomes a one-element list.
        /// </summary>
        private IList<long> GetWarehouseIds()
        {
            if (WarehouseId == -1)
            {
                return new List<long>();
            }
            
            return [WarehouseId];
        }

        /// <summary>
        /// Gives the year load the same -1 handling as GetWarehouseIds, returning null in place of
        /// an empty list.
        /// </summary>
        private long? GetWarehouseId()
        {
            return WarehouseId == -1 ? null : WarehouseId;
        }
    }

    /// <summary>
    /// Immutable pair of an integer argument and a decimal value, both set only through the
    /// constructor.
    /// </summary>
    public class DataPoint
    {
        public int Argument { get; private set; }
        public decimal Value { get; private set; }

        public DataPoint(int argument, decimal value)
        {
            Argument = argument;
            Value = value;
        }
    }
}
