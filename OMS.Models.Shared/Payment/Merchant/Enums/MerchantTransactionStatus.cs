/*
 * Lists merchant transaction statuses, each with a Description label. Members from None through
 * Failed also carry a StatusColor. Values fall into bands with gaps: 0 to 6, 10 to 12, and 100 to
 * 106.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Models.Shared.Payment.Merchant.Enums
{
    /// <summary>
    /// Payment operation processing status for merchant system
    /// </summary>
    public enum MerchantTransactionStatus
    {
        /// <summary>
        /// Default
        /// </summary>
        [Description("None")]
        [StatusColor("#757575")]
        None = 0,

        /// <summary>
        /// For tipped transactions
        /// </summary>
        [Description("Waiting for Approval")]
        [StatusColor("#757575")]
        WaitingForApproval = 1,

        /// <summary>
        /// After approval
        /// </summary>
        [Description("Approved")]
        [StatusColor("#757575")]
        Approved = 2,

        [Description("Authorized")]
        [StatusColor("#2196F3")]
        Authorized = 3,

        /// <summary>
        /// Charged and Finished share the green #4CAF50, so color alone does not tell them apart.
        /// </summary>
        [Description("Charged")]
        [StatusColor("#4CAF50")]
        Charged = 4,

        [Description("Refund")]
        [StatusColor("#F57C00")]
        Refund = 5,

        [Description("Finished")]
        [StatusColor("#4CAF50")]
        Finished = 6,

        /// <summary>
        /// Declined, Void and Aborted sit at 10 to 12 and share the red #F44336 with Failed.
        /// </summary>
        [Description("Declined")]
        [StatusColor("#F44336")]
        Declined = 10,

        [Description("Void")]
        [StatusColor("#F44336")]
        Void = 11,

        [Description("Aborted")]
        [StatusColor("#F44336")]
        Aborted = 12,

        [Description("Failed")]
        [StatusColor("#F44336")]
        Failed = 100,

        /// <summary>
        /// Members from ManuallyApproved onward have no StatusColor attribute, so reading
        /// StatusColor on them finds no attribute.
        /// </summary>
        [Description("Manually Approved")]
        ManuallyApproved = 101,
        [Description("Paid")]
        Paid = 102,
        [Description("Success")]
        Success = 103,
        [Description("Partially Captured")]
        PartiallyCaptured = 104,
        [Description("In Progress")]
        InProgress = 105,
        [Description("Partially Approved")]
        PartiallyApproved = 106,
    }
}
