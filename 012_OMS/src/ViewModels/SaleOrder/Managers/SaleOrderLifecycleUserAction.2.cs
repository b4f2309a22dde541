namespace OMS.ViewModels.SaleOrder.Managers
{
    public enum SaleOrderLifecycleUserAction
    {
        Close,
        Void,
        Delete
    }
}
