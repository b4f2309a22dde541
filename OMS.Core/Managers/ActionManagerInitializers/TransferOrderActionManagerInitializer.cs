/*
 * Builds the lists of options a user can choose from when deleting or closing transfer orders,
 * their items and their requests. Each option pairs an action enum's integer value with its
 * display name from AttributeHelper, so a caller can show the text and map the choice back to the
 * enum. Order and item options depend on remote service checks for linked requests and for whether
 * related sale order items can be unreserved. Request options depend on a flag and the connected
 * documents passed in.
 */
using OMS.Core.Managers.ActionManagerInitializers.Interfaces;
using OMS.Domain.Models.ActionsManager.Enums.TransferOrder;
using OMS.Models.Shared;
using OMS.Models.Shared.TransferOrder;
using OMS.Remote.Services.Orders.TransferOrder;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.TransferOrder;
using OMS.Shared.Common.Helpers;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.Core.Managers.ActionManagerInitializers;

public class TransferOrderActionManagerInitializer : ITransferOrderActionManagerInitializer
{
    private readonly TransferOrderService _transferOrderService;
    private readonly TransferOrderItemService _transferOrderItemService;

    public TransferOrderActionManagerInitializer(
        TransferOrderService transferOrderService,
        TransferOrderItemService transferOrderItemService)
    {
        _transferOrderService = transferOrderService;
        _transferOrderItemService = transferOrderItemService;
    }

    /// <summary>
    /// Only DeleteOrderItem yields options; every other action type returns null rather than an
    /// empty list, so callers must handle both.
    /// </summary>
    public async Task<List<KeyValuePair<int, string>>> InitializeOrderItems(long orderItemId,
        ActionType actionType,
        IEnumerable<ConnectedObjectDto> connectedObjects,
        TransferOrderStatus orderStatus,
        TransferOrderStatus itemStatus)
    {
        if (actionType == ActionType.DeleteOrderItem)
        {
            return await InitDeleteOrderItem(orderItemId);
        }

        return null;
    }

    /// <summary>
    /// DeleteOrder is checked against the service; ClosePurchaseOrderAndBackorder gives an empty
    /// list, meaning no extra choices; any other action returns null.
    /// </summary>
    public async Task<List<KeyValuePair<int, string>>> InitializeOrder(long orderId,
        ActionType actionType,
        IEnumerable<ConnectedObjectDto> connectedObjects,
        TransferOrderStatus orderStatus)
    {
        switch (actionType)
        {
            case ActionType.DeleteOrder:
                return await InitDeleteOrder(orderId);
            case ActionType.ClosePurchaseOrderAndBackorder:
                return await Task.FromResult(new List<KeyValuePair<int, string>> { });
        }

        return null;
    }

    /// <summary>
    /// Returns zero, one or two options. The unreserve option needs linked requests, and the option
    /// that also unreceives related invoices additionally needs the service to confirm that
    /// unreserving is possible.
    /// </summary>
    private async Task<List<KeyValuePair<int, string>>> InitDeleteOrderItem(long orderItemId)
    {
        var itemActions = new List<KeyValuePair<int, string>>();
        if (await _transferOrderItemService.HasLinkedRequests(orderItemId))
        {
            itemActions.Add(new KeyValuePair<int, string>((int)TransferOrderItemDeleteActionType.UnreserveLinkedSaleOrderItems,
                AttributeHelper.GetDisplayName<TransferOrderItemDeleteActionType>(TransferOrderDeleteActionType.UnreserveLinkedSaleOrderItems)));
            if (await _transferOrderItemService.CanUnreserveRelatedSaleOrderItems(orderItemId))
            {
                itemActions.Add(new KeyValuePair<int, string>((int)TransferOrderItemDeleteActionType.UnreserveLinkedSaleOrderItemsAndUnreceiveRelatedInvoices,
                    AttributeHelper.GetDisplayName<TransferOrderItemDeleteActionType>(TransferOrderItemDeleteActionType.UnreserveLinkedSaleOrderItemsAndUnreceiveRelatedInvoices)));
            }
        }

        return itemActions;
    }

    /// <summary>
    /// Same rules as the item variant but asked of the order service by order id, so a result has
    /// at most two entries.
    /// </summary>
    private async Task<List<KeyValuePair<int, string>>> InitDeleteOrder(long orderId)
    {
        var orderActions = new List<KeyValuePair<int, string>>();
        if (await _transferOrderService.HasLinkedRequests(orderId))
        {
            orderActions.Add(new KeyValuePair<int, string>((int)TransferOrderDeleteActionType.UnreserveLinkedSaleOrderItems,
                AttributeHelper.GetDisplayName<TransferOrderDeleteActionType>(TransferOrderDeleteActionType.UnreserveLinkedSaleOrderItems)));
            if (await _transferOrderService.CanUnreserveRelatedSaleOrderItems(orderId))
            {
                orderActions.Add(new KeyValuePair<int, string>((int)TransferOrderDeleteActionType.UnreserveLinkedSaleOrderItemsAndUnreceiveRelatedInvoices,
                    AttributeHelper.GetDisplayName<TransferOrderDeleteActionType>(TransferOrderDeleteActionType.UnreserveLinkedSaleOrderItemsAndUnreceiveRelatedInvoices)));
            }
        }

        return orderActions;
    }

    /// <summary>
    /// Gathers the allowing and blocking documents of every info into one list, skipping null
    /// lists. A null connectedObjectInfo throws when enumerated.
    /// </summary>
    public List<KeyValuePair<int, string>> InitializeOrderRequests(bool canUnreserveSaleOrderItems, IList<TransferConnectedObjectInfo> connectedObjectInfo)
    {
        var connectedObjects = new List<ConnectedObjectDto>();
        foreach (var transferConnectedObject in connectedObjectInfo)
        {
            if (transferConnectedObject.AllowingDocuments != null)
            {
                connectedObjects.AddRange(transferConnectedObject.AllowingDocuments);
            }

            if (transferConnectedObject.BlockingDocuments != null)
            {
                connectedObjects.AddRange(transferConnectedObject.BlockingDocuments);
            }
        }

        // When unreserving is allowed, both Default and UnreserveSaleOrders are offered, whatever
        // documents are connected.
        if (canUnreserveSaleOrderItems)
        {
            return new List<KeyValuePair<int, string>>
            {
                new((int)TransferOrderRequestDeleteActionType.Default, AttributeHelper.GetDisplayName<TransferOrderRequestDeleteActionType>(TransferOrderRequestDeleteActionType.Default)),
                new((int)TransferOrderRequestDeleteActionType.UnreserveSaleOrders, AttributeHelper.GetDisplayName<TransferOrderRequestDeleteActionType>(TransferOrderRequestDeleteActionType.UnreserveSaleOrders))
            };
        }

        // Otherwise, any connected purchase bill offers only Default. For example, one info whose
        // blocking documents include a PurchaseBill gives a single Default entry.
        if (connectedObjects.Count(x => x.BusinessObjectType == OMS.Shared.Common.Enums.BusinessObjectType.PurchaseBill) > 0)
        {
                return new List<KeyValuePair<int, string>>
                {
                    new((int)TransferOrderRequestDeleteActionType.Default,
                        AttributeHelper.GetDisplayName<TransferOrderRequestDeleteActionType>(TransferOrderRequestDeleteActionType.Default))
                };
        }
        
        // With no purchase bill and no unreserve permission, no option is offered.
        return new List<KeyValuePair<int, string>>();
    }
}
