/*
 * Declares the contract for building action option lists for an order and for an order item. It is
 * generic over the order and item status enums, which must be non-nullable enum types.
 */
using OMS.Models.Shared;
using OMS.Shared.Common.Enums.ActionsManager;

namespace OMS.Core.Managers.ActionManagerInitializers.Interfaces;

public interface IActionManagerInitializer<TOrderStatus, TOrderItemStatus>
    where TOrderStatus : struct, Enum where TOrderItemStatus : struct, Enum
{
    /// <summary>
    /// Each option is an int key paired with display text.
    /// </summary>
    Task<List<KeyValuePair<int, string>>> InitializeOrderItems(long orderItemId, ActionType actionType
                                                               , IEnumerable<ConnectedObjectDto> connectedObjects, TOrderStatus orderStatus, TOrderItemStatus itemStatus);

    Task<List<KeyValuePair<int, string>>> InitializeOrder(long orderId, ActionType actionType
                                                          , IEnumerable<ConnectedObjectDto> connectedObjects, TOrderStatus status);
}
