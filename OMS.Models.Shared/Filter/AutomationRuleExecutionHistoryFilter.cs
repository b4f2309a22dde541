using System;
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter;

/// <summary>
/// Filter for executing history list items.
/// </summary>
public class AutomationRuleExecutionHistoryFilter : BaseFilter
{
    /// <summary>
    /// Id of automation rule.
    /// </summary>
    public Guid RuleId { get; set; }
}
