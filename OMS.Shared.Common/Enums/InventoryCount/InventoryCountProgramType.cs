/*
 * Kinds of count program, each with a Description; the zero member is shown as "Manual", so an
 * unset value reads as Manual.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.InventoryCount
{
    public enum InventoryCountProgramType
    {
        [Name("Manual")]
        [Description("Manual")]
        None = 0,

        [Name("Short-Shipped Recount")]
        [Description("Short-Shipped Recount")]
        ShortShippedRecount = 1,

        [Name("Rotating Cycle Count")]
        [Description("Rotating Cycle Count")]
        CycleCount = 2,

        [Name("Scheduled Rule Count")]
        [Description("Scheduled Rule Count")]
        ScheduledRuleCount = 3,


        /// <summary>
        /// Recount and Unspecified carry no Name attribute and have the explicit values 6 and 7.
        /// </summary>
        [Description("Recount")]
        Recount = 6,
        [Description("Unspecified")]
        Unspecified = 7,
    }
}
