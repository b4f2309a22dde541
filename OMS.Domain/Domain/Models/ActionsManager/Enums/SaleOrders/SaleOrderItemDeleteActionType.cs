/*
 * Lists the actions for deleting a sale order item, valued 0 to 2. Each has a Description
 * attribute stating how the item's purchase order quantity and allocation are handled.
 */
using System.ComponentModel;

namespace OMS.Domain.Models.ActionsManager.Enums.SaleOrders
{
    public enum SaleOrderItemDeleteActionType
    {
        [Description("Delete SO item & Unallocate item Qty to stock.")]
        DeleteSoItemAndUnallocateToStock,

        [Description("Delete SO item from Purchase Orders & Unallocate item Qty.")]
        DeleteSoItemAndDeletePo,

        [Description("Keep Purchase Order &amp; Unallocate item Qty.")]
        DeleteSoItemAndKeepPo,
    }
}
