/*
 * Lifecycle actions a user can take on a sale order.
 */
namespace OMS.ViewModels.SaleOrder.Managers;

public enum SaleOrderLifecycleUserAction
{
    Close = 0,
    Void = 1,
    Delete = 2
}
