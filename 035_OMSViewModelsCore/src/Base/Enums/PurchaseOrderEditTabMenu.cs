namespace OMS.ViewModels.Core.Base.Enums
{
    public enum PurchaseOrderEditTabMenu
    {
        Order,
        OrderItems,
        Payments,

        Items = 3,
        Schedule = 4,
    }
}
