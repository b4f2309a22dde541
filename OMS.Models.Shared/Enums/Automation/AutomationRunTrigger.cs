/*
 * What started an automation run. None is 0 and is the default for unset values.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.Automation;

public enum AutomationRunTrigger
{
    [Name("None")]
    [Description("None")]
    None,
    [Name("Manual")]
    [Description("Manual")]
    Manual,
    [Name("Scheduled")]
    [Description("Scheduled")]
    Scheduled
}
