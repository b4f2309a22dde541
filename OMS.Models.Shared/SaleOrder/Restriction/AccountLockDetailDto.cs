/*
 * Carries the details of one account lock as plain settable properties with no logic. It holds the
 * lock kind and scope, the customer it starts from, who set it and when, and override state. Order
 * entry and shipping each get their own DocumentLockStatusDto.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.SaleOrder.Restriction;

public class AccountLockDetailDto
{
    public AccountLockFlags LockType { get; set; }
    public AccountLockScopeType Scope { get; set; }
    public long OriginCustomerId { get; set; }
    public string OriginCustomerName { get; set; }
    public string Reason { get; set; }
    /// <summary>
    /// LockedByUserId and LockedAt are nullable, so a lock can exist with no recorded user or time.
    /// </summary>
    public long? LockedByUserId { get; set; }
    public string LockedByUserName { get; set; }
    public DateTime? LockedAt { get; set; }
    public bool IsOrigin { get; set; }
    public bool IsAffectedRelated { get; set; }
    public bool IsLegacyManualHold { get; set; }

    public AccountLockOverrideState OverrideState { get; set; }

    public bool IsOverrideAdminApproved { get; set; }

    public DocumentLockStatusDto OrderEntry { get; set; }
    public DocumentLockStatusDto Shipping { get; set; }

    public bool IsShippingScopeOnly { get; set; }
}
