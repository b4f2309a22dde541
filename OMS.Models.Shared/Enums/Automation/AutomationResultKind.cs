/*
 * What an automation result row represents: an entity match, a metric, a system state, or a row
 * returned by custom SQL.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.Automation;

public enum AutomationResultKind
{
    [Name("Entity Match")]
    [Description("Entity Match")]
    EntityMatch,
    [Name("Metric")]
    [Description("Metric")]
    Metric,
    [Name("System State")]
    [Description("System State")]
    SystemState,
    [Name("Custom SQL Row")]
    [Description("Custom SQL Row")]
    CustomSqlRow
}
