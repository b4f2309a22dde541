/*
 * Client-side calls for production scheduling. Each public method turns its arguments into a
 * request body and posts it through the one HTTP client to a named server action. The reply is
 * returned either as it arrives or after the scheduling mapper converts it to a view model. The
 * constructor sets the client's root segments before any call can be made. Four search contracts
 * are met by Search overloads that differ only in filter type. Some methods chain: SchedulePlan
 * dates each plan item and passes it to ScheduleProduction, and GetSchedulingDataAsync shifts its
 * window before calling LoadProductionLineInfoByDates.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Models.Schedule.Common;
using OMS.Models.Schedule.Common.Contracts;
using OMS.Models.Schedule.Common.Enums;
using OMS.Models.Schedule.Production;
using OMS.Models.Schedule.Production.Contracts;
using OMS.Models.Schedule.Production.Filters;
using OMS.Remote.Mappers.Schedule;
using OMS.Remote.Services.Interfaces;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.LandedCost;
using OMS.Schedule.Common.Models.Enums;
using OMS.Models.Schedule.Production.Enums;
using OMS.Domain.Models.Schedule.Production;
using OMS.Models.Shared.WorkOrder;
using OMS.Models.Schedule.Common.Filters;
using OMS.Models.Schedule.Production.Params;
using OMS.Models.Schedule.Production.Scheduling;
using OMS.Models.Schedule.Production.StartProduction;
using OMS.Schedule.Common.Models;
using OMS.Schedule.Common.Models.Filters;
using OMS.Schedule.Common.Models.ShippingZone;
using OMS.Schedule.Common.Services.Base;
using OMS.Schedule.Production.Models;
using OMS.Schedule.Production.Models.Filter;
using OMS.Schedule.Production.Models.Scheduling;
using OMS.Schedule.Production.Models.StartProduction;
using ProductionPlanModel = OMS.Schedule.Production.Models.Scheduling.ProductionPlanModel;

namespace OMS.Schedule.Production.Services
{
    public class ProductionSchedulingService : IScheduleService<ProductionScheduleListModel, ScheduleFilterModel>,
        IScheduleService<ProductionListModel, ProductionFilterModel>, 
        ISearchService<NewProductionListItemModel, NewProductionFilter>,
        ISearchService<ProductionLineScheduleListItemModel, OMS.Models.Schedule.Common.Filters.ProductionLineScheduleFilter>
    {
        /// <summary>
        /// Converts filters into the server's request types and reply items into the models this
        /// class returns; it is used by every mapping method here.
        /// </summary>
        private readonly ProductionSchedulingMapper _productionSchedulingMapper;
        /// <summary>
        /// Carries every request this class makes; its root segments are set in the constructor.
        /// </summary>
        private readonly HttpApiClient _httpClient;

        public ProductionSchedulingService(ProductionSchedulingMapper productionSchedulingMapper, HttpApiClient httpClient)
        {
            _productionSchedulingMapper = productionSchedulingMapper;
            _httpClient = httpClient;
            // Set here so the segments are in place before any method below posts an action name.
            _httpClient.SetRootSegments("Schedule", "ProductionScheduling");
        }

        /// <summary>
        /// Schedule view search: the filter is mapped to the server filter type and posted to
        /// Search, then each reply item is mapped one by one. An empty reply gives an empty list.
        /// </summary>
        public async Task<IList<ProductionScheduleListModel>> Search(ScheduleFilterModel filter)
        {
            var dto = _productionSchedulingMapper.MapFilter(filter);
            var searchResult = await _httpClient.PostList<ScheduleFilter, ProductionSchedulingDto>("Search", dto);
            return searchResult.List.Select(_productionSchedulingMapper.Map).ToList();
        }

        /// <summary>
        /// Returns the landed cost documents for the given request ids as the server sends them,
        /// without mapping.
        /// </summary>
        public async Task<IList<LandedCostLinkedToOrderItemDocumentModel>> LoadLandedCostDocuments(IList<long> requestIds)
        {
            var request = new IdsModel { Ids = requestIds };
            var res = await _httpClient.PostList<IdsModel, LandedCostLinkedToOrderItemDocumentModel>("LoadLandedCost", request);
            return res.List.ToList();
        }

        /// <summary>
        /// Wraps the ids in an IdsModel and returns the server's boolean answer unchanged.
        /// </summary>
        public async Task<bool> UnlinkLandedCost(IList<long> ids)
        {
            var request = new IdsModel { Ids = ids };
            var res = await _httpClient.Post<IdsModel, bool>("UnlinkLandedCost", request);
            return res;
        }

        /// <summary>
        /// Same reply type and mapping as GetDayProductionPlaning, but it posts to the plan action.
        /// The dates are sent as the bare list.
        /// </summary>
        public async Task<IList<DayProductionPlaningModel>> GetDayPlanProductionPlaning(IList<DateTime> dates)
        {
            var searchResult = await _httpClient.PostList<IList<DateTime>, DayProductionPlaningDto>("GetPlanDayProductionPlaning", dates);
            return searchResult.List.Select(_productionSchedulingMapper.Map).ToList();
        }


        /// <summary>
        /// ScheduleFilterModel overload: it posts to the plan variant of the zones action, while
        /// the ProductionFilterModel overload posts to LoadZonesInfo.
        /// </summary>
        public async Task<IList<ScheduleZoneInfoModel>> LoadZonesInfo(ScheduleFilterModel filter)
        {
            var dto = _productionSchedulingMapper.MapFilter(filter);
            var result = await _httpClient.PostList<ScheduleFilter, OMS.Models.Schedule.Common.ScheduleZone.ScheduleZoneInfoDto>("LoadZonesPlanInfo", dto);
            return result.List.Select(_productionSchedulingMapper.Map).ToList();
        }

        /// <summary>
        /// Day counters for the schedule view come from the plan counter action; the production
        /// filter overload uses LoadDaysCounter instead.
        /// </summary>
        public async Task<ScheduleDaysCounter> LoadCounters(ScheduleFilterModel filter)
        {
            var dto = _productionSchedulingMapper.MapFilter(filter);
            var counterDto = await _httpClient.Post<ScheduleFilter, OMS.Models.Schedule.Common.ScheduleDaysCounterDto>("LoadDaysPlanCounter", dto);
            return _productionSchedulingMapper.MapCounter(counterDto);
        }

        /// <summary>
        /// Production list search, built like the schedule search but with the production filter
        /// and reply types.
        /// </summary>
        public async Task<IList<ProductionListModel>> Search(ProductionFilterModel filter)
        {
            var dto = _productionSchedulingMapper.MapFilter(filter);
            var searchResult = await _httpClient.PostList<ProductionFilter, ProductionListItemDto>("SearchProduction", dto);
            return searchResult.List.Select(_productionSchedulingMapper.Map).ToList();
        }

        /// <summary>
        /// Dates are posted as the bare list; GetDayPlanProductionPlaning is the plan variant with
        /// the same mapping.
        /// </summary>
        public async Task<IList<DayProductionPlaningModel>> GetDayProductionPlaning(IList<DateTime> dates)
        {
            var searchResult = await _httpClient.PostList<IList<DateTime>, DayProductionPlaningDto>("GetDayProductionPlaning", dates);
            return searchResult.List.Select(_productionSchedulingMapper.Map).ToList();
        }

        public async Task<IList<ScheduleZoneInfoModel>> LoadZonesInfo(ProductionFilterModel filter)
        {
            var dto = _productionSchedulingMapper.MapFilter(filter);
            var result = await _httpClient.PostList<ProductionFilter, OMS.Models.Schedule.Common.ScheduleZone.ScheduleZoneInfoDto>("LoadZonesInfo", dto);
            return result.List.Select(_productionSchedulingMapper.Map).ToList();
        }

        public async Task<ScheduleDaysCounter> LoadCounters(ProductionFilterModel filter)
        {
            var dto = _productionSchedulingMapper.MapFilter(filter);
            var counterDto = await _httpClient.Post<ProductionFilter, OMS.Models.Schedule.Common.ScheduleDaysCounterDto>("LoadDaysCounter", dto);
            return _productionSchedulingMapper.MapCounter(counterDto);
        }

        /// <summary>
        /// Job items for the ids within one production bucket; the DTOs are returned without
        /// mapping.
        /// </summary>
        public async Task<IList<ProductionJobItemDto>> SearchJobItems(IList<long> ids, ProductionBucket bucket)
        {
            var requestDto = new SearchJobItemsParam { Ids = ids, Bucket = bucket };
            var result = await _httpClient.PostList<SearchJobItemsParam, ProductionJobItemDto>("SearchJobItems", requestDto);
            return result.List.ToList();
        }

        /// <summary>
        /// Loads what the start production form needs for the given ids and maps the single reply
        /// object.
        /// </summary>
        public async Task<StartProductionModel> LoadStartProductionInfo(IList<long> ids)
        {
            var request = new IdsModel { Ids = ids };
            var info = await _httpClient.Post<IdsModel, StartProductionDto>("LoadStartProductionInfo", request);
            return _productionSchedulingMapper.Map(info);
        }

        /// <summary>
        /// Dated form: the server's boolean reply is awaited and then discarded.
        /// </summary>
        public async Task StartProduction(string batchNumber, DateTime? date, IList<StartProductionItemModel> models, bool trackable)
        {
            // Each model becomes one contract. RunningQty must be set on every model, because
            // .Value on a null nullable throws InvalidOperationException before anything is
            // posted. A model without a performer is sent with a null PerformerId.
            var dto = new StartProductionParam
            {
                BatchNumber = batchNumber,
                Date = date,
                Contracts = models.Select(x =>
                    new StartProductionItemContract
                    {
                        ProductionRequestIds = x.ProductionRequestIds.ToArray(),
                        ProductionPlanIds = x.ProductionPlanIds.ToArray(),
                        Qty = x.RunningQty!.Value,
                        PerformerId = x.Performer?.Id
                    }).ToList(),
                Trackable = trackable,
            };
            await _httpClient.Post<StartProductionParam, bool>("StartProduction", dto);
        }

        /// <summary>
        /// The start production panel's form: no date is sent, and the server's boolean reply is
        /// returned to the caller.
        /// </summary>
        public async Task<bool> StartProduction(IList<StartProductionItemModel> models, string batchNumber, bool trackable)
        {
            // Same contracts as the dated overload, with Date left at its default. RunningQty must
            // again be set on every model, or the projection throws before the post.
            var dto = new StartProductionParam
            {
                BatchNumber = batchNumber,
                Contracts = models.Select(x =>
                    new StartProductionItemContract
                    {
                        ProductionRequestIds = x.ProductionRequestIds.ToArray(),
                        ProductionPlanIds = x.ProductionPlanIds.ToArray(),
                        Qty = x.RunningQty!.Value,
                        PerformerId = x.Performer?.Id
                    }).ToList(),
                Trackable = trackable,
            };
            return await _httpClient.Post<StartProductionParam, bool>("StartProduction", dto);
        }

        /// <summary>
        /// Computes plans for the scheduling infos. The mode depends only on dateFrom: when it has
        /// a value the search is weekly and starts at dateFrom; otherwise schedule mode starts at
        /// dateTo.
        /// </summary>
        public async Task<IList<ProductionPlanSchedulingModel>> CalculateProduction(
            IList<SchedulingInfoDto> models, DateTime? dateFrom,
            DateTime? dateTo)
        {
            var items = models.Select(x => new ScheduleItemContract
            {
                ProductionRequestIds = x.ProductionRequestIds.ToArray(),
                Qty = x.Qty,
            }).ToArray();

            // Example: dateFrom null and dateTo set gives SearchType Schedule with StartDate
            // dateTo. Both null throws InvalidOperationException from dateTo!.Value before the
            // post. When dateFrom is set, dateTo is not sent at all.
            var param = new CalculateProductionParam
            {
                Items = items,
                SearchType = dateFrom.HasValue ? SchedulingType.Week : SchedulingType.Schedule,
                StartDate = dateFrom ?? dateTo!.Value,
            };
            var searchResult =
                await _httpClient.PostList<CalculateProductionParam, ProductionPlanSchedulingDto>("CalculateProduction", param);
            // Plans are mapped with MapPlan rather than Map, as in every method here that returns
            // ProductionPlanSchedulingModel.
            return searchResult.List.Select(_productionSchedulingMapper.MapPlan).ToList();
        }

        /// <summary>
        /// The days' plans when the scheduling infos are produced as early as possible.
        /// </summary>
        public Task<IList<ProductionPlanSchedulingModel>> CheckPlanAvailabilityByProduction(PlanSchedulingFilter filter)
            => PostPlanScheduling(nameof(CheckPlanAvailabilityByProduction), filter);

        /// <summary>
        /// The days' plans when the scheduling infos are produced in time for their shipping.
        /// </summary>
        public Task<IList<ProductionPlanSchedulingModel>> CheckPlanAvailabilityByShipping(PlanSchedulingFilter filter)
            => PostPlanScheduling(nameof(CheckPlanAvailabilityByShipping), filter);

        /// <summary>
        /// The plans of the days that follow for the scheduling infos.
        /// </summary>
        public Task<IList<ProductionPlanSchedulingModel>> ViewNextPlanningByProduction(PlanSchedulingFilter filter)
            => PostPlanScheduling(nameof(ViewNextPlanningByProduction), filter);

        /// <summary>
        /// Schedules the plan items of every day of the filter on their day.
        /// </summary>
        public Task SchedulePlan(PlanSchedulingFilter filter)
        {
            // Flattens the days into one list of plan items and gives each item its day's date in
            // place, so the models held by the filter change too. ToList runs the projection at
            // once, so the dates are set before ScheduleProduction reads them.
            var plans = filter.PlanSchedulingModel
                .SelectMany(day => day.PlanItems.Select(item =>
                {
                    item.Date = day.Date;
                    return item;
                }))
                .ToList();

            // ScheduleProduction needs a performer with an Id on every item, so an item without
            // one makes this call fail before anything is posted.
            return ScheduleProduction(plans);
        }

        /// <summary>
        /// Posts the filter's scheduling infos (their production requests and quantities) to the
        /// action and maps the days' plans it answers with.
        /// </summary>
        private async Task<IList<ProductionPlanSchedulingModel>> PostPlanScheduling(string action, PlanSchedulingFilter filter)
        {
            // Only each info's request ids and quantity are sent. The array itself is the request
            // body, with no wrapper object.
            var items = filter.ScheduleInfos.Select(x => new ScheduleItemContract
            {
                ProductionRequestIds = x.ProductionRequestIds.ToArray(),
                Qty = x.Qty,
            }).ToArray();

            // The action is the calling method's name taken with nameof, so renaming one of the
            // three public callers changes the server action it posts to.
            var searchResult = await _httpClient.PostList<ScheduleItemContract[], ProductionPlanSchedulingDto>(action, items);
            return searchResult.List.Select(_productionSchedulingMapper.MapPlan).ToList();
        }

        /// <summary>
        /// Plans between the two dates with no line or performer narrowing; MachineTypeId and
        /// PerformerId stay unset on the shared parameter type.
        /// </summary>
        public async Task<IList<ProductionPlanSchedulingModel>> LoadProductionInfoByDates(DateTime startDate,
            DateTime endDate)
        {
            var param = new LoadProductionInfoByDatesParam
            {
                StartDate = startDate,
                EndDate = endDate
            };
            var searchResult =
                await _httpClient.PostList<LoadProductionInfoByDatesParam, ProductionPlanSchedulingDto>(
                    "LoadProductionInfoByDates", param);
            return searchResult.List.Select(_productionSchedulingMapper.MapPlan).ToList();
        }

        /// <summary>
        /// Line view by date range. A null machine type or performer is sent as null, and the
        /// replies are returned as DTOs without mapping.
        /// </summary>
        public async Task<IList<ProductionLineDateGroupDto>> LoadProductionLineInfoByDates(DateTime startDate, DateTime endDate,
            long? machineTypeId, long? performerId)
        {
            var param = new LoadProductionInfoByDatesParam
            {
                StartDate = startDate,
                EndDate = endDate,
                MachineTypeId = machineTypeId,
                PerformerId = performerId,
            };
            var searchResult =
                await _httpClient.PostList<LoadProductionInfoByDatesParam, ProductionLineDateGroupDto>(
                    "LoadProductionLineInfoByDates", param);
            return searchResult.List.ToList();
        }

        /// <summary>
        /// Each plan model becomes one contract. ProductionRequestIds and Performer.Id must be
        /// non-null: a null Id throws InvalidOperationException and a null Performer throws
        /// NullReferenceException, both before posting. The boolean reply is not returned.
        /// </summary>
        public async Task ScheduleProduction(IList<ProductionPlanModel> models)
        {
            var list = models.Select(x =>
                new ScheduleProductionContract
                {
                    ProductionRequestIds = x.ProductionRequestIds!.ToArray(),
                    Qty = x.Qty,
                    PerformerId = x.Performer.Id!.Value,
                    Date = x.Date
                }).ToList();
            await _httpClient.Post<IList<ScheduleProductionContract>, bool>("ScheduleProduction", list);
        }

        /// <summary>
        /// Wraps the ids and discards the server's boolean reply.
        /// </summary>
        public async Task DeleteSchedulings(IList<long> ids)
        {
            var request = new IdsModel { Ids = ids };
            await _httpClient.Post<IdsModel, bool>("DeleteSchedulings", request);
        }

        /// <summary>
        /// Only each job item's id and new status are sent; the DTOs' other fields do not reach the
        /// server.
        /// </summary>
        public async Task ChangeProductionJobItemsStatuses(IList<ProductionJobItemDto> models)
        {
            var list = models.Select(x =>
                new ChangeProductionJobItemStatusContract()
                {
                    Id = x.JobItemId,
                    Status = x.Status,
                }).ToList();
            await _httpClient.Post<IList<ChangeProductionJobItemStatusContract>, bool>("ChangeProductionJobItemsStatuses", list);
        }

        /// <summary>
        /// Posts the job item ids wrapped in an IdsModel; the boolean reply is discarded.
        /// </summary>
        public async Task AutoReceiveJobItems(IList<long> jobItemIds)
        {
            var request = new IdsModel()
            {
                Ids = jobItemIds
            };
            await _httpClient.Post<IdsModel, bool>("AutoReceiveJobItems", request);
        }

        /// <summary>
        /// Either bound may be null and is passed through as null. Reply items are mapped with
        /// MapProductionInfo.
        /// </summary>
        public async Task<IList<ProductionRequestProductionInfoModel>> LoadProductionInfoByProductionRequests(IList<long> requestIds,
            DateTime? dateFrom, DateTime? dateTo)
        {
            var param = new LoadProductionInfoByProductionRequestsParam
            {
                ProductionRequestIds = requestIds,
                From = dateFrom,
                To = dateTo
            };
            var result = await _httpClient.PostList<LoadProductionInfoByProductionRequestsParam,
                OMS.Models.Schedule.Production.ProductionRequestProductionInfo>("LoadProductionInfoByProductionRequests", param);
            return result.List.Select(_productionSchedulingMapper.MapProductionInfo).ToList();
        }

        public async Task<bool> MarkAsRead(IList<long> ids)
        {
            // The ids are copied into an array, so the request body is not the caller's list
            // object.
            var param = new IdsModel
            {
                Ids = ids.ToArray()
            };
            return await _httpClient.Post<IdsModel, bool>("MarkAsRead", param);
        }

        /// <summary>
        /// Mirror of MarkAsRead on the unread action; it returns the server's boolean.
        /// </summary>
        public async Task<bool> MarkAsUnRead(IList<long> ids)
        {
            var param = new IdsModel
            {
                Ids = ids.ToArray()
            };
            return await _httpClient.Post<IdsModel, bool>("MarkAsUnRead", param);
        }

        /// <summary>
        /// The request ids and date go in one parameter object, and the server's string reply is
        /// returned as it is.
        /// </summary>
        public async Task<string> StartProductionWithoutScheduling(IList<long> requestIds, DateTime date)
        {
            return await _httpClient.Post<OMS.Models.Schedule.Production.Params.StartProductionWithoutSchedulingParam, string>(
                "StartProductionWithoutScheduling",
                new OMS.Models.Schedule.Production.Params.StartProductionWithoutSchedulingParam
                    { ProductionRequestIds = requestIds, Date = date });
        }

        /// <summary>
        /// This overload posts the filter itself and returns the reply items unmapped, since they
        /// already have the model type.
        /// </summary>
        public async Task<IList<NewProductionListItemModel>> Search(NewProductionFilter filter)
        {
            var searchResult = await _httpClient.PostList<NewProductionFilter, NewProductionListItemModel>(
                        "NewSearchProduction", filter);

            return searchResult.List.ToList();
        }

        /// <summary>
        /// When the filter has a counter cancellation source, its token is used for this post.
        /// Otherwise the token is default, which never cancels.
        /// </summary>
        public async Task<NewProductionCounters> LoadNewProductionCounters(NewProductionFilter filter)
        {
            return await _httpClient.Post<NewProductionFilter, NewProductionCounters>(
                        "LoadNewProductionCounters", filter, false,
                        filter.GetCounterCancellationToken()?.Token ?? default);
        }

        /// <summary>
        /// Posts the bare id list and returns the id list the server answers with.
        /// </summary>
        public async Task<IList<long>> AutoReceiveByProductionScheduling(IList<long> ids)
        {
            return await _httpClient.Post<IList<long>, IList<long>>("AutoReceiveByProductionScheduling", ids);
        }

        /// <summary>
        /// Line schedule search: the filter is posted as is, and each reply item is mapped to the
        /// list item model.
        /// </summary>
        public async Task<IList<ProductionLineScheduleListItemModel>> Search(OMS.Models.Schedule.Common.Filters.ProductionLineScheduleFilter filter)
        {
            var searchResult =
                await _httpClient.PostList<OMS.Models.Schedule.Common.Filters.ProductionLineScheduleFilter, OMS.Models.Schedule.Production.ProductionLineListItemModel>("SearchProductionLineSchedule",
                    filter);

            return searchResult.List.Select(_productionSchedulingMapper.Map).ToList();
        }

        public Task<bool> CreateProductionLineSchedulingsAsync(IList<ProductionLineScheduleListItemModel> items)
        {
            // RequestId and SchedQty must be set on every item, or .Value throws before posting. A
            // null ShippingDate is sent as null.
            var list = items.Select(x =>
                new OMS.Models.Schedule.Production.NewProductionLineScheduling()
                {
                    RequestId = x.RequestId!.Value,
                    SchedulingQty = x.SchedQty!.Value,
                    ShippingDate = x.ShippingDate
                }).ToList();
            return _httpClient.Post<IList<OMS.Models.Schedule.Production.NewProductionLineScheduling>, bool>("CreateProductionLineSchedulings", list);
        }

        public Task<bool> ReScheduleProductionLine(IList<ProductionLineScheduleListItemModel> items)
        {
            // Like creation, but it also carries SchedulingId, which must be set. A missing
            // ShippingDate is replaced by today's date instead of being sent as null.
            var list = items.Select(x =>
                new OMS.Models.Schedule.Production.NewProductionLineScheduling()
                {
                    RequestId = x.RequestId!.Value,
                    SchedulingId = x.SchedulingId!.Value,
                    SchedulingQty = x.SchedQty!.Value,
                    ShippingDate = x.ShippingDate ?? DateTime.Today
                }).ToList();
            return _httpClient.Post<IList<OMS.Models.Schedule.Production.NewProductionLineScheduling>, bool>("ReScheduleProductionLine", list);
        }

        /// <summary>
        /// The production line's days of the filter, grouped by performer: the days from From to To
        /// after the Skip days already shown.
        /// </summary>
        public Task<IList<ProductionLineDateGroupDto>> GetSchedulingDataAsync(ProductionLineSchedulingFilterModel filter)
        {
            // Both ends are moved forward by Skip days. Example: Skip 7, From on day D and To on
            // day D+6 asks for D+7 to D+13. No machine type or performer narrowing is applied.
            return LoadProductionLineInfoByDates(filter.From.AddDays(filter.Skip), filter.To.AddDays(filter.Skip), null, null);
        }

        /// <summary>
        /// The scheduling lines of the work order on the filter's days.
        /// </summary>
        public async Task<IList<ProductionLineSchedulingInfoModel>> GetSchedulingDataForWorkOrderAsync(ProductionLineSchedulingFilterModel filter, long workOrderId)
        {
            // A fresh filter is built, so only From, To, Skip and the work order id are sent and
            // the caller's filter is not changed. Skip is sent as is rather than applied to the
            // dates here.
            var param = new ProductionLineSchedulingFilterModel
            {
                From = filter.From,
                To = filter.To,
                Skip = filter.Skip,
                WorkOrderId = workOrderId
            };
            var result = await _httpClient.PostList<ProductionLineSchedulingFilterModel, OMS.Models.Schedule.Common.ProductionLineSchedulingInfoDto>(
                "GetSchedulingDataForWorkOrder", param);
            return result.List.Select(_productionSchedulingMapper.Map).ToList();
        }

        public async Task<IList<long>> ScheduleLineProductionAsync(IList<ProductionLineSchedulingInfoModel> models, WorkOrderProductionFlowDto flow, string number)
        {
            // Lines lacking a performer, a quantity or a schedule date are dropped rather than
            // rejected.
            var list =
                models.Where(x => x.Performer != null && x.Qty.HasValue && x.ScheduleDate.HasValue).ToList();

            // With nothing left to schedule, or no flow, an empty list is returned and no request
            // is made.
            if (!list.Any() || flow == null!)
            {
                return new List<long>();
            }

            // Every ticket carries the same number and flow. A null Priority becomes 0, and
            // WorkOrderId must be set on each kept line or .Value throws.
            var dtoList = list.Select(x =>
                    new OMS.Models.Schedule.Production.NewProductionWorkOrderTicket()
                    {
                        Number = number,
                        Performer = x.Performer!,
                        Priority = x.Priority.GetValueOrDefault(),
                        ProductionFlow = flow,
                        WorkOrderId = x.WorkOrderId!.Value,
                        Qty = x.Qty!.Value,
                        ScheduleDate = x.ScheduleDate!.Value,
                        SchedulingId = x.Id,
                    })
                .ToList();
            var result = await _httpClient.PostList<IList<OMS.Models.Schedule.Production.NewProductionWorkOrderTicket>, long>(
                "ScheduleLineProduction", dtoList);
            // The reply list is returned directly, not copied.
            return result.List;
        }

        /// <summary>
        /// Ticket items for the scheduling ids, posted as the bare list and returned without
        /// mapping.
        /// </summary>
        public async Task<IList<OMS.Models.Schedule.Production.CompleteProduction.CompleteProductionTicketItemDto>>
            LoadCompleteProductionBySheduleIdsAsync(IList<long> ids)
        {
            var result = await _httpClient.PostList<IList<long>, OMS.Models.Schedule.Production.CompleteProduction.CompleteProductionTicketItemDto>(
                "LoadCompleteProductionBySheduleIds", ids);
            return result.List.ToList();
        }

        /// <summary>
        /// The items are posted as given, and the result is the server's boolean.
        /// </summary>
        public Task<bool> FinishLineProductionAsync(IList<OMS.Models.Schedule.Production.CompleteProduction.CompleteProductionTicketItemDto> finishProductionItems)
        {
            return _httpClient.Post<IList<OMS.Models.Schedule.Production.CompleteProduction.CompleteProductionTicketItemDto>, bool>(
                "FinishLineProduction", finishProductionItems);
        }

        /// <summary>
        /// The filter is posted unchanged, and the client's stream for the report is returned to
        /// the caller.
        /// </summary>
        public Task<Stream> BuildProductionLineScheduleExcelReport(OMS.Models.Schedule.Common.Filters.ProductionLineScheduleFilter filter)
        {
            return _httpClient.PostStream("BuildProductionLineScheduleExcelReport", filter);
        }

        /// <summary>
        /// Posts the model unchanged and returns the server's boolean.
        /// </summary>
        public Task<bool> ChangeShippingDate(OMS.Models.Schedule.Production.ProductionRequestChangeShippingDateModel model)
        {
            return _httpClient.Post<OMS.Models.Schedule.Production.ProductionRequestChangeShippingDateModel, bool>("ChangeShippingDate", model);
        }
    }
}
