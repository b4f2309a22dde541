/*
 * Order, OrderItems and Payments are 0–2; Schedule is 4, so no member has 3.
 */
namespace OMS.ViewModels.Core.Base.Enums
{
    public enum PurchaseOrderEditTabMenu
    {
        Order,
        OrderItems,
        Payments,

        Schedule = 4,
    }
}
