/*
 * Lifecycle states of a single automation run. Running is 0 and the default, and the run can end
 * as Completed, Failed or Skipped.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.Automation;

public enum AutomationExecutionStatus
{
    [Name("Running")]
    [Description("Running")]
    Running,
    [Name("Completed")]
    [Description("Completed")]
    Completed,
    [Name("Failed")]
    [Description("Failed")]
    Failed,
    [Name("Skipped")]
    [Description("Skipped")]
    Skipped
}
