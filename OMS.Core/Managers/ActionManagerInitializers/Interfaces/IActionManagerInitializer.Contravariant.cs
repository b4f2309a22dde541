/*
 * Declares how action lists are built for a whole order or one order item; each call
 * asynchronously returns int/string pairs.
 */
using OMS.Models.Shared;
using OMS.Shared.Common.Enums.ActionsManager;

namespace OMS.Core.Managers.ActionManagerInitializers.Interfaces;

/// <summary>
/// Both type parameters must be value types and appear only as inputs.
/// </summary>
public interface IActionManagerInitializer<in T, in T1>
		where T : struct
		where T1 : struct
{
	/// <summary>
	/// The item call takes both order and item status.
	/// </summary>
	Task<List<KeyValuePair<int, string>>> InitializeOrderItems(long orderItemId, ActionType actionType, IEnumerable<ConnectedObjectDto> connectedObjects, T orderStatus, T1 itemStatus);

	Task<List<KeyValuePair<int, string>>> InitializeOrder(long orderId, ActionType actionType, IEnumerable<ConnectedObjectDto> connectedObjects, T status);
}
