/*
 * Separates landed cost (0) from other cost (1), with display text.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

public enum LandedCostType
{
    [Description("Landed Cost")]
    LandedCost,
    [Description("Other Cost")]
    OtherCost,
}
