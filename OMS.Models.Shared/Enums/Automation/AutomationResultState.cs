/*
 * How an automation result's state moved: it was triggered, it was cleared, or it changed.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.Automation;

public enum AutomationResultState
{
    [Name("Triggered")]
    [Description("Triggered")]
    Triggered,
    [Name("Cleared")]
    [Description("Cleared")]
    Cleared,
    [Name("Changed")]
    [Description("Changed")]
    Changed
}
