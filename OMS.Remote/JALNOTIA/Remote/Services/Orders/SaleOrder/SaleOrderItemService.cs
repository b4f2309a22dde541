/*
 * Forwards sale order item operations to a remote HTTP API and converts between client models and
 * wire DTOs. The constructor sets the route root on the injected client, so each method passes
 * only its final action name. Each method packs its arguments into a request model or an anonymous
 * object and sends it with Get, Post or PostList. It then returns the response as is, unwraps the
 * List of a ListResponseModel, or passes results through the sale order item, tag and note
 * mappers. Search, LoadByIds and LoadBySaleOrderIds all call the same Search endpoint and differ
 * only in the filter they build.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.Orders;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.SaleOrders.Save;
using OMS.ECommerce.Models.EcpRemoteApi.Orders.Commission;
using OMS.Models.Shared;
using OMS.Models.Shared.Actions;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.Filter.SaleOrder;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.SaleOrder.BulkActions;
using OMS.Models.Shared.SaleOrder.CreateNewSaleOrderItem;
using OMS.Models.Shared.SaleOrder.CreateRequirements;
using OMS.Models.Shared.SaleOrder.Lots;
using OMS.Models.Shared.SaleOrder.ReserveInfo;
using OMS.Models.Shared.Tags;
using OMS.Remote.Mappers;
using OMS.Remote.Mappers.SaleOrder;
using OMS.Remote.Services.Interfaces;
using OMS.Server.ApiResponse.Shared.Models;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Item;
using OMS.Domain.Models.ProductionRequest;

namespace OMS.Remote.Services.Orders.SaleOrder
{
    /// <summary>
    /// Search fulfils the ISearchService contract and sends a caller-built filter unchanged; the
    /// LoadBy methods below build their own filters for the same endpoint.
    /// </summary>
    public class SaleOrderItemService : ISearchService<SaleOrderItemListDto, SaleOrderItemFilter>
    {
        /// <summary>
        /// Every method routes through this client, and its root segments are set once in the
        /// constructor.
        /// </summary>
        private readonly HttpApiClient _httpClient;
        private readonly SaleOrderItemMapper _saleOrderItemMapper;
        private readonly OrderTagMapper _orderTagMapper;
        private readonly OrderNoteMapper _orderNoteMapper;

        public SaleOrderItemService(HttpApiClient httpApiClient, SaleOrderItemMapper saleOrderItemMapper, OrderTagMapper orderTagMapper, OrderNoteMapper orderNoteMapper)
        {
            _httpClient = httpApiClient;
            _saleOrderItemMapper = saleOrderItemMapper;
            _orderTagMapper = orderTagMapper;
            _orderNoteMapper = orderNoteMapper;
            // The segments are set on the injected client instance, so later requests through it
            // start at SaleOrder/SaleOrderItem. Without this call, action names such as
            // "ReserveItems" would resolve against whatever root the client already had.
            _httpClient.SetRootSegments(new object[] { "SaleOrder", "SaleOrderItem" });
        }

        /// <summary>
        /// The store front an item is sold from for a customer in a store, or null when the store
        /// sets none.
        /// </summary>
        public async Task<OMS.Models.Shared.Warehouse.WarehouseDto> GetStoreFrontInfo(long? warehouseId, long itemId, long? customerId)
        {
            // The anonymous object supplies the GET query values. Null warehouseId and customerId
            // are passed as they are. nameof keeps the action name equal to the method name.
            return await _httpClient.Get<object, OMS.Models.Shared.Warehouse.WarehouseDto>(nameof(GetStoreFrontInfo), new { warehouseId, itemId, customerId });
        }

        /// <summary>
        /// The shelf labels of an item in a unit of measure.
        /// </summary>
        public async Task<IList<OMS.Reports.DataSources.ItemDiscountLabelDataSourceRow>> GetShelfLabels(OMS.Models.Shared.Item.ShelfLabelDataSourceRequest request)
        {
            // The server's rows come back wrapped in a list response; ToList copies them into a
            // new list for the caller.
            var result = await _httpClient.PostList<OMS.Models.Shared.Item.ShelfLabelDataSourceRequest, OMS.Reports.DataSources.ItemDiscountLabelDataSourceRow>(nameof(GetShelfLabels), request);
            return result.List.ToList();
        }

        /// <summary>
        /// The endpoint takes a list of ids, so the single id is wrapped in a one-element Ids list
        /// together with the action whose connected objects are wanted.
        /// </summary>
        public async Task<IList<ConnectedObjectDto>> LoadConnectedObjects(long id, ActionType action)
        {
            var model = new LoadConnectedObjectsModel
            {
                Ids = new List<long> { id },
                Action = action
            };
            var response = await _httpClient.PostList<LoadConnectedObjectsModel, ConnectedObjectDto>("LoadConnectedObjects", model);
            return response.List;
        }

        /// <summary>
        /// The cost travels in the Rate field of the same model UpdateRate sends. PriceLevelType,
        /// UnitOfMeasureId and WarehouseId stay at their defaults, and the id is sent as
        /// OrderItemId.
        /// </summary>
        public async Task<bool> UpdateItemCost(long purchaseOrderItemId, decimal? itemCost)
        {
            var model = new UpdateItemRateModel
            {
                OrderItemId = purchaseOrderItemId,
                Rate = itemCost
            };
            return await _httpClient.Post<UpdateItemRateModel, bool>("UpdateItemCost", model);
        }

        public async Task<bool> BulkUpdateStatus(IList<UpdateSaleOrderItemStatusModel> models)
        {
            return await _httpClient.Post<IList<UpdateSaleOrderItemStatusModel>, bool>("BulkUpdateStatus", models);
        }

        /// <summary>
        /// Unit of measure and warehouse default to null and are then sent as null, so the server
        /// receives only the item, rate and price level.
        /// </summary>
        public async Task<bool> UpdateRate(long saleOrderItemId, decimal? rate, PriceLevelType priceLevelType, long? unitOfMeasureId = null, long? warehouseId = null)
        {
            var model = new UpdateItemRateModel
            {
                OrderItemId = saleOrderItemId,
                Rate = rate,
                PriceLevelType = priceLevelType,
                UnitOfMeasureId = unitOfMeasureId,
                WarehouseId = warehouseId
            };
            return await _httpClient.Post<UpdateItemRateModel, bool>("UpdateRate", model);
        }

        public async Task<IList<SaleOrderItemModel>> LoadItems(long saleOrderId, IList<long> itemIds)
        {
            // Id carries the sale order and ChildIds the item ids within it, so a single request
            // loads a chosen subset of one order's lines.
            var model = new IdModelWithChild
            {
                Id = saleOrderId,
                ChildIds = itemIds
            };
            ListResponseModel<SaleOrderItemDto> response = await _httpClient.PostList<IdModelWithChild, SaleOrderItemDto>("LoadItems", model);
            // The DTO list is copied to an array and cast to IList, which fixes which Map overload
            // handles it. The mapped result is then copied to an array again.
            return _saleOrderItemMapper.Map((IList<SaleOrderItemDto>)response.List.ToArray()).ToArray();
        }

        public async Task<IList<SaleOrderItemModel>> LoadItemsByOrderIds(IList<long> saleOrderIds)
        {
            // Same DTO-to-model path as LoadItems, but it loads the lines of several orders at
            // once by order id.
            ListResponseModel<SaleOrderItemDto> response = await _httpClient.PostList<IdsModel, SaleOrderItemDto>("LoadItemsByOrderIds", new IdsModel { Ids = saleOrderIds });
            return _saleOrderItemMapper.Map((IList<SaleOrderItemDto>)response.List.ToArray()).ToArray();
        }

        public async Task<UomSaleItem> ConvertMeasures(UomSaleItem measure, UomObject fromMeasure)
        {
            // Both the item's measure and the measure it is converted from go to the server, which
            // returns the converted UomSaleItem.
            var model = new ConvertSaleOrderItemMeasures
            {
                Measure = measure,
                FromMeasure = fromMeasure
            };
            return await _httpClient.Post<ConvertSaleOrderItemMeasures, UomSaleItem>("ConvertMeasures", model);
        }

        public async Task<List<UomSaleChildItem>> ConvertChildMeasures(IList<UomSaleChildItem> items, long? newUnitOfMeasureId)
        {
            // All child items are converted in one call to the single target unit; a null target
            // id is sent as null.
            var model = new ConvertSaleOrderChildItemMeasures
            {
                Items = items,
                NewUnitOfMeasureId = newUnitOfMeasureId
            };
            var response = await _httpClient.PostList<ConvertSaleOrderChildItemMeasures, UomSaleChildItem>("ConvertChildMeasures", model);
            return response.List.ToList();
        }

        public async Task<ActionResult<CreateNewObjectResult<NewSaleOrderItemModel, SaleOrderItemInfo>>> CreateByInfo(IList<SaleOrderItemInfo> info, long? customerId, long? warehouseId, long? allocationWarehouseId)
        {
            // Customer, sale warehouse and allocation warehouse are shared by every info entry in
            // the list. The ActionResult wraps the created items alongside their source info.
            var model = new CreateSaleOrderItemsByInfoModel
            {
                CustomerId = customerId,
                WarehouseId = warehouseId,
                AllocationWarehouseId = allocationWarehouseId,
                Info = info
            };
            return await _httpClient.Post<CreateSaleOrderItemsByInfoModel, ActionResult<CreateNewObjectResult<NewSaleOrderItemModel, SaleOrderItemInfo>>>("CreateByInfo", model);
        }

        public async Task<IList<SaleOrderItemModel>> CreateByDoorRequirements(ResolvedRequirementConfigurationSaveModel model)
        {
            // The save model is mapped to the requirement DTO before sending. Note that the
            // endpoint name is "CreateByRequirements", not the method name.
            ResolvedRequirementConfigurationModel dto = _saleOrderItemMapper.Map(model);
            ListResponseModel<SaleOrderItemDto> response = await _httpClient.PostList<ResolvedRequirementConfigurationModel, SaleOrderItemDto>("CreateByRequirements", dto);
            return _saleOrderItemMapper.Map((IList<SaleOrderItemDto>)response.List.ToList());
        }

        public async Task<IList<SaleOrderItemModel>> ResolveItemConfiguration(ResolvedRequirementConfigurationSaveModel model)
        {
            // The mapping is identical to CreateByDoorRequirements; only the endpoint differs. The
            // result comes back through the same DTO-to-model mapping.
            ResolvedRequirementConfigurationModel dto = _saleOrderItemMapper.Map(model);
            ListResponseModel<SaleOrderItemDto> response = await _httpClient.PostList<ResolvedRequirementConfigurationModel, SaleOrderItemDto>("ResolveItemConfiguration", dto);
            return _saleOrderItemMapper.Map((IList<SaleOrderItemDto>)response.List.ToList());
        }

        public async Task<IList<ActualCostDocumentModel>> LoadSaleOrderItemLinkedBillExpenses(IList<long> saleOrderItemIds)
        {
            var model = new IdsModel { Ids = saleOrderItemIds };
            var response = await _httpClient.PostList<IdsModel, ActualCostDocumentModel>("LoadSaleOrderItemLinkedBillExpenses", model);
            return response.List.ToList();
        }

        public async Task<List<long>> UnReserveSaleOrderItems(IList<UnReserveOrderItemContract> models)
        {
            // The server answers with a list of ids, which is copied into a new List.
            var response = await _httpClient.PostList<IList<UnReserveOrderItemContract>, long>("UnReserveSaleOrderItems", models);
            return response.List.ToList();
        }

        public async Task<IList<OrderItemInfoForReserveDto>> LoadSaleOrderItemsInfoForReserve(LoadOrderItemsInfoForReserveModel model)
        {
            var response = await _httpClient.PostList<LoadOrderItemsInfoForReserveModel, OrderItemInfoForReserveDto>("LoadSaleOrderItemsInfoForReserve", model);
            return response.List.ToList();
        }

        public async Task<ReserveItemsResult> ReserveItems(IList<ReserveSaleOrderModel> model)
        {
            // Unlike the list calls, this returns the server's single ReserveItemsResult object
            // directly.
            return await _httpClient.Post<IList<ReserveSaleOrderModel>, ReserveItemsResult>("ReserveItems", model);
        }

        public async Task<bool> BulkResolveNotProcessedOrderItems(BulkResolveSaleOrderItemsModel model)
        {
            return await _httpClient.Post<BulkResolveSaleOrderItemsModel, bool>("BulkResolveNotProcessedOrderItems", model);
        }

        public async Task<IList<CommissionDetailItem>> GetCommissionDetails(long selectedModelId)
        {
            // Uses GET with the id as a query value. The null-conditional chain returns null, not
            // an empty list, when the response or its List is null.
            var response = await _httpClient.GetList<object, CommissionDetailItem>("GetCommissionDetails", new { id = selectedModelId });
            return response?.List?.ToList();
        }

        public async Task<IList<OrderItemCommissionDetailItems>> GetSaleOrderItemsCommissionDetails(IList<long> ids)
        {
            // The raw id list is the request body here, not an IdsModel wrapper. A null response
            // or List yields null.
            var response = await _httpClient.PostList<IList<long>, OrderItemCommissionDetailItems>("GetSaleOrderItemsCommissionDetails", ids);
            return response?.List?.ToList();
        }

        public async Task<FullDescriptionModel> SaveFullDescription(FullDescriptionModel model)
        {
            // On the way out, a null Notes, Descriptions or Tags collection becomes an empty list,
            // so the server always receives three lists. Each element goes through its own mapper.
            var dto = new FullDescriptionDto
            {
                Id = model.Id,
                Notes = model.Notes?.Select(note => _orderNoteMapper.Map(note)).ToList() ?? new List<OrderNoteDto>(),
                Descriptions = model.Descriptions?.Select(description => _saleOrderItemMapper.MapDescription(description)).ToList() ?? new List<OrderDescriptionDto>(),
                Tags = model.Tags?.Select(tag => _orderTagMapper.Map(tag)).ToList() ?? new List<OrderTagDto>()
            };
            // The returned DTO is mapped back element by element. Descriptions use MapDescription
            // going out and Map coming back.
            FullDescriptionDto result = await _httpClient.Post<FullDescriptionDto, FullDescriptionDto>("SaveFullDescription", dto);
            // Here a null collection in the server's answer stays null, unlike the outgoing side,
            // which substitutes empty lists.
            return new FullDescriptionModel
            {
                Id = result.Id,
                Notes = result.Notes?.Select(note => _orderNoteMapper.Map(note)).ToList(),
                Descriptions = result.Descriptions?.Select(description => _saleOrderItemMapper.Map(description)).ToList(),
                Tags = result.Tags?.Select(tag => _orderTagMapper.Map(tag)).ToList()
            };
        }

        public async Task<IList<SaleOrderItemListDto>> Search(SaleOrderItemFilter filter)
        {
            var response = await _httpClient.PostList<SaleOrderItemFilter, SaleOrderItemListDto>("Search", filter);
            return response.List;
        }

        public async Task<IList<SaleOrderItemListDto>> LoadByIds(IList<long> ids)
        {
            // An empty id list returns an empty result without any request. A null list would
            // throw at Count.
            if (ids.Count == 0)
                return new List<SaleOrderItemListDto>();

            // Take is raised to int.MaxValue so the Search endpoint's paging does not cut off any
            // of the requested ids.
            var filter = new SaleOrderItemFilter
            {
                Ids = ids,
                Take = int.MaxValue
            };
            var response = await _httpClient.PostList<SaleOrderItemFilter, SaleOrderItemListDto>("Search", filter);
            return response.List;
        }

        public async Task<IList<SaleOrderItemListDto>> LoadBySaleOrderIds(IList<long> saleOrderIds, bool excludeNotLandedCostItems = false)
        {
            // As in LoadByIds, an empty order id list short-circuits to an empty list without
            // calling the server.
            if (saleOrderIds.Count == 0)
                return new List<SaleOrderItemListDto>();

            // excludeNotLandedCostItems is passed through to the filter and defaults to false,
            // which keeps every item type. Take is raised so that all lines of the listed orders
            // come back.
            var filter = new SaleOrderItemFilter
            {
                SaleOrderIds = saleOrderIds,
                ExcludeNotLandedCostItems = excludeNotLandedCostItems,
                Take = int.MaxValue
            };
            var response = await _httpClient.PostList<SaleOrderItemFilter, SaleOrderItemListDto>("Search", filter);
            // Copies the list with ToList, whereas Search and LoadByIds return response.List
            // itself.
            return response.List.ToList();
        }

        public async Task<IList<long>> Reallocate(IList<IdUomQtyDto> models)
        {
            // Each entry carries an id, unit of measure and quantity; the server returns a list of
            // ids that is copied into a new List.
            var response = await _httpClient.PostList<IList<IdUomQtyDto>, long>("Reallocate", models);
            return response.List.ToList();
        }

        public async Task<IdsModel> ShipSaleOrderItems(ShipSaleOrderItemsModel model)
        {
            return await _httpClient.Post<ShipSaleOrderItemsModel, IdsModel>("ShipSaleOrderItems", model);
        }

        public async Task<IList<ShipSaleOrderByExcelInfo>> BulkShipFromExcel(BulkShipSaleOrderItemsFromExcelModel models)
        {
            // A single model holding the spreadsheet rows is sent, and one
            // ShipSaleOrderByExcelInfo per result comes back.
            var response = await _httpClient.PostList<BulkShipSaleOrderItemsFromExcelModel, ShipSaleOrderByExcelInfo>("BulkShipFromExcel", models);
            return response.List.ToList();
        }

        public async Task<IDictionary<long, IList<string>>> LoadSerialNumbers(IDictionary<long, IList<long>> pairs)
        {
            // The request maps each key to a list of ids, and the answer maps each key to a list
            // of serial number strings.
            return await _httpClient.Post<IDictionary<long, IList<long>>, IDictionary<long, IList<string>>>("LoadSerialNumbers", pairs);
        }

        public async Task<CanAllocateSaleOrderItemsFromSameLotResult> CanAllocateSaleOrderItemsFromSameLot(long? saleOrderId, long? customerId, long? warehouseId, bool checkOtherStores, IList<SaleOrderItemModel> saleOrderItems)
        {
            // GetValueOrDefault turns a null saleOrderId or customerId into 0. For example,
            // customerId null gives CustomerId 0, while WarehouseId keeps its null.
            var contract = new CanAllocateSaleOrderItemsFromSameLotContract
            {
                SaleOrderId = saleOrderId.GetValueOrDefault(),
                CustomerId = customerId.GetValueOrDefault(),
                WarehouseId = warehouseId,
                CheckOtherStores = checkOtherStores,
                SaleOrderItems = (IList<SaleOrderItemDto>)_saleOrderItemMapper.Map(saleOrderItems)
            };
            return await _httpClient.Post<CanAllocateSaleOrderItemsFromSameLotContract, CanAllocateSaleOrderItemsFromSameLotResult>("CanAllocateSaleOrderItemsFromSameLot", contract);
        }

        public async Task<IList<ShortSaleOrderItemInfoDto>> LoadShortItemsInfo(IList<long> ids)
        {
            var response = await _httpClient.PostList<IdsModel, ShortSaleOrderItemInfoDto>("LoadShortItemsInfo", new IdsModel { Ids = ids });
            return response.List.ToList();
        }

        public async Task<bool> UnvoidOrderItems(IList<long> ids)
        {
            // The id list is wrapped in an IdsModel, and the server answers with a single bool.
            return await _httpClient.Post<IdsModel, bool>("UnvoidOrderItems", new IdsModel { Ids = ids });
        }

        /// <summary>
        /// Saves the marker items of a sale order's lines; the server answers with the order's
        /// lines (id and markers) as they stand after the save.
        /// </summary>
        public async Task<IList<SaleOrderItemModel>> SaveOrderMarkers(IList<ItemMarkerWizardResultItemModel> items, bool saveRequired, long saleOrderId)
        {
            // An anonymous object serves as the body, so its property names SaleOrderId,
            // SaveRequired and Items are what the server receives.
            var response = await _httpClient.PostList<object, SaleOrderItemModel>("SaveOrderMarkers", new
            {
                SaleOrderId = saleOrderId,
                SaveRequired = saveRequired,
                Items = items
            });
            return response.List.ToList();
        }
    }
}
