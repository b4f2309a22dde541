/*
 * Client-side wrapper that turns transfer-order-item operations into requests on one
 * HttpApiClient. The constructor sets root segments on that client before any call, and each
 * method then passes only an action name plus a request body. Single ids go in an ObjectIdModel
 * through Get, id lists go in an IdsModel through Post, and list results come back as a
 * ListResponseModel whose List is copied with ToList. No state is kept beyond the client itself.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Models.SharedModels;
using OMS.Server.ApiResponse.Shared.Models;
using OMS.Models.Shared;
using OMS.Models.Shared.Actions;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.SaleOrder.ReserveInfo;
using OMS.Models.Shared.TransferOrder;
using OMS.Models.Shared.TransferOrder.Pallets;
using OMS.Models.Shared.TransferOrder.ReserveInfo;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.TransferOrder;

namespace OMS.Remote.Services.Orders.TransferOrder;

public class TransferOrderItemService
{
    private readonly HttpApiClient _httpClient;

    public TransferOrderItemService(HttpApiClient httpApiClient)
    {
        _httpClient = httpApiClient;
        // This runs once at construction, and every method below names only its final action, so
        // each call relies on these segments staying set on this client instance.
        _httpClient.SetRootSegments("TransferOrder", "TransferOrderItem");
    }

    public async Task<CreateNewObjectResult<NewTransferOrderItemModel, TransferOrderItemUploadInfo>> CreateByInfo(IList<TransferOrderItemUploadInfo> info, long? warehouseId)
    {
        // The warehouse id is sent as given, including null, in the same body as the upload rows.
        CreateTransferOrderItemsByInfoModel d = new CreateTransferOrderItemsByInfoModel
        {
            WarehouseId = warehouseId,
            Info = info
        };

        CreateNewObjectResult<NewTransferOrderItemModel, TransferOrderItemUploadInfo>? result =
            await _httpClient.Post<CreateTransferOrderItemsByInfoModel, CreateNewObjectResult<NewTransferOrderItemModel, TransferOrderItemUploadInfo>>("CreateByInfo", d).ConfigureAwait(false);
        return result;
    }

    public async Task<IList<ConnectedObjectDto>> LoadConnectedObjects(IList<long> ids, ActionType action)
    {
        ListResponseModel<ConnectedObjectDto>? result =
            await _httpClient.PostList<LoadConnectedObjectsModel, ConnectedObjectDto>("LoadConnectedObjects", new LoadConnectedObjectsModel
            {
                Ids = ids,
                Action = action
            }).ConfigureAwait(false);

        // ToList copies the returned sequence into a new List, so the caller gets its own list.
        return result.List.ToList();
    }

    public async Task<bool> HasLinkedRequests(long transferOrderItemId)
    {
        // A single id is wrapped in ObjectIdModel and sent with Get, and
        // CanUnreserveRelatedSaleOrderItems below follows the same pattern.
        return await _httpClient.Get<ObjectIdModel, bool>("HasLinkedRequests", new ObjectIdModel(transferOrderItemId)).ConfigureAwait(false);
    }

    public async Task<bool> CanUnreserveRelatedSaleOrderItems(long transferOrderItemId)
    {
        return await _httpClient.Get<ObjectIdModel, bool>("CanUnreserveRelatedSaleOrderItems", new ObjectIdModel(transferOrderItemId)).ConfigureAwait(false);
    }

    public async Task<bool> CanLinkOpenTransferRequests(IList<long> transferOrderItemIds)
    {
        // Checks over several items go through Post with an IdsModel body, unlike the single-id
        // checks, which use Get.
        return await _httpClient.Post<IdsModel, bool>("CanLinkOpenTransferRequests", new IdsModel
        {
            Ids = transferOrderItemIds
        }).ConfigureAwait(false);
    }

    public async Task<IList<OrderItemInfoForReserveDto>> LoadTransferOrderItemsInfoForReserve(LoadOrderItemsInfoForReserveModel model)
    {
        ListResponseModel<OrderItemInfoForReserveDto>? result = await _httpClient.PostList<LoadOrderItemsInfoForReserveModel, OrderItemInfoForReserveDto>("LoadTransferOrderItemsInfoForReserve", model).ConfigureAwait(false);
        return result.List.ToList();
    }

    public async Task<long?> GetTransferOrderId(IList<long> transferOrderItemIds)
    {
        // The result is nullable, and the server's answer for the whole id list is passed back
        // unchanged, so a null result reaches the caller as null.
        return await _httpClient.Post<IdsModel, long?>("GetTransferOrderId", new IdsModel
        {
            Ids = transferOrderItemIds
        }).ConfigureAwait(false);
    }

    public async Task<ReserveItemsResult> ReserveItems(IList<ReserveTransferOrderModel> model)
    {
        // The caller's list is posted as the body itself, with no wrapper model around it.
        ReserveItemsResult? resultModel = await _httpClient.Post<IList<ReserveTransferOrderModel>, ReserveItemsResult>("ReserveItems", model).ConfigureAwait(false);
        return resultModel;
    }

    public async Task<List<long>> UnReserveTransferOrderItems(IList<UnReserveOrderItemContract> models)
    {
        // The returned long values are copied into a new List before being handed back.
        ListResponseModel<long>? result = await _httpClient.PostList<IList<UnReserveOrderItemContract>, long>("UnReserveTransferOrderItems", models).ConfigureAwait(false);

        return result.List.ToList();
    }
    
    public async Task<UomTransferOrderLineItem> ConvertMeasures(UomTransferOrderLineItem measure, UomObject fromMeasure)
    {
        // Only UnitOfMeasureId is copied from fromMeasure into a fresh UomObject, so any other
        // values it carries are not sent. A null fromMeasure throws NullReferenceException before
        // any request is made.
        return await _httpClient.Post<ConvertUomParameter<UomTransferOrderLineItem>, UomTransferOrderLineItem>("ConvertMeasures", new ConvertUomParameter<UomTransferOrderLineItem>
        {
            Object = measure,
            FromMeasure = new UomObject
            {
                UnitOfMeasureId = fromMeasure.UnitOfMeasureId
            }
        }).ConfigureAwait(false);
    }

    public async Task<IList<TransferOrderPalletReassignmentDto>> PredictPalletReassignmentsOnDecrease(IdsQtyModel model)
    {
        // The IdsQtyModel is posted unchanged, and the returned reassignment rows are copied into
        // a new List.
        ListResponseModel<TransferOrderPalletReassignmentDto>? result = await _httpClient.PostList<IdsQtyModel, TransferOrderPalletReassignmentDto>("PredictPalletReassignmentsOnDecrease", model).ConfigureAwait(false);
        return result.List.ToList();
    }
}
