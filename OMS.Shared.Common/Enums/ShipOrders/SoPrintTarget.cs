using System.ComponentModel;

namespace OMS.Shared.Common.Enums.ShipOrders;

/// <summary>
/// The department a ship order's sold-to PO address label is printed for: shipping, or the
/// process-on department that a cross-dock outbound order passes through first.
/// </summary>
public enum SoPrintTarget
{
    [Description("Ship")]
    Ship = 0,

    [Description("Process On")]
    ProcessOn = 1,
}
