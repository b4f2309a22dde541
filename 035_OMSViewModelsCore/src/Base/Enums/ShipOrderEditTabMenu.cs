namespace OMS.ViewModels.Core.Base.Enums
{
    public enum ShipOrderEditTabMenu
    {
        Order,
        OrderItems,

        // Read by the code, not declared in the first commit: other names of the tabs above.
        Common = Order,
        Items = OrderItems,
    }
}
