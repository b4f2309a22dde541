/*
 * How often a rule repeats, daily, weekly or monthly, with None as the zero value and an empty
 * display text.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.InventoryCount
{
    public enum InventoryCountRuleFrequency
    {
        [Name("")]
        [Description("")]
        None = 0,

        [Name("Daily")]
        [Description("Daily")]
        Daily = 1,

        [Name("Weekly")]
        [Description("Weekly")]
        Weekly = 2,

        [Name("Monthly")]
        [Description("Monthly")]
        Monthly = 3
    }
}
