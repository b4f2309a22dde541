/*
 * Separates rules that act as automations from rules that serve as reports.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.Automation;

public enum AutomationRuleKind
{
    [Name("Automation")]
    [Description("Automation")]
    Automation,
    [Name("Report")]
    [Description("Report")]
    Report
}
