/*
 * Records whether one ship order's lock was overridden or admin approved, and by whom, when and
 * why. It fills the ShipOrders list of a document lock status.
 */
using System;

namespace OMS.Models.Shared.SaleOrder.Restriction;

public class ShipOrderLockStatusDto
{
    public long ShipOrderId { get; set; }

    public string ShipOrderNumber { get; set; }

    public bool IsOverridden { get; set; }

    public bool AdminApproved { get; set; }

    public long? OverriddenByUserId { get; set; }

    public string OverriddenByUserName { get; set; }

    public DateTime? OverriddenAt { get; set; }

    public string OverrideReason { get; set; }
}
