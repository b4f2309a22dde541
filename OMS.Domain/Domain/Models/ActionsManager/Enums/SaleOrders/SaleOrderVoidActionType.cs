/*
 * Names the void actions for a whole sale order, valued 0 to 2.
 */
namespace OMS.Domain.Models.ActionsManager.Enums.SaleOrders
{
    public enum SaleOrderVoidActionType
    {
        VoidOrder,

        VoidAndKeepQtyInPO,

        VoidAndDeleteQtyfromPO,
    }
}
