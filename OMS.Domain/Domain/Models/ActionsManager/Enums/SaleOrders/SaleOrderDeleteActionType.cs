/*
 * Names the delete actions for a sale order, valued 0 and 1.
 */
namespace OMS.Domain.Models.ActionsManager.Enums.SaleOrders
{
    public enum SaleOrderDeleteActionType
    {
        DeleteOrder,

        DeleteOrderAndKeepQtyInPO,
    }
}
