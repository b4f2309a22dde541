using System;

namespace OMS.Shared.Common.Enums.Customer;

/// <summary>
/// Bitmask of reasons why a customer is currently on hold. Multiple reasons can be set simultaneously
/// (e.g. both HoldByInvoiceDue and HoldByAvailableCredit), so the field is stored as a [Flags] enum.
/// </summary>
[Flags]
public enum CustomerHoldOnReason
{
    /// <summary>
    /// Zero means the customer is not on hold for any reason; HasFlag(None) is always true, so
    /// never test for it that way.
    /// </summary>
    None = 0,

    /// <summary>
    /// The customer has at least one past‑due invoice and is under some overdue balance threshold.
    /// </summary>
    HoldByInvoiceDue = 1 << 0,

    /// <summary>
    /// The customer's available credit is below minimum credit for SO.
    /// </summary>
    HoldByAvailableCredit = 1 << 1,

    /// <summary>
    /// User explicitly placed the customer on hold (manual only).
    /// </summary>
    ManualHold = 1 << 2,

    CreditLimitCrossed = 64,
    CreditLimitReached = 256,
    PaymentsOverdue = 32768,
    MaxDailyPurchaseLimit = 65536,
    AccountOverdue = 131072,
    CreditLimitExceeded = 262144,
    DoNotHold = 524288,
    AccountLock = 1048576,
}
