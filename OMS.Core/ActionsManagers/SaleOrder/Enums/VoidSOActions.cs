/*
 * Lists the choices for voiding a sale order, each paired through a Description attribute with
 * text spelling out its effect on stock allocation, purchase orders, ship orders or the quote
 * request.
 */
using System.ComponentModel;

namespace OMS.Core.ActionsManagers.SaleOrder.Enums;

public enum VoidSOActions
{
	[Description("Void SO & Unallocate item Qty to stock. Ship Orders will be updated automatically")]
	VoidAndUnallocate,
	[Description("Keep Purchase Order & Unallocate item Qty. Ship Orders will be updated automatically")]
	KeepQtyinPOy,
	[Description("Delete not received SO item Qty from Purchase Orders and PO request & Unallocate items. Ship Orders will be updated automatically")]
	RemoveQtyFromPo,
	/// <summary>
	/// Values from here on concern the quote request and related purchase order rather than stock
	/// or ship orders.
	/// </summary>
	[Description("Void Sale Order & close Quote Request")]
	VoidSaleOrderAndCloseQuoteRequest,
	[Description("Void Sale Order & leave Quote Request open")]
	VoidSaleOrderAndLeaveQuoteRequestOpen,
	[Description("Void Sale Order & delete related Purchase Order & Close Quote Request")]
	VoidSaleOrderWithRelatedPurchaseOrderAndCloseQuoteRequest,
	[Description("Void Sale Order & keep related Purchase Order & leave Quote Request Open")]
	VoidSaleOrderAndLeaveOpenPoAndQuote
}
