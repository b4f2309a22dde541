/*
 * Describes an order-level lock: its flags, whether it covers order entry and shipping, and who
 * set it, when and why. It also holds the override state and a lock status for each of those two
 * documents.
 */
using System;

using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.SaleOrder.Restriction;

public class OrderLockDetailDto
{
    public OrderLockFlags LockType { get; set; }

    public bool CoversOrderEntry { get; set; }

    public bool CoversShipping { get; set; }

    public string Reason { get; set; }

    public long? LockedByUserId { get; set; }

    public string LockedByUserName { get; set; }

    public DateTime? LockedAt { get; set; }

    public AccountLockOverrideState OverrideState { get; set; }

    public bool IsOverrideAdminApproved { get; set; }

    public DocumentLockStatusDto OrderEntry { get; set; }

    public DocumentLockStatusDto Shipping { get; set; }
}
