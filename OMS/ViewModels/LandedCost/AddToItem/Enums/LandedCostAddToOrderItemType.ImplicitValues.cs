/*
 * Kinds of order item landed cost can be added to, numbered implicitly from 0.
 */
namespace OMS.ViewModels.LandedCost.AddToItem.Enums
{
    public enum LandedCostAddToOrderItemType
    {
        EmptyItem,
        HeaderOrderItem,
        TariffItem,
        DutyItem
    }
}
