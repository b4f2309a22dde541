/*
 * Records an override of a credit hold: what it applies to, the original hold reason, and which of
 * past due, over credit limit or manual hold were in effect. It also stores who overrode it, when
 * and why, and whether shipping was overridden or an admin approved it.
 */
using System;
using System.Collections.Generic;

using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.SaleOrder.Restriction;

public class CreditHoldOverrideDto
{
    public HoldedOrderAdminOverrideType AppliesTo { get; set; }

    public OrderHoldOnReason OriginalHoldOnReason { get; set; }

    public bool WasPastDue { get; set; }

    public bool WasOverCreditLimit { get; set; }

    public bool WasManualCreditHold { get; set; }

    public bool AttributionFound { get; set; }

    public long? OverriddenByUserId { get; set; }

    public string OverriddenByUserName { get; set; }

    public DateTime? OverriddenAt { get; set; }

    public string OverrideReason { get; set; }

    public bool ShippingOverridden { get; set; }

    public bool AdminApproved { get; set; }

    /// <summary>
    /// Starts as an empty list, so per-ship-order statuses can be added directly.
    /// </summary>
    public IList<ShipOrderOverrideStatusDto> ShipOrders { get; set; } = new List<ShipOrderOverrideStatusDto>();
}
