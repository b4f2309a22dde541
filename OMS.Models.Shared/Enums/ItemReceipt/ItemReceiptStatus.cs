/*
 * Item receipt statuses with display labels. All is -1, so it sits below every real status, and
 * Draft takes 0. Only the first four members carry a StatusColor attribute.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.ItemReceipt;

public enum ItemReceiptStatus
{
    /// <summary>
    /// All, Draft and Attention share one color; Received has a different one.
    /// </summary>
    [Description("All")]
    [StatusColor("#757575")]
    All = -1,
    [Description("Draft")]
    [StatusColor("#757575")]
    Draft,

    [Description("Attention")]
    [StatusColor("#757575")]
    Attention,

    [Description("Received")]
    [StatusColor("#2196F3")]
    Received,

    /// <summary>
    /// The explicit values restart at 11, so nothing uses 3 to 10, and they run without gaps
    /// through Confirmed (26).
    /// </summary>
    [Description("Open")]
    Open = 11,
    [Description("Closed")]
    Closed = 12,
    [Description("Processed")]
    Processed = 13,
    [Description("New")]
    New = 14,
    [Description("Completed")]
    Completed = 15,
    [Description("Deleted")]
    Deleted = 16,
    [Description("Pending")]
    Pending = 17,
    [Description("In Progress")]
    InProgress = 18,
    [Description("Editing")]
    Editing = 19,
    [Description("Complete")]
    Complete = 20,
    [Description("Opened")]
    Opened = 21,
    [Description("Processing")]
    Processing = 22,
    [Description("Unconfirmed Transfers")]
    UnConfirmedTransfers = 23,
    [Description("Unconfirmed Purchase Orders")]
    UnConfirmedPurchaseOrders = 24,
    [Description("Unconfirmed Work Orders")]
    UnConfirmedWorkOrders = 25,
    [Description("Confirmed")]
    Confirmed = 26,
}
