namespace OMS.ViewModels.Core.Base.Enums
{
    public enum ShipOrderEditTabMenu
    {
        Order,
        OrderItems,

        // Other names of the tabs above.
        Common = Order,
        Items = OrderItems,
    }
}
