/*
 * Lists the choices for deleting a sale order item; every value's Description text says the item
 * quantity is unallocated.
 */
using System.ComponentModel;

namespace OMS.Core.ActionsManagers.SaleOrderItem.Enums;

public enum DeleteSOItemActions
{
	[Description("Delete item & Unallocate item Qty to stock.")]
	DeleteAndUnallocateItems,
	[Description("Keep Purchase Order & Unallocate item Qty.")]
	DeleteAndKeepPO,
	[Description("Delete item from Purchase Orders & Unallocate item Qty.")]
	DeleteAndDeletePO
}
