/*
 * Client-side access to pick orders, where every operation becomes one HTTP call to a remote API
 * through the injected HttpApiClient. The constructor sets the client's root segment to
 * "PickOrder" before any method can run, so each relative endpoint name below goes to that group.
 * Most methods only wrap their arguments in a small request model and pass the server's answer
 * back. A few do real work on the client: they map between PickOrderModel and PickOrderDto with
 * PickOrderMapper, convert notes and action logs with their own mappers, filter or deduplicate
 * lists, or change the caller's filter or parameter object before sending it.
 */
using OMS.Core.Base;
using OMS.Domain.Models.PickOrder;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.PickOrder;
using OMS.Models.Shared.PickOrder.Filters;
using OMS.Models.Shared.PickOrder.Params;
using OMS.Remote.Mappers.PickOrder;
using OMS.Remote.Mappers;
using OMS.Remote.Services.Interfaces;
using OMS.Shared.Common.Enums.PickOrder;
using OMS.Domain.Models.Orders;
using OMS.Models.Shared.Notes;
using OMS.Domain.Models.ActionLog;

namespace OMS.Remote.Services.Orders.PickOrder
{
    /// <summary>
    /// Serves pick order search results through the generic search contract, and adds all the other
    /// pick order operations as separate remote calls.
    /// </summary>
    public class PickOrderService : ISearchService<PickOrderListModel, PickOrderFilter>
    {
        /// <summary>
        /// Carries every request. Its root segment is changed in the constructor, so any other code
        /// that holds the same client instance sees that change too.
        /// </summary>
        private readonly HttpApiClient _httpClient;
        /// <summary>
        /// Converts between the UI model and the DTO in both directions: DTO to model in the Get
        /// methods, model to DTO in Save, SaveAndProcess and ProcessAndSplit.
        /// </summary>
        private readonly PickOrderMapper _mapper;
        /// <summary>
        /// Used only by SavePickOrderNotes, to turn each note model into its DTO form.
        /// </summary>
        private readonly OrderNoteMapper _orderNoteMapper;
        /// <summary>
        /// Used only by LoadPickOrderLogs, to turn each action log DTO into an ActionLogModel.
        /// </summary>
        private readonly RecentTransactionMapper _recentTransactionMapper;

        public PickOrderService(HttpApiClient httpClient, PickOrderMapper mapper, OrderNoteMapper orderNoteMapper, RecentTransactionMapper recentTransactionMapper)
        {
            _httpClient = httpClient;
            _mapper = mapper;
            _orderNoteMapper = orderNoteMapper;
            _recentTransactionMapper = recentTransactionMapper;
            // Must run before any call. The endpoint names passed below are relative and rely on
            // this "PickOrder" root.
            _httpClient.SetRootSegments("PickOrder");
        }

        public async Task<IList<NameDto>> LoadShortPickOrderOrders(IList<long> ids)
        {
            // Sends the ids wrapped in an IdsModel and copies the returned list into a new list.
            var result = await _httpClient.PostList<IdsModel, NameDto>("LoadShortPickOrderOrders", new IdsModel { Ids = ids });
            return result.List.ToList();
        }

        public async Task<PickOrderModel> Get(long id)
        {
            // The id goes to the server as an anonymous parameter object. The DTO is mapped
            // without a null check, unlike GetByShipOrderId.
            var dto = await _httpClient.Get<object, PickOrderDto>("Get", new { id });
            return _mapper.Map(dto);
        }

        /// <summary>
        /// The pick order the filter finds by id; null when there is none.
        /// </summary>
        public async Task<PickOrderModel> Get(OMS.Models.Shared.Filter.EntityFilter filter)
        {
            // The null-conditional check means a null filter and a filter without an Id both give
            // null without calling the server.
            return filter?.Id == null ? null : await Get(filter.Id.Value);
        }

        /// <summary>
        /// The pick order of the ship order; null when it has none.
        /// </summary>
        public async Task<PickOrderModel> GetByShipOrderId(long shipOrderId)
        {
            var dto = await _httpClient.Get<object, PickOrderDto>(nameof(GetByShipOrderId), new { shipOrderId });
            // The null check stops a missing pick order from reaching the mapper and returns null
            // to the caller instead.
            return dto == null ? null : _mapper.Map(dto);
        }

        /// <summary>
        /// Adds the lines of the order given to its pick order (created when it has none), picked
        /// from the warehouse and for the driver given.
        /// </summary>
        public async Task<bool> AddItemToPick(OMS.Models.Shared.ShipOrder.Save.ShipOrderReferenceModel modelsToFind, PickOrderModel pickOrder,
            OMS.Models.Shared.Warehouse.WarehouseDto warehouseOut, OMS.Models.Shared.Dictionaries.Driver.DriverListDto driver)
        {
            // Each null argument is sent as a null id rather than causing an error, because the
            // ids are read with the null-conditional operator. The ship order reference itself is
            // sent as it is.
            return await _httpClient.Post<object, bool>(nameof(AddItemToPick), new
            {
                Order = modelsToFind,
                PickOrderId = pickOrder?.Id,
                WarehouseId = warehouseOut?.Id,
                DriverId = driver?.Id
            });
        }

        /// <summary>
        /// Picks every line of the pick order in full.
        /// </summary>
        public async Task<bool> PickAll(PickOrderModel pickOrder)
        {
            // The pick order is dereferenced without a check, so it must not be null.
            return await _httpClient.Post<IdModel, bool>(nameof(PickAll), new IdModel { Id = pickOrder.Id });
        }

        public async Task<long?> Merge(IList<long> pickOrderIds)
        {
            // The answer is nullable, so the caller has to handle a null id coming back.
            return await _httpClient.Post<IdsModel, long?>($"Merge", new IdsModel { Ids = pickOrderIds });
        }

        public async Task<List<PickOrderDto>> LoadPickOrderByShipOrders(IList<long> shipOrderIds)
        {
            var result = await _httpClient.PostList<IdsModel, PickOrderDto>($"LoadPickOrderByShipOrders", new IdsModel { Ids = shipOrderIds });

            // Entries without an Id are dropped. For example, three returned DTOs where one has a
            // null Id give a list of two.
            return result.List.Where(x => x.Id.HasValue).ToList();
        }

        public async Task<IList<PickOrderListModel>> Search(PickOrderFilter filter)
        {
            var search = await _httpClient.PostList<PickOrderFilter, PickOrderListModel>($"Search", filter);
            // Returns the client's list as it is, without copying it the way the other list
            // methods do.
            return search.List;
        }

        public async Task<PickOrderCounters> LoadCounters(PickOrderFilter filter)
        {
            // This changes the caller's filter, and LoadAdditionalCounters stays true after the
            // call. The cancellation token comes from the filter's counter token source, and
            // CancellationToken.None is used when that source is null.
            filter.LoadAdditionalCounters = true;
            return await _httpClient.Post<PickOrderFilter, PickOrderCounters>("LoadCounters", filter, false,
                filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
        }

        public async Task<PickOrderTotalsDto> LoadTotals(PickOrderFilter filter)
        {
            // Uses the same counter cancellation token as LoadCounters but leaves
            // LoadAdditionalCounters as the caller set it.
            return await _httpClient.Post<PickOrderFilter, PickOrderTotalsDto>("LoadTotals", filter, false,
                filter.GetCounterCancellationToken()?.Token ?? CancellationToken.None);
        }

        public async Task<IList<NameDto>> SendToPick(SendToPickModel model)
        {
            // Posts the model unchanged and copies the returned names into a new list.
            var result = await _httpClient.PostList<SendToPickModel, NameDto>($"SendToPick", model);

            return result.List.ToList();
        }

        public async Task<bool> BulkUpdateSubStatus(BulkUpdatePickOrderSubStatusModel model)
        {
            var result = await _httpClient.Post<BulkUpdatePickOrderSubStatusModel, bool>($"BulkUpdateSubStatus", model);

            return result;
        }

        public async Task<IList<NameDto>> InitPickOrder(IList<long> shipOrderItemIds)
        {

            // The ids here are ship order item ids, not pick order ids.
            var result = await _httpClient.PostList<IdsModel, NameDto>($"InitPickOrder", new IdsModel { Ids = shipOrderItemIds });

            return result.List.ToList();
        }

        public async Task<AddNewShipOrderItemsResult> AddNewShipOrderItems(long pickOrderId)
        {
            // Only the pick order id is sent. The server's AddNewShipOrderItemsResult is returned
            // as it is.
            return await _httpClient.Post<IdModel, AddNewShipOrderItemsResult>($"AddNewShipOrderItems", new IdModel() { Id = pickOrderId });
        }

        public async Task<long?> Save(PickOrderModel model, PickOrderStatus status, bool isNotQuickSave)
        {
            // The model is mapped to a DTO first. The status and quick-save flag travel next to it
            // in SavePickOrderParam rather than inside the DTO.
            var pickOrderDto = _mapper.Map(model);
            return await _httpClient.Post<SavePickOrderParam, long?>("Save", new SavePickOrderParam { PickOrder = pickOrderDto, Status = status, IsNotQuickSave = isNotQuickSave });
        }

        public async Task<ProcessPickOrderResult> SaveAndProcess(PickOrderModel model, PickOrderStatus status, bool skipValidateDecreaseItems, bool skipValidateNotReservedItems)
        {
            // Same endpoint and parameter type as Save, but with both skip-validation flags set
            // and a ProcessPickOrderResult expected back.
            var dto = _mapper.Map(model);
            return await _httpClient.Post<SavePickOrderParam, ProcessPickOrderResult>("SaveAndProcess", new SavePickOrderParam
            {
                PickOrder = dto,
                Status = status,
                SkipValidateDecreaseItems = skipValidateDecreaseItems,
                SkipValidateNotReservedItems = skipValidateNotReservedItems
            });
        }

        /// <summary>
        /// Saves and processes the order with the picked lines and company rules the parameters
        /// carry; the order and its status are put into the parameters here.
        /// </summary>
        public async Task<ProcessPickOrderResult> SaveAndProcess(PickOrderModel model, SaveAndProcessPickOrderParameters parameters)
        {
            // Writes into the caller's parameters object, so after the call it holds the mapped
            // DTO and the model's status.
            parameters.PickOrder = _mapper.Map(model);
            // The status comes from the model itself, where the other overload takes it as a
            // separate argument.
            parameters.Status = model.Status;
            return await _httpClient.Post<SaveAndProcessPickOrderParameters, ProcessPickOrderResult>("SaveAndProcess", parameters);
        }

        /// <summary>
        /// Whether the unit of measure is a liquor unit; null when the server does not know it.
        /// </summary>
        public async Task<bool?> GetPickUomIsLiquor(long unitOfMeasureId)
        {
            // Returns null when the server's answer carries no value, so callers must treat null
            // apart from false.
            return await _httpClient.Get<object, bool?>("GetPickUomIsLiquor", new { unitOfMeasureId });
        }

        public async Task<ProcessPickOrderResult> ProcessAndSplit(PickOrderModel model, PickOrderStatus status, bool skipValidateDecreaseItems, bool skipValidateNotReservedItems, long? shippingZoneId)
        {
            var dto = _mapper.Map(model);
            // Differs from SaveAndProcess only in its endpoint and the extra shipping zone id,
            // which may be null.
            return await _httpClient.Post<ProcessAndSplitPickOrderContract, ProcessPickOrderResult>("ProcessAndSplit", new ProcessAndSplitPickOrderContract
            {
                PickOrder = dto,
                Status = status,
                SkipValidateDecreaseItems = skipValidateDecreaseItems,
                SkipValidateNotReservedItems = skipValidateNotReservedItems,
                ShippingZoneId = shippingZoneId
            });
        }

        public async Task Delete(long id)
        {
            // The server's bool answer is awaited but not returned, so the caller gets no success
            // flag.
            await _httpClient.Post<IdModel, bool>($"Delete", new IdModel() { Id = id });
        }

        public async Task ConvertToDraft(long id)
        {
            // As with Delete, the returned bool is dropped.
            await _httpClient.Post<IdModel, bool>($"ConvertToDraft", new IdModel() { Id = id });
        }

        public async Task AssignPickers(IList<long> pickOrderIds, IList<long> pickerIds)
        {
            // Sends both id lists together in one request.
            await _httpClient.Post<AssignPickersModel, bool>($"AssignPickers", new AssignPickersModel
            {
                PickOrderIds = pickOrderIds,
                PickerIds = pickerIds
            });
        }

        public async Task AssignCheckers(IList<long> pickOrderIds, IList<long> checkerIds)
        {
            await _httpClient.Post<AssignCheckersModel, bool>($"AssignCheckers", new AssignCheckersModel
            {
                PickOrderIds = pickOrderIds,
                CheckerIds = checkerIds
            });
        }

        /// <summary>
        /// Assigns the pickers and the checkers in one step; a null list leaves that side unassigned.
        /// </summary>
        public async Task AssignPickersAndCheckers(IList<long> pickOrderIds, IList<long> pickerIds, IList<long> checkerIds)
        {
            // Runs the two calls one after the other, pickers first. If the picker call throws,
            // the checker call is never made.
            if (pickerIds != null)
            {
                await AssignPickers(pickOrderIds, pickerIds);
            }

            if (checkerIds != null)
            {
                await AssignCheckers(pickOrderIds, checkerIds);
            }
        }

        public async Task<bool> UrgentMoveToReadyToPick(long pickOrderId)
        {
            // Returns the server's bool for the single pick order id.
            return await _httpClient.Post<IdModel, bool>("UrgentMoveToReadyToPick", new IdModel { Id = pickOrderId });
        }

        public async Task<bool> MoveToInProcess(BulkUpdatePickOrderStatusRequest request)
        {
            return await _httpClient.Post<BulkUpdatePickOrderStatusRequest, bool>("MoveToInProcess", request);
        }

        public async Task<bool> FullyScanned(long id)
        {
            // A read through GET that passes the id as a parameter object and returns the server's
            // bool.
            return await _httpClient.Get<object, bool>("FullyScanned", new { id });
        }

        public async Task<bool> BulkPickAndShip(BulkPickPickOrdersModel model)
        {
            return await _httpClient.Post<BulkPickPickOrdersModel, bool>($"BulkPickAndShip", model);
        }

        public async Task<bool> BulkPick(BulkPickPickOrdersModel model)
        {
            return await _httpClient.Post<BulkPickPickOrdersModel, bool>($"BulkPick", model);
        }

        public async Task<bool> BulkSplit(BulkSplitPickOrdersModel model)
        {
            return await _httpClient.Post<BulkSplitPickOrdersModel, bool>($"BulkSplit", model);
        }

        public async Task<ShortPickOrderStatisticsModel> GetPickOrderStatisticsForUser()
        {
            // The statistics that GetPendingPickOrdersAsync reads from. This call can return null,
            // which that method replaces with an empty model.
            return await _httpClient.Get<ShortPickOrderStatisticsModel>("GetPickOrderStatisticsForUser");
        }

        /// <summary>
        /// The user's pick orders in the given states, read from the user's pick order statistics:
        /// draft pick orders are open, the picked ones (with or without problem items) are picked.
        /// Each order carries its state in Type.
        /// </summary>
        public async Task<IList<ShortPickOrderInfoDto>> GetPendingPickOrdersAsync(IList<PickOrderStatus> statuses)
        {
            // A null answer from the server becomes a new statistics object, so the code below
            // always has an instance to read.
            var statistics = await GetPickOrderStatisticsForUser() ?? new ShortPickOrderStatisticsModel();

            // Links each status that can be requested to its source lists. Picked joins four lists
            // in a fixed order: plain picked, not found, not in stock, then PO requested.
            var byStatus = new (PickOrderStatus Status, IEnumerable<ShortPickOrderInfoDto> Orders)[]
            {
                (PickOrderStatus.Open, statistics.DraftPickOrders),
                (PickOrderStatus.Picked, statistics.PickedPickOrders
                    .Concat(statistics.NotFoundPickedPickOrders)
                    .Concat(statistics.NotInStockPickedPickOrders)
                    .Concat(statistics.PoRequestedPickedPickOrders))
            };

            var result = new List<ShortPickOrderInfoDto>();
            // Only the requested statuses are processed, always Open before Picked, whatever order
            // the caller lists them in.
            foreach (var (status, orders) in byStatus.Where(x => statuses.Contains(x.Status)))
            {
                // Null entries are skipped, and an id already added is not added again. For
                // example, with both statuses requested and id 5 in both the draft and the
                // not-found lists, one entry is kept with Type Open.
                foreach (var order in orders.Where(x => x != null && result.All(r => r.Id != x.Id)))
                {
                    // Sets Type on the DTO objects taken from the statistics, so those objects are
                    // changed in place.
                    order.Type = status;
                    result.Add(order);
                }
            }

            return result;
        }

        public async Task<bool> SendToQC(long pickOrderId)
        {
            return await _httpClient.Post<IdModel, bool>("SendToQC", new IdModel() { Id = pickOrderId });
        }

        public async Task<bool> UpdateQcRequired(UpdateQcRequiredModel model)
        {
            return await _httpClient.Post<UpdateQcRequiredModel, bool>("UpdateQcRequired", model);
        }

        public async Task<bool> UpdatePickDate(long pickOrderId, DateTime date)
        {
            // The pick order id and the new date are wrapped in one request model.
            return await _httpClient.Post<UpdatePickDateModel, bool>("UpdatePickDate", new UpdatePickDateModel
            {
                PickOrderId = pickOrderId,
                Date = date
            });
        }

        public async Task<bool> StartChecking(long pickOrderId, bool assignCurrentUserToCheckers = false)
        {
            // assignCurrentUserToCheckers is false by default and is sent along with the id.
            return await _httpClient.Post<StartCheckingModel, bool>("StartChecking", new StartCheckingModel
            {
                Id = pickOrderId,
                AssignCurrentUserToCheckers = assignCurrentUserToCheckers,
            });
        }

        public async Task<bool> SaveVerification(SaveVerificationModel model)
        {
            return await _httpClient.Post<SaveVerificationModel, bool>("SaveVerification", model);
        }

        public async Task<CompleteVerificationResult> CompleteVerification(CompleteVerificationModel model)
        {
            // Returns the server's result object as it is, not a bool like most calls here.
            return await _httpClient.Post<CompleteVerificationModel, CompleteVerificationResult>("CompleteVerification", model);
        }

        public async Task<bool> SendBackToInProcess(long pickOrderId)
        {
            return await _httpClient.Post<IdModel, bool>("SendBackToInProcess", new IdModel { Id = pickOrderId });
        }

        public async Task<bool> MarkAsPrinted(IList<long> ids)
        {
            // The same request shape as MarkAsNotPrinted; only the endpoint differs.
            return await _httpClient.Post<IdsModel, bool>($"MarkAsPrinted", new IdsModel { Ids = ids });
        }

        public async Task<bool> MarkAsNotPrinted(IList<long> ids)
        {
            return await _httpClient.Post<IdsModel, bool>($"MarkAsNotPrinted", new IdsModel { Ids = ids });
        }

        public async Task<bool> MarkAttentionNeeded(long id, string? message)
        {
            // The message may be null and is sent as null.
            return await _httpClient.Post<MarkPickOrderAttentionNeededModel, bool>($"MarkAttentionNeeded", new MarkPickOrderAttentionNeededModel
            {
                Id = id,
                Message = message
            });
        }

        public async Task<bool> RemoveAttentionNeeded(long id)
        {
            return await _httpClient.Post<IdModel, bool>($"RemoveAttentionNeeded", new IdModel { Id = id });
        }

        public async Task<bool> SavePickOrderNotes(TargetNoteModel model)
        {
            // Null notes become an empty list, so the server always gets a list. Each note is
            // converted by the order note mapper.
            var dto = new TargetNotesDto
            {
                Id = model.Id,
                Notes = model.Notes?.Select(_orderNoteMapper.Map).ToList() ?? new()
            };

            return await _httpClient.Post<TargetNotesDto, bool>("SavePickOrderNotes", dto);
        }

        public async Task<long?> QuickSave(PickOrderModel pickOrder)
        {
            // Only the id, date and pick users are sent. Every other field of the model is left
            // out of a quick save.
            var dto = new QuickSavePickOrderContract
            {
                Id = pickOrder.Id,
                Date = pickOrder.Date,
                PickUsers = pickOrder.PickUsers,
            };

            return await _httpClient.Post<QuickSavePickOrderContract, long?>("QuickSave", dto);
        }

        public async Task<IList<PickOrderProgressModel>> LoadPickOrderProgress(IList<long> pickOrderIds, IList<long>? awaitingPOVendorIds = null)
        {
            // awaitingPOVendorIds is optional and stays null when the caller does not give it.
            var model = new LoadPickOrderProgressRequestModel
            {
                PickOrderIds = pickOrderIds,
                AwaitingPOVendorIds = awaitingPOVendorIds
            };

            // Posts the request and copies the returned progress entries into a new list.
            var list = await _httpClient.PostList<LoadPickOrderProgressRequestModel, PickOrderProgressModel>("LoadPickOrderProgress", model);

            return list.List.ToList();
        }

        public async Task<IList<PickerAssignedCountsDto>> LoadPickerAssignedOrderCounts(bool excludeAbsent = false)
        {
            // The excludeAbsent flag is the only parameter, with false as the default.
            var list = await _httpClient.GetList<object, PickerAssignedCountsDto>("LoadPickerAssignedOrderCounts", new { excludeAbsent });
            return list.List.ToList();
        }

        public async Task<IList<CheckerAssignedCountsDto>> LoadCheckerAssignedOrderCounts(bool excludeAbsent = false)
        {
            // Same shape as the picker counts call, for checkers.
            var list = await _httpClient.GetList<object, CheckerAssignedCountsDto>("LoadCheckerAssignedOrderCounts", new { excludeAbsent });
            return list.List.ToList();
        }

        public async Task<IList<long>> GetItemsSortedByWeightCategory(long pickOrderId)
        {
            // Returns the item ids in the order the server sends them.
            var list = await _httpClient.GetList<object, long>("GetItemsSortedByWeightCategory", new { pickOrderId });
            return list.List.ToList();
        }

        public async Task<IList<ActionLogModel>> LoadPickOrderLogs(long id)
        {
            var list = await _httpClient.GetList<object, ActionLogDto>("LoadPickOrderLogs", new { id });
            // Each log DTO is converted with MapLog before the list is returned.
            return list.List.Select(_recentTransactionMapper.MapLog).ToList();
        }
    }
}
