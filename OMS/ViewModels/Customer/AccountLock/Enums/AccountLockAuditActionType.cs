using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.ViewModels.Customer.AccountLock.Enums
{
    /// <summary>
    /// What kind of audit entry a row in the customer account lock audit grid
    /// represents. Drives both the "Action" column display label and the
    /// per-row color (red for <see cref="Applied"/>, default for
    /// <see cref="Removed"/>) used by the grid template.
    /// </summary>
    public enum AccountLockAuditActionType
    {
        /// <summary>
        /// A lock / flag row was stamped on the customer (or its family).
        /// </summary>
        [Name("Applied")]
        [Description("Applied")]
        Applied = 0,

        /// <summary>
        /// A previously-stamped lock / flag was explicitly removed (e.g.
        /// "Remove All" fan-out across the family).
        /// </summary>
        [Name("Removed")]
        [Description("Removed")]
        Removed = 1
    }
}
