/*
 * Transfer order states with display text, valued from -2 through 15. All is -2 and Requests,
 * shown as "Transfer Request", is -1. Members -1 through 6 carry a StatusColor hex string.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.TransferOrder;

public enum TransferOrderStatus
{
    [Description("All")]
    All = -2,

    [StatusColor("#757575")]
    [Description("Transfer Request")]
    Requests = -1,

    /// <summary>
    /// Draft is 0, so it, not None (which is 9), is the default of an uninitialized field.
    /// </summary>
    [StatusColor("#757575")]
    [Description("Draft")]
    Draft = 0,

    [StatusColor("#F57C00")]
    [Description("In Process")]
    InProcess = 1,

    [StatusColor("#9C27B0")]
    [Description("In Transit")]
    InTransit = 2,

    [StatusColor("#4CAF50")]
    [Description("Received")]
    Received = 3,

    [StatusColor("#F44336")]
    [Description("Closed")]
    Closed = 4,

    [StatusColor("#9C27B0")]
    [Description("Partially in Transit")]
    PartiallyInTransit = 5,

    /// <summary>
    /// Named PartiallyInReceived but shown as "Partially Received". It shares its StatusColor value
    /// with InTransit and PartiallyInTransit.
    /// </summary>
    [StatusColor("#9C27B0")]
    [Description("Partially Received")]
    PartiallyInReceived = 6,

    /// <summary>
    /// Pending and all later members have no StatusColor.
    /// </summary>
    [Description("Pending")]
    Pending = 7,
    [Description("Released")]
    Released = 8,
    [Description("None")]
    None = 9,
    [Description("Approved")]
    Approved = 10,
    [Description("Rejected")]
    Rejected = 11,
    [Description("Completed")]
    Completed = 12,
    [Description("Open")]
    Open = 13,
    [Description("Shipped")]
    Shipped = 14,
    [Description("Shipped Partially")]
    ShippedPartially = 15,
}
