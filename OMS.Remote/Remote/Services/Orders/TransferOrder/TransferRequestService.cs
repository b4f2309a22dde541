using OMS.Core.Base;
using OMS.Models.Shared.Actions;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.PurchaseOrder.PurchaseOrderRequest;
using OMS.Models.Shared.TransferOrder;
using OMS.Shared.Common.Enums.ActionsManager;

namespace OMS.Remote.Services.Orders.TransferOrder;

/// <summary>
/// Transfer request service
/// </summary>
public class TransferRequestService
{
    private readonly HttpApiClient _httpClient;

    /// <summary>
    /// Ctor
    /// </summary>
    public TransferRequestService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        // Every endpoint below is appended to this root, and the method names (via nameof) serve
        // as route segments.
        _httpClient.SetRootSegments("TransferRequest");
    }

    #region Methods

    /// <summary>
    /// Check can unreserve related sale order items
    /// </summary>
    /// <param name="ids">Request Ids</param>
    public async Task<bool> CanUnreserveRelatedSaleOrderItems(IList<long> ids)
        => await _httpClient.Post<IdsModel, bool>(nameof(CanUnreserveRelatedSaleOrderItems), new IdsModel { Ids = ids });

    /// <summary>
    /// Delete multiple request
    /// </summary>
    /// <param name="ids">Request ids</param>
    /// <param name="reason">Reason</param>
    /// <param name="actionType">Action type</param>
    public async Task<bool> Delete(IList<long> ids, string reason, TransferOrderRequestDeleteActionType actionType)
    {
        // The reason and action type go with all the Ids in one request, so every listed request
        // gets the same reason and handling.
        var model = new DeleteTransferOrderRequestModel
        {
            Ids = ids,
            Reason = reason,
            ActionType = actionType
        };

        return await _httpClient.Post<DeleteTransferOrderRequestModel, bool>(nameof(Delete), model);
    }

    /// <summary>
    /// Load connected objects
    /// </summary>
    /// <param name="requestIds">Request Ids</param>
    /// <param name="action">Action</param>
    /// <returns><see cref="TransferConnectedObjectInfo"/></returns>
    public async Task<IList<TransferConnectedObjectInfo>> LoadConnectedObjectInfo(IList<long> requestIds, ActionType action)
    {
        var result = await _httpClient.PostList<LoadConnectedObjectsModel, TransferConnectedObjectInfo>(nameof(LoadConnectedObjectInfo),
            new LoadConnectedObjectsModel { Ids = requestIds, Action = action }
        );

        // The returned list is copied before it is handed back.
        return result.List.ToList();
    }

    /// <summary>
    /// Create purchase order requests from transfer requests
    /// </summary>
    /// <param name="models">Purchase order requests to create</param>
    /// <returns>Created purchase order request Ids</returns>
    public async Task<IList<long>> CreatePoRequestFromTransferOrder(IList<OMS.Models.Shared.PurchaseOrder.CreatePurchaseOrderRequestDto> models)
        => await _httpClient.Post<IList<OMS.Models.Shared.PurchaseOrder.CreatePurchaseOrderRequestDto>, IList<long>>(nameof(CreatePoRequestFromTransferOrder), models);

    #endregion
}
