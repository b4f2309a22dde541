/*
 * Specializes the generic initializer with purchase order and item statuses and adds a synchronous
 * call for order requests.
 */
using OMS.Models.Shared;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.PurchaseOrder;

namespace OMS.Core.Managers.ActionManagerInitializers.Interfaces;

public interface IPurchaseOrderActionManagerInitializer : IActionManagerInitializer<PurchaseOrderStatus, PurchaseOrderItemStatus>
{
	/// <summary>
	/// Takes no order id, only the action type and connected objects.
	/// </summary>
	List<KeyValuePair<int, string>> InitializeOrderRequests(ActionType actionType, IEnumerable<ConnectedObjectDto> connectedObjects, bool canUnreserveSaleOrderItems);
}
