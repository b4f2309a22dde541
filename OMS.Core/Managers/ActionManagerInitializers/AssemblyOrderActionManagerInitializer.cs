/*
 * Builds the list of follow-up options offered for an action on an assembly order or on one of its
 * items. Each option pairs an enum value, cast to int, with its display name from AttributeHelper.
 * InitializeOrder and InitializeOrderItems switch on the action type and hand off to one private
 * builder per action. The order-level builders first await the injected service's CanClose for the
 * order: they return one plain option when it is true and three alternatives when it is false. The
 * item-level builders look only at the types of the connected objects, and their lists are
 * returned already wrapped in a completed task.
 */
using OMS.Core.Managers.ActionManagerInitializers.Interfaces;
using OMS.Domain.Models.ActionsManager.Enums.AssemblyOrders;
using OMS.Models.Shared;
using OMS.Remote.Services.Orders;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.AssemblyOrder;
using OMS.Shared.Common.Helpers;

namespace OMS.Core.Managers.ActionManagerInitializers;

public class AssemblyOrderActionManagerInitializer : IAssemblyOrderActionManagerInitializer
{
    /// <summary>
    /// Only the order-level builders use this service, and each of them makes one CanClose call.
    /// </summary>
    private readonly AssemblyOrderService _assemblyOrderService;

    public AssemblyOrderActionManagerInitializer(AssemblyOrderService assemblyOrderService)
    {
        _assemblyOrderService = assemblyOrderService;
    }

    /// <summary>
    /// Maps an item action to its options. Delete and DeleteOrderItem share one builder, and so do
    /// Void and VoidOrderItem. The builders run synchronously, so their lists are wrapped with
    /// Task.FromResult. connectedObjects must not be null for any case except IncreaseQty, because
    /// those builders call Any on it, and Any throws for a null sequence.
    /// </summary>
    public Task<List<KeyValuePair<int, string>>> InitializeOrderItems(long orderItemId, ActionType actionType
                                                                      , IEnumerable<ConnectedObjectDto> connectedObjects, AssemblyOrderStatus orderStatus, AssemblyOrderItemStatus itemStatus)
    {
        switch (actionType)
        {
            case ActionType.DeleteOrderItem:
            case ActionType.Delete:
                return Task.FromResult(InitDeleteOrderItem(connectedObjects));
            case ActionType.DecreaseQty:
                return Task.FromResult(InitDecreaseOrderItem(connectedObjects));
            case ActionType.IncreaseQty:
                return Task.FromResult(InitIncreaseOrderItem(connectedObjects));
            case ActionType.VoidOrderItem:
            case ActionType.Void:
                return Task.FromResult(InitVoidOrderItem(connectedObjects));
            // Any other action type returns null itself, not a task that holds null and not an
            // empty list.
            default:
                return null;
        }
    }


    /// <summary>
    /// Maps an order action to its options. Close and CloseOrder share one builder. Each builder is
    /// async and makes its own CanClose call, so the returned task completes only after the service
    /// answers.
    /// </summary>
    public Task<List<KeyValuePair<int, string>>> InitializeOrder(long orderId, ActionType actionType
                                                                 , IEnumerable<ConnectedObjectDto> connectedObjects, AssemblyOrderStatus status)
    {
        switch (actionType)
        {
            case ActionType.Close:
            case ActionType.CloseOrder:
                return InitClose(orderId);

            case ActionType.VoidOrder:
                return InitVoid(orderId);

            case ActionType.DeleteOrder:
                return InitDelete(orderId);

            // As with items, any action type not listed here returns null instead of a task.
            default:
                return null;
        }
    }

    /// <summary>
    /// Example: if CanClose returns true, the list holds just Close. If it returns false, the list
    /// holds Force, Assemble and CloseShort, and the caller receives them in that order.
    /// </summary>
    private async Task<List<KeyValuePair<int, string>>> InitClose(long orderId)
    {
        bool canClose = await _assemblyOrderService.CanClose(orderId);
        List<KeyValuePair<int, string>> levels = new List<KeyValuePair<int, string>>();
        if (canClose)
        {
            levels.Add(new KeyValuePair<int, string>((int)AssemblyOrderCloseActionType.Close, AttributeHelper.GetDisplayName(AssemblyOrderCloseActionType.Close)));
            return levels;
        }
        else
        {
            levels.Add(new KeyValuePair<int, string>((int)AssemblyOrderCloseActionType.Force, AttributeHelper.GetDisplayName(AssemblyOrderCloseActionType.Force)));
            levels.Add(new KeyValuePair<int, string>((int)AssemblyOrderCloseActionType.Assemble, AttributeHelper.GetDisplayName(AssemblyOrderCloseActionType.Assemble)));
            levels.Add(new KeyValuePair<int, string>((int)AssemblyOrderCloseActionType.CloseShort, AttributeHelper.GetDisplayName(AssemblyOrderCloseActionType.CloseShort)));
            return levels;
        }
    }

    /// <summary>
    /// Uses the same CanClose check as closing, not a check of its own. So whether the caller gets
    /// plain Void or the three options ForceVoid, ReceiveVoid and BringVoid depends on whether the
    /// order could be closed.
    /// </summary>
    private async Task<List<KeyValuePair<int, string>>> InitVoid(long orderId)
    {
        bool canClose = await _assemblyOrderService.CanClose(orderId);
        List<KeyValuePair<int, string>> levels = new List<KeyValuePair<int, string>>();
        if (canClose)
        {
            levels.Add(new KeyValuePair<int, string>((int)AssemblyOrderVoidActionType.Void, AttributeHelper.GetDisplayName(AssemblyOrderVoidActionType.Void)));
            return levels;
        }
        else
        {
            levels.Add(new KeyValuePair<int, string>((int)AssemblyOrderVoidActionType.ForceVoid, AttributeHelper.GetDisplayName(AssemblyOrderVoidActionType.ForceVoid)));
            levels.Add(new KeyValuePair<int, string>((int)AssemblyOrderVoidActionType.ReceiveVoid, AttributeHelper.GetDisplayName(AssemblyOrderVoidActionType.ReceiveVoid)));
            levels.Add(new KeyValuePair<int, string>((int)AssemblyOrderVoidActionType.BringVoid, AttributeHelper.GetDisplayName(AssemblyOrderVoidActionType.BringVoid)));
            return levels;
        }
    }


    /// <summary>
    /// Follows the same pattern as InitVoid. An order that can be closed gets only Delete.
    /// Otherwise it gets ForceDelete, ReceiveThenDelete and BringThenDelete, keyed by
    /// AssemblyOrderDeleteActionType values.
    /// </summary>
    private async Task<List<KeyValuePair<int, string>>> InitDelete(long orderId)
    {
        bool canClose = await _assemblyOrderService.CanClose(orderId);
        List<KeyValuePair<int, string>> levels = new List<KeyValuePair<int, string>>();
        if (canClose)
        {
            levels.Add(new KeyValuePair<int, string>((int)AssemblyOrderDeleteActionType.Delete,
                                                     AttributeHelper.GetDisplayName(AssemblyOrderDeleteActionType.Delete)));
            return levels;
        }
        else
        {
            levels.Add(new KeyValuePair<int, string>((int)AssemblyOrderDeleteActionType.ForceDelete,
                                                     AttributeHelper.GetDisplayName(AssemblyOrderDeleteActionType.ForceDelete)));
            levels.Add(new KeyValuePair<int, string>((int)AssemblyOrderDeleteActionType.ReceiveThenDelete,
                                                     AttributeHelper.GetDisplayName(AssemblyOrderDeleteActionType.ReceiveThenDelete)));
            levels.Add(new KeyValuePair<int, string>((int)AssemblyOrderDeleteActionType.BringThenDelete,
                                                     AttributeHelper.GetDisplayName(AssemblyOrderDeleteActionType.BringThenDelete)));
            return levels;
        }
    }

    /// <summary>
    /// The checks run in priority order and the first match wins. A connected BillReceipt gives
    /// only ReceiveThenDelete, even if a TransferOrder is also connected. A TransferOrder without a
    /// BillReceipt gives BringThenDelete. Anything else, including an empty sequence, gives plain
    /// Delete.
    /// </summary>
    private List<KeyValuePair<int, string>> InitDeleteOrderItem(IEnumerable<ConnectedObjectDto> connectedObjects)
    {
        if (connectedObjects.Any(x => x.Type == BusinessObjectType.BillReceipt))
        {
            return new List<KeyValuePair<int, string>>
            {
                new KeyValuePair<int, string>((int)AssemblyOrderItemDeleteActionType.ReceiveThenDelete,
                                              AttributeHelper.GetDisplayName(AssemblyOrderItemDeleteActionType.ReceiveThenDelete))
            };
        }

        if (connectedObjects.Any(x => x.Type == BusinessObjectType.TransferOrder))
        {
            return new List<KeyValuePair<int, string>>
            {
                new KeyValuePair<int, string>((int)AssemblyOrderItemDeleteActionType.BringThenDelete,
                                              AttributeHelper.GetDisplayName(AssemblyOrderItemDeleteActionType.BringThenDelete))
            };
        }

        return new List<KeyValuePair<int, string>>()
               {
                   new KeyValuePair<int, string>((int)AssemblyOrderItemDeleteActionType.Delete,
                                                 AttributeHelper.GetDisplayName(AssemblyOrderItemDeleteActionType.Delete))
               };
    }

    /// <summary>
    /// Only TransferOrder connections matter here: any one of them gives BringThenVoid. A
    /// BillReceipt alone, or no connection at all, gives plain Void.
    /// </summary>
    private List<KeyValuePair<int, string>> InitVoidOrderItem(IEnumerable<ConnectedObjectDto> connectedObjects)
    {
        if (connectedObjects.Any(x => x.Type == BusinessObjectType.TransferOrder))
        {
            return new List<KeyValuePair<int, string>>
            {
                new KeyValuePair<int, string>((int)AssemblyOrderItemVoidActionType.BringThenVoid,
                                              AttributeHelper.GetDisplayName(AssemblyOrderItemVoidActionType.BringThenVoid))
            };
        }

        return new List<KeyValuePair<int, string>>()
               {
                   new KeyValuePair<int, string>((int)AssemblyOrderItemVoidActionType.Void,
                                                 AttributeHelper.GetDisplayName(AssemblyOrderItemVoidActionType.Void))
               };
    }

    /// <summary>
    /// Here TransferOrder is tested before BillReceipt, the reverse of the delete case. So an item
    /// linked to both gets the two options Transfer and BringBack, not ReceiveChange. An item
    /// linked to neither falls back to ChangeManual.
    /// </summary>
    private List<KeyValuePair<int, string>> InitDecreaseOrderItem(IEnumerable<ConnectedObjectDto> connectedObjects)
    {
        if (connectedObjects.Any(x => x.Type == BusinessObjectType.TransferOrder))
        {
            return new List<KeyValuePair<int, string>>
            {
                new KeyValuePair<int, string>((int)AssemblyOrderItemChangeQtyActionType.Transfer,
                                              AttributeHelper.GetDisplayName(AssemblyOrderItemChangeQtyActionType.Transfer)),
                new KeyValuePair<int, string>((int)AssemblyOrderItemChangeQtyActionType.BringBack,
                                              AttributeHelper.GetDisplayName(AssemblyOrderItemChangeQtyActionType.BringBack))
            };
        }

        if (connectedObjects.Any(x => x.Type == BusinessObjectType.BillReceipt))
        {
            return new List<KeyValuePair<int, string>>
            {
                new KeyValuePair<int, string>((int)AssemblyOrderItemChangeQtyActionType.ReceiveChange,
                                              AttributeHelper.GetDisplayName(AssemblyOrderItemChangeQtyActionType.ReceiveChange))
            };
        }

        return new List<KeyValuePair<int, string>>()
               {
                   new KeyValuePair<int, string>((int)AssemblyOrderItemChangeQtyActionType.ChangeManual,
                                                 AttributeHelper.GetDisplayName(AssemblyOrderItemChangeQtyActionType.ChangeManual))
               };
    }

    /// <summary>
    /// Increasing quantity ignores connections and always yields the single ChangeSimply option. It
    /// uses the same enum as decreasing, so the keys from both builders share one value space.
    /// </summary>
    private List<KeyValuePair<int, string>> InitIncreaseOrderItem(IEnumerable<ConnectedObjectDto> connectedObjects)
    {
        return new List<KeyValuePair<int, string>>()
               {
                   new KeyValuePair<int, string>((int)AssemblyOrderItemChangeQtyActionType.ChangeSimply,
                                                 AttributeHelper.GetDisplayName(AssemblyOrderItemChangeQtyActionType.ChangeSimply))
               };
    }
}
