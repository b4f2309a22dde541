/*
 * Lists the choices for voiding one sale order item; two value names match the sale order void
 * choices.
 */
using System.ComponentModel;

namespace OMS.Core.ActionsManagers.SaleOrderItem.Enums;

public enum VoidSOItemActions
{
	[Description("Void item & Unallocate item Qty to stock.")]
	VoidAndUnallocateItems,
	[Description("Keep Purchase Order & Unallocate item Qty.")]
	KeepQtyinPOy,
	[Description("Delete not received item Qty from Purchase Orders and PO request & Unallocate items.")]
	RemoveQtyFromPo
}
