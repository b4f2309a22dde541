/*
 * Names the single action offered when a purchase order is deleted; DeleteOrder has value 0.
 */
namespace OMS.Domain.Models.ActionsManager.Enums.PurchaseOrders
{
    public enum PurchaseOrderDeleteActionType
    {
        DeleteOrder,
    }
}
