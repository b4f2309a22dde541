/*
 * Asks for lock flags on a sale order for a customer, with an optional ship order id, a reason and
 * the applying user.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.SaleOrder.Restriction;

public class LockOrderRequest
{
    public long SaleOrderId { get; set; }

    public long? ShipOrderId { get; set; }

    public long CustomerId { get; set; }

    public OrderLockFlags LockFlags { get; set; }

    public string Reason { get; set; }

    public long? AppliedByUserId { get; set; }
}
