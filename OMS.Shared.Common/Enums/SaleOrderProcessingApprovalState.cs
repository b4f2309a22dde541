/*
 * Admin approval states for processing a sale order, numbered explicitly 0 to 3 with matching Name
 * and Description text.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    public enum SaleOrderProcessingApprovalState
    {
        [Name("None")]
        [Description("None")]
        None = 0,
        [Name("Waiting for admin approval")]
        [Description("Waiting for admin approval")]
        Waiting = 1,
        [Name("Admin approval rejected")]
        [Description("Admin approval rejected")]
        Rejected = 2,
        /// <summary>
        /// Its text reads Credit Approved rather than following the admin approval wording of
        /// Waiting and Rejected.
        /// </summary>
        [Name("Credit Approved")]
        [Description("Credit Approved")]
        Approved = 3,

    }
}
