/*
 * Ship order fulfilment types 0 through 7, each with a Description for display. None is 0, so it
 * is the default of an uninitialized field.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.ShipOrders;

public enum ShipOrderType
{
    [Description("None")]
    None = 0,

    [Description("Walk in")]
    WalkIn = 1,

    [Description("Pickup")]
    Pickup = 2,

    [Description("Delivery")]
    Delivery = 3,

    [Description("Customer Pick Up")]
    CustomerPickUp = 4,
    [Description("Send")]
    Send = 5,
    [Description("Cross Dock Out")]
    CrossDockOut = 6,
    [Description("Outbound Handling Unit")]
    OutboundHandlingUnit = 7,
}
