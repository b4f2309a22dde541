/*
 * Numbers the buckets that sale orders are grouped into, each with a Description label and no
 * colour. The two filter values, All (-1) and None (-2), are negative. Stored buckets start at 0,
 * run unbroken to 27, skip 28 and 42, and end at 73. List position does not follow value: None
 * appears between Estimates (7) and ReadyToPick (8).
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.SaleOrder
{
    /// <summary>
    /// All is -1 as a filter. NotStarted is labelled "Quote" and Estimates is 7, labelled
    /// "Estimate". Member names and screen labels differ here.
    /// </summary>
    public enum SaleOrderBucket
    {
        [Description("All")]
        All = -1,
        /// <summary>
        /// NotStarted is 0, so a default SaleOrderBucket reads as the quote bucket, not as None.
        /// </summary>
        [Description("Quote")]
        NotStarted = 0,
        /// <summary>
        /// PendingPO to PartialShipped (1 to 4) have the same numbers and labels as in
        /// PosSaleOrderStatus. Value 0 differs: there it is Draft and here it is Quote, while Draft
        /// is 22 in this enum.
        /// </summary>
        [Description("Pending PO")]
        PendingPO = 1,
        [Description("In Process")]
        InProcess = 2,
        [Description("Ready To Ship")]
        ReadyToShip = 3,
        [Description("Partial Shipped")]
        PartialShipped = 4,
        [Description("Shipped")]
        Shipped = 5,
        [Description("Closed")]
        Closed = 6,
        [Description("Estimate")]
        Estimates = 7,
        [Description("None")]
        None = -2,
        [Description("Ready To Pick")]
        ReadyToPick = 8,
        [Description("Ready To Pack")]
        ReadyToPack = 9,
        [Description("Others")]
        Others = 10,

        [Description("Ordered")]
        Ordered = 11,
        [Description("Actual")]
        Actual = 12,
        [Description("Ready")]
        Ready = 13,
        [Description("Open")]
        Open = 14,
        [Description("Back Order")]
        BackOrder = 15,
        [Description("Parent SO")]
        ParentSO = 16,
        [Description("Waiting For Payment")]
        WaitingForPayment = 17,
        [Description("Re Prepared")]
        RePrepared = 18,
        [Description("Low Priority")]
        LowPriority = 19,

        [Description("To Be Completed")]
        ToBeCompleted = 20,
        [Description("Quoted")]
        Quoted = 21,
        /// <summary>
        /// Draft (22) and Drafts (53) are separate members whose labels differ by one letter.
        /// Ordered (11) and Orders (57) are a similar pair, so label matching must be exact.
        /// </summary>
        [Description("Draft")]
        Draft = 22,
        [Description("Active")]
        Active = 23,
        /// <summary>
        /// ArrivalDate, CreatedDate, ModifiedDate, OrderDate, PromisedDate and ShipDate are buckets
        /// like the rest, numbered 24, 27, 30, 31, 34 and 35.
        /// </summary>
        [Description("Arrival Date")]
        ArrivalDate = 24,
        /// <summary>
        /// Backordered (25) is a separate member from BackOrder (15).
        /// </summary>
        [Description("Backordered")]
        Backordered = 25,
        [Description("Committed")]
        Committed = 26,
        [Description("Created Date")]
        CreatedDate = 27,
        /// <summary>
        /// Invoiced is 29, and 28 is not used.
        /// </summary>
        [Description("Invoiced")]
        Invoiced = 29,
        [Description("Modified Date")]
        ModifiedDate = 30,
        [Description("Order Date")]
        OrderDate = 31,
        [Description("Partially Committed")]
        PartiallyCommitted = 32,
        [Description("Processing")]
        Processing = 33,
        [Description("Promised Date")]
        PromisedDate = 34,
        [Description("Ship Date")]
        ShipDate = 35,
        [Description("Unknown")]
        Unknown = 36,
        [Description("Void")]
        Void = 37,
        [Description("Ful Filled")]
        FulFilled = 38,
        [Description("Cancelled")]
        Cancelled = 39,
        [Description("Expired Quote")]
        ExpiredQuote = 40,
        [Description("Informal Quote")]
        InformalQuote = 41,
        /// <summary>
        /// ReadyToShipComplete is 43, with 42 unused. It, ReadyToShipPartial (44), ReadyForShipping
        /// (62) and ReadyToShipForDelivery (65) are all distinct from ReadyToShip (3).
        /// </summary>
        [Description("Ready To Ship Complete")]
        ReadyToShipComplete = 43,
        [Description("Ready To Ship Partial")]
        ReadyToShipPartial = 44,
        [Description("Shipping Cross Dock")]
        ShippingCrossDock = 45,
        [Description("Sold")]
        Sold = 46,
        [Description("Transaction")]
        Transaction = 47,
        [Description("Approved")]
        Approved = 48,
        [Description("Credit Hold")]
        CreditHold = 49,
        [Description("Waiting Approval")]
        WaitingApproval = 50,
        [Description("Waiting Quote")]
        WaitingQuote = 51,
        [Description("Account Estimate")]
        AccountEstimate = 52,
        [Description("Drafts")]
        Drafts = 53,
        [Description("Editing")]
        Editing = 54,
        [Description("Holding")]
        Holding = 55,
        [Description("New")]
        New = 56,
        [Description("Orders")]
        Orders = 57,
        [Description("Outside Fulfillment")]
        OutsideFulfillment = 58,
        [Description("Pending")]
        Pending = 59,
        [Description("Production")]
        Production = 60,
        [Description("Quote Changed")]
        QuoteChanged = 61,
        [Description("Ready For Shipping")]
        ReadyForShipping = 62,
        [Description("Ready To Out Fulfillment")]
        ReadyToOutFulfillment = 63,
        [Description("Ready To Pickup")]
        ReadyToPickup = 64,
        [Description("Ready To Ship For Delivery")]
        ReadyToShipForDelivery = 65,
        [Description("Sale Orders Preview")]
        SaleOrdersPreview = 66,
        [Description("Sales Orders")]
        SalesOrders = 67,
        [Description("Scheduled")]
        Scheduled = 68,
        [Description("Shipping Exception")]
        ShippingException = 69,
        [Description("Unprocessed")]
        Unprocessed = 70,
        [Description("Unshipped")]
        Unshipped = 71,
        [Description("Waiting For Action")]
        WaitingForAction = 72,
        /// <summary>
        /// WaitingForPickupOrFulfilled, at 73, is the highest value, and FulFilled (38) is a
        /// separate member.
        /// </summary>
        [Description("Waiting For Pickup Or Fulfilled")]
        WaitingForPickupOrFulfilled = 73,
    }
}
