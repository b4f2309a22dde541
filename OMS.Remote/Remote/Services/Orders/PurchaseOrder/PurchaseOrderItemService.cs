/*
 * Acts as a client-side proxy for purchase order item operations. Each method wraps its arguments
 * in a request model and sends it through the injected HttpApiClient. List responses are unwrapped
 * through their List property. PurchaseOrderItemMapper converts data on the way in for
 * ReorderByMarkers and on the way out for the container-load search. The class implements both
 * ISearchService interfaces, so one instance serves the general item search and the search for
 * items that can be linked to a container load.
 */
using OMS.Core.Base;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Models.Shared;
using OMS.Models.Shared.Actions;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.Filter.PurchaseOrder;
using OMS.Models.Shared.PurchaseOrder.CreateNewPurchaseOrderItem;
using OMS.Remote.Mappers.PurchaseOrder;
using OMS.Remote.Services.Interfaces;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.PurchaseOrder;
using PurchaseOrderItemDto = OMS.Models.Shared.PurchaseOrder.PurchaseOrderItemDto;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Models.Shared.PurchaseOrderItem;

namespace OMS.Remote.Services.Orders.PurchaseOrder
{
    public class PurchaseOrderItemService : ISearchService<Models.Shared.PurchaseOrder.PurchaseOrderItemListItemDto, Models.Shared.Filter.PurchaseOrder.PurchaseOrderItemFilter>,
        ISearchService<AvailableToLinkToContainerLoadPurchaseOrderItemModel, AvailableToLinkToContainerLoadPurchaseOrderItemFilter>
    {
        private readonly HttpApiClient _httpClient;
        private readonly PurchaseOrderItemMapper _purchaseOrderItemMapper;

        public PurchaseOrderItemService(HttpApiClient httpClient, PurchaseOrderItemMapper purchaseOrderItemMapper)
        {
            _httpClient = httpClient;
            _purchaseOrderItemMapper = purchaseOrderItemMapper;
            // The constructor sets the root segments on the injected client once, and every later
            // call relies on them to reach the purchase order item routes.
            _httpClient.SetRootSegments("PurchaseOrder", "PurchaseOrderItem");
        }

        public async Task<IList<Models.Shared.PurchaseOrder.PurchaseOrderItemListItemDto>> Search(Models.Shared.Filter.PurchaseOrder.PurchaseOrderItemFilter filter)
        {
            // Passes nameof(Search) as the action name and returns only the List part of the paged
            // response.
            return (await _httpClient.PostList<PurchaseOrderItemFilter, Models.Shared.PurchaseOrder.PurchaseOrderItemListItemDto>(nameof(Search), filter)).List;
        }

        public async Task<IList<PurchaseOrderNumberByItemDto>> LoadPurchaseOrderNumbers(IList<long> purchaseOrderItemIds)
        {
            var filter = new IdsModel { Ids = purchaseOrderItemIds };
            return (await _httpClient.PostList<IdsModel, PurchaseOrderNumberByItemDto>(nameof(LoadPurchaseOrderNumbers), filter)).List;
        }

        
        /// <summary>
        /// Reuses the Search endpoint to fetch specific items by id instead of calling a dedicated
        /// route.
        /// </summary>
        public async Task<IList<Models.Shared.PurchaseOrder.PurchaseOrderItemListItemDto>> LoadByIds(IList<long> ids)
        {
            // An empty id list returns an empty result at once, with no request sent.
            if (ids.Count == 0)
                return [];

            // Skip 0 and Take int.MaxValue keep paging from cutting the result, so passing three
            // ids asks for all three matches in one page.
            var filter = new PurchaseOrderItemFilter { Ids = ids, Skip = 0, Take = int.MaxValue };
            return (await _httpClient.PostList<PurchaseOrderItemFilter, Models.Shared.PurchaseOrder.PurchaseOrderItemListItemDto>(nameof(Search), filter)).List;
        }

        public async Task<IList<ConnectedObjectDto>> LoadConnectedObjects(long id, ActionType action)
        {
            // The request model takes a list of ids, so the single id is wrapped in a one-element
            // list together with the action type.
            return (await _httpClient.PostList<LoadConnectedObjectsModel, ConnectedObjectDto>(nameof(LoadConnectedObjects), new LoadConnectedObjectsModel
            {
                Ids = new List<long> { id },
                Action = action
            })).List;
        }

        public async Task<bool> UpdateItemCost(long purchaseOrderItemId, decimal? itemCost)
        {
            // The nullable cost is sent as the Rate field as given, so a null cost is posted as
            // null.
            return await _httpClient.Post<UpdateItemRateModel, bool>(nameof(UpdateItemCost), new UpdateItemRateModel
            {
                OrderItemId = purchaseOrderItemId,
                Rate = itemCost
            });
        }

        public async Task<CreateNewObjectResult<NewPurchaseOrderItemModel, PurchaseOrderItemInfo>> CreateByInfo(IList<PurchaseOrderItemInfo> info, long? vendorId, long? warehouseId)
        {
            return await _httpClient.Post<CreatePurchaseOrderItemsByInfoModel, CreateNewObjectResult<NewPurchaseOrderItemModel, PurchaseOrderItemInfo>>(nameof(CreateByInfo), new CreatePurchaseOrderItemsByInfoModel
            {
                VendorId = vendorId,
                WarehouseId = warehouseId,
                Info = info
            });
        }

        public async Task<IList<AvailableToLinkToContainerLoadPurchaseOrderItemModel>> Search(AvailableToLinkToContainerLoadPurchaseOrderItemFilter filter)
        {
            // This search uses the fixed route "LoadAvailableToLinkToContainer" rather than the
            // method name. Each returned DTO is mapped to the model type that the second
            // ISearchService interface requires.
            return (await _httpClient.PostList<AvailableToLinkToContainerLoadPurchaseOrderItemFilter, AvailableToLinkToContainerLoadPurchaseOrderItemDto>("LoadAvailableToLinkToContainer", filter)).List
                .Select(_purchaseOrderItemMapper.Map)
                .ToList();
        }

        public async Task<IList<NameDto>> LoadNotLinkedToContainerLoadRelatedSourceInfo(LoadPurchaseOrderItemsNotLinkedToContainerLoadRelatedSourceInfoModel model)
        {
            return (await _httpClient.PostList<LoadPurchaseOrderItemsNotLinkedToContainerLoadRelatedSourceInfoModel, NameDto>(nameof(LoadNotLinkedToContainerLoadRelatedSourceInfo), model)).List.ToList();
        }

        public async Task<UomPurchaseOrderLineItemEx> ConvertMeasures(UomPurchaseOrderLineItemEx measure, UomObject fromMeasure)
        {
            // Only UnitOfMeasureId is copied from fromMeasure into a new UomObject, so no other
            // property of the source measure is sent.
            return await _httpClient.Post<ConvertPurchaseOrderItemMeasures, UomPurchaseOrderLineItemEx>(nameof(ConvertMeasures), new ConvertPurchaseOrderItemMeasures
            {
                Measure = measure,
                FromMeasure = new UomObject
                {
                    UnitOfMeasureId = fromMeasure.UnitOfMeasureId,
                }
            });
        }

        public async Task<IList<OrderItemIdDescriptionDto>> LoadPurchaseOrderItemDefaultDescriptions(IList<LoadPurchaseOrderItemDefaultDescriptionsDto> models)
        {
            // A null or empty input returns an empty list without a request.
            if (models == null || models.Count == 0)
            {
                return [];
            }
            // The null-conditional chain means this returns null, not an empty list, when the
            // response or its List is null.
            return (await _httpClient.PostList<IList<LoadPurchaseOrderItemDefaultDescriptionsDto>, OrderItemIdDescriptionDto>(nameof(LoadPurchaseOrderItemDefaultDescriptions), models))
                    ?.List
                    ?.ToList();
        }

        public async Task<IList<PurchaseOrderItemShortModel>> ReorderByMarkers(IList<PurchaseOrderItemShortModel> purchaseOrderItems)
        {
            // Short models are mapped to DTOs before posting because the endpoint takes
            // PurchaseOrderItemDto.
            var purchaseOrderItemDtos = purchaseOrderItems.Select(_purchaseOrderItemMapper.MapToDto).ToList();
            // Items come back in the order the server returns them and are mapped back to short
            // models.
            return (await _httpClient.PostList<IList<PurchaseOrderItemDto>, PurchaseOrderItemDto>(nameof(ReorderByMarkers), purchaseOrderItemDtos)).List.Select(_purchaseOrderItemMapper.Map).ToList();
        }
    }
}
