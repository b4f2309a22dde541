/*
 * Names the quantity change actions for a sale order item, valued 0 to 3.
 */
namespace OMS.Domain.Models.ActionsManager.Enums.SaleOrders
{
    public enum SaleOrderItemChangeQtyActionType
    {
        InreaseQty,

        DecreaseAndUnlinkQty,

        DecreaseAndDeleteQty,

        DecreaseAndUnallocate,
    }
}
