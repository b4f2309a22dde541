using System.ComponentModel;

namespace OMS.Shared.Common.Enums.PurchaseOrder
{
    /// <summary>
    /// These numbers differ from the item statuses. NotReceived is 1 here but 0 on items, so a
    /// status must never be cast between the two enums.
    /// </summary>
    public enum PurchaseOrderStatus
    {
        [Description("Draft")]
        [Attributes.StatusColor("#757575")]
        Draft = 0,
        [Description("Not Received")]
        [Attributes.StatusColor("#2196F3")]
        NotReceived = 1,
        [Description("Partial Received")]
        [Attributes.StatusColor("#9C27B0")]
        PartialReceived = 2,
        [Description("Requires Attention")]
        [Attributes.StatusColor("#F57C00")]
        RequiresAttention = 3,
        [Description("Received")]
        [Attributes.StatusColor("#4CAF50")]
        Received = 4,

        [Description("Not Shipped")]
        [Attributes.StatusColor("#2196F3")]
        NotShipped = 5,
        [Description("Dropship Shipped")]
        [Attributes.StatusColor("#4CAF50")]
        DropshipShipped = 6,
        [Description("Closed")]
        [Attributes.StatusColor("#4CAF50")]
        Closed = 7,
        [Description("Void")]
        [Attributes.StatusColor("#F44336")]
        Void = 8,         

        /// <summary>
        /// The label reads "Awaiting Acknowledg." while the member is AwaitingConfirmation, so
        /// searches on the label will not find the member name.
        /// </summary>
        [Description("Awaiting Acknowledg.")]
        [Attributes.StatusColor("#F57C00")]
        AwaitingConfirmation = 9,
        /// <summary>
        /// DropshipOnHold is labelled "Credit Hold", so the screen text and the code name differ.
        /// </summary>
        [Description("Credit Hold")]
        [Attributes.StatusColor("#757575")]
        DropshipOnHold = 10,

        // Read by the code, not declared in the first commit: values continue after the highest.
        Assigned = 16,
        ConfirmedByVendor = 26,
        InProduction = 36,
        InShipping = 38,
        PartiallyReceived = 55,
        PartiallyShipped = 56,
        PendingPickup = 61,
        Sent = 66,
        [Description("Open")]
        Open = 67,
        Cancelled = Void,
    }
}
