/*
 * Request naming, by Guid, the single rule to evaluate.
 */
using System;

namespace OMS.Models.Shared.Automation
{
    public class EvaluateAutomationRuleModel
    {
        public Guid RuleId { get; set; }
    }
}
