namespace OMS.ViewModels.Core.Base.Enums
{
    public enum PurchaseOrderEditTabMenu
    {
        Order,
        OrderItems,
        Payments,

        // Read by the code, not declared in the first commit: values continue after the highest.
        Items = 3,
        Schedule = 4,
    }
}
