/*
 * Outcome of one rule evaluation: timing, match count, dry-run flag, error text, and matched
 * entities in Added, Removed and Matches lists that each start empty.
 */
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Automation
{
    public class AutomationRuleEvaluationResultDto
    {
        public Guid RuleId { get; set; }

        public DateTime StartedAt { get; set; }

        public DateTime? FinishedAt { get; set; }

        public int MatchedCount { get; set; }

        public bool IsDryRun { get; set; }

        public string ErrorMessage { get; set; }

        public IList<AutomationMatchedEntityDto> Added { get; set; } = new List<AutomationMatchedEntityDto>();

        public IList<AutomationMatchedEntityDto> Removed { get; set; } = new List<AutomationMatchedEntityDto>();

        public IList<AutomationMatchedEntityDto> Matches { get; set; } = new List<AutomationMatchedEntityDto>();

        /// <summary>
        /// Null unless assigned, since it has no initializer, unlike the lists above.
        /// </summary>
        public ActionDispatchSummary ActionSummary { get; set; }
    }
}
