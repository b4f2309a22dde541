/*
 * Builds the choice lists, each an int key with a label, that are offered when an action is taken
 * on a purchase order request, a purchase order item or a whole purchase order. Each method picks
 * a fixed list from the action type and from which kinds of connected objects are present. Each
 * key is a value cast from one of several delete or void enums, and most labels come from
 * AttributeHelper.GetDisplayName. The methods share no state and need no call order. The item and
 * order methods return already completed tasks, and a case that matches no branch yields an empty
 * list.
 */
using OMS.Core.Managers.ActionManagerInitializers.Interfaces;
using OMS.Domain.Models.ActionsManager.Enums.PurchaseOrders;
using OMS.Models.Shared;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.ActionsManager.PurchaseOrder;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Helpers;

namespace OMS.Core.Managers.ActionManagerInitializers
{
	/// <summary>
	/// Holds no fields, so every call builds and returns a fresh list that the caller may change
	/// freely.
	/// </summary>
	public class PurchaseOrderActionManagerInitializer :
		IPurchaseOrderActionManagerInitializer
	{
		/// <summary>
		/// The actionType parameter is never read here: the result depends only on
		/// canUnreserveSaleOrderItems and then on whether connectedObjects has any element. Every
		/// path returns at least one choice, all keyed by PurchaseOrderRequestDeleteActionType.
		/// </summary>
		public List<KeyValuePair<int, string>> InitializeOrderRequests(
			ActionType actionType,
			IEnumerable<ConnectedObjectDto> connectedObjects,
			bool canUnreserveSaleOrderItems)
		{
			// The flag is checked before connectedObjects is touched, so when it is true the three
			// choices come back even if connectedObjects is null.
			if (canUnreserveSaleOrderItems)
			{
				return new List<KeyValuePair<int, string>>
				{
						new KeyValuePair<int, string>(
							(int)PurchaseOrderRequestDeleteActionType.DeleteRequest,
							AttributeHelper.GetDisplayName<PurchaseOrderRequestDeleteActionType>(PurchaseOrderRequestDeleteActionType.DeleteRequest)
						),
						new KeyValuePair<int, string>(
							(int)PurchaseOrderRequestDeleteActionType.UnReserveSaleOrderItem,
							AttributeHelper.GetDisplayName<PurchaseOrderRequestDeleteActionType>(PurchaseOrderRequestDeleteActionType.UnReserveSaleOrderItem)
						),
						new KeyValuePair<int, string>(
							(int)PurchaseOrderRequestDeleteActionType.UnReserveSaleAndDeleteRequest,
							AttributeHelper.GetDisplayName<PurchaseOrderRequestDeleteActionType>(PurchaseOrderRequestDeleteActionType.UnReserveSaleAndDeleteRequest)
						),
				};
			}

			// A null sequence is treated like an empty one. The single DeleteRequest key is
			// labelled with the fixed text "Delete Auto Request" rather than its display name.
			if (connectedObjects is null || !connectedObjects.Any())
			{
				return new List<KeyValuePair<int, string>>
				{
					new KeyValuePair<int, string>(
						(int)PurchaseOrderRequestDeleteActionType.DeleteRequest,
						"Delete Auto Request"
					),
				};
			}

			// Unlike the item and order methods, any connected object counts here, whatever its
			// Type. With the flag false, UnReserveSaleOrderItem is left out, and the two remaining
			// choices keep the same relative order as in the flag-true list.
			return new List<KeyValuePair<int, string>>
			{
					new KeyValuePair<int, string>(
						(int)PurchaseOrderRequestDeleteActionType.DeleteRequest,
						AttributeHelper.GetDisplayName<PurchaseOrderRequestDeleteActionType>(PurchaseOrderRequestDeleteActionType.DeleteRequest)
					),
					new KeyValuePair<int, string>(
						(int)PurchaseOrderRequestDeleteActionType.UnReserveSaleAndDeleteRequest,
						AttributeHelper.GetDisplayName<PurchaseOrderRequestDeleteActionType>(PurchaseOrderRequestDeleteActionType.UnReserveSaleAndDeleteRequest)
					),
			};
		}

		/// <summary>
		/// orderItemId, orderStatus and itemStatus are not read. For any action other than
		/// Complete, connectedObjects must not be null, because Count is called on it.
		/// </summary>
		public Task<List<KeyValuePair<int, string>>> InitializeOrderItems(
			long orderItemId,
			ActionType actionType,
			IEnumerable<ConnectedObjectDto> connectedObjects,
			PurchaseOrderStatus orderStatus,
			PurchaseOrderItemStatus itemStatus)
		{
			// This check runs before any counting, so Complete returns an empty list even when
			// connectedObjects is null.
			if (actionType == ActionType.Complete)
			{
				return Task.FromResult(new List<KeyValuePair<int, string>>());
			}

			// Only PurchaseOrderRequest and SaleOrderItem entries are counted, and each Count
			// walks the sequence once. For example, a sequence holding only objects of other types
			// gives 0 and 0, so the method falls through to the empty list.
			var poItemConnectedPoRequests = connectedObjects.Count(x => x.Type == BusinessObjectType.PurchaseOrderRequest);
			var poItemConnectedSaleOrderItems = connectedObjects.Count(x => x.Type == BusinessObjectType.SaleOrderItem);

			// Either kind alone is enough. For example, one connected sale order item and no
			// requests gives counts 0 and 1, which opens this branch.
			if (poItemConnectedPoRequests > 0 || poItemConnectedSaleOrderItems > 0)
			{
				// Delete (and the panel's DeleteDraftItem) and Cancel/OnHold (and the panel's
				// VoidOrderItem) offer the same four choices in the same order. They use different
				// enums, so the int keys come from different enums and callers must read them against
				// the matching enum.
				if (actionType == ActionType.Delete || actionType == ActionType.DeleteDraftItem)
				{
					// Keys are PurchaseOrderItemDeleteActionType values in the order unreserve,
					// unreserve and delete request, delete request, delete item only.
					return Task.FromResult(new List<KeyValuePair<int, string>>
					{
								new KeyValuePair<int, string>(
									(int)PurchaseOrderItemDeleteActionType.UnreserveSaleOrderItem,
									AttributeHelper.GetDisplayName<PurchaseOrderItemDeleteActionType>(PurchaseOrderItemDeleteActionType.UnreserveSaleOrderItem)
								),
								new KeyValuePair<int, string>(
									(int)PurchaseOrderItemDeleteActionType.UnreserveSaleOrderItemAndDeleteOrderRequest,
									AttributeHelper.GetDisplayName<PurchaseOrderItemDeleteActionType>(PurchaseOrderItemDeleteActionType.UnreserveSaleOrderItemAndDeleteOrderRequest)
								),
								new KeyValuePair<int, string>(
									(int)PurchaseOrderItemDeleteActionType.DeleteOrderRequest,
									AttributeHelper.GetDisplayName<PurchaseOrderItemDeleteActionType>(PurchaseOrderItemDeleteActionType.DeleteOrderRequest)
								),
								new KeyValuePair<int, string>(
									(int)PurchaseOrderItemDeleteActionType.DeleteItemOnly,
									AttributeHelper.GetDisplayName<PurchaseOrderItemDeleteActionType>(PurchaseOrderItemDeleteActionType.DeleteItemOnly)
								),
					});
				}
				else if (actionType == ActionType.Cancel || actionType == ActionType.OnHold || actionType == ActionType.VoidOrderItem)
				{
					// Cancel, OnHold and VoidOrderItem share the void choices, with VoidItemOnly in
					// place of DeleteItemOnly.
					return Task.FromResult(new List<KeyValuePair<int, string>>
					{
							new KeyValuePair<int, string>(
									(int)PurchaseOrderItemVoidActionType.UnreserveSaleOrderItem,
									AttributeHelper.GetDisplayName<PurchaseOrderItemVoidActionType>(PurchaseOrderItemVoidActionType.UnreserveSaleOrderItem)
								),
								new KeyValuePair<int, string>(
									(int)PurchaseOrderItemVoidActionType.UnreserveSaleOrderItemAndDeleteOrderRequest,
									AttributeHelper.GetDisplayName<PurchaseOrderItemVoidActionType>(PurchaseOrderItemVoidActionType.UnreserveSaleOrderItemAndDeleteOrderRequest)
								),
								new KeyValuePair<int, string>(
									(int)PurchaseOrderItemVoidActionType.DeleteOrderRequest,
									AttributeHelper.GetDisplayName<PurchaseOrderItemVoidActionType>(PurchaseOrderItemVoidActionType.DeleteOrderRequest)
								),
								new KeyValuePair<int, string>(
									(int)PurchaseOrderItemVoidActionType.VoidItemOnly,
									AttributeHelper.GetDisplayName<PurchaseOrderItemVoidActionType>(PurchaseOrderItemVoidActionType.VoidItemOnly)
								),
					});
				}
			}

			// Reached when nothing is connected, or when the action is none of Delete,
			// DeleteDraftItem, Cancel, OnHold and VoidOrderItem.
			return Task.FromResult(new List<KeyValuePair<int, string>>());
		}

		/// <summary>
		/// orderId and status are not read, and connectedObjects must not be null, because both
		/// counts run before any action check.
		/// </summary>
		public Task<List<KeyValuePair<int, string>>> InitializeOrder(
			long orderId,
			ActionType actionType,
			IEnumerable<ConnectedObjectDto> connectedObjects,
			PurchaseOrderStatus status)
		{
			// As in InitializeOrderItems, only purchase order requests and sale order items are
			// counted. Objects of any other type leave both counts at zero and send the call to
			// the else branch.
			var poConnectedPoRequests = connectedObjects.Count(x => x.Type == BusinessObjectType.PurchaseOrderRequest);
			var poConnectedSaleOrderItems = connectedObjects.Count(x => x.Type == BusinessObjectType.SaleOrderItem);

			if (poConnectedPoRequests > 0 || poConnectedSaleOrderItems > 0)
			{
				// With connected objects present, Void and CancelOrder get the full set of five
				// PurchaseOrderVoidActionType choices, starting with the plain VoidPo.
				if (actionType == ActionType.Void || actionType == ActionType.CancelOrder)
				{
					// The order here is the order the caller receives: plain void, then unlink,
					// unreserve, unreserve and delete request, and delete request.
					return Task.FromResult(new List<KeyValuePair<int, string>>
					{
								new KeyValuePair<int, string>(
									(int)PurchaseOrderVoidActionType.VoidPo,
									AttributeHelper.GetDisplayName<PurchaseOrderVoidActionType>(PurchaseOrderVoidActionType.VoidPo)
								),
								new KeyValuePair<int, string>(
									(int)PurchaseOrderVoidActionType.VoidPoAndUnlinkOrderRequest,
									AttributeHelper.GetDisplayName<PurchaseOrderVoidActionType>(PurchaseOrderVoidActionType.VoidPoAndUnlinkOrderRequest)
								),
								new KeyValuePair<int, string>(
									(int)PurchaseOrderVoidActionType.VoidPoAndUnreserveSaleOrderItem,
									AttributeHelper.GetDisplayName<PurchaseOrderVoidActionType>(PurchaseOrderVoidActionType.VoidPoAndUnreserveSaleOrderItem)
								),
								new KeyValuePair<int, string>(
									(int)PurchaseOrderVoidActionType.VoidPoAndUnreserveSaleOrderItemAndDeleteOrderRequest,
									AttributeHelper.GetDisplayName<PurchaseOrderVoidActionType>(PurchaseOrderVoidActionType.VoidPoAndUnreserveSaleOrderItemAndDeleteOrderRequest)
								),
								new KeyValuePair<int, string>(
									(int)PurchaseOrderVoidActionType.VoidPoAndDeleteOrderRequest,
									AttributeHelper.GetDisplayName<PurchaseOrderVoidActionType>(PurchaseOrderVoidActionType.VoidPoAndDeleteOrderRequest)
								),
					});
				}
				else if (actionType == ActionType.Close || actionType == ActionType.CloseOrderItem)
				{
					// Close (and the panel's CloseOrderItem) returns the PurchaseOrderVoidActionType
					// values, so its keys match the void keys. Compared with Void (and the panel's
					// CancelOrder), it leaves out VoidPoAndDeleteOrderRequest.
					return Task.FromResult(new List<KeyValuePair<int, string>>
					{
							new KeyValuePair<int, string>(
									(int)PurchaseOrderVoidActionType.VoidPo,
									AttributeHelper.GetDisplayName<PurchaseOrderVoidActionType>(PurchaseOrderVoidActionType.VoidPo)
								),
								new KeyValuePair<int, string>(
									(int)PurchaseOrderVoidActionType.VoidPoAndUnlinkOrderRequest,
									AttributeHelper.GetDisplayName<PurchaseOrderVoidActionType>(PurchaseOrderVoidActionType.VoidPoAndUnlinkOrderRequest)
								),
								new KeyValuePair<int, string>(
									(int)PurchaseOrderVoidActionType.VoidPoAndUnreserveSaleOrderItem,
									AttributeHelper.GetDisplayName<PurchaseOrderVoidActionType>(PurchaseOrderVoidActionType.VoidPoAndUnreserveSaleOrderItem)
								),
								new KeyValuePair<int, string>(
									(int)PurchaseOrderVoidActionType.VoidPoAndUnreserveSaleOrderItemAndDeleteOrderRequest,
									AttributeHelper.GetDisplayName<PurchaseOrderVoidActionType>(PurchaseOrderVoidActionType.VoidPoAndUnreserveSaleOrderItemAndDeleteOrderRequest)
								),
					});
				}
			}
			else
			{
				// With nothing connected, Void and CancelOrder still offer
				// VoidPoAndDeleteOrderRequest next to the plain void. The plain void uses a fixed
				// label in place of its display name.
				if (actionType == ActionType.Void || actionType == ActionType.CancelOrder)
				{
					// Compared with the connected case, the unlink and unreserve choices are
					// dropped, because there is nothing connected to act on.
					return Task.FromResult(new List<KeyValuePair<int, string>>
					{
						new KeyValuePair<int, string>(
							(int)PurchaseOrderVoidActionType.VoidPo,
							"Void PO"
						),
						new KeyValuePair<int, string>(
							(int)PurchaseOrderVoidActionType.VoidPoAndDeleteOrderRequest,
							AttributeHelper.GetDisplayName<PurchaseOrderVoidActionType>(PurchaseOrderVoidActionType.VoidPoAndDeleteOrderRequest)
						),
					});
				}
				else if (actionType == ActionType.Close || actionType == ActionType.CloseOrderItem)
				{
					// For Close and CloseOrderItem the same VoidPo key is shown as "Close PO". The
					// label differs, but the value sent back is identical to Void's.
					return Task.FromResult(new List<KeyValuePair<int, string>>
					{
						new KeyValuePair<int, string>(
							(int)PurchaseOrderVoidActionType.VoidPo,
							"Close PO"
						),
					});
				}
			}

			// Reached in either branch when the action is none of Void, CancelOrder, Close and
			// CloseOrderItem. For example, Delete on an order with connected requests returns an
			// empty list.
			return Task.FromResult(new List<KeyValuePair<int, string>>());
		}
	}
}
