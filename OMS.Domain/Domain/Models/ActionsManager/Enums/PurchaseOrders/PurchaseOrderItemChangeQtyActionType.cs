/*
 * Names the two quantity change actions for a purchase order item, valued 0 (increase) and 1
 * (decrease).
 */
namespace OMS.Domain.Models.ActionsManager.Enums.PurchaseOrders
{
    public enum PurchaseOrderItemChangeQtyActionType
    {
        InreaseQty,
        DecreaseQty,
    }
}
