/*
 * Lists bill kinds and states, each with a display label, and five members also carry a
 * StatusColor hex code. Values fall in bands: two negative sentinels, then 0 to 5, then 26 to 47
 * with 29 missing.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.Bill
{
    /// <summary>
    /// Deleted is minus one thousand and All minus one, both outside the zero-based range of real
    /// states.
    /// </summary>
    public enum BillType
    {
        /// <summary>
        /// Deleted sits at minus one thousand, far below All, so sorting by value puts it first.
        /// </summary>
        [Description("Deleted")]
        [StatusColor("#F44336")] // red
        Deleted = -1000,

        /// <summary>
        /// All has no StatusColor attribute, unlike the other members.
        /// </summary>
        [Description("All")]
        All = -1,

        [Description("In Review")]
        [StatusColor("#2196F3")] // light blue
        InReview = 0,

        /// <summary>
        /// Open and Paid both use #4CAF50, so colour alone does not separate them.
        /// </summary>
        [Description("Open")]
        [StatusColor("#4CAF50")] // green
        Open = 1,

        [Description("Paid")]
        [StatusColor("#4CAF50")] // green
        Paid = 2,

        [Description("Proforma")]
        [StatusColor("#757575")] // gray
        Proforma = 3,

        /// <summary>
        /// From ApprovedBill on, members carry only a Description and no StatusColor.
        /// </summary>
        [Description("Approved Bill")]
        ApprovedBill = 4,
        [Description("Bill")]
        Bill = 5,
        /// <summary>
        /// Values 6 to 25 have no member, and numbering resumes at 26.
        /// </summary>
        [Description("Reversing Approve Bill")]
        ReversingApproveBill = 26,
        [Description("Cash Bill")]
        CashBill = 27,
        [Description("Credit")]
        Credit = 28,
        /// <summary>
        /// 29 is skipped between Credit at 28 and ReadOnly at 30.
        /// </summary>
        [Description("Read Only")]
        ReadOnly = 30,
        [Description("Return")]
        Return = 31,
        [Description("Unknown")]
        Unknown = 32,
        /// <summary>
        /// Closed at 33 and ClosedBill at 34 are distinct values with distinct labels.
        /// </summary>
        [Description("Closed")]
        Closed = 33,
        [Description("Closed Bill")]
        ClosedBill = 34,
        [Description("Credit Memo")]
        CreditMemo = 35,
        [Description("Custom")]
        Custom = 36,
        [Description("Debit Memo")]
        DebitMemo = 37,
        [Description("Entered Bill")]
        EnteredBill = 38,
        [Description("Epo")]
        Epo = 39,
        [Description("Historical")]
        Historical = 40,
        [Description("Merchandise Receipt")]
        MerchandiseReceipt = 41,
        [Description("Order Bill")]
        OrderBill = 42,
        [Description("Partially Paid")]
        PartiallyPaid = 43,
        [Description("Pending")]
        Pending = 44,
        [Description("Pending Approve")]
        PendingApprove = 45,
        [Description("Purchase Order")]
        PurchaseOrder = 46,
        /// <summary>
        /// ReceivedBill at 47 is the highest value.
        /// </summary>
        [Description("Received Bill")]
        ReceivedBill = 47,
    }
}
