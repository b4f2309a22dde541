/*
 * Gives each purchase order header status a fixed number and a Description label, and gives
 * members 0 to 10 a StatusColor as well. Members 0 to 10 run without gaps. From Assigned on the
 * values are sparse, with gaps at 11 to 15, 17 to 25, 27 to 35, 37 and 39 to 55 among others, and
 * then run unbroken from 66 to 118. None of the members from 16 on carry a colour, so code reading
 * StatusColor must allow for it being absent.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.PurchaseOrder
{
    /// <summary>
    /// These numbers differ from the item statuses. NotReceived is 1 here but 0 on items, so a
    /// status must never be cast between the two enums.
    /// </summary>
    public enum PurchaseOrderStatus
    {
        /// <summary>
        /// Draft is 0, so an unset or default PurchaseOrderStatus reads as Draft, not as None,
        /// which is 81.
        /// </summary>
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
        /// <summary>
        /// Received is 4 here against 3 on items, and Void below is 8 against 6. A header value
        /// cast to an item status would therefore land on a different member in these cases too.
        /// </summary>
        [Description("Received")]
        [Attributes.StatusColor("#4CAF50")]
        Received = 4,

        /// <summary>
        /// NotShipped carries the same colour string as NotReceived, and DropshipShipped and Closed
        /// carry the same one as Received. The dropship states are told apart from the receiving
        /// states by label, not by colour.
        /// </summary>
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

        /// <summary>
        /// From here on no member has a StatusColor. The values skip many numbers, so a new member
        /// needs its number checked against this whole list.
        /// </summary>
        [Description("Assigned")]
        Assigned = 16,
        [Description("Confirmed By Vendor")]
        ConfirmedByVendor = 26,
        [Description("In Production")]
        InProduction = 36,
        [Description("In Shipping")]
        InShipping = 38,
        [Description("Partially Shipped")]
        PartiallyShipped = 56,
        [Description("Pending Pickup")]
        PendingPickup = 61,
        [Description("Sent")]
        Sent = 66,
        /// <summary>
        /// Open (67) and Opened (87) are separate members with near-identical labels, as are Cancel
        /// (73) and Canceled (74), so matching a status by its label text must be exact.
        /// </summary>
        [Description("Open")]
        Open = 67,
        [Description("PO")]
        PO = 68,
        [Description("Approved")]
        Approved = 69,
        [Description("Approved By Admin")]
        ApprovedByAdmin = 70,
        [Description("Awaiting Approval")]
        AwaitingApproval = 71,
        [Description("Backorder")]
        Backorder = 72,
        [Description("Cancel")]
        Cancel = 73,
        [Description("Canceled")]
        Canceled = 74,
        [Description("Confirmed")]
        Confirmed = 75,
        [Description("Created")]
        Created = 76,
        [Description("Fully Received")]
        FullyReceived = 77,
        [Description("Hold")]
        Hold = 78,
        [Description("Invoiced")]
        Invoiced = 79,
        [Description("New")]
        New = 80,
        /// <summary>
        /// None is 81, not 0, so it cannot be found by testing for the default value.
        /// </summary>
        [Description("None")]
        None = 81,
        [Description("Not Started")]
        NotStarted = 82,
        [Description("On Hold")]
        OnHold = 83,
        [Description("Open Invoice")]
        OpenInvoice = 84,
        [Description("Open Purchase Order")]
        OpenPurchaseOrder = 85,
        [Description("Open Receiver")]
        OpenReceiver = 86,
        [Description("Opened")]
        Opened = 87,
        [Description("PO Check")]
        POCheck = 88,
        [Description("Pending")]
        Pending = 89,
        [Description("Pending Approval")]
        PendingApproval = 90,
        [Description("Saved")]
        Saved = 91,
        /// <summary>
        /// Shipped (92) is a different member from DropshipShipped (6) and PartiallyShipped (56),
        /// though all three labels contain the word Shipped.
        /// </summary>
        [Description("Shipped")]
        Shipped = 92,
        [Description("Submitted")]
        Submitted = 93,
        [Description("Converted")]
        Converted = 94,
        [Description("Accepting Payments")]
        AcceptingPayments = 95,
        [Description("Active")]
        Active = 96,
        /// <summary>
        /// All is 97 and sits among the stored statuses, unlike the All members of
        /// QuoteRequestBucket, PosSaleOrderStatus and SaleOrderBucket, which are -1.
        /// </summary>
        [Description("All")]
        All = 97,
        [Description("Awaiting Cost")]
        AwaitingCost = 98,
        [Description("Awaiting Dropship")]
        AwaitingDropship = 99,
        [Description("Closed Manually")]
        ClosedManually = 100,
        [Description("Complete")]
        Complete = 101,
        [Description("Drop Ship")]
        DropShip = 102,
        [Description("Drop Ship In Process")]
        DropShipInProcess = 103,
        [Description("Edit")]
        Edit = 104,
        [Description("Goods Received")]
        GoodsReceived = 105,
        [Description("In Progress")]
        InProgress = 106,
        [Description("Ordered")]
        Ordered = 107,
        [Description("Paid")]
        Paid = 108,
        [Description("Pending Billing")]
        PendingBilling = 109,
        [Description("Pending Receipt")]
        PendingReceipt = 110,
        [Description("Received In Store")]
        ReceivedInStore = 111,
        [Description("Shipped In Full")]
        ShippedInFull = 112,
        [Description("Waiting Confirm")]
        WaitingConfirm = 113,
        [Description("Not Closed")]
        NotClosed = 114,
        [Description("Returned")]
        Returned = 115,
        [Description("Current")]
        Current = 116,
        [Description("Cut")]
        Cut = 117,
        [Description("Pasted")]
        Pasted = 118,
    }
}
