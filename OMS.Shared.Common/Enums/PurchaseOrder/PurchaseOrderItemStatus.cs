/*
 * Enumerates the states a purchase order line can be in, grouped by blank lines into receiving,
 * shipping, vendor-approval and closing states. Each member carries a display label, and values 0
 * through 10 also carry a hex color attribute.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.PurchaseOrder
{
    public enum PurchaseOrderItemStatus
    {
        [Description("Not Received")]
        [Attributes.StatusColor("#2196F3")]
        NotReceived = 0,
        [Description("Partially Received")]
        [Attributes.StatusColor("#9C27B0")]
        PartiallyReceived = 1,
        [Description("Requires Attention")]
        [Attributes.StatusColor("#F57C00")]
        RequiresAttention = 2,
        [Description("Received")]
        [Attributes.StatusColor("#4CAF50")]
        Received = 3,

        [Description("Not Shipped")]
        [Attributes.StatusColor("#2196F3")]
        NotShipped = 4,
        [Description("Shipped")]
        [Attributes.StatusColor("#4CAF50")]
        Shipped = 5,
        [Description("Void")]
        [Attributes.StatusColor("#F44336")]
        Void = 6,         

        [Description("Rejected By Vendor")]
        [Attributes.StatusColor("#F44336")]
        RejectedByVendor = 7,
        [Description("Modification Pending")]
        [Attributes.StatusColor("#F44336")]
        ModificationPending = 8,
        [Description("Awaiting Vendor Approval")]
        [Attributes.StatusColor("#F44336")]
        AwaitingVendorApproval = 9,

        [Description("Completed")]
        [Attributes.StatusColor("#4CAF50")]
        Completed = 10,
        /// <summary>
        /// Cancelled and Deleted have no explicit number, so they follow Completed as 11 and 12.
        /// BackOrder then resumes explicitly at 13, so inserting a member above these two would
        /// shift them.
        /// </summary>
        [Description("Cancelled")]
        Cancelled,
        [Description("Deleted")]
        Deleted,

        /// <summary>
        /// Members from here down carry only a label and no color attribute.
        /// </summary>
        [Description("Back Order")]
        BackOrder = 13,
        [Description("Canceled")]
        Canceled = 14,
        [Description("Change Date")]
        ChangeDate = 15,
        [Description("Closed")]
        Closed = 16,
        [Description("Obsolete")]
        Obsolete = 17,
        [Description("Partial")]
        Partial = 18,
        [Description("Postponed Until Future Date")]
        PostponedUntilFutureDate = 19,
        [Description("Received With Discrepancy")]
        ReceivedWithDiscrepancy = 20,
        /// <summary>
        /// Numbering jumps from 20 to 22, so casting 21 to this type gives a value that matches no
        /// named member.
        /// </summary>
        [Description("Partiallyfilled Updated")]
        PartiallyfilledUpdated = 22,
        [Description("Partially Shipped")]
        PartiallyShipped = 23,
        [Description("Confirmed")]
        Confirmed = 24,
        [Description("Fulfilled")]
        Fulfilled = 25,
        [Description("Pending")]
        Pending = 26,
    }
}
