/*
 * Lists hold statuses, each shown through its Description label. The explicit values after the
 * first three leave gaps at 3, 5 and 8.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// Implicit values: None 0, OnHold 1, Ovveriden 2. None's empty description shows as blank.
    /// </summary>
    public enum HoldOnStatus
    {
        [Description("")]
        None, 
        [Description("On Hold")]
        OnHold,
        [Description("Ovveriden")]
        Ovveriden,
        [Description("Active")]
        Active = 4,
        /// <summary>
        /// Override (6) is a separate member from the implicitly numbered Ovveriden (2), so the two
        /// are not interchangeable.
        /// </summary>
        [Description("Override")]
        Override = 6,
        [Description("Hold Disabled")]
        HoldDisabled = 7,
        [Description("Override Payment Verification")]
        OverridePaymentVerification = 9,
        [Description("Approved")]
        Approved = 10,
        [Description("Requested")]
        Requested = 11,
        [Description("Auto Hold From Accounting")]
        AutoHoldFromAccounting = 12,
    }
}
