/*
 * Commission kinds, 0 to 3, used by the commission type attribute.
 */
namespace OMS.ECommerce.Models.Enums
{
    public enum ECommerceChannelCommissionType
    {
        None = 0,
        Commission = 1,
        ShippingCost = 2,
        ShippingCharge = 3,
    }
}
