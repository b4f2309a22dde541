/*
 * Sets which action a default ship button runs, with display text in a Description attribute.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

public enum DefaultShipButtonAction
{
    [Description("Ship")]
    Ship = 0,
    [Description("Ship by Pallet")]
    ShipByPallet = 1,
    [Description("Bulk Ship")]
    BulkShip = 2,
    [Description("In Transit")]
    InTransit = 3,

    [Description("Leave Pack")]
    LeavePack = 4,
    /// <summary>
    /// None is 5, not zero, so a zero or unset value selects Ship.
    /// </summary>
    [Description("None")]
    None = 5,
    [Description("Pack And Receive")]
    PackAndReceive = 6,
    [Description("Pack Complete")]
    PackComplete = 7,
}
