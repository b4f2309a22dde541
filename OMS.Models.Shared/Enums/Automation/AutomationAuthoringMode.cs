/*
 * Whether an automation is built through the guided editor or written as custom SQL.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.Automation;

public enum AutomationAuthoringMode
{
    [Name("Guided")]
    [Description("Guided")]
    Guided,
    [Name("Custom SQL")]
    [Description("Custom SQL")]
    CustomSql
}
