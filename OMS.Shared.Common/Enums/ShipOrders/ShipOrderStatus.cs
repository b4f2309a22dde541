/*
 * Ship order status values, each with a System.ComponentModel Description used as display text.
 * Only 0 through 8 also carry a StatusColor hex string. Values run 0 through 31 and each is used
 * once, although 10 is declared out of sequence.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.ShipOrders;

public enum ShipOrderStatus
{
    [Description("Not Ready to Ship")]
    [StatusColor("#F57C00")]
    NotReadyToShip = 0,

    [StatusColor("#9C27B0")]
    [Description("Pending Workorder")]
    PendingWorkOrder = 1,

    [Description("Ready to Ship")]
    [StatusColor("#2196F3")]
    ReadyToShip = 2,

    [Description("Shipped")]
    [StatusColor("#4CAF50")]
    Shipped = 3,

    [Description("Void")]
    [StatusColor("#F44336")]
    Void = 4,

    /// <summary>
    /// Uses the same StatusColor value as NotReadyToShip, so any code that reads the color gives
    /// the two the same one.
    /// </summary>
    [Description("Partially Ready to Ship")]
    [StatusColor("#F57C00")]
    PartiallyReadyToShip = 5,

    [Description("In Transit")]
    [StatusColor("#2196F3")]
    InTransit = 6,

    /// <summary>
    /// Completed, Shipped and PickedUp share one StatusColor value, and ReadyToShip and InTransit
    /// share another.
    /// </summary>
    [Description("Completed")]
    [StatusColor("#4CAF50")]
    Completed = 7,

    [Description("Picked up")]
    [StatusColor("#4CAF50")]
    PickedUp = 8,

    /// <summary>
    /// Canceled and every member after it have no StatusColor attribute, so a color lookup for them
    /// finds none.
    /// </summary>
    [Description("Canceled")]
    Canceled = 9,
    [Description("Cf")]
    Cf = 11,
    [Description("Delivery Charge")]
    DeliveryCharge = 12,
    [Description("R Truck")]
    RTruck = 13,
    [Description("Hold")]
    Hold = 14,
    [Description("Fulfilled")]
    Fulfilled = 15,
    [Description("Fulfilled Partially")]
    FulfilledPartially = 16,
    [Description("Approved Canceled")]
    ApprovedCanceled = 17,
    [Description("In Progress")]
    InProgress = 18,
    [Description("Pending")]
    Pending = 19,
    [Description("Reopened")]
    Reopened = 20,
    [Description("Not Available")]
    NotAvailable = 21,
    [Description("Pending Closed")]
    PendingClosed = 22,
    [Description("New")]
    New = 23,
    [Description("Processing")]
    Processing = 24,
    [Description("Invoiced")]
    Invoiced = 25,
    [Description("Ready For Pickup")]
    ReadyForPickup = 26,
    [Description("Partially Delivered Completed")]
    PartiallyDeliveredCompleted = 27,
    /// <summary>
    /// Explicitly valued 10 but declared between 27 and 28. Enum values come from the initializer,
    /// not from position, so this placement changes no number. Its display text "Avl For Picking"
    /// differs from the member name.
    /// </summary>
    [Description("Avl For Picking")]
    ReadyForPick = 10,
    [Description("Pick")]
    Pick = 28,
    [Description("Partial Confirm")]
    PartialConfirm = 29,
    [Description("Not Confirmed Yes")]
    NotConfirmedYes = 30,
    [Description("Waiting For Accounting Integration")]
    WaitingForAccountingIntegration = 31,
}
