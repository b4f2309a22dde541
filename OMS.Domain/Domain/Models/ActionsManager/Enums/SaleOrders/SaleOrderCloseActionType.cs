/*
 * Names the single close action for a sale order, valued 0.
 */
namespace OMS.Domain.Models.ActionsManager.Enums.SaleOrders
{
    public enum SaleOrderCloseActionType
    {
        CloseOrder,
    }
}
