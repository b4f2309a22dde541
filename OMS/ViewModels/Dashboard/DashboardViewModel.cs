/*
 * Dashboard view models that feed date-bounded report lists and totals, plus one that holds
 * point-of-sale chart data. The three list view models follow one pattern. Their ApplySearchParams
 * override copies the dashboard's date range and selections into Filter, and RefreshCounters asks
 * ReportDataSourceService for totals under that same Filter. A command then builds a detail-report
 * filter, stores it in ViewParams under "InputFilterParams" and navigates through
 * NavigationExplorer. DashboardPosBlockViewModel fetches nothing itself: one of its Map overloads
 * turns a day, hour or payment-method report model into chart items and totals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Dashboard;
using OMS.Models.Shared.Reports.Payment;
using OMS.Models.Shared.Reports.SaleOrder;
using OMS.Models.Shared.Reports.SalesSummary;
using OMS.Models.Shared.Filter.Reports;
using OMS.Models.Shared.Filter.Reports.Payment;
using OMS.Models.Shared.Filter.Reports.SalesByReports;
using OMS.Models.Shared.Filter.Reports.SaleOrder;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.Models.Shared.Base;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Navigation;

namespace OMS.ViewModels.Dashboard
{
    /// <summary>
    /// List of daily payment summary rows, with a grand total and a drill-down into payments by
    /// customer for one day or for the whole range.
    /// </summary>
    public class DashboardDailyPaymentsViewModel : ListViewModel<PaymentDailySummaryListItemDto, PaymentDailySummaryFilter, PaymentDailySummaryListItemDto>
    {
        private readonly ReportDataSourceService _reportService;
        private readonly NavigationExplorer _navigationExplorer;
        private DateTime? _dateFrom;
        private DateTime? _dateTo;
        private decimal _total;
        private string _title;

        /// <summary>
        /// The same service instance goes to the base list view model and is kept as _reportService
        /// for the totals call.
        /// </summary>
        public DashboardDailyPaymentsViewModel(ViewParams viewParams, ReportDataSourceService service,
            NavigationManager navigationManager, Messenger messenger, NavigationExplorer navigationExplorer) : base(
            viewParams, service, navigationManager, messenger)
        {
            _reportService = service;
            _navigationExplorer = navigationExplorer;
        }

        #region Commands

        /// <summary>
        /// Drills into the selected row's single day, while the Total variant below uses the whole
        /// dashboard range.
        /// </summary>
        public DelegateCommand OpenDetailReportCommand =>
            GetCommand(() => OpenDetailReportCommand, () => OpenDetailReport(false), null);

        public DelegateCommand OpenDetailReportTotalCommand =>
            GetCommand(() => OpenDetailReportTotalCommand, () => OpenDetailReport(true), null);

        #endregion

        #region Public Properties


        /// <summary>
        /// Used as the lower bound only when DateRange yields no start date.
        /// </summary>
        public DateTime? DateFrom { get => _dateFrom; set { _dateFrom = value; RaisePropertyChanged(nameof(DateFrom)); } }

        public DateTime? DateTo { get => _dateTo; set { _dateTo = value; RaisePropertyChanged(nameof(DateTo)); } }

        /// <summary>
        /// Written only by RefreshCounters and raises no change notification of its own.
        /// </summary>
        public decimal Total { get => _total; private set => _total = value; }

        /// <summary>
        /// When set, its bounds take precedence over DateFrom and DateTo in both the search filter
        /// and the drill-down filter.
        /// </summary>
        public DateRange DateRange { get; set; }

        public long? SelectedFilterWarehousesId { get; set; }

        public long? ParentCustomerId { get; set; }
        public IList<long> SelectedCustomerIds { get; set; }

        public bool ViewAll { get; set; }

        public IList<long> SalesRepIds { get; set; }

        public IList<long> SelectedCustomerTypesIds { get; set; }

        public string Title { get => _title; set { _title = value; RaisePropertyChanged(nameof(Title)); } }

        #endregion
        
        /// <summary>
        /// Rows come back already in the list's item type, so they pass through unchanged.
        /// </summary>
        protected override IEnumerable<PaymentDailySummaryListItemDto> MapSearchResultToItems(
            IEnumerable<PaymentDailySummaryListItemDto> items)
        {
            return items;
        }

        /// <summary>
        /// Rebuilds the search filter from the current dashboard selections after the base class
        /// has applied its own parameters.
        /// </summary>
        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();
            // Falls back to DateFrom when DateRange is null or yields a null start, so a dashboard
            // with neither set searches with no lower date bound.
            Filter.DateFrom = DateRange?.StartDate ?? DateFrom;
            Filter.DateTo = DateRange?.EndDate ?? DateTo;
            Filter.CustomerIds = SelectedCustomerIds;
            Filter.CustomerTypeIds = SelectedCustomerTypesIds;
            Filter.SalesRepIds = SalesRepIds;
            Filter.ViewAll = ViewAll;
            // The warehouse goes through the filter's SetWarehouse helper instead of a plain
            // property assignment.
            Filter.SetWarehouse(SelectedFilterWarehousesId);
        }

        /// <summary>
        /// Uses the Filter left by ApplySearchParams, so the total covers the same rows as the
        /// list.
        /// </summary>
        protected override async Task RefreshCounters()
        {
            Total = await _reportService.LoadDailyPaymentSummaryReportTotals(Filter);
        }

        /// <summary>
        /// The per-day path reads SelectedModel, so it needs a selected row; the total path does
        /// not.
        /// </summary>
        private void OpenDetailReport(bool isTotal)
        {
            // For a row stamped 14:20 on some day, .Date gives midnight of that day, and
            // AddDays(1).AddSeconds(-1) gives 23:59:59 of the same day, covering the whole day
            // inclusively.
            var filter = new CustomerSalesRepPaymentsSummaryFilter()
            {
                DateFrom = (isTotal ? DateRange?.StartDate ?? DateFrom : SelectedModel.Date.Date),
                DateTo = isTotal
                    ? DateRange?.EndDate ?? DateTo
                    : SelectedModel.Date.Date.AddDays(1).AddSeconds(-1),
                SalesRepIds = SalesRepIds,
            };

            // The target report is narrowed by the parent customer through SetCustomer, not by the
            // SelectedCustomerIds list used in the search.
            filter.SetCustomer(ParentCustomerId);
            filter.SetWarehouse(SelectedFilterWarehousesId);

            // The target view reads its starting filter from this ViewParams key, so it must be
            // set before navigating.
            ViewParams["InputFilterParams"] = filter;
            _navigationExplorer.ShowPaymentsByCustomerSummary();
        }
    }

    /// <summary>
    /// List of daily sales-order rows with sales and cost totals, plus a drill-down into the draft
    /// and open sale-orders report.
    /// </summary>
    public class DashboardDailySalesOrdersViewModel : ListViewModel<DailySalesOrdersReportDto, DailySalesOrdersFilter, DailySalesOrdersReportDto>
    {
        private readonly ReportDataSourceService _reportService;
        private readonly NavigationExplorer _navigationExplorer;
        private DateTime? _dateFrom;
        private DateTime? _dateTo;
        private decimal _total;
        private bool _showCost;
        private decimal _totalCost;
        private decimal _cogs;
        private decimal _landedCost;
        private string _title;
        private bool _includeProformaInvoices;
        private bool _excludeInReviewInvoices;

        public DashboardDailySalesOrdersViewModel(ViewParams viewParams, ReportDataSourceService service,
            NavigationManager navigationManager, Messenger messenger, NavigationExplorer navigationExplorer) : base(
            viewParams, service, navigationManager, messenger)
        {
            _reportService = service;
            _navigationExplorer = navigationExplorer;
        }

        #region Commands

        public DelegateCommand OpenReportCommand =>
            GetCommand(() => OpenReportCommand, () => OpenReport(false), null);

        public DelegateCommand OpenReportTotalCommand =>
            GetCommand(() => OpenReportTotalCommand, () => OpenReport(true), null);

        #endregion

        #region Public Properties

        public DateTime? DateFrom { get => _dateFrom; set { _dateFrom = value; RaisePropertyChanged(nameof(DateFrom)); } }

        public DateTime? DateTo { get => _dateTo; set { _dateTo = value; RaisePropertyChanged(nameof(DateTo)); } }

        public decimal Total { get => _total; private set => _total = value; }

        public decimal TotalCost { get => _totalCost; private set => _totalCost = value; }

        public decimal Cogs { get => _cogs; private set => _cogs = value; }

        public decimal LandedCost { get => _landedCost; private set => _landedCost = value; }

        public string Title { get => _title; set { _title = value; RaisePropertyChanged(nameof(Title)); } }

        public DateRange DateRange { get; set; }

        public bool ViewAll { get; set; }

        public bool HideExcludeItems { get; set; }

        public long? SelectedFilterWarehousesId { get; set; }

        public long? ParentCustomerId { get; set; }

        public IList<long> SelectedCustomerIds { get; set; }

        public IList<long> SalesRepIds { get; set; }

        public IList<long> AltSalesRepIds { get; set; }

        public IList<long> SelectedCustomerTypesIds { get; set; }

        public IList<SaleOrderStatus> Statuses { get; set; }

        /// <summary>
        /// Passed to the drill-down filter as IncludeDraft and not used in the search filter.
        /// </summary>
        public bool Draft { get; set; }

        /// <summary>
        /// Passed to the drill-down filter as IncludeOpen and not used in the search filter.
        /// </summary>
        public bool Open { get; set; }

        public bool ShowCost { get => _showCost; set { _showCost = value; RaisePropertyChanged(nameof(ShowCost)); } }

        public bool IncludeProformaInvoices { get => _includeProformaInvoices; set { _includeProformaInvoices = value; RaisePropertyChanged(nameof(IncludeProformaInvoices)); } }

        public bool ExcludeInReviewInvoices { get => _excludeInReviewInvoices; set { _excludeInReviewInvoices = value; RaisePropertyChanged(nameof(ExcludeInReviewInvoices)); } }

        #endregion

        protected override IEnumerable<DailySalesOrdersReportDto> MapSearchResultToItems(
            IEnumerable<DailySalesOrdersReportDto> items)
        {
            return items;
        }

        /// <summary>
        /// Copies every dashboard selection into the search filter, including statuses, the
        /// proforma and in-review flags and the alternate sales reps.
        /// </summary>
        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();
            Filter.DateFrom = DateRange?.StartDate ?? DateFrom;
            Filter.DateTo = DateRange?.EndDate ?? DateTo;
            Filter.CustomerIds = SelectedCustomerIds;
            Filter.CustomerTypeIds = SelectedCustomerTypesIds;
            Filter.SalesRepIds = SalesRepIds;
            Filter.AltSalesRepIds = AltSalesRepIds;
            Filter.Statuses = Statuses;
            Filter.ViewAll = ViewAll;
            Filter.HideExcludeItems = HideExcludeItems;
            // Builds the warehouse list directly: a null selection gives an empty list, and a
            // value such as 7 gives a one-element list.
            Filter.WarehouseIds = SelectedFilterWarehousesId is null ? [] : [(long)SelectedFilterWarehousesId];
            // Passed through as IncludeProforma unchanged, unlike the sales summary, which stores
            // the inverse in ExcludeProforma.
            Filter.IncludeProforma = IncludeProformaInvoices;
            Filter.ExcludeInReview = ExcludeInReviewInvoices;
        }

        /// <summary>
        /// Fills four totals from one call, all under the filter used for the list.
        /// </summary>
        protected override async Task RefreshCounters()
        {
            var totals = await _reportService.LoadDailySalesOrdersReportTotalsAsync(Filter);

            // A null result leaves all four totals at their previous values instead of zeroing
            // them.
            if (totals is null)
            {
                return;
            }

            Total = totals.TotalSales;
            Cogs = totals.TotalCogs;
            LandedCost = totals.TotalLandedCost;
            TotalCost = totals.TotalCost;
        }

        /// <summary>
        /// Builds the open/draft report filter from the selected row's day or from the full range,
        /// then navigates.
        /// </summary>
        private void OpenReport(bool isTotal)
        {
            // Carries the same day-bounds arithmetic as the payments drill-down, for example
            // 00:00:00 through 23:59:59 of the row's day. The Draft and Open flags choose which
            // order states the report includes.
            var filter = new DraftOpenSOReportFilter()
            {
                DateFrom = (isTotal ? DateRange?.StartDate ?? DateFrom : SelectedModel.Date.Date),
                DateTo = isTotal
                    ? DateRange?.EndDate ?? DateTo
                    : SelectedModel.Date.Date.AddDays(1).AddSeconds(-1),
                CustomerIds = SelectedCustomerIds,
                SalesRepIds = SalesRepIds,
                AltSalesRepIds = AltSalesRepIds,
                HideExcludeItems = HideExcludeItems,
                WarehouseIds = SelectedFilterWarehousesId is null ? [] : [(long)SelectedFilterWarehousesId],
                IncludeDraft = Draft,
                IncludeOpen = Open
            };

            // Handed to the target view through ViewParams before navigation, as in the other
            // drill-downs.
            ViewParams["InputFilterParams"] = filter;
            _navigationExplorer.ShowOpenDraftSaleOrdersReport();
        }
    }

    /// <summary>
    /// List of daily sales summary rows with sales, cost of goods, landed cost and total cost, plus
    /// a drill-down into sales by customer.
    /// </summary>
    public class DashboardDailySalesViewModel : ListViewModel<SalesSummaryListItemDto, SalesSummaryReportFilter, SalesSummaryListItemDto>

    {
        private readonly ReportDataSourceService _reportService;
        private readonly NavigationExplorer _navigationExplorer;
        private DateTime? _dateFrom;
        private DateTime? _dateTo;
        private decimal _total;
        private bool _showCost;
        private decimal _totalCost;
        private decimal _cogs;
        private decimal _landedCost;
        private string _title;
        private bool _includeProformaInvoices;
        private bool _excludeInReviewInvoices;

        public DashboardDailySalesViewModel(ViewParams viewParams, ReportDataSourceService service,
            NavigationManager navigationManager, Messenger messenger, NavigationExplorer navigationExplorer) : base(
            viewParams, service, navigationManager, messenger)
        {
            _reportService = service;
            _navigationExplorer = navigationExplorer;
        }

        #region Commands

        public DelegateCommand OpenSalesByCustomerSummaryCommand =>
            GetCommand(() => OpenSalesByCustomerSummaryCommand, () => OpenSalesByCustomerSummary(false), null);

        public DelegateCommand OpenSalesByCustomerSummaryTotalCommand =>
            GetCommand(() => OpenSalesByCustomerSummaryTotalCommand, () => OpenSalesByCustomerSummary(true), null);

        #endregion

        #region Public Properties

        public DateTime? DateFrom { get => _dateFrom; set { _dateFrom = value; RaisePropertyChanged(nameof(DateFrom)); } }

        public DateTime? DateTo { get => _dateTo; set { _dateTo = value; RaisePropertyChanged(nameof(DateTo)); } }

        public decimal Total { get => _total; private set => _total = value; }

        public decimal TotalCost { get => _totalCost; private set => _totalCost = value; }

        public decimal Cogs { get => _cogs; private set => _cogs = value; }

        public decimal LandedCost { get => _landedCost; private set => _landedCost = value; }

        public DateRange DateRange { get; set; }

        public bool ViewAll { get; set; }

        public bool HideExcludeItems { get; set; }

        public long? SelectedFilterWarehousesId { get; set; }

        public long? ParentCustomerId { get; set; }
        public IList<long> SelectedCustomerIds { get; set; }

        public IList<long> SalesRepIds { get; set; }

        public IList<long> AltSalesRepIds { get; set; }

        public IList<long> SelectedCustomerTypesIds { get; set; }
        public string Title { get => _title; set { _title = value; RaisePropertyChanged(nameof(Title)); } }

        public bool ShowCost { get => _showCost; set { _showCost = value; RaisePropertyChanged(nameof(ShowCost)); } }

        public bool IncludeProformaInvoices { get => _includeProformaInvoices; set { _includeProformaInvoices = value; RaisePropertyChanged(nameof(IncludeProformaInvoices)); } }

        public bool ExcludeInReviewInvoices { get => _excludeInReviewInvoices; set { _excludeInReviewInvoices = value; RaisePropertyChanged(nameof(ExcludeInReviewInvoices)); } }

        #endregion

        protected override IEnumerable<SalesSummaryListItemDto> MapSearchResultToItems(
            IEnumerable<SalesSummaryListItemDto> items)
        {
            return items;
        }

        /// <summary>
        /// Keeps the same date precedence as the other lists: DateRange bounds first, then DateFrom
        /// and DateTo.
        /// </summary>
        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();
            Filter.DateFrom = DateRange?.StartDate ?? DateFrom;
            Filter.DateTo = DateRange?.EndDate ?? DateTo;
            Filter.CustomerIds = SelectedCustomerIds;
            Filter.CustomerTypeIds = SelectedCustomerTypesIds;
            Filter.SalesRepIds = SalesRepIds;
            Filter.AltSalesRepIds = AltSalesRepIds;
            Filter.ViewAll = ViewAll;
            Filter.HideExcludeItems = HideExcludeItems;
            Filter.ExcludeInReview = ExcludeInReviewInvoices;
            // The filter takes an exclusion flag, so the include option is inverted:
            // IncludeProformaInvoices true gives ExcludeProforma false.
            Filter.ExcludeProforma = !IncludeProformaInvoices;
            Filter.SetWarehouse(SelectedFilterWarehousesId);
        }

        /// <summary>
        /// A null totals result keeps the previously shown numbers.
        /// </summary>
        protected override async Task RefreshCounters()
        {
            var totals = await _reportService.LoadSalesSummaryReportTotals(Filter);

            if (totals is null)
            {
                return;
            }

            Total = totals.TotalSales;
            Cogs = totals.TotalCogs;
            LandedCost = totals.TotalLandedCost;
            TotalCost = totals.TotalCost;
        }

        /// <summary>
        /// Carries the customer, customer-type, sales-rep, cost and invoice-type options into the
        /// sales-by-customer filter so that the detail view matches the dashboard.
        /// </summary>
        private void OpenSalesByCustomerSummary(bool isTotal)
        {
            var filter = new CustomerSalesRepSummaryFilter()
            {
                DateFrom = (isTotal ? DateRange?.StartDate ?? DateFrom : SelectedModel.Date.Date),
                DateTo = isTotal
                    ? DateRange?.EndDate ?? DateTo
                    : SelectedModel.Date.Date.AddDays(1).AddSeconds(-1),
                CustomerIds = SelectedCustomerIds,
                CustomerTypesIds = SelectedCustomerTypesIds,
                SalesRepIds = SalesRepIds,
                AltSalesRepIds = AltSalesRepIds,
                HideExcludeItems = HideExcludeItems,
                ShowCost = ShowCost,
                ExcludeProforma = !IncludeProformaInvoices,
                ExcludeInReview = ExcludeInReviewInvoices
            };

            filter.SetWarehouse(SelectedFilterWarehousesId);

            // The parent customer travels as a separate ViewParams entry, not inside the filter.
            ViewParams["CustomerId"] = ParentCustomerId;
            ViewParams["InputFilterParams"] = filter;
            _navigationExplorer.ShowSalesByCustomerSummary();
        }
    }

    /// <summary>
    /// Holds chart items and totals for a point-of-sale dashboard block. Callers push a report
    /// model into one of the Map overloads.
    /// </summary>
    public class DashboardPosBlockViewModel : BaseViewModel
    {
        private int _totalCount;
        private decimal _totalAmount;
        private int _totalPaymentsCount;
        private decimal _totalPaymentsAmount;
        private ObservableRangeCollection<DiagramItemModel> _items;
        private decimal _totalTaxAmount;
        private decimal _totalAmountWithoutTax;
        private decimal _totalGiftCardAmount;
        private decimal _totalSales;
        private decimal _totalVoucherAmount;

        public DashboardPosBlockViewModel(NavigationManager navigationManager, Messenger messenger,
            ViewParams viewParams) : base(navigationManager, messenger, viewParams)
        {
        }

        #region Public Properties

        /// <summary>
        /// Replaced as a whole on every Map call instead of being cleared and refilled.
        /// </summary>
        public ObservableRangeCollection<DiagramItemModel> Items { get => _items; private set { _items = value; RaisePropertyChanged(nameof(Items)); } }

        public decimal TotalAmount { get => _totalAmount; private set { _totalAmount = value; RaisePropertyChanged(nameof(TotalAmount)); } }

        public decimal TotalTaxAmount { get => _totalTaxAmount; private set => _totalTaxAmount = value; }

        public decimal TotalAmountWithoutTax { get => _totalAmountWithoutTax; private set => _totalAmountWithoutTax =
                value; }

        public int TotalCount { get => _totalCount; private set => _totalCount = value; }

        public decimal TotalPaymentsAmount { get => _totalPaymentsAmount; private set => _totalPaymentsAmount = value; }

        public decimal TotalGiftCardAmount
        {
            get => _totalGiftCardAmount;
            private set => _totalGiftCardAmount = value;
        }

        public decimal TotalVoucherAmount
        {
            get => _totalVoucherAmount;
            private set => _totalVoucherAmount = value;
        }

        public decimal TotalSales
        {
            get => _totalSales;
            private set => _totalSales = value;
        }

        public int TotalPaymentsCount { get => _totalPaymentsCount; private set => _totalPaymentsCount = value; }

        #endregion

        /// <summary>
        /// Makes one chart bar per day, labelled with the day value's ToString and using the amount
        /// without tax and the order count.
        /// </summary>
        public void Map(DayRevenueReportModel model)
        {
            var items = model.Days
                .Select(x => new DiagramItemModel()
                {
                    Label = x.Day.ToString(),
                    TotalAmount = x.SaleOrdersAmountWithoutTax,
                    Count = x.SaleOrdersCount
                })
                .ToList();

            TotalAmount = model.TotalAmount;
            TotalCount = model.TotalCount;
            TotalAmountWithoutTax = model.TotalAmountWithoutTax;
            TotalTaxAmount = model.TotalTaxAmount;
            TotalGiftCardAmount = model.TotalGiftCardAmount;
            TotalVoucherAmount = model.TotalVoucherAmount;
            TotalSales = model.TotalSales;
            // Items is assigned last, so by the time its change notification fires the totals
            // already hold the new model's values.
            Items = new ObservableRangeCollection<DiagramItemModel>(items);
        }

        /// <summary>
        /// Makes one chart item per payment method. This overload assigns only the amount and count
        /// totals, so the tax, gift card, voucher and sales totals keep whatever an earlier Map
        /// left.
        /// </summary>
        public void Map(PaymentMethodListSalesReportModel model)
        {
            var items = model.PaymentMethods.Select(MapItem).ToList();
            TotalAmount = model.TotalAmount;
            TotalCount = model.TotalCount;
            TotalPaymentsAmount = model.TotalPaymentsAmount;
            TotalPaymentsCount = model.TotalPaymentsCount;
            Items = new ObservableRangeCollection<DiagramItemModel>(items);
        }

        /// <summary>
        /// Makes one chart bar per hour with a twelve-hour range label, keeping the 0 to 23 hour in
        /// Hour so that morning and afternoon bars stay distinct.
        /// </summary>
        public void Map(HourRevenueReportModel model)
        {
            var items = new List<DiagramItemModel>();
            foreach (var hourRevenueModel in model.Hours)
            {
                var hour = hourRevenueModel.ConvertedHour;
                var label = string.Empty;
                // Midnight and noon both map to "12 - 1", because twelve-hour labels cannot show
                // 0.
                if (hour is 0 or 12)
                {
                    label = "12 - 1";
                }
                else if (hour - 12 > 0)
                {
                    // Afternoon hours drop 12, so hour 13 becomes "1 - 2" and hour 23 becomes "11
                    // - 12".
                    label = $"{hour - 12} - {hour - 11}";
                }
                else if (hour - 12 < 0)
                {
                    // Morning hours are kept as they are, so hour 9 becomes "9 - 10" and hour 11
                    // becomes "11 - 12".
                    label = $"{hour} - {hour + 1}";
                }

                var item = new DiagramItemModel()
                {
                    Label = label,
                    Hour = hourRevenueModel.ConvertedHour,
                    TotalAmount = hourRevenueModel.SaleOrdersAmountWithoutTax,
                    Count = hourRevenueModel.SaleOrdersCount
                };
                items.Add(item);
            }

            TotalAmount = model.TotalAmount;
            TotalCount = model.TotalCount;
            TotalAmountWithoutTax = model.TotalAmountWithoutTax;
            TotalTaxAmount = model.TotalTaxAmount;
            TotalGiftCardAmount = model.TotalGiftCardAmount;
            TotalVoucherAmount = model.TotalVoucherAmount;
            TotalSales = model.TotalSales;
            Items = new ObservableRangeCollection<DiagramItemModel>(items);
        }

        /// <summary>
        /// Labels each item with the payment type's enum description and keeps the type itself in
        /// PaymentType.
        /// </summary>
        private DiagramItemModel MapItem(PaymentMethodSalesReportModel model)
        {
            return new DiagramItemModel()
            {
                Label = model.Type.GetEnumDescription(),
                TotalAmount = model.SaleOrdersAmount,
                Count = model.SaleOrdersCount,
                PaymentType = model.Type
            };
        }
    }
}
