/*
 * Lists route pickup stages with Description and Name labels. Only the five stages from
 * NeedsPickup through Received carry a StatusColor.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// Stages run in declaration order from 1 to 5; None has no colour, so colour lookups must
    /// handle a missing attribute.
    /// </summary>
    public enum RoutePickupStage
    {
        [Description("None")]
        [Name("None")]
        None = 0,
        [Description("Needs Pickup")]
        [Name("Needs Pickup")]
        [StatusColor("#F59E0B")]
        NeedsPickup,
        [Description("Scheduled for Pickup")]
        [Name("Scheduled for Pickup")]
        [StatusColor("#3B82F6")]
        ScheduledForPickup,
        [Description("Picked Up")]
        [Name("Picked Up")]
        [StatusColor("#8B5CF6")]
        PickedUp,
        [Description("Arrived at Warehouse")]
        [Name("Arrived at Warehouse")]
        [StatusColor("#06B6D4")]
        ArrivedAtWarehouse,
        [Description("Received")]
        [Name("Received")]
        [StatusColor("#22C55E")]
        Received,
        /// <summary>
        /// ForScheduling takes 6 implicitly after Received and has no Name and no colour, so a Name
        /// lookup finds nothing for it.
        /// </summary>
        [Description("For Scheduling")]
        ForScheduling,        

        /// <summary>
        /// NA, Pickup and DropOff are fixed at 7 to 9 and carry no colour.
        /// </summary>
        [Description("NA")]
        [Name("NA")]
        NA = 7,
        [Description("Pickup")]
        [Name("Pickup")]
        Pickup = 8,
        [Description("Drop Off")]
        [Name("Drop Off")]
        DropOff = 9,
    }
}
