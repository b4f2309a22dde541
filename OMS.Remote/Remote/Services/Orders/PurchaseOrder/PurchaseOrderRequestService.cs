/*
 * Client-side gateway to the remote purchase order request API, covering searches, counters and
 * totals, vendor and warehouse changes, linking requests to purchase orders, creation and
 * deletion. Each method wraps its arguments in a request contract and posts it, or for one check
 * sends a GET, through the injected client. The client's root segments are set once in the
 * constructor. Results come back as bools, ids or DTO lists, which are usually copied, and search
 * rows are mapped to models by the request mapper. Endpoints are named with nameof except where
 * two methods share a name, as with the two Search and the two BulkDelete overloads, where one of
 * each pair uses an explicit string.
 */
using Flurl;
using OMS.Core.Base;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Models.Shared;
using OMS.Models.Shared.Actions;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Filter.PurchaseOrder;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.PurchaseOrder.PurchaseOrderRequest;
using OMS.Models.Shared.PurchaseOrder.PurchaseOrderRequest.Params;
using OMS.Remote.Mappers.PurchaseOrder;
using OMS.Remote.Services.Interfaces;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.ActionsManager.PurchaseOrder;
using OMS.Shared.Common.Enums.PurchaseOrder;

namespace OMS.Remote.Services.Orders.PurchaseOrder;

/// <summary>
/// Implements ISearchService twice: once for full list rows with PurchaseOrderRequestFilter, and
/// once for short rows with the quick-search filter. The two Search overloads below satisfy them.
/// </summary>
public class PurchaseOrderRequestService 
    : ISearchService<PurchaseOrderRequestListItemModel, PurchaseOrderRequestFilter>,
        ISearchService<PurchaseOrderRequestListItemShortModel, PurchaseOrderRequestQuickSearchFilter>
{
    private readonly HttpApiClient _httpClient;

    private readonly PurchaseOrderRequestMapper _purchaseOrderRequestMapper;

    public PurchaseOrderRequestService(PurchaseOrderRequestMapper purchaseOrderRequestMapper, HttpApiClient httpClient)
    {
        _purchaseOrderRequestMapper = purchaseOrderRequestMapper;
        _httpClient = httpClient;

        _httpClient.SetRootSegments("PurchaseOrder", "PurchaseOrderRequest");
    }

    /// <summary>
    /// The request ids, the target purchase order id and method travel unchanged in one contract,
    /// and the server's bool is returned as is.
    /// </summary>
    public async Task<bool> LinkToPO(IList<long> requestIds, long poId, LinkPORequestToPOMethod method)
    {
        var models = new LinkPORequestToPOContract
        {
            RequestIds = requestIds,
            POId = poId,
            Method = method
        };

        return await _httpClient.Post<LinkPORequestToPOContract, bool>(nameof(LinkToPO), models);
    }

    public async Task<bool> RemovePreferredVendor(IList<long> ids)
    {
        // Wraps the ids in IdsModel as the request body, and the server's bool is returned as is.
        var models = new IdsModel(ids);

        return await _httpClient.Post<IdsModel, bool>(nameof(RemovePreferredVendor), models);
    }

    public async Task<IList<PurchaseOrderRequestListItemModel>> Search(PurchaseOrderRequestFilter filter)
    {
        var rows = await _httpClient.PostList<PurchaseOrderRequestFilter, PurchaseOrderRequestListItemDto>(nameof(Search), filter);

        // Each DTO row goes through the mapper's Map overload for full list items and is then
        // gathered into a new list.
        return rows.List.Select(_purchaseOrderRequestMapper.Map).ToList();
    }


    /// <summary>
    /// Vendor info rows are returned as DTOs, copied but not mapped.
    /// </summary>
    public async Task<IList<PurchaseOrderRequestVendorInfoDto>> LoadVendorInfo(PurchaseOrderRequestFilter filter)
    {
        var rows = await _httpClient.PostList<PurchaseOrderRequestFilter, PurchaseOrderRequestVendorInfoDto>(
            nameof(LoadVendorInfo), filter);

        return rows.List.ToList();
    }

    public async Task<PurchaseRequestsCountersDto> LoadCounters(PurchaseOrderRequestFilter filter)
    {
        // The filter may carry a cancellation source for counter loads. When it returns null,
        // default yields CancellationToken.None, so the request cannot be cancelled through it.
        var cancellationToken = filter.GetCounterCancellationToken()?.Token ?? default;
        return await _httpClient.Post<PurchaseOrderRequestFilter, PurchaseRequestsCountersDto>(
            nameof(LoadCounters), filter, cancellationToken: cancellationToken);
    }

    public async Task<PurchaseOrderRequestTotalsDto> LoadTotals(PurchaseOrderRequestFilter filter)
    {
        // Uses the same counter cancellation lookup as LoadCounters, with the same fallback to no
        // cancellation.
        var cancellationToken = filter.GetCounterCancellationToken()?.Token ?? default;
        return await _httpClient.Post<PurchaseOrderRequestFilter, PurchaseOrderRequestTotalsDto>(
            nameof(LoadTotals), filter, cancellationToken: cancellationToken);
    }

    public async Task<IList<PurchaseOrderRequestListItemShortModel>> Search(PurchaseOrderRequestQuickSearchFilter filter)
    {
        // Both Search overloads share one method name, so this one names its endpoint explicitly
        // and maps rows with the Map overload for short DTOs.
        var rows = await _httpClient.PostList<PurchaseOrderRequestQuickSearchFilter, PurchaseOrderRequestListItemShortDto>("QuickSearchPurchaseOrderRequests", filter);

        return rows.List.Select(_purchaseOrderRequestMapper.Map).ToList();
    }

    /// <summary>
    /// vendorId is nullable and is sent as given, null included.
    /// </summary>
    public async Task<bool> UpdateRequestVendor(IList<long> requestIds, long? vendorId)
    {
        var model = new UpdateRequestVendorParams
        {
            RequestIds = requestIds,
            VendorId = vendorId
        };

        return await _httpClient.Post<UpdateRequestVendorParams, bool>(nameof(UpdateRequestVendor), model);
    }

    public async Task<bool> Delete(IList<long> ids, string reason, PurchaseOrderRequestDeleteActionType actionType)
    {
        // The reason and action type are posted together with the ids in a single model.
        var model = new DeletePurchaseOrderRequestModel
        {
            Ids = ids,
            Reason = reason,
            ActionType = actionType,
        };

        return await _httpClient.Post<DeletePurchaseOrderRequestModel, bool>(nameof(Delete), model);
    }

    public async Task<IList<ConnectedObjectDto>> LoadConnectedObjects(IList<long> ids, ActionType action)
    {
        var request = new LoadConnectedObjectsModel()
        {
            Ids = ids,
            Action = action,
        };

        // LoadConnectedObjectsModel is passed where IdsModel is the declared request type, so it
        // must be assignable to IdsModel.
        var res = await _httpClient.PostList<IdsModel, ConnectedObjectDto>(nameof(LoadConnectedObjects), request);

        return res.List.ToList();
    }

    public async Task<IList<long>> CreateNewByItemIds(IList<long> itemIds)
    {
        var idsModel = new IdsModel()
        {
            Ids = itemIds
        };

        // The ids are wrapped in IdsModel, and the ids the server returns are copied into a new
        // list.
        var result = await _httpClient.PostList<IdsModel, long>(nameof(CreateNewByItemIds), idsModel);

        return result.List.ToList();
    }

    public async Task<IList<long>> CreateNew(IList<CreatePurchaseOrderRequestDto> models)
    {
        // The whole list is posted as the request body, typed as IList of DTOs, and the server's
        // ids are copied back.
        var result = await _httpClient.PostList<IList<CreatePurchaseOrderRequestDto>, long>(nameof(CreateNew), models);

        return result.List.ToList();
    }

    /// <summary>
    /// Uses GET with an anonymous object whose property names, itemId, warehouseId and isDropShip,
    /// come from the parameter names, so renaming a parameter renames that property.
    /// </summary>
    public async Task<bool> HasRequestsByItemId(long itemId, long warehouseId, bool isDropShip) =>
        await _httpClient.Get<object, bool>(nameof(HasRequestsByItemId), new
        {
            itemId,
            warehouseId,
            isDropShip
        });

    public async Task<IList<long>> LoadRequestsByPoItemIds(IList<long> poItemIds)
    {
        var idsModel = new IdsModel()
        {
            Ids = poItemIds
        };

        var result = await _httpClient.PostList<IdsModel, long>(nameof(LoadRequestsByPoItemIds), idsModel);

        return result.List.ToList();
    }

    /// <summary>
    /// warehouseId is nullable and is sent as given, null included.
    /// </summary>
    public async Task<bool> UpdateRequestWarehouse(IList<long> requestIds, long? warehouseId)
    {
        var model = new UpdateRequestWarehouseParams
        {
            RequestIds = requestIds,
            WarehouseId = warehouseId
        };

        return await _httpClient.Post<UpdateRequestWarehouseParams, bool>(nameof(UpdateRequestWarehouse), model);
    }

    public async Task<bool> CanUnreserveRelatedSaleOrderItems(IList<long> itemIds)
    {
        var model = new IdsModel()
        {
            Ids = itemIds,
        };

        // Asks the server for a bool about the given item ids, which are wrapped in IdsModel.
        return await _httpClient.Post<IdsModel, bool>(nameof(CanUnreserveRelatedSaleOrderItems), model);
    }

    public async Task<IList<long>?> BulkDelete(BulkDeletePurchaseOrderRequestsProgressBarModel models)
    {
        // Shares its name with the filter-based BulkDelete below but keeps nameof, so its endpoint
        // is BulkDelete. It returns the ids list from the server.
        var result = await _httpClient.PostList<BulkDeletePurchaseOrderRequestsProgressBarModel, long>(nameof(BulkDelete), models);

        return result.List.ToList();
    }

    public async Task<IList<PurchaseOrderRequestBillOfMaterialDto>> LoadRequestBillOfMaterials(IList<long> requestIds)
    {
        // Unlike the other list methods, this one returns the client's list directly instead of
        // copying it with ToList.
        var result = await _httpClient.PostList<IdsModel, PurchaseOrderRequestBillOfMaterialDto>(nameof(LoadRequestBillOfMaterials), new IdsModel() { Ids = requestIds });

        return result.List;
    }

    /// <summary>
    /// Deletes the given purchase requests.
    /// </summary>
    public async Task<bool> DeletePurchaseOrderRequest(IList<long?> ids)
    {
        // Null entries are dropped before sending, so ids [5, null, 7] become [5, 7]. If every id
        // is null, an empty list is still posted.
        return await _httpClient.Post<IdsModel, bool>(nameof(DeletePurchaseOrderRequest), new IdsModel { Ids = ids.Where(x => x.HasValue).Select(x => x.Value).ToList() });
    }

    /// <summary>
    /// Deletes every purchase request the filter matches.
    /// </summary>
    public async Task<bool> BulkDelete(PurchaseOrderRequestFilter filter)
    {
        // The explicit endpoint name keeps this overload apart from the BulkDelete that takes a
        // progress-bar model, which already uses the name BulkDelete.
        return await _httpClient.Post<PurchaseOrderRequestFilter, bool>("BulkDeleteByFilter", filter);
    }
}
