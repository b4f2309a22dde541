/*
 * Reasons for a sale order change event, numbered from 1, so 0 matches no member.
 */
namespace OMS.Shared.Common.Enums.SaleOrder
{
    public enum SaleOrderChangeEventReason
    {
        Edited = 1,
        Substituted = 2,
        Closed = 3,
        Shipped = 4
    }
}
