/*
 * Transfer order item states with Description display text. Members 0 through 5 carry a
 * StatusColor hex string, and 6 through 10 carry none.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.TransferOrder;

public enum TransferOrderItemStatus
{
    [StatusColor("#757575")]
    [Description("")]
    None = 0,

    [StatusColor("#757575")]
    [Description("Ready to Process")]
    ReadyToProcess = 1,

    /// <summary>
    /// CheckStock is 2 here but 1 in TransferOrderSubStatus, and PartiallyAllocated is 9 here but 2
    /// there. A numeric cast between the two enums therefore does not map members by name.
    /// </summary>
    [StatusColor("#F44336")]
    [Description("Check Stock")]
    CheckStock = 2,

    [StatusColor("#2196F3")]
    [Description("Ready to Ship")]
    ReadyToShip = 3,

    [StatusColor("#9C27B0")]
    [Description("In Transit")]
    InTransit = 4,

    [StatusColor("#4CAF50")]
    [Description("Received")]
    Received = 5,

    [Description("New")]
    New = 6,
    [Description("Item In Advance")]
    ItemInAdvance = 7,
    [Description("Order Placed")]
    OrderPlaced = 8,
    [Description("Partially Allocated")]
    PartiallyAllocated = 9,
    [Description("All")]
    All = 10,
}
