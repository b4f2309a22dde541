/*
 * Shipping actions that can be taken on a ship order, such as ship, schedule or pay and ship.
 */
namespace OMS.Shared.Common.Enums.ShipOrders;

public enum ShipOrderActionType
{
    Ship = 0,
    InTransit = 1,
    Schedule = 2,
    UnSchedule = 3,

    ShipOnly = 4,
    ScheduleToTransit = 5,
    ManyOrdersShipping = 6,
    PayAndShip = 7,
}
