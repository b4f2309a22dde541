/*
 * Every status a sale order line can hold is defined here, and each member is tied to attribute
 * metadata. Description gives the display text. The members declared before Deleted also carry a
 * hex colour through StatusColor and a sort position through Order. Later members carry only a
 * Description, so code that reads a colour or position for them finds no such attribute on the
 * member. Every member sets its value explicitly, so where a member is declared has no effect:
 * 1000 and 1001 are declared between 19 and 20. Adding a member leaves the others unchanged, but
 * renumbering one changes which member an existing number maps to.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.SaleOrder;

/// <summary>
/// Status of one sale order line. Each member carries display text, a hex status colour and a UI
/// sort position. Numeric values are not contiguous: 14 has no member, and 1000 and 1001 sit apart
/// from the rest.
/// </summary>
public enum SaleOrderItemStatus
{
    /// <summary>
    /// None shows as blank text in neutral grey and takes position 0, so it sorts ahead of every
    /// real state.
    /// </summary>
    [Description("")]
    [StatusColor("#757575")]
    [Order(0)]
    None = 0,
    
    /// <summary>
    /// The quote states keep value order in the sort: PendingQuoteRequest (1), QuoteApproved (2)
    /// and QuoteRejected (3) take positions 1 to 3. They use orange #F57C00 for pending, green
    /// #4CAF50 for approved and red #F44336 for rejected.
    /// </summary>
    [Description("Pending Quote Request")]
    [StatusColor("#F57C00")]
    [Order(1)]
    PendingQuoteRequest = 1,
    
    [Description("Quote Approved")]
    [StatusColor("#4CAF50")]
    [Order(2)]
    QuoteApproved = 2,
    
    [Description("Quote Rejected")]
    [StatusColor("#F44336")]
    [Order(3)]
    QuoteRejected = 3,
    
    /// <summary>
    /// Order sorts independently of the numeric value. PendingPO is 4 but sorts 13th, after the
    /// customer approval states (10 to 12).
    /// </summary>
    [Description("Pending PO")]
    [StatusColor("#F57C00")] 
    [Order(13)]
    PendingPO = 4,
    
    /// <summary>
    /// PendingWorkorder, POInProcess and WorkorderInProcess take positions 14 to 16, directly after
    /// PendingPO (13), so the purchasing and work order states sort as one run.
    /// </summary>
    [Description("Pending Workorder")]
    [StatusColor("#F57C00")]
    [Order(14)]
    PendingWorkorder = 5,
    
    /// <summary>
    /// Purple #9C27B0 is used here only by POInProcess, WorkorderInProcess, ProductionScheduled,
    /// InProduction and TransferOrderInProcess.
    /// </summary>
    [Description("PO in process")]
    [StatusColor("#9C27B0")]
    [Order(15)]
    POInProcess = 6,
    
    [Description("Workorder In Process")]
    [StatusColor("#9C27B0")]
    [Order(16)]
    WorkorderInProcess = 7,

    /// <summary>
    /// Attribute order on a member does not matter; only the values do.
    /// </summary>
    [StatusColor("#F57C00")]
    [Description("Partial Shipped")]
    [Order(22)]
    PartialShipped = 8,
    
    /// <summary>
    /// RequiresAttention (9) sorts at 17. That puts it between WorkorderInProcess (16) and
    /// ModificationPending (18), well after its numeric neighbours.
    /// </summary>
    [Description("Requires Attention")]
    [StatusColor("#2196F3")]
    [Order(17)]
    RequiresAttention = 9,
    
    /// <summary>
    /// ReadyToShip and ShippingScheduled take positions 19 and 20. ExpenseCompleted (21) comes
    /// next, then PartialShipped and PendingTransferOrder, which share 22, and finally the shipped
    /// group at 23.
    /// </summary>
    [Description("Ready to Ship")]
    [StatusColor("#2196F3")]
    [Order(19)]
    ReadyToShip = 10,
    
    [Description("Shipping Scheduled")]
    [StatusColor("#2196F3")]
    [Order(20)]
    ShippingScheduled = 11,
    
    [Description("Shipped")]
    [StatusColor("#4CAF50")]
    [Order(23)]
    Shipped = 12,
    
    /// <summary>
    /// Void has Order 24, the highest position in the enum, so it sorts after every shipped or
    /// ended state.
    /// </summary>
    [Description("Void")]
    [StatusColor("#F44336")]
    [Order(24)]
    Void = 13,
    
    /// <summary>
    /// Value 15 follows Void (13); an enum value does not define where the member sorts.
    /// </summary>
    [Description("Modification Pending")]
    [StatusColor("#F44336")]
    [Order(18)]
    ModificationPending = 15,
    
    /// <summary>
    /// ToBeQuoted (16) sorts at 5, just after the group of stock states at position 4. It uses
    /// neutral grey rather than a pending orange.
    /// </summary>
    [Description("To be Quoted")]
    [StatusColor("#757575")]
    [Order(5)]
    ToBeQuoted = 16,
    
    /// <summary>
    /// The customer states 17 to 19 take positions 10 to 12, right before PendingPO (13). They use
    /// blue for waiting, red for rejected and green for approved.
    /// </summary>
    [Description("Pending Customer")]
    [StatusColor("#2196F3")]
    [Order(10)]
    PendingCustomer = 17,
    
    [Description("Customer Rejected")]
    [StatusColor("#F44336")]
    [Order(11)]
    CustomerRejected = 18,
    
    [Description("Customer Approved")]
    [StatusColor("#4CAF50")]
    [Order(12)]
    CustomerApproved = 19,
    
    /// <summary>
    /// Cshipped, Dshipped, ItemReturn, Canceled and TransferOrderInProcess all sort at position 23,
    /// beside Shipped. How ties are ordered is left to the caller's sort.
    /// </summary>
    [Description("Cshipped")]
    [StatusColor("#4CAF50")]
    [Order(23)]
    Cshipped = 1000,
     
    [Description("Dshipped")]
    [StatusColor("#4CAF50")]
    [Order(23)]
    Dshipped = 1001,
    
    /// <summary>
    /// The production states 20 to 23 take positions 6 to 9 in value order, so a line in production
    /// sorts before the customer states. For example, InProduction (22) has Order 8, ahead of
    /// PendingCustomer at 10.
    /// </summary>
    [Description("Pending Production")]
    [StatusColor("#F57C00")]
    [Order(6)]
    PendingProduction = 20,

    [Description("Production Scheduled")]
    [StatusColor("#9C27B0")]
    [Order(7)]
    ProductionScheduled = 21,
    
    [Description("In Production")]
    [StatusColor("#9C27B0")]
    [Order(8)]
    InProduction = 22,
    
    [Description("Assembled")]
    [StatusColor("#4CAF50")]
    [Order(9)]
    Assembled = 23,
    
    /// <summary>
    /// Displayed as "Completed", so the label does not match the member name.
    /// </summary>
    [Description("Completed")]
    [StatusColor("#4CAF50")]
    [Order(21)]
    ExpenseCompleted = 24,
    
    /// <summary>
    /// PendingTransferOrder ties with PartialShipped at position 22, while TransferOrderInProcess
    /// joins the larger tie at 23.
    /// </summary>
    [Description("Pending TO")]
    [StatusColor("#F57C00")]
    [Order(22)]
    PendingTransferOrder = 25,
    
    [Description("TO In process")]
    [StatusColor("#9C27B0")]
    [Order(23)]
    TransferOrderInProcess = 26,
    
    [Description("Item Return")]
    [StatusColor("#F44336")]
    [Order(23)]
    ItemReturn = 27,

    /// <summary>
    /// Canceled (28) and ItemReturn (27) are red, yet they share position 23 with the green shipped
    /// states. Sorting alone therefore does not separate completed lines from cancelled or returned
    /// ones.
    /// </summary>
    [Description("Canceled")]
    [StatusColor("#F44336")]
    [Order(23)]
    Canceled = 28,

    /// <summary>
    /// InProcess (29) has Order 13, the same as PendingPO (4), so these two also sort as a tie.
    /// </summary>
    [Description("In Process")]
    [StatusColor("#2196F3")]
    [Order(13)]
    InProcess = 29,

    /// <summary>
    /// Five members share Order 4: NotReserved, NotProcessed, BackOrder, OutOfStock and CheckStock.
    /// Among them only OutOfStock is red; the other four are grey.
    /// </summary>
    [Description("Not Reserved")]
    [StatusColor("#757575")]
    [Order(4)]
    NotReserved = 30,

    /// <summary>
    /// NotProcessed and BackOrder share the text "Backorder", so display text cannot be mapped back
    /// to one member.
    /// </summary>
    [Description("Backorder")]
    [StatusColor("#757575")]
    [Order(4)]
    NotProcessed = 31,

    [Description("Backorder")]
    [StatusColor("#757575")]
    [Order(4)]
    BackOrder = 32,

    [Description("Out of Stock")]
    [StatusColor("#F44336")]
    [Order(4)]
    OutOfStock = 33,

    [Description("Check Stock")]
    [StatusColor("#757575")]
    [Order(4)]
    CheckStock = 34,
    /// <summary>
    /// From Deleted on, members carry a Description but no StatusColor or Order. Value 35 has no
    /// member and is skipped between CheckStock (34) and Deleted (36).
    /// </summary>
    [Description("Deleted")]
    Deleted = 36,
    [Description("New")]
    New = 37,
    [Description("Reversed Expense")]
    ReversedExpense = 38,
    [Description("Refunded")]
    Refunded = 39,
    [Description("Split Quantity")]
    SplitQuantity = 40,
    [Description("Transfer Consignment")]
    TransferConsignment = 41,
    [Description("Transfer To Drop Ship")]
    TransferToDropShip = 42,
    [Description("To Be Ordered")]
    ToBeOrdered = 43,

    /// <summary>
    /// Numbering resumes at 1002, continuing after Dshipped (1001). Within this range, 1042, 1049,
    /// 1053, 1058 and 1091 have no member.
    /// </summary>
    [Description("Archiving PO")]
    ArchivingPO = 1002,
    [Description("Archiving PO For Void Pending")]
    ArchivingPOForVoidPending = 1003,
    [Description("Cancellation Processed")]
    CancellationProcessed = 1004,
    [Description("Cancelled Item")]
    CancelledItem = 1005,
    [Description("Confirmed Transfer")]
    ConfirmedTransfer = 1006,
    [Description("Credit Return Allocated Back In Stock")]
    CreditReturnAllocatedBackInStock = 1007,
    [Description("Credit Return Not Allocated Back In Stock")]
    CreditReturnNotAllocatedBackInStock = 1008,
    [Description("Delivered")]
    Delivered = 1009,
    [Description("Fulfilled")]
    Fulfilled = 1010,
    [Description("Item Changed")]
    ItemChanged = 1011,
    [Description("Labeled")]
    Labeled = 1012,
    [Description("Memo Out")]
    MemoOut = 1013,
    [Description("NA")]
    NA = 1014,
    [Description("NA Third Party Warehouse")]
    NAThirdPartyWarehouse = 1015,
    [Description("PO Not Sent")]
    PONotSent = 1016,
    [Description("PO Sent")]
    POSent = 1017,
    [Description("Partially Po Created")]
    PartiallyPoCreated = 1018,
    [Description("Partially Void")]
    PartiallyVoid = 1019,
    [Description("Picked")]
    Picked = 1020,
    [Description("Picking To Be Prepared")]
    PickingToBePrepared = 1021,
    [Description("Preview")]
    Preview = 1022,
    [Description("Printed Packing Slip")]
    PrintedPackingSlip = 1023,
    [Description("Qty Changed")]
    QtyChanged = 1024,
    [Description("Reserved Open Po")]
    ReservedOpenPo = 1025,
    [Description("Sent")]
    Sent = 1026,
    [Description("Special Order Not Reserved")]
    SpecialOrderNotReserved = 1027,
    [Description("Tech Tips")]
    TechTips = 1028,
    [Description("Temporary Line Item")]
    TemporaryLineItem = 1029,
    [Description("To Be Prepared")]
    ToBePrepared = 1030,
    [Description("To Create PO")]
    ToCreatePO = 1031,
    [Description("Transfer Created")]
    TransferCreated = 1032,
    [Description("Transfer Pending")]
    TransferPending = 1033,
    [Description("Void Pending")]
    VoidPending = 1034,
    [Description("Void Pending Is Part Of PO")]
    VoidPendingIsPartOfPO = 1035,
    [Description("Void Pending Sent")]
    VoidPendingSent = 1036,
    [Description("Waiting For Allocate")]
    WaitingForAllocate = 1037,
    [Description("Waiting For Light Roast")]
    WaitingForLightRoast = 1038,
    [Description("Waiting For Lot")]
    WaitingForLot = 1039,
    [Description("Waiting For Sub Allocate")]
    WaitingForSubAllocate = 1040,
    [Description("Waiting For Test Flight Processing")]
    WaitingForTestFlightProcessing = 1041,
    [Description("Allocated")]
    Allocated = 1043,
    [Description("Booked")]
    Booked = 1044,
    [Description("Canceling")]
    Canceling = 1045,
    [Description("Packed")]
    Packed = 1046,
    [Description("Partially Booked")]
    PartiallyBooked = 1047,
    [Description("Waiting Aggregation")]
    WaitingAggregation = 1048,
    /// <summary>
    /// Completed (1050) has the same text, "Completed", as ExpenseCompleted (24), so a lookup by
    /// text matches two members. Complete (1076) is a separate member with its own text,
    /// "Complete".
    /// </summary>
    [Description("Completed")]
    Completed = 1050,
    [Description("Ordered")]
    Ordered = 1051,
    [Description("Soft Reserve")]
    SoftReserve = 1052,
    [Description("Request To Custom Assemble")]
    RequestToCustomAssemble = 1054,
    [Description("Open")]
    Open = 1055,
    [Description("Closed")]
    Closed = 1056,
    [Description("Awaiting Receipt")]
    AwaitingReceipt = 1057,
    [Description("In Transit")]
    InTransit = 1059,
    [Description("Pack")]
    Pack = 1060,
    [Description("Partial Processing")]
    PartialProcessing = 1061,
    [Description("Partial Processing Void")]
    PartialProcessingVoid = 1062,
    [Description("Partially Packed")]
    PartiallyPacked = 1063,
    [Description("Partially Reserved")]
    PartiallyReserved = 1064,
    [Description("Partially Shipped And Closed")]
    PartiallyShippedAndClosed = 1065,
    [Description("Pick")]
    Pick = 1066,
    [Description("Process Later")]
    ProcessLater = 1067,
    [Description("Processing")]
    Processing = 1068,
    [Description("Processing Void")]
    ProcessingVoid = 1069,
    [Description("Waiting For Availability")]
    WaitingForAvailability = 1070,
    [Description("Waiting For PO")]
    WaitingForPO = 1071,
    [Description("Waiting For Quote To Confirm")]
    WaitingForQuoteToConfirm = 1072,
    [Description("Waiting Processing Void")]
    WaitingProcessingVoid = 1073,
    [Description("Waiting To Void")]
    WaitingToVoid = 1074,
    [Description("Waiting To Void Processing Void")]
    WaitingToVoidProcessingVoid = 1075,
    [Description("Complete")]
    Complete = 1076,
    [Description("Completed As Picked Up")]
    CompletedAsPickedUp = 1077,
    [Description("Credit Memo")]
    CreditMemo = 1078,
    [Description("Hold")]
    Hold = 1079,
    [Description("Hold To Wait Order")]
    HoldToWaitOrder = 1080,
    [Description("In Purchase")]
    InPurchase = 1081,
    [Description("Non Fulfilled")]
    NonFulfilled = 1082,
    [Description("Partially Allocated")]
    PartiallyAllocated = 1083,
    [Description("Picked Up")]
    PickedUp = 1084,
    [Description("Picking Up")]
    PickingUp = 1085,
    [Description("Substitute Drop Ship")]
    SubstituteDropShip = 1086,
    [Description("Substitute Invoicedvoid")]
    SubstituteInvoicedvoid = 1087,
    [Description("Substitute Sale Order")]
    SubstituteSaleOrder = 1088,
    [Description("Suspension")]
    Suspension = 1089,
    [Description("Suspension To Wait Order")]
    SuspensionToWaitOrder = 1090,
    [Description("Non Related Purchase Order")]
    NonRelatedPurchaseOrder = 1092,
    [Description("Non Related PO Awaiting Arrival")]
    NonRelatedPOAwaitingArrival = 1093,
    [Description("Awaiting Arrival")]
    AwaitingArrival = 1094,
    [Description("Available")]
    Available = 1095,
    [Description("Pending")]
    Pending = 1096,
    [Description("Allqty Allocated")]
    AllqtyAllocated = 1097,
    [Description("Bulk Pick Added")]
    BulkPickAdded = 1098,
    [Description("Check In")]
    CheckIn = 1099,
    [Description("Check Out")]
    CheckOut = 1100,
    [Description("Closed Sub")]
    ClosedSub = 1101,
    [Description("Completed By Quantity")]
    CompletedByQuantity = 1102,
    [Description("In Order")]
    InOrder = 1103,
    [Description("Inventory Impact")]
    InventoryImpact = 1104,
    [Description("Invoiced")]
    Invoiced = 1105,
    [Description("Low In Stock")]
    LowInStock = 1106,
    [Description("OS")]
    OS = 1107,
    [Description("Open PO")]
    OpenPO = 1108,
    [Description("P Ocreated")]
    POcreated = 1109,
    [Description("P Orequested")]
    POrequested = 1110,
    [Description("Part Cancelled Part Closed")]
    PartCancelledPartClosed = 1111,
    [Description("Partial Qty Allocated")]
    PartialQtyAllocated = 1112,
    [Description("Partially Processed")]
    PartiallyProcessed = 1113,
    [Description("Partially Used")]
    PartiallyUsed = 1114,
    [Description("Quoted")]
    Quoted = 1115,
    [Description("Split")]
    Split = 1116,
    [Description("System")]
    System = 1117,
    [Description("Tender Accepted")]
    TenderAccepted = 1118,
    [Description("Tender Order")]
    TenderOrder = 1119,
    [Description("Used")]
    Used = 1120,
    [Description("Waiting For Processing")]
    WaitingForProcessing = 1121,
    [Description("Purchase")]
    Purchase = 1122,
    [Description("Ready")]
    Ready = 1123,
    [Description("Reserved")]
    Reserved = 1124,
    [Description("Stock Check")]
    StockCheck = 1125,
    [Description("Transfer")]
    Transfer = 1126,
    /// <summary>
    /// VariationBackorder (1127) is the highest value. Its text differs from the "Backorder" shared
    /// by NotProcessed and BackOrder.
    /// </summary>
    [Description("Variation Backorder")]
    VariationBackorder = 1127,
}
