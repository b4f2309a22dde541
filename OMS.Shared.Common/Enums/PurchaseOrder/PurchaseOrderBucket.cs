/*
 * Lists purchase order buckets, each with a label from DescriptionAttribute.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.PurchaseOrder;

/// <summary>
/// Request -2 and All -1 are negative so filter-only buckets stay outside stored values; 5 is
/// unused.
/// </summary>
public enum PurchaseOrderBucket
{
    [Description("Request")]
    Request = -2,
    [Description("All")]
    All = -1,
    /// <summary>
    /// Draft is 0, so a default PurchaseOrderBucket is Draft rather than All or Request.
    /// </summary>
    [Description("Draft")]
    Draft = 0,
    [Description("In Process")]
    InProcess = 1,
    [Description("Requires Attention")]
    RequiresAttention = 2,
    [Description("Received")]
    Received = 3,
    [Description("Dropship")]
    Dropship = 4,
    /// <summary>
    /// Closed skips to 6; besides 5, values 16 and 22 also have no member.
    /// </summary>
    [Description("Closed")]
    Closed = 6,
    /// <summary>
    /// Displayed as Acknowledgement Pending though named PendingVendorConfirmation.
    /// </summary>
    [Description("Acknowledgement Pending")]
    PendingVendorConfirmation = 7,
    [Description("Attention")]
    Attention = 8,
    [Description("New")]
    New = 9,
    [Description("Awaiting Acceptance Approval")]
    AwaitingAcceptanceApproval = 10,
    [Description("Cancelled")]
    Cancelled = 11,
    [Description("Completed")]
    Completed = 12,
    [Description("Open All Open")]
    OpenAllOpen = 13,
    [Description("Pending")]
    Pending = 14,
    [Description("Hold")]
    Hold = 15,
    /// <summary>
    /// NotReceived, PartiallyReceived and FullyReceived are separate codes, 17, 18 and 23, distinct
    /// from Received at 3, so a check against Received alone does not match them.
    /// </summary>
    [Description("Not Received")]
    NotReceived = 17,
    [Description("Partially Received")]
    PartiallyReceived = 18,
    [Description("Quoting")]
    Quoting = 19,
    [Description("Awaiting Confirmation")]
    AwaitingConfirmation = 20,
    [Description("Credit")]
    Credit = 21,
    [Description("Fully Received")]
    FullyReceived = 23,
    [Description("Invoiced")]
    Invoiced = 24,
    [Description("Open")]
    Open = 25,
    [Description("Processing")]
    Processing = 26,
    /// <summary>
    /// Ready at 27 and ScheduleSubmitted at 28 end the list; a new bucket would take 29 or one of
    /// the free gaps.
    /// </summary>
    [Description("Ready")]
    Ready = 27,
    [Description("Schedule Submitted")]
    ScheduleSubmitted = 28,
}
