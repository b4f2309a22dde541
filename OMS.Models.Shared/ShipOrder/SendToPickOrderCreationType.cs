/*
 * Ways to create pick orders. Values start at 1, so a zero default matches no member.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.ShipOrder;

public enum SendToPickOrderCreationType
{
    [Description("Create one Pick Order and group by items")]
    GroupItems = 1,

    [Description("Create Pick order for each Ship Order")]
    ForEachShipOrder,

    [Description("Multi Order To Pick Order")]
    MultiOrderToPickOrder = 3,
    [Description("Customer")]
    Customer = 4,
}
