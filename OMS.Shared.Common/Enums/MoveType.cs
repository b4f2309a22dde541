/*
 * Marks a move as delivery (0) or pickup (1) by declaration order.
 */
namespace OMS.Shared.Common.Enums
{
    public enum MoveType
    {
        Delivery, Pickup
    }
}
