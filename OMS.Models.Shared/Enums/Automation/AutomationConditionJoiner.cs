/*
 * Logical joiner that combines automation conditions, And being the default value 0.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.Automation;

public enum AutomationConditionJoiner
{
    [Name("And")]
    [Description("And")]
    And,
    [Name("Or")]
    [Description("Or")]
    Or
}
