/*
 * Modes for resolving IDs in a shipping schedule, labeled alike in Description and Name; None is
 * 0, ShipOrdersOnly 1, AllRows 2.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    public enum ShippingScheduleResolveIdsMode
    {
        [Description("None")]
        [Name("None")]
        None = 0,
        [Description("Ship Orders Only")]
        [Name("Ship Orders Only")]
        ShipOrdersOnly,
        [Description("All Rows")]
        [Name("All Rows")]
        AllRows
    }
}
