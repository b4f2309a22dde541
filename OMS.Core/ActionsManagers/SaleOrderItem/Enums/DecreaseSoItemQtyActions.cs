/*
 * Lists the choices offered when a sale order item's quantity is decreased, each with Description
 * text.
 */
using System.ComponentModel;

namespace OMS.Core.ActionsManagers.SaleOrderItem.Enums;

public enum DecreaseSoItemQtyActions
{
	[Description("Unallocate decreased item Qty to stock.")]
	UnallocateItems,
	[Description("Unlink decreased item Qty from Purchase Orders.")]
	UnlinkFromPo,
	/// <summary>
	/// Unlike the next value, its text says the change waits for vendor approval.
	/// </summary>
	[Description("Request PO modification from Vendor - change will be pending until vendor approval")]
	DeleteFromPO,
	[Description("Decrease item Qty from Purchase Orders.")]
	DeleteFromPOWithoutConfirmation
}
