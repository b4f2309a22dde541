/*
 * Selects which cost an inventory adjustment uses: last cost (0), average cost (1) or item cost
 * (2).
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    public enum InventoryAdjustmentBasedCostType
    {
        [Description("Last Cost")]
        LastCost,
        [Description("Avg Cost")]
        AvgCost,

        [Description("Item Cost")]
        ItemCost = 2,
    }
}
