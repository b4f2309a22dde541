/*
 * None through Items are 0–3, Cart is 4, EmptyListNotification 6; no member has 5.
 */
namespace OMS.ViewModels.Core.Base.Enums
{
    public enum PointOfSaleKioskScreen
    {
        None,
        ItemClasses,
        Categories,
        Items,

        Cart = 4,
        EmptyListNotification = 6,
    }
}
