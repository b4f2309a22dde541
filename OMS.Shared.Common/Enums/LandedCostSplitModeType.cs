/*
 * Chooses how landed cost is split across lines, with Description display text.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

public enum LandedCostSplitModeType
{
    /// <summary>
    /// Qty to Duty take implicit values 0 to 5, and ByWeight then jumps to 13.
    /// </summary>
    [Description("Qty")]
    Qty,
    [Description("Manual")]
    Manual,
    [Description("Amount")]
    Amount,
    [Description("CBM")]
    CBM,
    [Description("Tariff")]
    Tariff,
    [Description("Duty")]
    Duty,
    [Description("By Weight")]
    ByWeight = 13,
    [Description("Custom")]
    Custom = 14,
    [Description("Order Item")]
    OrderItem = 16,
    [Description("Order Level")]
    OrderLevel = 17,
}
