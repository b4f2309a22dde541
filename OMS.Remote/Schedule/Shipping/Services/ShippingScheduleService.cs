/*
 * Client-side service for the shipping schedule. Each method sends one request to a named endpoint
 * on a shared HttpApiClient, whose root segments the constructor sets once. Search and
 * LoadZonesInfo map the returned DTOs through ShippingSchedulingMapper, while the other loaders
 * return the DTOs as received. The Assign methods build one entry per distinct document or ship
 * order, and AssignPickers builds one per ship order and picker pair. UpdateCarrier and
 * UpdatePicker reuse AssignCarrier and AssignPickers, and LoadBySaleOrderIds reuses Search with a
 * filter that asks for every row.
 */
using OMS.Core.Base;
using OMS.Models.Schedule.Common.Filters;
using OMS.Models.Schedule.Common.ScheduleZone;
using OMS.Models.Schedule.Shipping;
using OMS.Models.Schedule.Shipping.Contracts;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Filter;
using OMS.Remote.Services.Interfaces;
using OMS.Schedule.Shipping.Mappers;
using OMS.Schedule.Shipping.Models;
using OMS.Schedule.Common.Models.ShippingZone;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Models.Schedule.Common;

namespace OMS.Schedule.Shipping.Services
{
    /// <summary>
    /// Search, ResolveIds, ResolveDocumentIds and the counter loaders all post the same
    /// ShippingScheduleFilter, so one filter drives the list, its id sets and its counters.
    /// </summary>
    public class ShippingScheduleService : ISearchService<ShipOrderScheduleListItemModel, ShippingScheduleFilter>
    {
        #region Dependencies

        private readonly ShippingSchedulingMapper _shippingSchedulingMapper;
        private readonly HttpApiClient _httpClient;
        #endregion

        public ShippingScheduleService(ShippingSchedulingMapper shippingSchedulingMapper, HttpApiClient httpApiClient)
        {
            _shippingSchedulingMapper = shippingSchedulingMapper;
            _httpClient = httpApiClient;

            // This is set in the constructor because every call below passes only its last path
            // segment; the injected client instance itself is changed.
            _httpClient.SetRootSegments("Schedule", "ShippingScheduling");
        }

        public async Task<IList<ShipOrderScheduleListItemModel>> Search(ShippingScheduleFilter filter)
        {
            // If the filter gives no search cancellation source, default is passed, and the
            // request cannot be cancelled through the filter.
            var list = await _httpClient.PostList<ShippingScheduleFilter, ShippingSchedulingDto>(
                "Search",
                filter,
                cancellationToken: filter.GetSearchCancellationToken()?.Token ?? default);
            
            var dtos = list.List;

            // Each DTO becomes one list item, in the same order; an empty result gives an empty
            // list.
            return dtos.Select(_shippingSchedulingMapper.MapListItem).ToList();
        }

        public async Task<IList<long>> ResolveIds(ShippingScheduleFilter filter)
        {
            // No cancellation token is passed here, unlike in Search, so cancelling the filter's
            // search source does not affect this request.
            var list = await _httpClient.PostList<ShippingScheduleFilter, long>(
                "ResolveIds",
                filter);

            return list.List.ToList();
        }

        public async Task<IList<IdTypeModel>> ResolveDocumentIds(ShippingScheduleFilter filter)
        {
            var list = await _httpClient.PostList<ShippingScheduleFilter, IdTypeModel>(
                "ResolveDocumentIds",
                filter);

            return list.List.ToList();
        }

        public async Task<IList<ShipOrderScheduleListItemModel>> LoadBySaleOrderIds(IList<long> saleOrderIds)
        {
            // Skip 0 with Take int.MaxValue and ViewAll set asks for all matching rows of the
            // given sale orders in one page.
            var filter = new ShippingScheduleFilter
            {
                SaleOrderIds = saleOrderIds,
                Bucket = (ShipOrderSchedulingBucket)(-1),
                Skip = 0,
                Take = int.MaxValue,
                ViewAll = true
            };

            return await Search(filter);
        }

        public async Task<IList<ShipOrderRestrictionEntryDto>> LoadRestrictions(IList<long> shipOrderIds)
        {
            var list = await _httpClient.PostList<IdsModel, ShipOrderRestrictionEntryDto>(
                "LoadRestrictions",
                new IdsModel() { Ids = shipOrderIds });

            return list.List.ToList();
        }

        public async Task<ShippingScheduleCountDto> LoadCounters(ShippingScheduleFilter filter)
        {
            // This uses the filter's counter cancellation source rather than the search source
            // used by Search and LoadZonesInfo.
            return await _httpClient.Post<ShippingScheduleFilter, ShippingScheduleCountDto>(
                "LoadCounters",
                filter,
                cancellationToken: filter.GetCounterCancellationToken()?.Token ?? default);
        }

        public async Task<IList<DocumentTagCounterDto>> LoadTagCounters(ShippingScheduleFilter filter)
        {
            var list = await _httpClient.PostList<ShippingScheduleFilter, DocumentTagCounterDto>(
                "LoadTagCounters",
                filter);

            // The list is returned as the client gave it, without the ToList copy that the other
            // loaders make.
            return list.List;
        }

        public async Task<IList<NameCountDto>> LoadAttentionNeededReasonCounters(ShippingScheduleFilter filter)
        {
            var list = await _httpClient.PostList<ShippingScheduleFilter, NameCountDto>(
                "LoadAttentionNeededReasonCounters",
                filter);

            return list.List;
        }

        public async Task<IList<ScheduleZoneInfoModel>> LoadZonesInfo(ShippingScheduleFilter filter)
        {
            var list = await _httpClient.PostList<ShippingScheduleFilter, ScheduleZoneInfoDto>(
                "LoadZonesInfo",
                filter,
                cancellationToken: filter.GetSearchCancellationToken()?.Token ?? default);

            // Each zone DTO is mapped to a ScheduleZoneInfoModel, one by one; the request shares
            // the search token with Search.
            return list.List.Select(_shippingSchedulingMapper.Map).ToList();
        }

        public async Task<bool> ScheduleShipping(IList<ShippingPlanModel> models, bool needToCreateRoute)
        {
            // All plans go into one bulk contract with a single NeedToCreateRoute flag, so the
            // flag applies to the whole batch.
            var dto = new BulkScheduleShippingContract
            {
                List = new List<ScheduleShippingContract>(),
                NeedToCreateRoute = needToCreateRoute
            };

            foreach (var model in models)
            {
                // At most one of the two ids is set. A sale order fills SaleOrderId and a transfer
                // order fills TransferOrderId; a null Order or any other type leaves both null.
                // For example, an Order of type TransferOrder with Id 42 gives TransferOrderId 42
                // and SaleOrderId null.
                long? saleOrderId = null;
                if (model.Order is { BusinessObjectType: BusinessObjectType.SaleOrder })
                {
                    saleOrderId = model.Order.Id;
                }

                long? transferOrderId = null;
                if (model.Order is { BusinessObjectType: BusinessObjectType.TransferOrder })
                {
                    transferOrderId = model.Order.Id;
                }

                // Every model needs a ShipOrder with an Id. A null ShipOrder or Id throws while
                // the contract is being built, so nothing is posted. Truck type, driver and zone
                // may be missing and are then sent as null.
                dto.List.Add(new ScheduleShippingContract
                {
                    TransferOrderId = transferOrderId,
                    SaleOrderId = saleOrderId,
                    ShipOrderId = model.ShipOrder.Id!.Value,
                    TruckTypeId = model.TruckType?.Id,
                    DriverId = model.Driver?.Id,
                    ShippingZoneId = model.ShippingZone?.Id,
                    Stop = model.StopName,
                    Date = model.Date
                });
            }

            return await _httpClient.Post<BulkScheduleShippingContract, bool>("ScheduleShipping", dto);
        }

        public async Task<bool> AssignShippingZone(IList<IdTypeModel> documents, long? shippingZoneId)
        {
            var dto = new ListContract<AssignShippingZoneScheduleModel>
            {
                List = new List<AssignShippingZoneScheduleModel>()
            };

            // Distinct drops repeated documents as judged by IdTypeModel's equality, so each
            // document gets one entry. A null zone id is sent unchanged on every entry.
            foreach (var document in documents.Distinct())
            {
                dto.List.Add(new AssignShippingZoneScheduleModel()
                {
                    EntityId = document.Id,
                    EntityType = document.BusinessObjectType,
                    ShippingZoneId = shippingZoneId
                });
            }

            return await _httpClient.Post<ListContract<AssignShippingZoneScheduleModel>, bool>("AssignShippingZone", dto);
        }

        public async Task<bool> AssignCarrier(IList<long> shipOrderIds, long? carrierId)
        {
            var dto = new ListContract<AssignCarrierScheduleModel>
            {
                List = new List<AssignCarrierScheduleModel>()
            };

            // Duplicates are removed into a new list, and the caller's list is left as it was. An
            // empty list still posts an empty contract.
            shipOrderIds = shipOrderIds.Distinct().ToList();

            foreach (var shipOrderId in shipOrderIds)
            {
                dto.List.Add(new AssignCarrierScheduleModel()
                {
                    ShipOrderId = shipOrderId,
                    CarrierId = carrierId
                });
            }

            return await _httpClient.Post<ListContract<AssignCarrierScheduleModel>, bool>("AssignCarrier", dto);
        }

        public async Task<bool> AssignPickers(IList<long> shipOrderIds, IList<long> pickerIds)
        {
            var dto = new ListContract<AssignPickerScheduleModel>
            {
                List = new List<AssignPickerScheduleModel>()
            };

            shipOrderIds = shipOrderIds.Distinct().ToList();
            pickerIds = pickerIds.Distinct().ToList();

            // Builds every ship order and picker pair. For example, ship orders [5, 5, 7] and
            // pickers [1, 2] become [5, 7] × [1, 2], which gives four entries. If either list is
            // empty, no entries are added.
            foreach (var shipOrderId in shipOrderIds)
            {
                foreach (var pickerId in pickerIds)
                {
                    dto.List.Add(new AssignPickerScheduleModel()
                    {
                        ShipOrderId = shipOrderId,
                        PickerId = pickerId,
                    });
                }
            }

            return await _httpClient.Post<ListContract<AssignPickerScheduleModel>, bool>("AssignPickers", dto);
        }

        public async Task<bool> AssignTruckType(IList<IdTypeModel> documents, long? truckTypeId)
        {
            var dto = new ListContract<AssignTruckTypeScheduleModel>
            {
                List = new List<AssignTruckTypeScheduleModel>()
            };

            // Follows the same pattern as AssignShippingZone: one entry per distinct document,
            // each carrying the same truck type id, which may be null.
            foreach (var document in documents.Distinct())
            {
                dto.List.Add(new AssignTruckTypeScheduleModel()
                {
                    EntityId = document.Id,
                    EntityType = document.BusinessObjectType,
                    TruckTypeId = truckTypeId
                });
            }

            return await _httpClient.Post<ListContract<AssignTruckTypeScheduleModel>, bool>("AssignTruckType", dto);
        }

        public async Task<bool> AssignDriver(IList<IdTypeModel> documents, long? driverId)
        {
            var dto = new ListContract<AssignDriverScheduleModel>
            {
                List = new List<AssignDriverScheduleModel>()
            };

            // Each distinct document gets one entry, and all entries carry the same driver id,
            // which may be null.
            foreach (var document in documents.Distinct())
            {
                dto.List.Add(new AssignDriverScheduleModel()
                {
                    EntityId = document.Id,
                    EntityType = document.BusinessObjectType,
                    DriverId = driverId
                });
            }

            return await _httpClient.Post<ListContract<AssignDriverScheduleModel>, bool>("AssignDriver", dto);
        }

        public async Task<bool> UpdateStampFields(int? truckTypeId, int? driverId, int? shippingZoneId, IList<long> ids)
        {
            return await _httpClient.Post<object, bool>("UpdateStampFields",
                new { TruckTypeId = truckTypeId, DriverId = driverId, ShippingZoneId = shippingZoneId, Ids = ids });
        }

        public async Task<bool> DeleteSchedulings(IList<long> orderIds)
        {
            return await _httpClient.Post<IdsModel, bool>(
                "DeleteSchedulings",
                new IdsModel()
                {
                    Ids = orderIds
                });
        }

        public async Task<bool> SaveDocumentRoutingPlanning(IdTypeModel document, long? shippingZoneId, System.DateTime? requestedPickupDate)
        {
            // The document, zone and requested pickup date are wrapped in one model; any nullable
            // value is sent as null.
            return await _httpClient.Post<SaveDocumentRoutingPlanningModel, bool>("SaveDocumentRoutingPlanning",
                new SaveDocumentRoutingPlanningModel
                {
                    Document = document,
                    ShippingZoneId = shippingZoneId,
                    RequestedPickupDate = requestedPickupDate
                });
        }

        public async Task<DocumentRoutingStateDto> LoadDocumentRoutingState(BusinessObjectType entityType, long entityId)
        {
            // This uses Get rather than Post, with the entity type and id carried in an anonymous
            // object.
            return await _httpClient.Get<object, DocumentRoutingStateDto>("LoadDocumentRoutingState", new
            {
                entityType = entityType,
                entityId = entityId
            });
        }

        public async Task<IList<ScheduleShippingItemDto>> LoadScheduleItems(IList<long> orderIds, bool groupByShipOrder)
        {
            var contract = new LoadScheduleItemsModel
            {
                Ids = orderIds,
                GroupByShipOrder = groupByShipOrder,
            };

            // The contract is passed under the IdsModel type argument, so LoadScheduleItemsModel
            // must be assignable to IdsModel.
            return (await _httpClient.PostList<IdsModel, ScheduleShippingItemDto>(
                "LoadScheduleItems",
                contract)).List.ToList();
        }

        /// <summary>
        /// Sends one scheduled item (its ship order items) to picking.
        /// </summary>
        public async Task<bool> AddToPick(ShipOrderScheduleItemDto model)
        {
            return await _httpClient.Post<ShipOrderScheduleItemDto, bool>(nameof(AddToPick), model);
        }

        /// <summary>
        /// Recomputes the statuses of the ship orders of the given ship order items.
        /// </summary>
        public async Task<bool> UpdateShipOrderStatusesForOrdersInList(IList<long> shipOrderItemIds)
        {
            return await _httpClient.Post<IdsModel, bool>(nameof(UpdateShipOrderStatusesForOrdersInList), new IdsModel { Ids = shipOrderItemIds });
        }

        /// <summary>
        /// Recomputes the statuses of the ship orders.
        /// </summary>
        public async Task<bool> UpdateStatuses(IList<long> shipOrderIds)
        {
            return await _httpClient.Post<IdsModel, bool>(nameof(UpdateStatuses), new IdsModel { Ids = shipOrderIds });
        }

        /// <summary>
        /// Reserves the items of the rows' ship orders. When the reservation data changed since
        /// the rows were loaded (warehouses or units of measure no longer used), nothing is
        /// reserved and ObsoletedReservationException names them.
        /// </summary>
        public async Task BulkReserveItems(IList<ShipOrderScheduleListItemModel> models)
        {
            // Rows without a ship order or without its Id are skipped, and repeated ship orders
            // are sent once. For example, rows for ship orders 10, 10 and none give Ids [10].
            var ids = models.Where(x => x.ShipOrder?.Id != null).Select(x => x.ShipOrder.Id.Value).Distinct().ToList();
            var result = await _httpClient.Post<IdsModel, BulkReserveItemsResult>(nameof(BulkReserveItems), new IdsModel { Ids = ids });
            // A null result, or obsoleted lists that are null or empty, return normally; only a
            // non-empty list of either kind throws.
            if (result != null && (result.ObsoletedWarehouseIds?.Count > 0 || result.ObsoletedUnitOfMeasureIds?.Count > 0))
            {
                throw new OMS.Utils.Exceptions.ObsoletedReservationException(result.ObsoletedWarehouseIds, result.ObsoletedUnitOfMeasureIds);
            }
        }

        public async Task<IList<ScheduleShippingItemDto>> LoadBySaleOrder(long saleOrderId)
        {
            // This is sent as a Get with the sale order id, and the returned schedule items are
            // copied into a new list.
            return (await _httpClient.GetList<object, ScheduleShippingItemDto>(
                "LoadBySaleOrder",
                new { saleOrderId = saleOrderId })).List.ToList();
        }

        /// <summary>
        /// Sets one carrier on the listed entries; same request as AssignCarrier.
        /// </summary>
        public async Task<bool> UpdateCarrier(ShippingSchedulesUpdateCarrierDto dto)
        {
            // The ShippingScheduleIds go in as ship order ids, so duplicates among them are
            // dropped there as well.
            return await AssignCarrier(dto.ShippingScheduleIds, dto.CarrierId);
        }

        /// <summary>
        /// Sets one picker on the listed entries; same request as AssignPickers.
        /// </summary>
        public async Task<bool> UpdatePicker(ShippingSchedulesUpdatePickerDto dto)
        {
            // The single PickerId becomes a one-item picker list, so there is one entry per
            // distinct schedule id.
            return await AssignPickers(dto.ShippingScheduleIds, new List<long> { dto.PickerId });
        }
    }
}
