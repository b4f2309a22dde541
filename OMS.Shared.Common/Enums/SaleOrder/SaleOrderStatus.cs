/*
 * Defines the header status of a sale order. Each member has display text through Description, and
 * Draft to Rejected also carry a hex colour through StatusColor. All (-1) sits below Draft, so the
 * filter value cannot collide with a real state. Most members set their value explicitly. HoldOn
 * and NotConfirmed take theirs from their position after Amendment, and the numbering then jumps
 * to 31. Renumbering an explicit member changes which member an existing number maps to.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.SaleOrder;

/// <summary>
/// Order header status.
/// </summary>
public enum SaleOrderStatus
{
    /// <summary>
    /// -1 is a filter value meaning every status. It has no colour, so it is not meant to be
    /// rendered as a status chip.
    /// </summary>
    [Description("All")]
    All = -1,
    /// <summary>
    /// Draft is 0, so default(SaleOrderStatus), such as an unset field, reads as Draft.
    /// </summary>
    [Description("Draft")]
    [StatusColor("#757575")]
    Draft = 0,
    /// <summary>
    /// PendingPO and PartialShipped are the two orange #F57C00 states. Blue #2196F3 marks
    /// InProcess, ReadyToShip and ProcessedEstimate.
    /// </summary>
    [Description("Pending PO")]
    [StatusColor("#F57C00")]
    PendingPO = 1,
    [Description("In Process")]
    [StatusColor("#2196F3")]
    InProcess = 2,
    [Description("Ready To Ship")]
    [StatusColor("#2196F3")]
    ReadyToShip = 3,
    [Description("Partial Shipped")]
    [StatusColor("#F57C00")]
    PartialShipped = 4,
    /// <summary>
    /// Shipped, Closed, Completed and PickedUp share green #4CAF50, while Void, Canceled and
    /// Rejected share red #F44336.
    /// </summary>
    [Description("Shipped")]
    [StatusColor("#4CAF50")]
    Shipped = 5,
    [Description("Closed")]
    [StatusColor("#4CAF50")]
    Closed = 6,
    [Description("Void")]
    [StatusColor("#F44336")]
    Void = 7,
    /// <summary>
    /// OpenQuotes through CustomerApproved (8 to 12) use neutral grey #757575, as do Draft and
    /// Request.
    /// </summary>
    [Description("Open Quotes")]
    [StatusColor("#757575")]
    OpenQuotes = 8,
    [Description("Credit Hold")]
    [StatusColor("#757575")]
    CreditHold = 9,
    [Description("Ready to Process")]
    [StatusColor("#757575")]
    ReadyToProcess = 10,
    /// <summary>
    /// The member name differs from its text "Pending Approval".
    /// </summary>
    [Description("Pending Approval")]
    [StatusColor("#757575")]
    AcknowledgementPending = 11,
    [Description("Customer Approved")]
    [StatusColor("#757575")]
    CustomerApproved = 12,
    /// <summary>
    /// Shown as "Processed". The member name indicates it applies to estimates.
    /// </summary>
    [Description("Processed")]
    [StatusColor("#2196F3")]
    ProcessedEstimate = 13,
    [Description("Request")]
    [StatusColor("#757575")]
    Request = 14,
    [Description("Completed")]
    [StatusColor("#4CAF50")]
    Completed = 15,
    [Description("Picked up")]
    [StatusColor("#4CAF50")]
    PickedUp = 16,
    [Description("Canceled")]
    [StatusColor("#F44336")]
    Canceled = 17,
    [Description("Rejected")]
    [StatusColor("#F44336")]
    Rejected = 18,
    /// <summary>
    /// Amendment (19) is the first member without a StatusColor; every member after it has only a
    /// Description.
    /// </summary>
    [Description("Amendment")]
    Amendment = 19,
    /// <summary>
    /// HoldOn has no explicit value, so it takes Amendment's 19 plus one, giving 20, and
    /// NotConfirmed then gets 21. A member inserted before them without a value would shift both.
    /// </summary>
    [Description("Hold On")]
    HoldOn,
    [Description("Not Confirmed")]
    NotConfirmed,

    /// <summary>
    /// Values 22 to 30 have no member, and the numbering continues at 31 with AvlForPicking.
    /// </summary>
    [Description("Avl For Picking")]
    AvlForPicking = 31,
    [Description("Booked")]
    Booked = 32,
    [Description("Partially Booked")]
    PartiallyBooked = 33,
    [Description("Sys Held")]
    SysHeld = 34,
    [Description("Cancelled Awaiting Confirmation")]
    CancelledAwaitingConfirmation = 35,
    [Description("Ready To Convert")]
    ReadyToConvert = 36,
    [Description("Pending")]
    Pending = 37,
    [Description("In Queue")]
    InQueue = 38,
    [Description("Template")]
    Template = 39,
    [Description("Order")]
    Order = 40,
    [Description("Quote")]
    Quote = 41,
    [Description("Estimate")]
    Estimate = 42,
    [Description("Archived")]
    Archived = 43,
    /// <summary>
    /// Value 45 is skipped between BackOrder (44) and Committed (46). Values 56, 76, 107 and 112
    /// are skipped the same way further down.
    /// </summary>
    [Description("Back Order")]
    BackOrder = 44,
    [Description("Committed")]
    Committed = 46,
    [Description("Completed Shipped")]
    CompletedShipped = 47,
    [Description("Confirmed")]
    Confirmed = 48,
    [Description("Invoice")]
    Invoice = 49,
    [Description("Invoiced")]
    Invoiced = 50,
    [Description("New")]
    New = 51,
    [Description("On Hold")]
    OnHold = 52,
    [Description("Open")]
    Open = 53,
    [Description("Partially Committed")]
    PartiallyCommitted = 54,
    [Description("Partially Fulfilled")]
    PartiallyFulfilled = 55,
    [Description("Pick Ticket")]
    PickTicket = 57,
    [Description("Preparation Complete")]
    PreparationComplete = 58,
    [Description("Preparation In Progress")]
    PreparationInProgress = 59,
    /// <summary>
    /// Processed (60) has the same text as ProcessedEstimate (13), so looking up a status by the
    /// text "Processed" is ambiguous.
    /// </summary>
    [Description("Processed")]
    Processed = 60,
    [Description("Ready For Pickup")]
    ReadyForPickup = 61,
    /// <summary>
    /// Show_all (62) is a separate member from All (-1) and has its own text, "Show_all"; the two
    /// values are not interchangeable.
    /// </summary>
    [Description("Show_all")]
    Show_all = 62,
    [Description("Submitted Pop")]
    SubmittedPop = 63,
    [Description("Added To POS")]
    AddedToPOS = 64,
    [Description("Customer On Hold")]
    CustomerOnHold = 65,
    [Description("Edit Order")]
    EditOrder = 66,
    /// <summary>
    /// Hold (67), HoldOn (20, "Hold On") and OnHold (52, "On Hold") are three distinct values whose
    /// texts differ only slightly.
    /// </summary>
    [Description("Hold")]
    Hold = 67,
    [Description("In Production Processing")]
    InProductionProcessing = 68,
    [Description("In Progress")]
    InProgress = 69,
    [Description("LNL")]
    LNL = 70,
    [Description("LNR")]
    LNR = 71,
    [Description("Not Processed")]
    NotProcessed = 72,
    [Description("Quote To Order")]
    QuoteToOrder = 73,
    [Description("RC")]
    RC = 74,
    [Description("Stored")]
    Stored = 75,
    [Description("Canceled After Shipment Created")]
    CanceledAfterShipmentCreated = 77,
    [Description("Canceled Before Shipment Created")]
    CanceledBeforeShipmentCreated = 78,
    [Description("Canceled From Mobile")]
    CanceledFromMobile = 79,
    [Description("Special")]
    Special = 80,
    [Description("Layaway")]
    Layaway = 81,
    [Description("Posted")]
    Posted = 82,
    [Description("Future Sales")]
    FutureSales = 83,
    [Description("Ecommerce")]
    Ecommerce = 84,
    [Description("Approved Sale")]
    ApprovedSale = 85,
    [Description("Balance Out")]
    BalanceOut = 86,
    [Description("Cancelled Order")]
    CancelledOrder = 87,
    [Description("Cancelled Sale")]
    CancelledSale = 88,
    [Description("Completed Sale")]
    CompletedSale = 89,
    [Description("Not Approved Sale")]
    NotApprovedSale = 90,
    [Description("Open Order")]
    OpenOrder = 91,
    [Description("Past Due Estimate")]
    PastDueEstimate = 92,
    [Description("Refunded Sale")]
    RefundedSale = 93,
    [Description("Active Order")]
    ActiveOrder = 94,
    [Description("Approved")]
    Approved = 95,
    [Description("Approved And Closed")]
    ApprovedAndClosed = 96,
    [Description("Approved And In Progress")]
    ApprovedAndInProgress = 97,
    [Description("Order Placed")]
    OrderPlaced = 98,
    [Description("Processed Invoice")]
    ProcessedInvoice = 99,
    [Description("Sales Order")]
    SalesOrder = 100,
    [Description("Waiting For Approval")]
    WaitingForApproval = 101,
    [Description("Ready For Filling")]
    ReadyForFilling = 102,
    [Description("Partially Filled")]
    PartiallyFilled = 103,
    [Description("Filled")]
    Filled = 104,
    [Description("Account Estimate")]
    AccountEstimate = 105,
    [Description("Closed Sales Order")]
    ClosedSalesOrder = 106,
    [Description("Finalized")]
    Finalized = 108,
    [Description("Fulfilled")]
    Fulfilled = 109,
    /// <summary>
    /// None is 110, not 0. A zero value therefore maps to Draft, and None exists only when set
    /// explicitly.
    /// </summary>
    [Description("None")]
    None = 110,
    [Description("Packed")]
    Packed = 111,
    [Description("Picking")]
    Picking = 113,
    [Description("Printed")]
    Printed = 114,
    [Description("Proceed")]
    Proceed = 115,
    [Description("Rejected Estimate")]
    RejectedEstimate = 116,
    [Description("Waiting For Pickup")]
    WaitingForPickup = 117,
    [Description("Waiting For Shipment")]
    WaitingForShipment = 118,
    [Description("Submitted")]
    Submitted = 119,
    [Description("Override")]
    Override = 120,
    [Description("Order Saved")]
    OrderSaved = 121,
    [Description("Warehouse Override")]
    WarehouseOverride = 122,
    [Description("Interrupted")]
    Interrupted = 123,
    [Description("Partial Returned")]
    PartialReturned = 124,
    [Description("Returned For Exchange")]
    ReturnedForExchange = 125,
    [Description("Unknown")]
    Unknown = 126,
    [Description("Ready To Fulfill")]
    ReadyToFulfill = 127,
    [Description("Quoted")]
    Quoted = 128,
    [Description("Quote Accepted")]
    QuoteAccepted = 129,
    [Description("Fill Order")]
    FillOrder = 130,
    [Description("Ready To Pull")]
    ReadyToPull = 131,
    [Description("By Default")]
    ByDefault = 132,
    /// <summary>
    /// UnderReview (133) is the highest value.
    /// </summary>
    [Description("Under Review")]
    UnderReview = 133,
}
