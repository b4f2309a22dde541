/*
 * Client-side gateway for ship orders: each public method sends one request through the
 * HttpApiClient and hands back the server's answer, sometimes reshaped. Most calls pass their own
 * C# name as the endpoint argument and wrap ids in IdModel, IdsModel or an anonymous object. A few
 * pass a literal name where the C# name would not match it. Save-type calls first build an
 * UpdateShipOrderContract from the edit model, its lines and its packing items through
 * ShipOrderMapper. Every method that returns ShipOrderModel values builds them with MapEditModel,
 * which fills in nested data and then links packing lines to their parents through
 * MapPackingItems.
 */
using Flurl;
using OMS.Core.Base;
using OMS.Domain.Models.Orders;
using OMS.Domain.Models.RecentTransaction;
using OMS.Domain.Models.ShipOrders;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.Packing;
using OMS.Models.Shared.RecentTransaction;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.ShipOrder.Save;
using OMS.Remote.Mappers;
using OMS.Remote.Mappers.Customer;
using OMS.Remote.Services.Interfaces;
using OMS.Server.ApiResponse.Shared.Models;
using OMS.Shared.Common;
using OMS.Shared.Common.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.Remote.Services.Orders.ShipOrder
{
    /// <summary>
    /// Search below matches the interface's generic arguments: it takes a ShipOrderFilter and
    /// returns ShipOrderListItemModel values.
    /// </summary>
    public class ShipOrderService :
        ISearchService<ShipOrderListItemModel, ShipOrderFilter>
    {
        /// <summary>
        /// Turns edit models into request contracts and DTOs back into models; it is used by the
        /// save-type calls, Search and MapEditModel.
        /// </summary>
        private readonly ShipOrderMapper _shipOrderMapper;
        private readonly RecentTransactionMapper _recentTransactionMapper;
        /// <summary>
        /// The one client every request goes through; its root segments are set in the constructor.
        /// </summary>
        private readonly HttpApiClient _httpClient;
        /// <summary>
        /// Used only by SaveOrderNote, to convert each note before sending.
        /// </summary>
        private readonly OrderNoteMapper _orderNoteMapper;
        /// <summary>
        /// Used only by MapEditModel, for the phone contact card.
        /// </summary>
        private readonly CustomerMapper _customerMapper;

        /// <summary>
        /// Dependencies are only stored here, except the client, whose root segments are set as
        /// well.
        /// </summary>
        public ShipOrderService(
            ShipOrderMapper shipOrderMapper,
            HttpApiClient httpApiClient,
            RecentTransactionMapper recentTransactionMapper,
            OrderNoteMapper orderNoteMapper,
            CustomerMapper customerMapper)
        {
            _shipOrderMapper = shipOrderMapper;
            _recentTransactionMapper = recentTransactionMapper;
            _orderNoteMapper = orderNoteMapper;
            _customerMapper = customerMapper;
            _httpClient = httpApiClient;
            // Here nameof yields the last segment of this class's namespace, "ShipOrder", and
            // Flurl's Url.Combine with one segment leaves it unchanged. This runs once, before any
            // method can use the client.
            _httpClient.SetRootSegments(Url.Combine(nameof(ShipOrder)));
        }

        /// <summary>
        /// The outcome of deleting a ship order: whether it went through and the server's message.
        /// </summary>
        public class DeleteResult
        {
            public bool IsSuccess { get; set; }

            public string Message { get; set; }
        }

        /// <summary>
        /// Deletes the ship order. itemIds are the lines kept out of the delete (their ids, null
        /// for unsaved ones); force deletes even when the server would ask first.
        /// </summary>
        public async Task<DeleteResult> Delete(IList<long?> itemIds, long shipOrderId, bool force)
        {
            // A null itemIds becomes an empty list, and null entries (unsaved lines) are dropped.
            // For example, [5, null, 7] is sent as [5, 7].
            return await _httpClient.Post<object, DeleteResult>(nameof(Delete), new
            {
                ShipOrderId = shipOrderId,
                ItemIds = itemIds?.Where(x => x.HasValue).Select(x => x!.Value).ToList() ?? new List<long>(),
                Force = force
            });
        }

        public async Task<bool> DeleteSplitOrder(IList<long> ids)
        {
            // The ids are sent as given, with no filtering or copying.
            var response = await _httpClient.Post<IdsModel, bool>(
                nameof(DeleteSplitOrder),
                new IdsModel { Ids = ids });

            return response;
        }

        public async Task<IList<NameDto>> LoadShortShipOrdersByIds(
            IList<long> ids)
        {
            var response = await _httpClient.PostList<IdsModel, NameDto>(
                nameof(LoadShortShipOrdersByIds),
                new IdsModel
                {
                    Ids = ids
                });

            // ToList hands the caller its own list rather than the response's.
            return response.List.ToList();
        }

        public async Task<IList<ShipOrderShortDto>> LoadShortShipOrdersBySaleOrderIds(
            IList<long> ids)
        {
            var response = await _httpClient.PostList<IdsModel, ShipOrderShortDto>(
                nameof(LoadShortShipOrdersBySaleOrderIds),
                new IdsModel
                {
                    Ids = ids
                });

            return response.List.ToList();
        }

        public async Task<ShipOrderModel> Get(long id, OrderLoadType loadType = OrderLoadType.Default)
        {
            // The load type goes along with the id, so one endpoint can return different levels of
            // detail. The DTO is then mapped the same way as in the list loads.
            var result = await _httpClient.Get<object, ShipOrderDto>(nameof(Get), new { Id = id, LoadType = loadType });
            return MapEditModel(result);
        }

        public async Task<IList<ShipOrderModel>> List(IList<long> ids, bool useListingInfo = false, OrderLoadType loadType = OrderLoadType.Default)
        {
            // useListingInfo and loadType are sent unchanged, and each returned DTO goes through
            // MapEditModel.
            var result = await _httpClient.PostList<object, ShipOrderDto>(nameof(List), new
            {
                Ids = ids,
                UseListingInfo = useListingInfo,
                LoadType = loadType
            });

            return result.List.Select(MapEditModel).ToList();
        }

        public async Task<IList<ShipOrderModel>> ListBySaleOrder(long saleOrderId, bool useListingInfo = false)
        {
            // Returns the ship orders of one sale order; the optional flag is sent as
            // UseListingInfo.
            var response = await _httpClient.PostList<object, ShipOrderDto>(nameof(ListBySaleOrder), new { SaleOrderId = saleOrderId, UseListingInfo = useListingInfo });
            return response.List.Select(MapEditModel).ToList();
        }

        /// <summary>
        /// The ship orders of the given transfer orders whose carton labels are to be printed.
        /// </summary>
        public async Task<IList<ShipOrderModel>> GetListOfShipOrdersToPrintCartonLabelsByTransferOrderIds(IList<long> transferOrderIds)
        {
            // Only the transfer order ids are sent, under the name Ids; the result is mapped like
            // any loaded ship order.
            var response = await _httpClient.PostList<object, ShipOrderDto>(nameof(GetListOfShipOrdersToPrintCartonLabelsByTransferOrderIds), new { Ids = transferOrderIds });
            return response.List.Select(MapEditModel).ToList();
        }

        public async Task<IList<ShipOrderModel>> ListByTransferOrder(long transferOrderId, bool useListingInfo = false)
        {
            // Same shape as ListBySaleOrder, keyed by the transfer order instead.
            var response = await _httpClient.PostList<object, ShipOrderDto>(nameof(ListByTransferOrder), new { TransferOrderId = transferOrderId, UseListingInfo = useListingInfo });
            return response.List.Select(MapEditModel).ToList();
        }

        public async Task<bool> Override(long id)
        {
            // Sends a single id and returns the server's boolean answer unchanged.
            var response = await _httpClient.Post<IdModel, bool>(
                nameof(Override),
                new IdModel
                {
                    Id = id
                });

            return response;
        }

        public async Task<ShipOrderSaveResult> InTransit(ShipOrderModel model, IList<ShipOrderItemModel> items, bool isUpdateAllRelatedShipOrders, IList<ShipOrderPackingItemDto> packingItems, bool overrideAccountShippingLock = false, string overrideReason = null)
        {
            // The fourth mapper argument is false here, as in the other status-changing saves
            // (SaveAndSchedule, SaveAndUnSchedule, Ship); Save, Pick and SaveWithOrderReportJob
            // pass true.
            var request = _shipOrderMapper.Map(model, items, isUpdateAllRelatedShipOrders, false, packingItems);
            // Both override values are set after mapping, so they replace whatever the mapper put
            // in these fields. With the defaults, false and null are sent.
            request.OverrideAccountShippingLock = overrideAccountShippingLock;
            request.OverrideReason = overrideReason;
            return await _httpClient.Post<UpdateShipOrderContract, ShipOrderSaveResult>(nameof(InTransit), request);
        }

        public async Task<ShipOrderSaveResult> SaveAndSchedule(ShipOrderModel model, IList<ShipOrderItemModel> items, bool isUpdateAllRelatedShipOrders, IList<ShipOrderPackingItemDto> packingItems)
        {
            // Mapped exactly as InTransit maps, but without the shipping-lock override fields;
            // only the endpoint name differs.
            var request = _shipOrderMapper.Map(model, items, isUpdateAllRelatedShipOrders, false, packingItems);
            return await _httpClient.Post<UpdateShipOrderContract, ShipOrderSaveResult>(nameof(SaveAndSchedule), request);
        }


        public async Task<ShipOrderSaveResult> SaveAndUnSchedule(ShipOrderModel model, IList<ShipOrderItemModel> items, bool isUpdateAllRelatedShipOrders, IList<ShipOrderPackingItemDto> packingItems)
        {
            // Same request as SaveAndSchedule; only the endpoint name differs.
            var request = _shipOrderMapper.Map(model, items, isUpdateAllRelatedShipOrders, false, packingItems);
            return await _httpClient.Post<UpdateShipOrderContract, ShipOrderSaveResult>(nameof(SaveAndUnSchedule), request);
        }

        public async Task<bool> BackToScheduled(long? shipOrderId)
        {
            // The id is nullable and goes into IdModel as given; a null id is not checked here.
            return await _httpClient.Post<IdModel, bool>(nameof(BackToScheduled),
                new IdModel
                {
                    Id = shipOrderId
                });
        }

        public async Task<bool> BackToUnScheduled(long? shipOrderId)
        {
            // Mirror of BackToScheduled, aimed at the unscheduled state.
            return await _httpClient.Post<IdModel, bool>(nameof(BackToUnScheduled),
                new IdModel
                {
                    Id = shipOrderId
                });
        }

        public async Task<ShipOrderSaveResult> Ship(ShipOrderModel model, IList<ShipOrderItemModel> items, bool isUpdateAllRelatedShipOrders, IList<ShipOrderPackingItemDto> packingItems, bool forceReceiveTransfer, bool overrideAccountShippingLock = false, string overrideReason = null)
        {
            // Mapped as InTransit maps, plus ForceReceiveTransfer. All three extra values are
            // written after mapping, so they replace what the mapper set.
            var request = _shipOrderMapper.Map(model, items, isUpdateAllRelatedShipOrders, false, packingItems);
            request.ForceReceiveTransfer = forceReceiveTransfer;
            request.OverrideAccountShippingLock = overrideAccountShippingLock;
            request.OverrideReason = overrideReason;
            return await _httpClient.Post<UpdateShipOrderContract, ShipOrderSaveResult>(nameof(Ship), request);
        }

        public async Task<IList<ShipOrderListItemModel>> Search(ShipOrderFilter filter)
        {
            // The filter is posted unchanged, and each list DTO is converted by the mapper's
            // list-item Map overload.
            var response = await _httpClient.PostList<ShipOrderFilter, ShipOrderListItemDto>(nameof(Search), filter);

            return response.List.Select(_shipOrderMapper.Map).ToList();
        }

        public async Task<ShipOrderCounters> LoadCounters(ShipOrderFilter filter)
        {
            // The filter supplies its own cancellation source, so a newer counter request can
            // cancel this one. When it returns none, default (a token that never cancels) is used.
            var response = await _httpClient.Post<ShipOrderFilter, ShipOrderCounters>(nameof(LoadCounters), filter, cancellationToken: filter.GetCounterCancellationToken()?.Token ?? default);
            return response;
        }

        public async Task<RelatedTransactionInfoModel> LoadShipOrderRecentTransactionsGroupByOwner(long id)
        {
            // The anonymous property is named "id" in lower case, taken from the parameter name,
            // while LoadRelatedTransactionInfo sends "Id".
            var dto = await _httpClient.Get<object, RelatedTransactionInfoDto>(nameof(LoadShipOrderRecentTransactionsGroupByOwner), new { id });
            // Both related-transaction loads share the same DTO type and the same mapping.
            return _recentTransactionMapper.Map(dto);
        }

        public async Task<RelatedTransactionInfoModel> LoadRelatedTransactionInfo(long id)
        {
            var result = await _httpClient.Get<object, RelatedTransactionInfoDto>(nameof(LoadRelatedTransactionInfo), new { Id = id });
            return _recentTransactionMapper.Map(result);
        }

        public async Task<IList<DocumentTagCounterDto>> LoadTagCounters(ShipOrderFilter filter)
        {
            var response = await _httpClient.PostList<ShipOrderFilter, DocumentTagCounterDto>(
                nameof(LoadTagCounters),
                filter);

            // Returns the response's list object as is, without the copy most other list methods
            // make.
            return response.List;
        }

        public async Task<IList<NameCountDto>> LoadAttentionNeededReasonCounters(ShipOrderFilter filter)
        {
            var response = await _httpClient.PostList<ShipOrderFilter, NameCountDto>(
                nameof(LoadAttentionNeededReasonCounters),
                filter);

            return response.List;
        }

        public async Task<long> Save(ShipOrderModel model, IList<ShipOrderItemModel> items, bool isUpdateAllRelatedShipOrders, IList<ShipOrderPackingItemDto> packingItems)
        {
            // Mapped with the fourth argument true and the caller's own
            // isUpdateAllRelatedShipOrders. The server returns the ship order's id.
            var shipOrderContract = _shipOrderMapper.Map(model, items, isUpdateAllRelatedShipOrders, true, packingItems);

            var response = await _httpClient.Post<UpdateShipOrderContract, long>(nameof(Save), shipOrderContract);
            return response;
        }

        /// <summary>
        /// Saves the order with its own lines and packing and queues its report job; gives back
        /// the order's id.
        /// </summary>
        public async Task<long> SaveWithOrderReportJob(ShipOrderModel model, bool needPalletsAssignment, bool isGatewayCompany,
            bool hasOpenCashRegisterSession, OrderReportJobPayloadDto reportJobPayload, bool needPaymentBoardCollectionAssignment = false,
            bool outboundNotificationChanged = false)
        {
            var request = new SaveShipOrderWithReportJobContract
            {
                // Mapped as Save maps it (the fourth mapper argument true).
                ShipOrder = _shipOrderMapper.Map(model, model.ShipOrderItems, false, true, model.PackingItems),
                NeedPalletsAssignment = needPalletsAssignment,
                IsGatewayCompany = isGatewayCompany,
                HasOpenCashRegisterSession = hasOpenCashRegisterSession,
                ReportJobPayload = reportJobPayload,
                NeedPaymentBoardCollectionAssignment = needPaymentBoardCollectionAssignment,
                OutboundNotificationChanged = outboundNotificationChanged
            };

            // The ship order contract and the report-job flags travel in one request, and the
            // returned long is the saved order's id.
            return await _httpClient.Post<SaveShipOrderWithReportJobContract, long>(nameof(SaveWithOrderReportJob), request);
        }

        /// <summary>
        /// Creates the orders a pallet shipment splits the ship order into, partially shipped;
        /// gives back their ids.
        /// </summary>
        public async Task<IList<long>> CreatePartiallyShippedOrders(IList<OrderDto[]> orders, bool isGatewayCompany,
            bool outboundNotificationChanged, long? shipOrderId)
        {
            // Each array in orders is sent as one group; the server returns a flat list of the
            // created ids.
            var response = await _httpClient.PostList<CreatePartiallyShippedOrdersContract, long>(
                nameof(CreatePartiallyShippedOrders),
                new CreatePartiallyShippedOrdersContract
                {
                    ShipOrderId = shipOrderId,
                    Orders = orders,
                    IsGatewayCompany = isGatewayCompany,
                    OutboundNotificationChanged = outboundNotificationChanged
                });

            return response.List.ToList();
        }

        /// <summary>
        /// Splits scheduled orders into proposed pick orders (nothing is saved yet).
        /// </summary>
        public async Task<ShipOrderDeliverySplitDto> SplitScheduledOrders(IList<long> saleOrderIds, IList<long> shipOrderIds,
            long? warehouseId, long? driverId, bool groupByShipOrder)
        {
            // All five arguments go in one anonymous object; the nullable warehouse and driver ids
            // are sent even when null.
            return await _httpClient.Post<object, ShipOrderDeliverySplitDto>(nameof(SplitScheduledOrders),
                new { SaleOrderIds = saleOrderIds, ShipOrderIds = shipOrderIds, WarehouseId = warehouseId, DriverId = driverId, GroupByShipOrder = groupByShipOrder });
        }

        /// <summary>
        /// Saves proposed pick orders of a split; existing pick orders of the selected ship orders
        /// are deleted first when asked.
        /// </summary>
        public async Task<IList<SplitSavedOrderDto>> SplitSave(SplitSaveContract contract)
        {
            // The contract is built by the caller and sent unchanged; the result list is copied
            // before it is returned.
            var response = await _httpClient.PostList<SplitSaveContract, SplitSavedOrderDto>(nameof(SplitSave), contract);
            return response.List.ToList();
        }

        /// <summary>
        /// Brings the pack list of the order with this number up to date with its picking.
        /// </summary>
        public async Task<bool> SyncPackList(string orderNumber)
        {
            // Only the order number is sent, not an id.
            return await _httpClient.Post<object, bool>(nameof(SyncPackList), new { OrderNumber = orderNumber });
        }

        /// <summary>
        /// Reloads the ship order from its source order on the server.
        /// </summary>
        public async Task<bool> ReSync(long shipOrderId)
        {
            // Returns the server's boolean answer to the resync unchanged.
            return await _httpClient.Post<IdModel, bool>(nameof(ReSync), new IdModel { Id = shipOrderId });
        }

        /// <summary>
        /// True when ship orders related to these are being picked in bulk right now.
        /// </summary>
        public async Task<bool> TestRelatedShipOrdersBulkPicking(IList<long> shipOrderIds)
        {
            // Sends the ids in an IdsModel, the usual wrapper for id lists.
            return await _httpClient.Post<IdsModel, bool>(nameof(TestRelatedShipOrdersBulkPicking), new IdsModel { Ids = shipOrderIds });
        }

        /// <summary>
        /// Ships schedule rows (or moves them into transit); gives back each order's save result
        /// and the server's messages.
        /// </summary>
        public async Task<(IList<ShipOrderSaveResult> SavedResults, IList<ShipOrderStatusMessageResult> StatusMessages)> ShipOrders(
            IList<ShipOrderReferenceModel> orders, bool inTransit, bool printSalesReceipt, bool returnHiddenModel,
            bool forceShippingLock = false, string transferLockMode = null, string lockOwnerName = null, string lockMessage = null)
        {
            // Every argument is copied into the contract field of the same name. The optional lock
            // values default to false and null.
            var result = await _httpClient.Post<ShipScheduleOrdersContract, ShipScheduleOrdersResult>(nameof(ShipOrders), new ShipScheduleOrdersContract
            {
                Orders = orders,
                InTransit = inTransit,
                PrintSalesReceipt = printSalesReceipt,
                ReturnHiddenModel = returnHiddenModel,
                ForceShippingLock = forceShippingLock,
                TransferLockMode = transferLockMode,
                LockOwnerName = lockOwnerName,
                LockMessage = lockMessage
            });

            // A null response, or a response with either list null, yields empty lists, so callers
            // never get a null in the tuple.
            return (result?.SavedResults ?? new List<ShipOrderSaveResult>(), result?.StatusMessages ?? new List<ShipOrderStatusMessageResult>());
        }

        public async Task<OrderPackingListInfoStatusDto> GetOrderPackingListInfoStatusModel(long shipOrderId)
        {
            // The anonymous property takes the parameter's name, "shipOrderId".
            return await _httpClient.Get<object, OrderPackingListInfoStatusDto>(nameof(GetOrderPackingListInfoStatusModel), new { shipOrderId });
        }

        /// <summary>
        /// Creates the ship order of a schedule row that has none yet.
        /// </summary>
        public async Task<SaveShipOrderInModuleResult> SaveShipOrderInModule(ShipOrderReferenceModel order)
        {
            // The reference model itself is the request body.
            return await _httpClient.Post<ShipOrderReferenceModel, SaveShipOrderInModuleResult>(nameof(SaveShipOrderInModule), order);
        }

        /// <summary>
        /// The ids and statuses of the ship orders the filter finds.
        /// </summary>
        public async Task<IList<ShipOrderStatusItemDto>> List(ShipOrderFilter filter)
        {
            // A literal endpoint name is used because this overload shares the C# name List with
            // the id-based overload, which sends "List".
            var response = await _httpClient.PostList<ShipOrderFilter, ShipOrderStatusItemDto>("ListStatuses", filter);
            return response.List.ToList();
        }

        /// <summary>
        /// Sets the ship order's status to the raw value it carries (with the reason given).
        /// </summary>
        public async Task<bool> SetStatus(ShipOrderStatusItemDto order, string reason, SetShipOrderStatusOptions options)
        {
            // Id and Status take their names from the DTO's properties. When options is null,
            // AllowPickOrderDeletion is sent as null.
            return await _httpClient.Post<object, bool>(nameof(SetStatus), new { order.Id, order.Status, Reason = reason, options?.AllowPickOrderDeletion });
        }

        /// <summary>
        /// Deletes the object (the ship order) with this id.
        /// </summary>
        public async Task<bool> DeleteObject(long id, OMS.Shared.Common.Enums.BusinessObjectType type)
        {
            // The object type travels with the id, so one endpoint can delete different business
            // objects.
            return await _httpClient.Post<object, bool>(nameof(DeleteObject), new { Id = id, Type = type });
        }

        public async Task<bool> UpdateShipOrderBySaleOrder(UpdateShipOrderBySaleOrderModel model)
        {
            // The model is the request body, and the boolean result is returned unchanged.
            var response = await _httpClient.Post<UpdateShipOrderBySaleOrderModel, bool>(nameof(UpdateShipOrderBySaleOrder), model);
            return response;
        }

        public async Task<long> Pick(ShipOrderModel model, IList<ShipOrderItemModel> items, bool isUpdateAllRelatedShipOrders, IList<ShipOrderPackingItemDto> packingItems)
        {
            // Mapped as Save maps it, with the fourth argument true.
            var request = _shipOrderMapper.Map(model, items, isUpdateAllRelatedShipOrders, true, packingItems);
            // Every shipped line is marked picked after mapping and before the request is sent.
            // Any picked flag the mapper set is therefore replaced with true.
            foreach (var item in request.ShippedList)
            {
                item.IsPicked = true;
            }

            return await _httpClient.Post<UpdateShipOrderContract, long>(nameof(Pick), request);
        }

        public async Task<IList<ShipOrderModel>> LoadByInvoiceId(long invoiceId)
        {
            // Uses a GET list call with the invoice id as a parameter; the plural variant below
            // POSTs the ids instead.
            var list = await _httpClient.GetList<object, ShipOrderDto>(nameof(LoadByInvoiceId), new { InvoiceId = invoiceId });
            return list.List.Select(MapEditModel).ToList();
        }

        public async Task<IList<ShipOrderModel>> LoadByInvoiceIds(IList<long> invoiceIds)
        {
            var list = await _httpClient.PostList<IdsModel, ShipOrderDto>(nameof(LoadByInvoiceIds), new IdsModel { Ids = invoiceIds });
            return list.List.Select(MapEditModel).ToList();
        }

        public async Task<IList<long>> LoadShipOrderIdsByInvoiceIds(IList<long> invoiceIds)
        {
            // Returns only ids, not mapped models; the response's list is returned as is.
            var list = await _httpClient.PostList<IdsModel, long>(nameof(LoadShipOrderIdsByInvoiceIds), new IdsModel { Ids = invoiceIds });
            return list.List;
        }

        public async Task<IList<ShipOrderShortDto>> LoadShortBySaleOrders(IList<long> saleOrderIds)
        {
            var list = await _httpClient.PostList<IdsModel, ShipOrderShortDto>(
                nameof(LoadShortBySaleOrders),
                new IdsModel { Ids = saleOrderIds });
            return list.List.ToList();
        }

        public async Task<IList<long>> LoadIdsByShoNumbers(IList<string> shoNumbers)
        {
            // The ship order numbers travel in a NamesModel, which wraps a list of strings.
            var list = await _httpClient.PostList<NamesModel, long>(
                nameof(LoadIdsByShoNumbers),
                new NamesModel { Names = shoNumbers });

            return list.List.ToList();
        }

        public async Task<IList<ShipOrderSaveResult>> BulkShip(BulkShipShipOrdersModel model)
        {
            // The bulk model is sent as built by the caller; one save result comes back per order.
            var list = await _httpClient.PostList<BulkShipShipOrdersModel, ShipOrderSaveResult>(
                nameof(BulkShip),
                model);

            return list.List.ToList();
        }

        public async Task<bool> MarkAsRead(IList<long> ids)
        {
            // ToArray copies the ids at call time, so later changes to the caller's list do not
            // affect the request. The other Mark and Toggle calls do the same.
            var response = await _httpClient.Post<IdsModel, bool>(nameof(MarkAsRead), new IdsModel { Ids = ids.ToArray() });
            return response;
        }

        public async Task<bool> MarkAsPrinted(IList<long> ids)
        {
            return await _httpClient.Post<IdsModel, bool>(nameof(MarkAsPrinted), new IdsModel { Ids = ids.ToArray() });
        }

        public async Task<bool> MarkAsUnRead(IList<long> ids)
        {
            return await _httpClient.Post<IdsModel, bool>(nameof(MarkAsUnRead), new IdsModel { Ids = ids.ToArray() });
        }

        public async Task<bool> MarkAsNotPrinted(IList<long> ids)
        {
            return await _httpClient.Post<IdsModel, bool>(nameof(MarkAsNotPrinted), new IdsModel { Ids = ids.ToArray() });
        }

        public async Task<bool> ToggleHoldOrder(IList<long> ids)
        {
            // One call toggles the hold for every id; the server decides each order's new state.
            var response = await _httpClient.Post<IdsModel, bool>(nameof(ToggleHoldOrder), new IdsModel { Ids = ids.ToArray() });
            return response;
        }

        public async Task<IList<CanPickShipOrderModel>> CanPick(IList<long> shipOrderIds)
        {
            // Returns one pick-check result per order as the server reports them.
            var response = await _httpClient.PostList<IdsModel, CanPickShipOrderModel>(nameof(CanPick), new IdsModel { Ids = shipOrderIds });
            return response.List.ToList();
        }

        /// <summary>
        /// Ships the ship-order items of the given sale order lines, already processed into ship
        /// orders; with pickUp they are picked up by the customer. Returns the ids of the
        /// ship-order items shipped.
        /// </summary>
        public async Task<IdsModel> ShipOrderItems(IList<long?> saleOrderItemIds, bool pickUp = false, bool ship = true)
        {
            return await _httpClient.Post<object, IdsModel>(nameof(ShipOrderItems), new
            {
                Ids = saleOrderItemIds.Where(x => x.HasValue).Select(x => x.Value).ToList(),
                PickUp = pickUp,
                Ship = ship
            });
        }

        /// <summary>
        /// Ships the given quantities of sale order lines, creating their ship orders; scanMode
        /// tells that the quantities were scanned. Returns the ids of the ship-order items shipped.
        /// </summary>
        public async Task<List<long>> ShipSaleOrderItemsEx(IList<IdQtyDto> items, bool scanMode)
        {
            // Only ship-order item ids come back, in an IdsModel.
            var result = await _httpClient.Post<object, IdsModel>(nameof(ShipSaleOrderItemsEx), new { Items = items, ScanMode = scanMode });
            // A null response or null id list yields an empty list rather than null.
            return result?.Ids?.ToList() ?? new List<long>();
        }

        public async Task<CanShipShipOrderResult> CanShip(long shipOrderId)
        {
            // The single-id form wraps the id in a one-element list and reuses the list overload.
            var result = await CanShip(new List<long> { shipOrderId });
            // FirstOrDefault gives the type's default when the server returns no result for the
            // id.
            return result.FirstOrDefault();
        }

        public async Task<IList<CanShipShipOrderResult>> CanShip(IList<long> shipOrderIds)
        {
            var response = await _httpClient.PostList<IdsModel, CanShipShipOrderResult>(nameof(CanShip), new IdsModel { Ids = shipOrderIds });
            return response.List.ToList();
        }

        public async Task<IList<CanShipShipOrderResult>> CanShipPallets(IList<long> palletIds)
        {
            // Same result type as CanShip, but keyed by pallet ids.
            var response = await _httpClient.PostList<IdsModel, CanShipShipOrderResult>(nameof(CanShipPallets), new IdsModel { Ids = palletIds });
            return response.List.ToList();
        }

        public async Task<IList<long>> SplitByAvail(IList<long> shipOrderIds, DateTime? actualShipDate, long? shippingZoneId)
        {
            // The date and zone are nullable and sent as given. The server returns the ids of the
            // resulting ship orders.
            var request = new SplitShipOrdersByAvailModel
            {
                Ids = shipOrderIds,
                ActualShipDate = actualShipDate,
                ShippingZoneId = shippingZoneId
            };

            var response = await _httpClient.PostList<SplitShipOrdersByAvailModel, long>(nameof(SplitByAvail), request);
            return response.List.ToList();
        }

        public async Task<bool> ReceivePickUpShipOrder(long shipOrderId)
        {
            var response = await _httpClient.Post<IdModel, bool>(nameof(ReceivePickUpShipOrder), new IdModel { Id = shipOrderId });
            return response;
        }

        public async Task<bool> AssignOrderTotalWeight(IList<long> shipOrderIds, decimal? weight)
        {
            // One weight applies to all the given ids. A null weight is sent as null.
            return await _httpClient.Post<OrderWeightModel, bool>(nameof(AssignOrderTotalWeight), new OrderWeightModel
            {
                Ids = shipOrderIds,
                Weight = weight,
            });
        }

        public async Task<bool> DeleteFreightInfo(long? shipOrderId)
        {
            // Nullable id, sent as in BackToScheduled.
            return await _httpClient.Post<IdModel, bool>(nameof(DeleteFreightInfo), new IdModel
            {
                Id = shipOrderId
            });
        }

        public async Task<bool> SaveOrderNote(TargetNoteModel model)
        {
            var request = new TargetNotesDto
            {
                Id = model.Id,
                Notes = model.Notes?.Select(_orderNoteMapper.Map).ToList() ?? new List<OrderNoteDto>()
            };

            return await _httpClient.Post<TargetNotesDto, bool>(nameof(SaveOrderNote), request);
        }

        public async Task<IList<ShipOrderLtlPalletsInfoModel>> NeedCreatePallets(IList<long> ids)
        {
            var result = await _httpClient.PostList<IdsModel, ShipOrderLtlPalletsInfoModel>(
                nameof(NeedCreatePallets),
                new IdsModel { Ids = ids });

            // Only results that have packing lines are linked. The linking changes those objects
            // in place, so the list returned below carries the links.
            foreach (var item in result.List.Where(x => x.PackingItems?.Count > 0))
            {
                MapPackingItems(item.PackingItems);
            }

            return result.List.ToList();
        }

        public async Task<bool> SaveLtlPallets(SaveShipOrderLtlPalletsModel model)
        {
            // The model is sent unchanged.
            return await _httpClient.Post<SaveShipOrderLtlPalletsModel, bool>(nameof(SaveLtlPallets), model);
        }

        public async Task<IList<OrderUnReserveResult>> UnReserveOrders(IList<long> ids)
        {
            // One un-reserve result per order comes back.
            var list = await _httpClient.PostList<IdsModel, OrderUnReserveResult>(
                nameof(UnReserveOrders),
                new IdsModel { Ids = ids });

            return list.List.ToList();
        }

        public async Task<IList<long>> MergeShipOrders(IList<long> ids)
        {
            // The server returns the ids of the ship orders that result from the merge.
            var list = await _httpClient.PostList<IdsModel, long>(nameof(MergeShipOrders), new IdsModel { Ids = ids });

            return list.List.ToList();
        }

        public async Task<bool> ReSyncToECommerce(IList<long> shipOrderIds)
        {
            var response = await _httpClient.Post<IdsModel, bool>(nameof(ReSyncToECommerce), new IdsModel { Ids = shipOrderIds });
            return response;
        }

        public async Task<IList<ShipOrderRelationsDto>> ShipByPallets(IList<long> palletIds)
        {
            var ids = new IdsModel { Ids = palletIds };
            // Returns the relations the server reports for the pallets it ships.
            var response = await _httpClient.PostList<IdsModel, ShipOrderRelationsDto>(nameof(ShipByPallets), ids);

            return response.List.ToList();
        }

        public async Task<IList<long>> GetShippedOrdersByTransfer(long transferOrderId)
        {
            // Uses a GET list call with the transfer order id as a parameter.
            var response = await _httpClient.GetList<object, long>(
                nameof(GetShippedOrdersByTransfer),
                new { TransferOrderId = transferOrderId });

            return response.List.ToList();
        }

        /// <summary>
        /// The past-due check of the order with this number: whether it may ship and why.
        /// </summary>
        public async Task<PastDueOrderValidationDetailsDto> GetPastDueOrderValidationDetails(string shipOrderNumber)
        {
            // Sent by order number rather than id, as is the override call below.
            return await _httpClient.Get<object, PastDueOrderValidationDetailsDto>(
                nameof(GetPastDueOrderValidationDetails),
                new { ShipOrderNumber = shipOrderNumber });
        }

        /// <summary>
        /// Asks to ship the order with this number past the customer's account lock.
        /// </summary>
        public async Task<OMS.Domain.Models.Customer.OrderShippingOverrideResult> OverrideOrderShippingAccountLock(string shipOrderNumber, OrderShippingOverrideRequest request)
        {
            // The request's four values are copied into the anonymous body by name, next to the
            // order number.
            return await _httpClient.Post<object, OMS.Domain.Models.Customer.OrderShippingOverrideResult>(
                nameof(OverrideOrderShippingAccountLock),
                new
                {
                    ShipOrderNumber = shipOrderNumber,
                    request.AccountLockOption,
                    request.CreatedByUserId,
                    request.ManagerApproval,
                    request.OverrideReason
                });
        }

        /// <summary>
        /// The order units the ship order ships: one per source order and customer PO, with its
        /// sold-to.
        /// </summary>
        public async Task<IList<ShipOrderUnit>> GetOrderUnitsForShipOrder(long shipOrderId)
        {
            // Returns the server's units as a new list.
            var response = await _httpClient.GetList<object, ShipOrderUnit>(
                nameof(GetOrderUnitsForShipOrder),
                new { ShipOrderId = shipOrderId });

            return response.List.ToList();
        }

        public async Task<IList<NameDto>> GetTransferOrderRelatedShipOrders(long transferOrderId)
        {
            var response = await _httpClient.GetList<object, NameDto>(
                nameof(GetTransferOrderRelatedShipOrders),
                new { TransferOrderId = transferOrderId });

            return response.List.ToList();
        }

        public async Task<int> LoadShippingItemsCountByPallets(IList<long> palletIds)
        {
            var ids = new IdsModel { Ids = palletIds };
            // The server returns a single count for all the given pallets together.
            var response = await _httpClient.Post<IdsModel, int>(nameof(LoadShippingItemsCountByPallets), ids);

            return response;
        }

        public async Task<IList<NameDto>> LoadByNumbers(IList<string> numbers)
        {
            // The numbers list itself is the request body, with no wrapper model.
            var response = await _httpClient.PostList<IList<string>, NameDto>(nameof(LoadByNumbers), numbers);
            return response.List.ToList();
        }

        public async Task<CheckShipOrderHoldModel> CheckShipOrderHold(CheckShipOrderHoldContract model)
        {
            // A null response is replaced by an empty model, so callers never receive null here.
            var response = await _httpClient.Post<CheckShipOrderHoldContract, CheckShipOrderHoldModel>(
                nameof(CheckShipOrderHold), model) ?? new CheckShipOrderHoldModel();

            return response;
        }

        public async Task<ShipOrderStatisticsModel> GetShipOrderStatisticsAsync()
        {
            // A literal endpoint name, because the C# name, with its Async suffix, differs from
            // the endpoint. This call sends no parameters.
            var response = await _httpClient.Get<ShipOrderStatisticsModel>("GetShipOrderStatisticsForUser");

            return response;
        }
        
        public async Task<IList<SaleOrdersAvailabilityDto>> CheckAvailabilityShipOrders(IList<long> ids)
        {
            var response = await _httpClient.PostList<IdsModel, SaleOrdersAvailabilityDto>(
                nameof(CheckAvailabilityShipOrders),
                new IdsModel { Ids = ids });

            return response.List.ToList();
        }

        public async Task<bool> ResendShippedMessage(IList<long> ids)
        {
            // Returns the server's boolean answer for all the ids together.
            var response = await _httpClient.Post<IdsModel, bool>(
                nameof(ResendShippedMessage),
                new IdsModel { Ids = ids });

            return response;
        }

        /// <summary>
        /// True when none of the sale orders' ship orders is shipped or transferred yet.
        /// </summary>
        public async Task<bool> IsNotShippedOrTransferred(IList<long> saleOrderIds)
        {
            // Sends sale order ids, not ship order ids.
            return await _httpClient.Post<IdsModel, bool>(nameof(IsNotShippedOrTransferred), new IdsModel { Ids = saleOrderIds });
        }

        public async Task<IList<IdQtyDto>> LoadShipOrdersPalletCount(IList<long> shipOrderIds)
        {
            // Returns one id–quantity pair per ship order, uncopied.
            var response = await _httpClient.PostList<IdsModel, IdQtyDto>(
                nameof(LoadShipOrdersPalletCount),
                new IdsModel { Ids = shipOrderIds });

            return response.List;
        }

        public async Task<bool> SaveShipOrderPalletsCount(long shipOrderId, decimal palletCount)
        {
            // The ship order id and count reuse IdQtyDto, with the count in Qty.
            var response = await _httpClient.Post<IdQtyDto, bool>(
                nameof(SaveShipOrderPalletsCount),
                new IdQtyDto { Id = shipOrderId, Qty = palletCount });

            return response;
        }

        public async Task<NeedToGenerateShipOrderPalletsModel> NeedToGeneratePallets(IList<long> shipOrderIds)
        {
            // A single model answers for all the given ids.
            var response = await _httpClient.Post<IdsModel, NeedToGenerateShipOrderPalletsModel>(
                nameof(NeedToGeneratePallets),
                new IdsModel { Ids = shipOrderIds });

            return response;
        }

        public async Task<IList<CloseAndCreateSaleOrderResult>> CloseAsync(IList<long> shipOrderIds, Guid actionIdentifier)
        {
            // The literal name is needed because the method is named CloseAsync. The action
            // identifier goes with the ids in one request.
            var response = await _httpClient.PostList<BulkCloseShipOrderModel, CloseAndCreateSaleOrderResult>(
                "Close",
                new BulkCloseShipOrderModel { Ids = shipOrderIds, ActionIdentifier = actionIdentifier });

            return response.List;
        }

        public async Task<IList<CloseAndCreateSaleOrderResult>> CloseAndCreateSaleOrderAsync(
            IList<long> shipOrderIds,
            Guid actionIdentifier)
        {
            // Same request as CloseAsync, sent to the endpoint that also creates sale orders.
            var response = await _httpClient.PostList<BulkCloseShipOrderModel, CloseAndCreateSaleOrderResult>(
                "CloseAndCreateSaleOrder",
                new BulkCloseShipOrderModel { Ids = shipOrderIds, ActionIdentifier = actionIdentifier });

            return response.List;
        }

        /// <summary>
        /// Loads the packing lines of a ship order, linked to their parents as in a loaded order.
        /// </summary>
        public async Task<IList<ShipOrderPackingItemDto>> GetPackingItems(long? shipOrderId)
        {
            var response = await _httpClient.GetList<object, ShipOrderPackingItemDto>(nameof(GetPackingItems), new { ShipOrderId = shipOrderId });
            // Copied into a new list so the linking below works on the list that is returned.
            var packingItems = response.List.ToList();
            MapPackingItems(packingItems);

            return packingItems;
        }

        public async Task<RecalculateShipOrderPackingItemsResult> RecalculatePackingItemsAsync(
            IList<ShipOrderPackingItemDto> packingItems,
            IList<ShipOrderItemModel> shipOrderItems,
            PalletShipmentModel palletShipment,
            bool recalculatePallets)
        {
            // Packing items are copied, each ship order line is mapped on its own, and the pallet
            // shipment is converted with its Map extension. The flag decides whether pallets are
            // recalculated too.
            var request = new RecalculateShipOrderPackingItemsDto(
                packingItems.ToList(),
                shipOrderItems.Select(x => _shipOrderMapper.Map(x)).ToList(),
                palletShipment.Map(),
                recalculatePallets);

            // The literal name drops the Async suffix to match the endpoint.
            return await _httpClient.Post<RecalculateShipOrderPackingItemsDto, RecalculateShipOrderPackingItemsResult>(
                "RecalculatePackingItems", request);
        }

        private ShipOrderModel MapEditModel(ShipOrderDto contract)
        {
            // The mapper produces the base model. The steps below then set, or replace, the nested
            // parts the base mapping leaves to this method.
            var model = _shipOrderMapper.Map(contract);
            model.PhoneContactCard = _customerMapper.MapContactCard(contract.PhoneContactCard);
            // Lines and expenses are replaced only when the DTO has them; otherwise the model
            // keeps whatever the mapper gave it.
            if (contract.ShipOrderItems != null)
            {
                model.ShipOrderItems = contract.ShipOrderItems.Select(_shipOrderMapper.Map).ToList();
            }

            if (contract.Expenses != null)
            {
                model.Expenses = contract.Expenses.Select(_shipOrderMapper.Map).ToList();
            }

            model.ItemsInventoryInfo = contract.ItemsInventoryInfo;
            model.CustomerShippingAddress = contract.CustomerShippingAddress;
            // The model takes the DTO's own packing list, so the linking below also changes the
            // DTO's items.
            model.PackingItems = contract.PackingItems;

            if (model.PackingItems?.Count > 0)
            {
                MapPackingItems(model.PackingItems);
            }

            // Both addresses must exist before their names can be compared.
            if (model.OrderShippingAddress != null && model.CustomerShippingAddress != null)
            {
                // The names are compared ignoring case with invariant culture, so "Main Dock" and
                // "main dock" match. A null order address name gives false through the ?? and
                // leaves SaveAsDefault unchanged.
                if (model.OrderShippingAddress.Name?.Equals(model.CustomerShippingAddress.Name, StringComparison.InvariantCultureIgnoreCase) ?? false)
                {
                    // When the names match, the order address's default flag follows the
                    // customer's address.
                    model.OrderShippingAddress.SaveAsDefault = model.CustomerShippingAddress.IsDefault;
                }
            }

            return model;
        }

        private void MapPackingItems(IList<ShipOrderPackingItemDto> packingItems)
        {
            // Only saved lines (those with an Id) are touched; unsaved ones keep their current
            // identifier and parent. The list is changed in place.
            foreach (var packingItem in packingItems.Where(c => c.Id.HasValue))
            {
                // A new Guid is assigned on every call, so mapping the same list twice gives its
                // lines new identifiers.
                packingItem.UniqueIdentifier = Guid.NewGuid();

                if (packingItem.ParentPackingItemId.HasValue)
                {
                    packingItem.ParentPackingItem = packingItems.FirstOrDefault(x => x.Id == packingItem.ParentPackingItemId);
                }
            }
        }
    }
}
