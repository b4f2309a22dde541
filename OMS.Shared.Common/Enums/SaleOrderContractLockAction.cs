/*
 * Actions recorded for a sale order contract lock, labeled by matching Name and Description
 * attributes.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    public enum SaleOrderContractLockAction
    {
        /// <summary>
        /// None is 0 and has no attributes.
        /// </summary>
        None = 0,
        [Name("Contract Lock Enabled")]
        [Description("Contract Lock Enabled")]
        Applied,
        [Name("Contract Lock Removed")]
        [Description("Contract Lock Removed")]
        Removed,
        [Name("Contract Lock Permissions Changed")]
        [Description("Contract Lock Permissions Changed")]
        GrantsChanged,
        /// <summary>
        /// Jumps to 7, so 4, 5 and 6 have no member and cast to unnamed values.
        /// </summary>
        [Name("Invoice Inherited Contract Lock")]
        [Description("Invoice Inherited Contract Lock")]
        InvoiceLockInherited = 7,
        [Name("System Process Allowed Out Of Balance")]
        [Description("System Process Allowed Out Of Balance")]
        SystemProcessAllowedOutOfBalance = 8
    }
}
