/*
 * Gives one document's lock and override state, the overriding user, time and reason, and a
 * per-ship-order breakdown that starts as an empty list.
 */
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.SaleOrder.Restriction;

public class DocumentLockStatusDto
{
    public AccountLockDocument Document { get; set; }

    public bool IsLocked { get; set; }

    public bool IsOverridden { get; set; }

    public bool AdminApproved { get; set; }

    public long? OverriddenByUserId { get; set; }

    public string OverriddenByUserName { get; set; }

    public DateTime? OverriddenAt { get; set; }

    public string OverrideReason { get; set; }

    public IList<ShipOrderLockStatusDto> ShipOrders { get; set; } = new List<ShipOrderLockStatusDto>();
}
