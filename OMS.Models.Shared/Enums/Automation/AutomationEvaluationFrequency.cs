/*
 * When an automation is evaluated: on a schedule, instantly, or both. Both is labelled "Instant +
 * Scheduled".
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.Automation;

public enum AutomationEvaluationFrequency
{
    [Name("Scheduled")]
    [Description("Scheduled")]
    Scheduled,
    [Name("Instant")]
    [Description("Instant")]
    Instant,
    [Name("Instant + Scheduled")]
    [Description("Instant + Scheduled")]
    Both
}
