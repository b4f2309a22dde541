/*
 * Lists the actions for voiding a sale order item, valued 0 to 2. Each has a Description attribute
 * saying what happens to purchase order quantity and allocation.
 */
using System.ComponentModel;

namespace OMS.Domain.Models.ActionsManager.Enums.SaleOrders
{
    public enum SaleOrderItemVoidActionType
    {
        [Description("Void SO item & Unallocate item Qty to stock.")]
        VoidSoAndUnallocateToStock,

        [Description("Delete not received SO item Qty from Purchase Orders & Unallocate items.")]
        VoidSoItemAndDeletePoQty,

        [Description("Keep Purchase Order & Unallocate item Qty.")]
        VoidSoItemAndKeepPoQty,
    }
}
