/*
 * Two values by declaration order: Order is 0 and OrderItems is 1.
 */
namespace OMS.ViewModels.Core.Base.Enums
{
    public enum ShipOrderEditTabMenu
    {
        Order,
        OrderItems,
    }
}
