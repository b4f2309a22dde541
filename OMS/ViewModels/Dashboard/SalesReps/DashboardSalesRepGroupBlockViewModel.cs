/*
 * Drives a dashboard block group for one sales representative. It owns seven child block view
 * models, fills each with data from dashboard and report services, and opens detailed reports or
 * sale order lists from the block commands. InitializeInternal sets a default date range from
 * company settings, initializes every child block and then calls Refresh. Refresh runs the seven
 * loaders one after another under one shared CancellationTokenSource. Each loader builds its
 * filter from the same public filter properties and brackets its work with the child block's Wait
 * calls. Report commands write a filter or model into ViewParams under fixed keys before the
 * navigation explorer shows the target view.
 */
using OMS.Shared.Common.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MoreLinq;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dashboard.BlockModels;
using OMS.Models.Shared.Dashboard.Filter;
using OMS.Models.Shared.Dashboard.SalesReps;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Filter.Reports;
using OMS.Models.Shared.Filter.Reports.AccountReceivable;
using OMS.Models.Shared.Filter.Reports.Payment;
using OMS.Models.Shared.Reports.Payment;
using OMS.Models.Shared.Filter.Reports.SaleOrder;
using OMS.Models.Shared.Filter.Reports.SalesByReports;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.Reports.SalesByReports;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Reports.Client.Services;
using OMS.Resources;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dashboard;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Interfaces;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Navigation;

namespace OMS.ViewModels.Dashboard.SalesReps
{
    using Dictionary = OMS.Resources.Dictionary;
    /// <summary>
    /// Holds the filter state and child blocks for one sales rep. Callers set SalesRepId and the
    /// filter properties before initialization or a refresh, because every loader and command reads
    /// them when it runs rather than when they are set.
    /// </summary>
    public class DashboardSalesRepGroupBlockViewModel : BaseViewModel
    {
        /// <summary>
        /// The source for the refresh in progress, or null when none runs. Loaders read this field
        /// when they call the services, so they use whichever source Refresh installed; Cancel
        /// cancels it and drops it.
        /// </summary>
        protected CancellationTokenSource CancellationTokenSource = null;

        private readonly DashboardService _dashboardService;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly ReportDataSourceService _reportDataSourceService;
        private readonly SalesRepresentativeService _salesRepService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly CustomerService _customerService;
        private readonly WarehouseService _warehouseService;
        private readonly ISendNotificationManager _sendNotificationManager;
        private readonly SecurityManager _securityManager;
        /// <summary>
        /// Backs DateRange. SetDateRangeInternal writes it and raises the change notification;
        /// InitializeInternal assigns the field directly without raising one.
        /// </summary>
        private DateRange _dateRange;

        public DashboardSalesRepGroupBlockViewModel(NavigationManager navigationManager,
            Messenger messenger, ViewParams viewParams, DashboardService dashboardService,
            SalesRepresentativeService salesRepresentativeService, NavigationExplorer navigationExplorer,
            DashboardSalesRepBlockViewModel commissionBlock,
            DashboardSalesRepBlockViewModel salesByBrandsBlock,
            DashboardSalesRepBlockViewModel writtenOrdersBlock,
            DashboardSalesRepBlockViewModel draftAndOpenOrdersBlock,
            DashboardSalesRepBlockViewModel dailyPaymentSummary,
            DashboardSalesRepBlockViewModel arAgingSummary,
            DashboardSalesRepBlockViewModel salesYearByYearBlock,
            ReportDataSourceService reportDataSourceService,
            CompanySettingsProvider companySettingsProvider,
            CustomerService customerService,
            WarehouseService warehouseService,
            ISendNotificationManager sendNotificationManager,
            SecurityManager securityManager) : base(navigationManager, messenger, viewParams)
        {
            _dashboardService = dashboardService;
            _salesRepService = salesRepresentativeService;
            _navigationExplorer = navigationExplorer;
            CommissionBlock = commissionBlock;
            SalesByBrandsBlock = salesByBrandsBlock;
            WrittenOrdersBlock = writtenOrdersBlock;
            DraftAndOpenOrdersBlock = draftAndOpenOrdersBlock;
            DailyPaymentSummary = dailyPaymentSummary;
            ArAgingSummary = arAgingSummary;
            SalesYearByYearBlock = salesYearByYearBlock;
            _reportDataSourceService = reportDataSourceService;
            _companySettingsProvider = companySettingsProvider;
            _customerService = customerService;
            _warehouseService = warehouseService;
            _sendNotificationManager = sendNotificationManager;
            _securityManager = securityManager;
        }

		/// <summary>
		/// Key of every query and report filter in this class. It is sent as a one-element
		/// SalesRepIds list, set on a filter's SalesRepId, or passed directly to the dashboard
		/// service.
		/// </summary>
		public long SalesRepId { get; set; }
		public string SalesRepName { get; set; }
        public string VendorName { get; set; }
        public DateRange DateRange => _dateRange;
        /// <summary>
        /// Passed to SetWarehouse on every filter that takes a warehouse, null included. Sale order
        /// lists load the warehouse entity only when it has a value.
        /// </summary>
        public long? SelectedFilterWarehousesId { get; set; }
        /// <summary>
        /// Used as the single customer for the daily sales, commission and category or brand views.
        /// Sale order lists load the customer entity from it only when it is not null.
        /// </summary>
        public long? ParentCustomerId { get; set; }
        public string CustomerName { get; set; }
        public IList<long> SelectedCustomerIds { get; set; }
        public bool HideExcludeItems { get; set; }
        public IList<long> SelectedCustomerTypesIds { get; set; }
        /// <summary>
        /// Loaders and filters invert this flag, so false yields ExcludeProforma true.
        /// </summary>
        public bool IncludeProformaInvoices { get; set; }
        /// <summary>
        /// When true, LoadCommissionInfo skips the service call and shows an empty commission
        /// model; the other loaders forward the flag as an exclude setting.
        /// </summary>
        public bool ExcludeInReviewInvoices { get; set; }
        /// <summary>
        /// Child blocks come from the constructor. Each is initialized in InitializeInternal and
        /// filled by its own loader during Refresh.
        /// </summary>
        public DashboardSalesRepBlockViewModel CommissionBlock { get; set; }
        public DashboardSalesRepBlockViewModel SalesByBrandsBlock { get; set; }
        public DashboardSalesRepBlockViewModel WrittenOrdersBlock { get; set; }
        public DashboardSalesRepBlockViewModel DraftAndOpenOrdersBlock { get; set; }
        public DashboardSalesRepBlockViewModel SalesYearByYearBlock { get; set; }
        public DashboardSalesRepBlockViewModel DailyPaymentSummary { get; set; }
        public DashboardSalesRepBlockViewModel ArAgingSummary { get; set; }

        /// <summary>
        /// The type argument of GetAsyncCommand gives the parameter type passed from the view to
        /// the handler; the lambda names the property that holds the command.
        /// </summary>
        public AsyncDelegateCommand<SaleOrderStatus> OpenDraftSaleOrderListCommand
                                => GetAsyncCommand<AsyncDelegateCommand<SaleOrderStatus>, SaleOrderStatus>(() => OpenDraftSaleOrderListCommand, OpenDraftSaleOrderList);

        public AsyncDelegateCommand<SaleOrderStatus> OpenSaleOrderListCommand
                                => GetAsyncCommand<AsyncDelegateCommand<SaleOrderStatus>, SaleOrderStatus>(() => OpenSaleOrderListCommand, OpenSaleOrderList);

        public SimpleAsyncDelegateCommand OpenHolToShipSaleOrderListCommand
                                => GetAsyncCommand(() => OpenHolToShipSaleOrderListCommand, OpenHolToShipSaleOrderList);

        public AsyncDelegateCommand<SaleOrderStatus> OpenSaleOrderBackorderListCommand
                                => GetAsyncCommand<AsyncDelegateCommand<SaleOrderStatus>, SaleOrderStatus>(() => OpenSaleOrderBackorderListCommand, OpenSaleOrderBackorderList);

        /// <summary>
        /// GetCommand's second type argument is the parameter type handed to each report opener: a
        /// period, a status, a revenue point, a day, a paid flag or an id string.
        /// </summary>
        public DelegateCommand OpenDailySalesSummaryReportCommand
                                => GetCommand<DelegateCommand, DashboardDateType>(() => OpenDailySalesSummaryReportCommand, OpenDailySalesSummaryReport);

        public DelegateCommand OpenDraftAndOpenSaleOrdersReportCommand
                                => GetCommand<DelegateCommand, SaleOrderStatus>(() => OpenDraftAndOpenSaleOrdersReportCommand, OpenDraftAndOpenSaleOrdersReport);

        public DelegateCommand OpenSalesByCustomerSummaryReportCommand
                                => GetCommand<DelegateCommand, DateRevenueModel>(() => OpenSalesByCustomerSummaryReportCommand, OpenSalesByCustomerSummaryReport);

        public DelegateCommand OpenDailyPaymentSummaryReportCommand
                                => GetCommand<DelegateCommand, DateTime?>(() => OpenDailyPaymentSummaryReportCommand, OpenDailyPaymentSummaryReport);

        public DelegateCommand OpenArAgingSummaryReportCommand
                                => GetCommand<DelegateCommand>(() => OpenArAgingSummaryReportCommand, OpenArAgingSummaryReport);

        public DelegateCommand OpenCommissionByRepReportCommand
                                => GetCommand<DelegateCommand, bool?>(() => OpenCommissionByRepReportCommand, OpenCommissionByRepReport);

        public DelegateCommand OpenVendorListCommand
                                => GetCommand<DelegateCommand>(() => OpenVendorListCommand, OpenVendorList);

        public DelegateCommand OpenSalesByCategorySummaryReportCommand
                                => GetCommand<DelegateCommand, string>(() => OpenSalesByCategorySummaryReportCommand, OpenSalesByCategorySummaryReport);

        public DelegateCommand OpenSalesByBrandSummaryReportCommand
                                => GetCommand<DelegateCommand, string>(() => OpenSalesByBrandSummaryReportCommand, OpenSalesByBrandSummaryReport);

        /// <summary>
        /// Cancels only when a source exists and has not already been cancelled, so a repeated call
        /// only clears the field. The field is cleared in every case, which lets Refresh install a
        /// new source.
        /// </summary>
        public async Task Cancel()
        {
            if (CancellationTokenSource is { IsCancellationRequested: false })
            {
                // Await the task to ensure cancellation is fully processed
                await CancellationTokenSource.CancelAsync();
            }

            CancellationTokenSource = null;
        }

        /// <summary>
        /// Reloads all seven blocks in a fixed order. Any earlier refresh is cancelled first, then
        /// a fresh source is stored in the field so every loader below picks it up. The loads are
        /// awaited one by one, so an exception or cancellation in one stops the ones after it. Only
        /// the AR aging loader receives settings.
        /// </summary>
        public async Task Refresh(CompanySettingsDto settings)
        {
            CancellationTokenSource source = null;
            try
            {
                // Cancelling before the new source is created signals any refresh still running
                // through its own source.
                await Cancel();
                source = new CancellationTokenSource();
                CancellationTokenSource = source;
                await LoadCommissionInfo();
                await LoadSalesByBrands();
                await LoadWrittenOrdersInfo();
                await LoadDraftAndOpenOrdersInfo();
                await LoadSalesYearOverYearInfo();
                await LoadDailyPaymentSummaryInfo();
                await LoadArAgingSummaryInfo(settings);
            }
            finally
            {
                // The source is cleared even when a load throws or is cancelled, so Cancel has
                // nothing left to act on after the refresh ends. A newer refresh's source is kept.
                if (CancellationTokenSource == source)
                    CancellationTokenSource = null;
            }
        }

        /// <summary>
        /// Clear performs a full Refresh with the current filter properties; it does not reset any
        /// of them.
        /// </summary>
        public async Task Clear(CompanySettingsDto settings)
        {
            await Refresh(settings);
        }

        /// <summary>
        /// Stores the range and notifies the view but does not reload. A Refresh call is needed for
        /// the blocks to use the new range.
        /// </summary>
        public void SetDateRangeInternal(DateRange dateRange)
        {
            _dateRange = dateRange;
            RaisePropertyChanged(() => DateRange);
        }

        /// <summary>
        /// Runs base initialization, then works under the group's Wait state. The settings are
        /// fetched once and shared: they seed the default date range, give the piece-per-unit flag
        /// to the brands block and reach Refresh for the AR aging load.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            Wait();
            try
            {

            var settings = await _companySettingsProvider.Get();
            // A default applies only when no usable range is set. It starts at the company's
            // commission report start date and has no end, so loaders fall back to the end of
            // today. If the setting is missing, DateRange stays as it was and each loader uses its
            // own default start.
            if (DateRange == null || DateRange.IsEmpty)
            {
                if (settings.CommissionReportStartDate.HasValue)
                     _dateRange = new DateRange(settings.CommissionReportStartDate.Value, null);
            }
            
            // Assigned before the child blocks initialize and before any data is mapped into the
            // brands block.
            SalesByBrandsBlock.ManagePiecePerUnitOnSaleOrder = settings.ManagePiecePerUnitOnSaleOrder;
            await CommissionBlock.Initialize();
            await SalesByBrandsBlock.Initialize();
            await WrittenOrdersBlock.Initialize();
            await DraftAndOpenOrdersBlock.Initialize();
            await SalesYearByYearBlock.Initialize();
            await DailyPaymentSummary.Initialize();
            await ArAgingSummary.Initialize();
            // Children are initialized before the first Refresh, so each block is ready before its
            // loader maps data into it.
            await Refresh(settings);

            }
            finally
            {
                // The finally clears the Wait state of all seven blocks and of the group even when
                // initialization or a load throws. A loader that throws never reaches its own
                // Wait(false).
                CommissionBlock.Wait(false);
                SalesByBrandsBlock.Wait(false);
                WrittenOrdersBlock.Wait(false);
                DraftAndOpenOrdersBlock.Wait(false);
                SalesYearByYearBlock.Wait(false);
                DailyPaymentSummary.Wait(false);
                ArAgingSummary.Wait(false);
                Wait(false);
            }
            return true;
        }

        /// <summary>
        /// Cancel is started without awaiting, through Forget, because destruction is synchronous.
        /// The source of a running refresh is cancelled and cleared.
        /// </summary>
        protected override void DestroyInternal()
        {
            base.DestroyInternal();
            Cancel().Forget();
        }

        /// <summary>
        /// Fills the commission block. Without a date range the window runs from the start of last
        /// year to the end of today: in any year Y it runs from 1 January of Y-1 to 23:59:59 today.
        /// </summary>
        private async Task LoadCommissionInfo()
        {
            CommissionBlock.Wait();

            var dateFrom = DateRange?.StartDate ?? new DateTime(DateTime.Today.Year - 1, 1, 1);
            // Adding a day and subtracting one second gives 23:59:59 today, so the end includes
            // the whole current day. The other loaders use the same default for the end.
            var dateTo = DateRange?.EndDate ?? DateTime.Today.AddDays(1).AddSeconds(-1);

            if (!ExcludeInReviewInvoices)
            {
                var commissionInfo =
                    await _dashboardService.LoadSalesRepCommissionInfo(
                        new SalesRepCommissionInfoFilterModel()
                        {
                            DateFrom = dateFrom,
                            DateTo = dateTo,
                            SalesRepId = SalesRepId
                        }, CancellationTokenSource);
                CommissionBlock.CommissionInfo = commissionInfo;
            }
            else
            {
                // With in-review invoices excluded, no commission data is requested and an empty
                // model with an empty expense list is shown instead.
                CommissionBlock.CommissionInfo = new DashboardCommissionInfoModel()
                {
                    Expenses = []
                };
            }

            CommissionBlock.Wait(false);
        }

        /// <summary>
        /// Fills the brands block with this rep's sales grouped by brand. Without a range, the
        /// start defaults to what GetDateFrom returns for Month relative to today. The same filter
        /// object feeds both the row search and the totals query, so rows and totals share one
        /// scope. Take at int.MaxValue requests all rows in a single page. Only this filter sets
        /// CheckDashboardSettings.
        /// </summary>
        private async Task LoadSalesByBrands()
        {
            SalesByBrandsBlock.Wait();

            var filter = new SalesByItemDictionariesSummaryFilter
            {
                DateFrom = DateRange?.StartDate ?? ReportDateHelper.GetDateFrom(DashboardDateType.Month, DateTime.Today),
                DateTo = DateRange?.EndDate ?? DateTime.Today.AddDays(1).AddSeconds(-1),
                GroupBy = GroupByReports.Brand,
                SalesRepIds = [SalesRepId],
                Take = int.MaxValue,
                CustomerIds = SelectedCustomerIds,
                CustomerTypeIds = SelectedCustomerTypesIds,
                CheckDashboardSettings = true,
                HideExcludeItems = HideExcludeItems,
                ExcludeProforma = !IncludeProformaInvoices,
                ExcludeInReview = ExcludeInReviewInvoices
            };

            filter.SetWarehouse(SelectedFilterWarehousesId);
            filter.SetSearchCancellationToken(CancellationTokenSource);
            var brandsResult = await _reportDataSourceService.Search(filter);

            // Totals load after the rows arrive. Map needs both and receives the row list together
            // with the total amount and total pieces.
            var totals = await _reportDataSourceService.LoadSalesByItemDictionariesSummaryTotals(filter);

            SalesByBrandsBlock.Map(brandsResult.ToList(),
            totals.TotalAmount, totals.TotalPieces);

            SalesByBrandsBlock.Wait(false);
        }

        /// <summary>
        /// Fills the written orders block from two sources: the dashboard's written orders, and the
        /// report search grouped by receipt with the same rep and filters. Both results are mapped
        /// into the same block, written orders first.
        /// </summary>
        private async Task LoadWrittenOrdersInfo()
        {
            WrittenOrdersBlock.Wait();

            var result = await _dashboardService.LoadWrittenOrders(SalesRepId, CancellationTokenSource, true, HideExcludeItems, ExcludeInReviewInvoices, !IncludeProformaInvoices);
            // Indexing [0] assumes the service returns at least one model. Only the first model's
            // items get HidePercent set.
            result[0].Items.ForEach(x => x.HidePercent = true);

            var filter = new SalesByItemDictionariesSummaryFilter
            {
                DateFrom = DateRange?.StartDate ?? ReportDateHelper.GetDateFrom(DashboardDateType.Month, DateTime.Today),
                DateTo = DateRange?.EndDate ?? DateTime.Today.AddDays(1).AddSeconds(-1),
                GroupBy = GroupByReports.Receipt,
                SalesRepIds = [SalesRepId],
                Take = int.MaxValue,
                CustomerIds = SelectedCustomerIds,
                CustomerTypeIds = SelectedCustomerTypesIds,
                HideExcludeItems = HideExcludeItems,
                ExcludeProforma = !IncludeProformaInvoices,
                ExcludeInReview = ExcludeInReviewInvoices
            };
            filter.SetWarehouse(SelectedFilterWarehousesId);
            filter.SetSearchCancellationToken(CancellationTokenSource);
            var receiptResult = await _reportDataSourceService.Search(filter);

            WrittenOrdersBlock.Map(result);
            WrittenOrdersBlock.Map(receiptResult.ToList());

            WrittenOrdersBlock.Wait(false);
        }

        private async Task LoadDraftAndOpenOrdersInfo()
        {
            DraftAndOpenOrdersBlock.Wait();

            // DateFrom stays null when no range is set, so these totals have no lower date bound.
            // The other loaders always supply a default start.
            var filter = new DraftOpenSOReportFilter
            {
                DateFrom = DateRange?.StartDate,
                DateTo = DateRange?.EndDate ?? DateTime.Today.AddDays(1).AddSeconds(-1),
                SalesRepIds = [SalesRepId],
                IncludeDraft = true,
                IncludeOpen = true,
                Skip = 0,
                Take = int.MaxValue,
                CustomerIds = SelectedCustomerIds,
                HideExcludeItems = HideExcludeItems,
                ExcludeProformaInvoices = !IncludeProformaInvoices,
                ExcludeInReviewInvoices = ExcludeInReviewInvoices
            };
            filter.SetWarehouse(SelectedFilterWarehousesId);
            // The token goes through SetCounterCancellationToken here, while the search-based
            // loaders use SetSearchCancellationToken.
            filter.SetCounterCancellationToken(CancellationTokenSource);
            var totals = await _reportDataSourceService.LoadDraftOpenSOReportTotals(filter);

            DraftAndOpenOrdersBlock.DraftAndOpenSaleOrdersInfo = totals;

            DraftAndOpenOrdersBlock.Wait(false);
        }

        private async Task LoadSalesYearOverYearInfo()
        {
            SalesYearByYearBlock.Wait();

            var result = await _dashboardService.LoadRevenueByYear(SalesRepId, CancellationTokenSource, true, HideExcludeItems, ExcludeInReviewInvoices, !IncludeProformaInvoices);

            #region [Hack] - Temporary hide percents of data in SalesYearOverYearBlock control #SalesRepDashboard

            result[0].Items.ForEach(x => x.HidePercent = true);

            #endregion

            // Each year model gets its position in the returned list as Index, so three years
            // become 0, 1 and 2. Each of its items is stamped with the model's Year, so an item
            // carries its year on its own.
            var index = 0;
            foreach (var model in result)
            {
                model.Items.ForEach(x => x.Year = model.Year);

                model.Index = index;
                index++;
            }
            
            SalesYearByYearBlock.Map(result);

            SalesYearByYearBlock.Wait(false);
        }

        /// <summary>
        /// Fills the daily payment block. Without a range it covers the last 30 days up to the end
        /// of today.
        /// </summary>
        private async Task LoadDailyPaymentSummaryInfo()
        {
            DailyPaymentSummary.Wait();

            var dateFrom = DateRange?.StartDate ?? DateTime.Today.AddDays(-30);
            var dateTo = DateRange?.EndDate ?? DateTime.Today.AddDays(1).AddSeconds(-1);

            var dailySummaryModel = await LoadDailySummaryReportModel(dateFrom, dateTo, SalesRepId);

            DailyPaymentSummary.Map(dailySummaryModel);

            DailyPaymentSummary.Wait(false);
        }

        private async Task LoadArAgingSummaryInfo(CompanySettingsDto settings)
        {
            ArAgingSummary.Wait();

            // The filter carries the customer name and switches on every aging bucket. The rep id
            // is set on the block afterward as SelectedSalesRepIds.
            var filter = new ARSummaryFilter
            {
                CustomerName = CustomerName,
                ShowBalance31 = true,
                ShowBalance50 = true,
                ShowBalance60 = true,
                ShowBalance80 = true,
                ShowBalance90 = true,
                ShowBalanceOver90 = true
            };
            
            var totals = await _reportDataSourceService.LoadARSummaryTotals(filter, CancellationTokenSource);

            ArAgingSummary.AccountsReceivableData = totals;
            ArAgingSummary.SelectedSalesRepIds = [SalesRepId];

            ArAgingSummary.Wait(false);
        }

        /// <summary>
        /// Builds the daily payment model for one rep. The list and the totals are fetched with the
        /// same filter, one after the other, under the current refresh token.
        /// </summary>
        private async Task<DashboardSalesRepDailyPaymentSummaryModel> LoadDailySummaryReportModel(
           DateTime dateFrom, DateTime dateTo, long salesRepId)
        {
            var model = new DashboardSalesRepDailyPaymentSummaryModel()
            {
                SalesRepId = salesRepId
            };

            var filter = new PaymentDailySummaryFilter
            {
                DateFrom = dateFrom,
                DateTo = dateTo,
                SalesRepIds = [salesRepId]
            };
            var result = await _reportDataSourceService.LoadPaymentDailySummaryList(filter, CancellationTokenSource);
            var totalsResult = await _reportDataSourceService.LoadPaymentDailySummaryTotals(filter, CancellationTokenSource);

            // Rows are numbered by position starting at 1, so each Id follows the order the
            // service returned rather than any stored key.
            model.Items = result.Select((i, index) => new PaymentDailySummaryListItemDto()
            {
                Id = index + 1,
                Date = i.Date,
                Amount = i.Amount,
            }).ToList();

            model.Total = totalsResult;
            
            return model;
        }

        /// <summary>
        /// Opens the daily sales summary report. The local dateTo is the end of today, possibly
        /// adjusted by CheckLastDayOfTheMonth using tomorrow's date, and serves only to derive
        /// dateFrom for the chosen period. The filter's own DateTo is the end of today. Drafts are
        /// included.
        /// </summary>
        private void OpenDailySalesSummaryReport(DashboardDateType period)
        {
            var now = DateTime.Now.Date;
            var dateTo = now.AddDays(1).AddSeconds(-1);
            dateTo = ReportDateHelper.CheckLastDayOfTheMonth(now.AddDays(1), dateTo);
            var dateFrom = ReportDateHelper.GetDateFrom(period, dateTo);

            var filter = new DailySalesSummaryFilter
            {
                DateFrom = dateFrom,
                DateTo = DateTime.Today.AddDays(1).AddSeconds(-1),
                SalesRepIds = [SalesRepId],
                IncludeDraft = true,
                CustomerId = ParentCustomerId
            };
            filter.SetWarehouse(SelectedFilterWarehousesId);
            // The filter is stored in ViewParams before the Show call that navigates to the
            // report.
            ViewParams["InputFilterParams"] = filter;
            _navigationExplorer.ShowDailySalesSummaryReport();
        }

        /// <summary>
        /// ByDefault selects both drafts and open orders, Draft or Open selects only that one, and
        /// any other status leaves both flags false. No dates are passed.
        /// </summary>
        private void OpenDraftAndOpenSaleOrdersReport(SaleOrderStatus status)
        {
            ViewParams["InputFilterParams"] = new DraftOpenSOReportFilter
            {
                IncludeDraft = status == SaleOrderStatus.ByDefault || status == SaleOrderStatus.Draft,
                IncludeOpen = status == SaleOrderStatus.ByDefault || status == SaleOrderStatus.Open,
                SalesRepIds = [SalesRepId]
            };
            _navigationExplorer.ShowOpenDraftSaleOrdersReport();
        }

        /// <summary>
        /// Opens sales by customer for a revenue point that may belong to another year. The period
        /// start comes from GetDateFrom for the model's date type, relative to tomorrow at
        /// midnight, and the end is 23:59:59 today. Both bounds are then shifted by the year
        /// difference: a point two years back gives diffYears -2 and moves the whole window two
        /// years earlier. For the current year no shift applies.
        /// </summary>
        private void OpenSalesByCustomerSummaryReport(DateRevenueModel model)
        {
            var now = DateTime.Now.Date;
            var dateTo = now.AddDays(1);
            // The year is taken from today's date.
            var yearNow = now.Year;

            var diffYears = 0;
            if (yearNow != model.Year)
            {
                diffYears = model.Year - yearNow;
            }

            var dateFrom = ReportDateHelper.GetDateFrom(model.DateType, dateTo);
            dateTo = DateTime.Today.AddDays(1).AddSeconds(-1);

            if (diffYears != 0)
            {
                dateFrom = dateFrom.AddYears(diffYears);
                dateTo = dateTo.AddYears(diffYears);
            }

            var filter = new CustomerSalesRepSummaryFilter
            {
                DateFrom = dateFrom,
                DateTo = dateTo,
                SalesRepIds = [SalesRepId],
                CustomerIds = SelectedCustomerIds,
                CustomerTypesIds = SelectedCustomerTypesIds,
                HideExcludeItems = HideExcludeItems
            };
            filter.SetWarehouse(SelectedFilterWarehousesId);
            ViewParams["InputFilterParams"] = filter;
            // The rep is passed as a model with only Id and Name filled.
            ViewParams["InputModel"] = new SalesRepresentativeDto
            {
                Id = SalesRepId,
                Name = SalesRepName
            };
            _navigationExplorer.ShowSalesByCustomerSummary();
        }

        /// <summary>
        /// A clicked day opens that day alone, from midnight to 23:59:59, ignoring DateRange. With
        /// no day, the group's DateRange is used, and each bound falls back on its own to 30 days
        /// ago or the end of today.
        /// </summary>
        private void OpenDailyPaymentSummaryReport(DateTime? date)
        {
            var dateFrom = date ?? DateTime.Today.AddDays(-30);
            var dateTo = date == null ? DateTime.Today.AddDays(1).AddSeconds(-1) : date.Value.AddDays(1).AddSeconds(-1);

            var filter = new PaymentDailySummaryFilter
            {
                DateFrom = date ?? DateRange?.StartDate ?? dateFrom,
                DateTo = date != null ? dateTo : DateRange?.EndDate ?? dateTo,
                SalesRepIds = [SalesRepId],
                CustomerIds = SelectedCustomerIds,
                CustomerTypeIds = SelectedCustomerTypesIds
            };
            filter.SetWarehouse(SelectedFilterWarehousesId);
            ViewParams["InputFilterParams"] = filter;
            _navigationExplorer.ShowDailyPaymentSummary();
        }

        /// <summary>
        /// Opens AR aging with all buckets for this rep. Only the end of DateRange is passed, as a
        /// new DateRange with no start, and IsSalesAgingReport is set to false.
        /// </summary>
        private void OpenArAgingSummaryReport()
        {
            var filter = new ARSummaryFilter
            {
                CustomerName = CustomerName,
                ShowBalance31 = true,
                ShowBalance50 = true,
                ShowBalance60 = true,
                ShowBalance80 = true,
                ShowBalance90 = true,
                ShowBalanceOver90 = true
            };
            filter.SalesRepIds = [SalesRepId];
            ViewParams["InputModel"] = new DateRange()
            {
                EndDate = DateRange?.EndDate
            };
            ViewParams["InputFilterParams"] = filter;
            ViewParams["IsSalesAgingReport"] = false;
            _navigationExplorer.ShowARAgingSummary(false);
        }

        /// <summary>
        /// Requires the CanViewCommissionReportByRep role. A missing user, missing roles or a
        /// missing role all show the access-denied notification and skip navigation.
        /// </summary>
        private void OpenCommissionByRepReport(bool? showPaidOnly)
        {
            if(_securityManager.CurrentUser?.Roles?.Contains(UserRoles.CanViewCommissionReportByRep) != true)
            {
                _sendNotificationManager.Error(Dictionary.m_AccessDenied);
                return;
            }

            var model = new SalesByItemDetailReportInitModel()
            {
                DateFrom = DateRange?.StartDate ?? ReportDateHelper.GetDateFrom(DashboardDateType.Month, DateTime.Today),
                DateTo = DateRange?.EndDate ?? DateTime.Today.AddDays(1).AddSeconds(-1),
                SalesRepIds = [SalesRepId],
                ShowPaidOnly = showPaidOnly == true,
                ShowUnpaidOnly = showPaidOnly == false,
                WarehouseId = SelectedFilterWarehousesId,
                CustomerId = ParentCustomerId,
                CustomerTypes = SelectedCustomerTypesIds
            };
            ViewParams["CustomerId"] = ParentCustomerId;
            ViewParams["InputModel"] = model;
            ViewParams["NeedCommissionInfo"] = true;
            _navigationExplorer.ShowSalesByItemDetail(true);
        }

        /// <summary>
        /// The id string is passed whole as one element, not split; null or empty gives an empty
        /// list. No GroupBy is set here, unlike in the brand report.
        /// </summary>
        private void OpenSalesByCategorySummaryReport(string categoryIds)
        {
            var filter = new SalesByItemDictionariesSummaryFilter
            {
                DateFrom = DateRange?.StartDate ?? ReportDateHelper.GetDateFrom(DashboardDateType.Month, DateTime.Today),
                DateTo = DateRange?.EndDate ?? DateTime.Today.AddDays(1).AddSeconds(-1),
                SalesRepIds = [SalesRepId],
                StringIds = string.IsNullOrEmpty(categoryIds) ? [] : [categoryIds],
                CustomerTypeIds = SelectedCustomerTypesIds,
                HideExcludeItems = HideExcludeItems
            };
            filter.SetWarehouse(SelectedFilterWarehousesId);
            ViewParams["CustomerId"] = ParentCustomerId;
            ViewParams["InputFilterParams"] = filter;
            _navigationExplorer.ShowSalesByCategorySummary();
        }

        /// <summary>
        /// Builds the same one-element id list as the category report, and sets GroupBy to Brand.
        /// </summary>
        private void OpenSalesByBrandSummaryReport(string brandIds)
        {
            var brandIdList = new List<string>();

            if (!string.IsNullOrEmpty(brandIds))
            {
                brandIdList.Add(brandIds);
            }

            var filter = new SalesByItemDictionariesSummaryFilter
            {
                DateFrom = DateRange?.StartDate ?? ReportDateHelper.GetDateFrom(DashboardDateType.Month, DateTime.Today),
                DateTo = DateRange?.EndDate ?? DateTime.Today.AddDays(1).AddSeconds(-1),
                SalesRepIds = [SalesRepId],
                GroupBy = GroupByReports.Brand,
                StringIds = brandIdList,
                CustomerTypeIds = SelectedCustomerTypesIds,
                HideExcludeItems = HideExcludeItems
            };
            filter.SetWarehouse(SelectedFilterWarehousesId);
            ViewParams["CustomerId"] = ParentCustomerId;
            ViewParams["InputFilterParams"] = filter;
            _navigationExplorer.ShowSalesByBrandSummary();
        }

        /// <summary>
        /// Puts the vendor name into ViewParams under OpenVendorListName before the vendor list is
        /// shown.
        /// </summary>
        private void OpenVendorList()
        {
            ViewParams["OpenVendorListName"] = VendorName;
            _navigationExplorer.ShowVendorList();
        }

        /// <summary>
        /// The tab comes from GetListTab applied to the single status, and the work continues in
        /// the shared list path.
        /// </summary>
        private async Task<bool> OpenDraftSaleOrderList(SaleOrderStatus status)
        {
            return await OpenSaleOrderList(new[] { status }.GetListTab(), status);
        }

        private async Task<bool> OpenSaleOrderList(SaleOrderStatus status)
        {
            return await OpenSaleOrderList(new[] { status }.GetListTab(), status);
        }

        /// <summary>
        /// Shows held sale orders for this rep. It sets ShowHoldOnly plus the shared rep, customer,
        /// warehouse and date params, but sets no tab or statuses.
        /// </summary>
        private async Task<bool> OpenHolToShipSaleOrderList()
        {
            ViewParams["ShowHoldOnly"] = true;
            await SetBaseSaleOrderViewParams();
            _navigationExplorer.ShowSaleOrders();

            return true;
        }

        private async Task<bool> OpenSaleOrderBackorderList(SaleOrderStatus status)
        {
            return await OpenSaleOrderList(new[] { status }.GetListTab(), status, SaleOrderInventoryStatus.Backorder);
        }

        /// <summary>
        /// Common navigation for status-based lists. Every ViewParams entry is written before
        /// ShowSaleOrders, and the inventory status key is written only when one is given, as the
        /// backorder command does.
        /// </summary>
        private async Task<bool> OpenSaleOrderList(SaleOrderListTab tab, SaleOrderStatus status, SaleOrderInventoryStatus? inventoryStatus = null)
        {
            ViewParams["SelectedTab"] = tab;

            await SetBaseSaleOrderViewParams();

            var statuses = new List<SaleOrderStatus>() { status };
            // Open also selects Rejected, so the list shows both; any other status is selected
            // alone.
            if (status == SaleOrderStatus.Open)
            {
                statuses.Add(SaleOrderStatus.Rejected);
            }
            ViewParams["SelectedStatuses"] = statuses;

            if (inventoryStatus != null)
            {
                ViewParams["SelectedInventoryStatus"] = inventoryStatus;
            }

            _navigationExplorer.ShowSaleOrders();

            return true;
        }

        /// <summary>
        /// Writes the params that all sale order lists share. The customer and warehouse are loaded
        /// from their services only when their ids are set, awaited one after the other.
        /// OrderDateRange is written even when DateRange is null.
        /// </summary>
        private async Task SetBaseSaleOrderViewParams()
        {
            ViewParams["SalesRepIds"] = new List<long> { SalesRepId };

            if (ParentCustomerId != null)
            {
                var customer = await _customerService.LoadById(ParentCustomerId.Value);
                ViewParams["Customer"] = customer;
            }

            if (SelectedFilterWarehousesId != null)
            {
                var warehouse = await _warehouseService.Get(SelectedFilterWarehousesId.Value);
                ViewParams["Warehouse"] = warehouse;
            }

            ViewParams["OrderDateRange"] = DateRange;
        }
    }
}
