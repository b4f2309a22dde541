/*
 * Lists the buckets of the shipment scheduling view. It mixes state buckets, from UnScheduled to
 * HoldOrder, with date-range buckets such as Today and NextWeek. UnScheduled through HoldOrder
 * carry a colour; the rest carry only a Description.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.ShipOrders;

/// <summary>
/// Scheduling view buckets. All (-1) is a filter and has no colour.
/// </summary>
public enum ShipOrderSchedulingBucket
{
    [Description("All")]
    All = -1,

    [Description("Un Scheduled")]
    [StatusColor("#757575")]
    UnScheduled = 0,

    /// <summary>
    /// Scheduled uses #EF9721, an orange different from the #F57C00 used by other states.
    /// </summary>
    [Description("Scheduled")]
    [StatusColor("#EF9721")]
    Scheduled = 1,

    [Description("Shipped")]
    [StatusColor("#4CAF50")]
    Shipped = 2,

    /// <summary>
    /// Closed uses the grey of UnScheduled rather than the green given to Shipped.
    /// </summary>
    [Description("Closed")]
    [StatusColor("#757575")]
    Closed = 3,

    [Description("Attention")]
    [StatusColor("#F44336")]
    Attention = 4,

    [Description("In Transit")]
    [StatusColor("#2196F3")]
    InTransit = 5,

    [Description("Hold Order")]
    [StatusColor("#9C27B0")]
    HoldOrder = 6,
    /// <summary>
    /// Future to Tomorrow have no explicit values and count up from HoldOrder (6): Future 7, Late
    /// 8, NextWeek 9, ThisWeek 10, ThreeWeeks 11, Today 12 and Tomorrow 13. Next is then set to 14,
    /// the following number. Reordering these seven lines changes their values.
    /// </summary>
    [Description("Future")]
    Future,
    [Description("Late")]
    Late,
    [Description("Next Week")]
    NextWeek,
    [Description("This Week")]
    ThisWeek,
    [Description("Three Weeks")]
    ThreeWeeks,
    [Description("Today")]
    Today,
    [Description("Tomorrow")]
    Tomorrow,

    [Description("Next")]
    Next = 14,
    [Description("All Active")]
    AllActive = 15,
    [Description("Completed")]
    Completed = 16,
    [Description("Ready For Packing")]
    ReadyForPacking = 17,
    [Description("Hold For Inventory")]
    HoldForInventory = 18,
    [Description("All In WH")]
    AllInWH = 19,
    [Description("Summary")]
    Summary = 20,
    [Description("Processed")]
    Processed = 21,
    [Description("Processed With Tracking")]
    ProcessedWithTracking = 22,
    [Description("Shipping Date")]
    ShippingDate = 23,
    [Description("Shipping Cancelled")]
    ShippingCancelled = 24,
    [Description("Picking Review")]
    PickingReview = 25,
    [Description("Unscheduled Cancelled")]
    UnscheduledCancelled = 26,
    [Description("Shipping")]
    Shipping = 27,
    /// <summary>
    /// Finished (28) is the highest value, and values 14 to 28 run without gaps.
    /// </summary>
    [Description("Finished")]
    Finished = 28,
}
