/*
 * Channel kinds None, Jolt and Ecp, implicitly numbered 0 to 2.
 */
namespace OMS.ECommerce.Models.Enums
{
    public enum ECommerceChannelType
    {
        None,
        Jolt,
        Ecp
    }
}
