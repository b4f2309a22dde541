/*
 * Approval request statuses for processing a sale order, numbered explicitly 0 to 5.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    public enum SaleOrderProcessingApprovalStatus
    {
        [Name("None")]
        [Description("None")]
        None = 0,
        [Name("Requested")]
        [Description("Requested")]
        Requested = 1,
        [Name("Approved")]
        [Description("Approved")]
        Approved = 2,
        [Name("Rejected")]
        [Description("Rejected")]
        Rejected = 3,
        [Name("Invalidated")]
        [Description("Invalidated")]
        Invalidated = 4,
        /// <summary>
        /// The only member whose Description differs from its Name; the Description adds that the
        /// deposit was paid.
        /// </summary>
        [Name("Resolved")]
        [Description("Resolved - deposit paid")]
        Resolved = 5
    }
}
