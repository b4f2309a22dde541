/*
 * Kinds of status point on an allocation lifecycle, numbered 0 to 11, each with a Description for
 * display.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.SaleOrder.AllocationLifecycle;
public enum SaleOrderAllocationStatusPointType
{
    [Description("Requested")]
    Requested = 0,

    [Description("Work Order")]
    WorkOrder = 1,

    [Description("Produced")]
    Produced = 2,

    [Description("Received")]
    Received = 3,

    [Description("Ordered")]
    Ordered = 4,

    /// <summary>
    /// Its Description is the abbreviation SLT rather than the spelled-out member name.
    /// </summary>
    [Description("SLT")]
    ShipmentLoadTracking = 5,

    [Description("Completed")]
    Completed = 6,

    [Description("Shipped")]
    Shipped = 7,

    [Description("In Transit")]
    InTransit = 8,

    [Description("In Production")]
    InProduction = 9,

    [Description("Ship Order")]
    ShipOrder = 10,

    [Description("Pick List")]
    PickList = 11,
}
