/*
 * How a ship order item was split. Values run 0, 1, 2 and then 4, with no member for 3.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.ShipOrders;

public enum ShipOrderItemSplitType
{
    [Description("")]
    None = 0,

    [Description("Partial Shipping")]
    PartialShipping = 1,

    [Description("By Availability")]
    ByAvailability = 2,

    [Description("By Qty")]
    ByQty = 4
}
