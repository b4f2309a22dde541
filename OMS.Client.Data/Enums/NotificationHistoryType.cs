/*
 * Lists the kinds of notification-history record, each with a Description attribute that holds a
 * readable label. Values fall in numeric blocks: transfer orders from 1, sale orders from 50, item
 * receipts from 100 and pick orders from 150. The ship-order, approval, invoicing, open-order and
 * connection kinds follow on from 155 to 168. INotificationHistoryRepository.Load takes one of
 * these values as a filter. Reading a label means reading the DescriptionAttribute on the member's
 * field through reflection, because the enum holds no lookup of its own.
 */
using System.ComponentModel;

namespace OMS.Client.Data.Enums;

public enum NotificationHistoryType
{
	/// <summary>
	/// None is 0, the value that an unassigned field of this type holds.
	/// </summary>
	[Description("None")]
	None = 0,

	#region Transfer Orders

	[Description("Transfer Request Was Created")]
	TransferRequestWasCreated = 1,

	[Description("Transfer Order Was Created")]
	TransferOrderWasCreated = 2,

	[Description("Transfer Order Was Processed")]
	TransferOrderWasProcessed = 3,

	[Description("Transfer Order Was Shipped")]
	TransferOrderWasShipped = 4,

	#endregion

	#region Sale Orders

	/// <summary>
	/// Values 5 to 49 are unused. Renumbering a member changes which member an integer value held
	/// elsewhere maps back to.
	/// </summary>
	[Description("Sale Order Was Created")]
	SaleOrderWasCreated = 50,

	[Description("Sale Order Is On Hold")]
	SaleOrderIsOnHold = 51,

	[Description("Sale Order Was Processed")]
	SaleOrderWasProcessed = 52,

	[Description("Sale Order Is Ready To Ship")]
	SaleOrderIsReadyToShip = 53,

	[Description("Sale Order Is Partially Ready To Ship")]
	SaleOrderIsPartiallyReadyToShip = 54,

	[Description("Sale Order Was Shipped")]
	SaleOrderWasShipped = 55,

	[Description("PO Was Linked To Sale Order")]
    POWasLinkedToSaleOrder = 56,

	[Description("Sale Order Was Shipped from App")]
	SaleOrderWasShippedFromApp = 57,

	#endregion

	#region Item Noticiations

	/// <summary>
	/// Item receipt kinds start at 100, so values 58 to 99 are unused.
	/// </summary>
	[Description("Item Receipt Was Created")]
	ItemReceiptWasCreated = 100,

	[Description("Item Receipt Was Received")]
	ItemReceiptWasReceived = 101,

	#endregion

	#region Picking Revamp
	[Description("Pick Order Was Created")]
	PickOrderWasCreated = 150,

	[Description("Pick Order Was Picked")]
	PickOrderWasPicked = 151,

	[Description("Pick Order Was Zero Qty Processing")]
	PickOrderWasZeroQtyProcessing = 152,

	[Description("Pick Order Item Not Found")]
	PickOrderItemNotFound = 152,

	[Description("Pick Order Item Not In Stock")]
	PickOrderItemNotInStock = 153,
	[Description("Pick Order Item PO Requested")]
	PickOrderItemPoRequested = 154,

	#endregion

	/// <summary>
	/// From here the values run one after another, from 155 to 168, outside any region.
	/// </summary>
	[Description("Ship Order Status Changed")]
	StatusChange = 155,

	[Description("Ship Order Was Created")]
	OutboundNewShipOrder = 156,

	[Description("Ship Order Is Ready To Ship")]
	OutboundReadyToShipOrder = 157,

	[Description("Transfer Order Requires Receiving Confirmation")]
	PendingReceivingTransfers = 158,

	[Description("Transfer Order Awaits Fulfillment Approval")]
	PendingFulFillmentTransfers = 159,

	[Description("Sale Order Awaits Fulfillment Approval")]
	SaleOrdersPD = 160,

	[Description("Sale Order Was Approved For Production")]
	SaleOrdersRO = 161,

	[Description("Sale Order Was Back Ordered")]
	SaleOrdersProdRO = 162,

	[Description("Sale Order Failed To Invoice")]
	InvoicedFailed = 163,

	[Description("Sale Order Failed To Generate QuickBooks Invoice")]
	InvoicedFailedQT = 164,

	[Description("Ecommerce Sale Order Failed To Generate QuickBooks Invoice")]
	InvoicedFailedQTEcom = 165,

	[Description("Open Pick Orders")]
	OpenPickOrders = 166,

	[Description("Open Ship Orders")]
	OpenShipOrders = 167,

	/// <summary>
	/// This is the highest value, so a kind appended after it would take 169 to continue the
	/// sequence.
	/// </summary>
	[Description("Last QuickBooks Connection")]
	QBLastConnectionTime = 168,
}
