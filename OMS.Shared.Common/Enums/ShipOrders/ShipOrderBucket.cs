/*
 * Lists the buckets ship orders are grouped into, each with display text. Values from 0 to 15 have
 * no gaps.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.ShipOrders;

/// <summary>
/// Ship order list buckets. -1 is the filter for every bucket and is not a real state.
/// </summary>
public enum ShipOrderBucket
{
    [Description("All")]
    All = -1,
    
    [Description("Draft")]
    Draft = 0,
    
    [Description("Not Ready to Ship")]
    NotReadyToShip = 1,
    
    [Description("Ready to Ship")]
    ReadyToShip = 2,
    
    [Description("Scheduled to Ship")]
    ScheduledToShip = 3,
    
    [Description("Shipped")]
    Shipped = 4,

    [Description("Closed")]
    Closed = 5,

    [Description("Completed")]
    Completed = 6,

    [Description("Picked Up")]
    PickedUp = 7,

    /// <summary>
    /// ReadyToShipFinal (8) is a bucket separate from ReadyToShip (2). Void (14) and HeldVoid (15)
    /// are likewise two distinct values.
    /// </summary>
    [Description("Ready To Ship Final")]
    ReadyToShipFinal = 8,
    [Description("Partial Picked")]
    PartialPicked = 9,
    [Description("New")]
    New = 10,
    [Description("Transferred")]
    Transferred = 11,
    [Description("Cc")]
    Cc = 12,
    [Description("Passed")]
    Passed = 13,
    [Description("Void")]
    Void = 14,
    [Description("Held Void")]
    HeldVoid = 15,
}
