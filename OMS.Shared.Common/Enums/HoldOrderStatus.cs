/*
 * Gives an order's hold state, with implicit values from Unhold = 0 to Hold = 2.
 */
namespace OMS.Shared.Common.Enums
{
    public enum HoldOrderStatus
    {
        Unhold, 
        PartiallyHold,
        Hold,
    }
}
