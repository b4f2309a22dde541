/*
 * Describes how an account lock shows on a given order: whether it is locked, its flags and scope,
 * and the customer it came from. It also records who set it, when and why. Further flags tell
 * whether this customer is the origin or an affected related one, and whether the lock is
 * overridden or admin approved for this order.
 */
using System;

using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.SaleOrder.Restriction;

public class AccountLockVisibilityDto
{
    public bool IsLocked { get; set; }

    public AccountLockFlags LockType { get; set; }

    public long OriginCustomerId { get; set; }

    public string OriginCustomerName { get; set; }

    public string Reason { get; set; }

    public long? LockedByUserId { get; set; }

    public string LockedByUserName { get; set; }

    public DateTime? LockedAt { get; set; }

    public AccountLockScopeType Scope { get; set; }

    public bool IsOrigin { get; set; }

    public bool IsAffectedRelated { get; set; }

    public bool IsOverriddenForThisOrder { get; set; }

    public bool IsShippingScopeOnly { get; set; }

    public bool IsOverrideAdminApprovedForThisOrder { get; set; }

    public bool IsLegacyManualHold { get; set; }
}
