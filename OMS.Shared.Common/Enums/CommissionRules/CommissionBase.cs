/*
 * The base a commission is calculated on, from gross profit (0) to value (3).
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.CommissionRules;

public enum CommissionBase
{
    /// <summary>
    /// None is -1 with an empty label, so the default 0 is GrossProfit, not None.
    /// </summary>
    [Description("")]
    None = -1,
    [Description("Gross Profit")]
    GrossProfit = 0,
    [Description("Sales")]
    Sales = 1,

    [Description("Gross Margin")]
    GrossMargin = 2,
    [Description("Value")]
    Value = 3,
}
