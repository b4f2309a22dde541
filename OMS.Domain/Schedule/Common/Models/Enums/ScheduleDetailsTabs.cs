/*
 * Tabs of the schedule details view, valued 0 to 4 in declared order. Each carries a Description
 * attribute with its tab title text.
 */
using System.ComponentModel;

namespace OMS.Schedule.Common.Models.Enums
{
    public enum ScheduleDetailsTabs
    {
        [Description("Reserve Inventory")]
        ReserveInventory,

        [Description("Items")]
        Items,

        [Description("Production Settings")]
        ProductionSettings,

        [Description("Shipping Settings")]
        ShippingSettings,

        [Description("Pick Items")]
        PickItems,

    }
}
