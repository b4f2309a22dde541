/*
 * Turns each dashboard query into one HTTP call through the injected HttpApiClient, after the
 * constructor sets that client's root segment to Dashboard. Each method builds or forwards a
 * request model, names a server action by string, awaits the response and returns the typed
 * result. Most list calls copy the response List with ToList. Cancellation comes from one of three
 * places: a caller-supplied CancellationTokenSource, a token source held by the filter, or none at
 * all. Several revenue requests attach the client's UTC offset or time-zone name, read at call
 * time.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using OMS.Shared.Common.Helpers;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.Inventory;
using OMS.Core.Base;
using OMS.Models.Shared.Dashboard;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Dashboard.BlockModels;
using OMS.Models.Shared.Dashboard.Filter;
using OMS.Remote.Services.Interfaces;
using OMS.Models.Shared.OnboardingPlan;
using System.Linq;
using OMS.Models.Shared.Dashboard.ECommerce;
using OMS.Models.Shared.Base;

namespace OMS.Remote.Services
{
    public class DashboardService 
    {
        /// <summary>
        /// Every request goes through this one client; its root segment is set once in the
        /// constructor, and the short action names below are paired with that root.
        /// </summary>
        private readonly HttpApiClient _httpClient;

        public DashboardService(HttpApiClient httpClient)
        {
            this._httpClient = httpClient;
            // This runs in the constructor, so the Dashboard root is in place before any request
            // method can run.
            this._httpClient.SetRootSegments("Dashboard");
        }

        public async Task<IList<DateRevenueModel>> LoadRevenueBlockInfo(IList<DashboardBlockParamsModel> param, CancellationTokenSource cancellationTokenSource)
        {
            // All block parameters are wrapped in one request, so a single POST serves several
            // blocks. TimeZoneOffSet is read from TimeZoneHelper each time this method runs.
            var model = new DashboardGroupBlockParamsModel()
            {
                Params = param,
                TimeZoneOffSet = TimeZoneHelper.UtcOffset
            };
            // A null source falls back to CancellationToken.None, so the request then cannot be
            // cancelled. ToList copies the response list into a new List before it is returned.
            return (await _httpClient.PostList<DashboardGroupBlockParamsModel, DateRevenueModel>("LoadRevenueBlockInfo", model, cancellationToken:cancellationTokenSource?.Token ?? CancellationToken.None)).List.ToList();
        }

        /// <summary>
        /// The revenue rows of one block, through the block call above; the request cannot be
        /// cancelled.
        /// </summary>
        public Task<IList<DateRevenueModel>> GetRevenueListAsync(DashboardBlockParamsModel param)
        {
            // The single parameter becomes a one-element list, so the server gets the same request
            // shape as a multi-block call.
            return LoadRevenueBlockInfo(new List<DashboardBlockParamsModel> { param }, null);
        }

        public async Task<IList<DateRevenueByPeriodModel>> LoadRevenueBlockInfoDetail(DashboardBlockParamsModel param, int period)
        {
            // Unlike the block call, this sends the local time zone's standard name instead of a
            // numeric offset, and passes the period argument as PeriodBefore.
            var model = new DashboardGroupBlockParamDetailModel()
            {
                Param = param,
                TimeZone = TimeZoneHelper.LocalTimeZone.StandardName,
                PeriodBefore = period
            };
            // No token is passed here, so the caller cannot cancel this request.
            return (await _httpClient.PostList<DashboardGroupBlockParamDetailModel, DateRevenueByPeriodModel>("LoadRevenueBlockInfoDetail", model)).List.ToList();
        }
        public async Task<IList<DeliveryStatusDashboardModel>> LoadDeliveryStatusDashboard(DeliveryStatusDashboardFilterModel filter, CancellationTokenSource cancellationTokenSource)
        {
            return (await _httpClient.PostList<DeliveryStatusDashboardFilterModel, DeliveryStatusDashboardModel>("LoadDeliveryStatusDashboard", filter, cancellationToken: cancellationTokenSource?.Token ?? CancellationToken.None)).List.ToList();
        }
        public async Task<IList<OnboardingPlanDto>> LoadOnboardingPlans(OnboardingPlanFilterModel filter)
        {
            // The token comes from the filter's own search token source. If
            // GetSearchCancellationToken returns null, the request runs with
            // CancellationToken.None.
            return (await _httpClient.PostList<OnboardingPlanFilterModel, OnboardingPlanDto>("LoadOnboardingPlans", filter, cancellationToken: filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List.ToList();
        }
        public async Task<OnboardingPlanResultModel> LoadOnboardingPlan(OnboardingPlanFilterModel filter)
        {
            return await _httpClient.Post<OnboardingPlanFilterModel, OnboardingPlanResultModel>("LoadOnboardingPlan", filter, cancellationToken: filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None);
        }
        public async Task<IList<OnboardingPlanDetailDto>> LoadOnboardingPlanDetails(OnboardingPlanFilterModel filter)
        {
            // Returns the response List as it is, without the ToList copy that LoadOnboardingPlans
            // makes.
            return (await _httpClient.PostList<OnboardingPlanFilterModel, OnboardingPlanDetailDto>("LoadOnboardingPlanDetails", filter, cancellationToken: filter.GetSearchCancellationToken()?.Token ?? CancellationToken.None)).List;

        }
        /// <summary>
        /// The draft and open counter calls differ only in the action name. Both return the
        /// response list without copying it.
        /// </summary>
        public async Task<IList<DashboardOrderStatsItemDto>> LoadDraftOpenSaleOrdersDashboardCounters(DashboardStatsFilter filter, CancellationTokenSource cancellationTokenSource)
        {
            return (await _httpClient.PostList<DashboardStatsFilter, DashboardOrderStatsItemDto>("LoadDraftOpenSaleOrdersDashboardCounters", filter, cancellationToken: cancellationTokenSource?.Token ?? CancellationToken.None)).List;
        }

        public async Task<IList<DashboardOrderStatsItemDto>> LoadOpenSaleOrdersDashboardCounters(DashboardStatsFilter filter, CancellationTokenSource cancellationTokenSource)
        {
            return (await _httpClient.PostList<DashboardStatsFilter, DashboardOrderStatsItemDto>("LoadOpenSaleOrdersDashboardCounters", filter, cancellationToken: cancellationTokenSource?.Token ?? CancellationToken.None)).List;
        }

        public async Task<IList<DashboardSaleOrderInfoModel>> LoadSaleOrders(DashboardBlockParamsModel param)
        {
            // No cancellation token is passed for this call.
            return (await _httpClient.PostList<DashboardBlockParamsModel, DashboardSaleOrderInfoModel>("LoadSaleOrders", param)).List.ToList();
        }
        public async Task<SaleOrderStatsModel> LoadSaleOrderStats(DashboardStatsFilter filter, CancellationTokenSource cancellationTokenSource)
        {
            return await _httpClient.Post<DashboardStatsFilter, SaleOrderStatsModel>("LoadSaleOrderStats", filter, cancellationToken: cancellationTokenSource?.Token ?? CancellationToken.None);
        }
        public async Task<DayRevenueReportModel> LoadSalesDayRevenueReport(DashboardRevenueFilterModel filter)
        {
            // The day, hour and payment-method reports take their token from the filter's counter
            // token source, not its search token source.
            return await _httpClient.Post<DashboardRevenueFilterModel, DayRevenueReportModel>("LoadSalesDayRevenueReport", filter, cancellationToken: filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
        }

        public async Task<HourRevenueReportModel> LoadSalesHourRevenueReport(DashboardRevenueFilterModel filter)
        {
            return await _httpClient.Post<DashboardRevenueFilterModel, HourRevenueReportModel>("LoadSalesHourRevenueReport", filter, cancellationToken: filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
        }

        public async Task<PaymentMethodListSalesReportModel> LoadPaymentMethodRevenueReport(DashboardRevenueFilterModel filter)
        {
            return await _httpClient.Post<DashboardRevenueFilterModel, PaymentMethodListSalesReportModel>("LoadPaymentMethodRevenueReport", filter, cancellationToken: filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
        }
        /// <summary>
        /// Here id is nullable, while LoadWrittenOrders requires one. All four flags default to
        /// false.
        /// </summary>
        public async Task<IList<SalesYearOverYearModel>> LoadRevenueByYear(long? id, CancellationTokenSource cancellationTokenSource, bool loadBySaleRep = false, bool hideExcludeItems = false, bool excludeInReview = false, bool excludeProforma = false)
        {
            // The offset is read once here and sent with the id and flags in a GET request; a null
            // id is passed through unchanged.
            int timeZoneOffSet = TimeZoneHelper.UtcOffset;
            return (await _httpClient.GetList<object, SalesYearOverYearModel>("LoadRevenueByYear", new { id, loadBySaleRep, timeZoneOffSet, hideExcludeItems, excludeInReview, excludeProforma}, cancellationToken: cancellationTokenSource?.Token ?? CancellationToken.None)).List.ToList();
        }
        public async Task<IList<SalesYearOverYearModel>> LoadWrittenOrders(long id, CancellationTokenSource cancellationTokenSource, bool loadBySaleRep = false, bool hideExcludeItems = false, bool excludeInReview = false, bool excludeProforma = false)
        {
            // Only id, loadBySaleRep, hideExcludeItems and the two exclusion flags reach the
            // request. No UTC offset is sent either.
            return (await _httpClient.GetList<object, SalesYearOverYearModel>("WrittenOrders", new { id, loadBySaleRep, hideExcludeItems, excludeInReview, excludeProforma }, cancellationToken: cancellationTokenSource?.Token ?? CancellationToken.None)).List.ToList();
        }
        public async Task<DashboardCommissionInfoModel> LoadSalesRepCommissionInfo(SalesRepCommissionInfoFilterModel filter, CancellationTokenSource cancellationTokenSource)
        {
            return await _httpClient.Post<SalesRepCommissionInfoFilterModel, DashboardCommissionInfoModel>("LoadSalesRepCommissionInfo", filter, cancellationToken: cancellationTokenSource?.Token ?? CancellationToken.None);
        }
        public async Task<List<DashboardECommerceOrdersSummaryModel>> LoadECommerceOrdersSummary(long channelId)
        {
            // The channel id is wrapped in an IdModel body. These e-commerce calls use Post with a
            // collection as the response type instead of PostList, and pass no cancellation token.
            return await _httpClient.Post<IdModel, List<DashboardECommerceOrdersSummaryModel>>("LoadECommerceOrdersSummary", new IdModel() { Id = channelId});
        }
        public async Task<List<DashboardECommerceOrdersDetailModel>> LoadECommerceOrdersDetails(DashboardOrdersDetailsFilter filter)
        {
            return await _httpClient.Post<DashboardOrdersDetailsFilter, List<DashboardECommerceOrdersDetailModel>>("LoadECommerceOrdersDetails", filter);
        }
        public async Task<DashboardECommerceSalesModel> LoadECommerceSalesInfo(long channelId)
        {
            return await _httpClient.Post<IdModel, DashboardECommerceSalesModel>("LoadECommerceSalesInfo", new IdModel() { Id = channelId });
        }
        public async Task<DashboardECommerceChannelPulseInfo> LoadECommerceChannelPulseInfo(long channelId)
        {
            return await _httpClient.Post<IdModel, DashboardECommerceChannelPulseInfo>("LoadECommerceChannelPulseInfo", new IdModel() { Id = channelId });
        }
        public async Task<IList<DeliveryStatusDashboardModel>> LoadECommerceShipmentTrackingInfo(DeliveryStatusDashboardFilterModel filter)
        {
            // The response type is the list itself, so the result comes back without a ToList
            // copy.
            return await _httpClient.Post<DeliveryStatusDashboardFilterModel, IList<DeliveryStatusDashboardModel>>("LoadECommerceShipmentTrackingInfo", filter);
        }
        public async Task<List<DashboardECommerceShipOrderDetailModel>> LoadECommerceShipmentDetails(long?[] ids)
        {
            // The array of nullable ids is sent as the request body with no wrapper model; the
            // invoice and listing detail calls below use the same shape.
            return await _httpClient.Post<long?[], List<DashboardECommerceShipOrderDetailModel>>("LoadECommerceShipmentDetails", ids);
        }
        public async Task<List<DashboardECommerceInvoiceDetailModel>> LoadECommerceInvoiceDetails(long?[] ids)
        {
            return await _httpClient.Post<long?[], List<DashboardECommerceInvoiceDetailModel>>("LoadECommerceInvoiceDetails", ids);
        }
        public async Task<List<DashboardECommerceListingDetailModel>> LoadECommerceListingsDetails(long?[] ids)
        {
           return await _httpClient.Post<long?[], List<DashboardECommerceListingDetailModel>>("LoadECommerceListingsDetails", ids);
        }
        public async Task<List<DashboardECommerceShipmentTrackingInfoDetails>> LoadECommerceShipmentTrackingInfoDetails(DashboardOrdersDetailsFilter filter)
        {
            return await _httpClient.Post<DashboardOrdersDetailsFilter, List<DashboardECommerceShipmentTrackingInfoDetails>>("LoadECommerceShipmentTrackingInfoDetails", filter);
        }

    }
}
