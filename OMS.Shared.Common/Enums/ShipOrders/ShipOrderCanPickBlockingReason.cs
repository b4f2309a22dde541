/*
 * Reasons a ship order cannot be picked, each with a label for display. There is no None member:
 * the zero value is ItemsInPendingPoOrPoInProcessStatuses, so
 * default(ShipOrderCanPickBlockingReason) or an unset field reads as that reason.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.ShipOrders;

public enum ShipOrderCanPickBlockingReason
{
    [Description("Pending PO / PO in Process")]
    ItemsInPendingPoOrPoInProcessStatuses = 0,

    [Description("Pending TO / TO In process")]
    ItemsInPendingToOrToInProcessStatuses = 1,

    [Description("Pending Production / Production Scheduled")]
    ItemsInPendingProductionOrProductionScheduledStatuses = 2,

    /// <summary>
    /// One reason spans several item states, as its combined label shows.
    /// </summary>
    [Description("Not Reserved / Backorder / Out of stock / Check stock")]
    NotReservedItems = 3,

    [Description("Pending Carrier")]
    PendingCarrier = 4,

    [Description("Order already Picked")]
    OrderAlreadyPicked = 5,

    [Description("Order marked as Layaway")]
    LayawayOrder = 6,
    
    [Description("Out of Stock")]
    OutOfStock = 7,

    [Description("Orders don't have correct status")]
    OrdersDontHaveCorrectStatus = 8,

    [Description("Allocation locked by users")]
    AllocationLockUsers = 9,
}
