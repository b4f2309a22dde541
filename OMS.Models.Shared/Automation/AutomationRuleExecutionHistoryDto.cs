/*
 * One rule run's history entry: timing; matched, added and removed counts; actions triggered;
 * separate truncation flags for results and actions; and error text.
 */
using OMS.Models.Shared.Base;
using System;

namespace OMS.Models.Shared.Automation
{
    public class AutomationRuleExecutionHistoryDto : BaseUidDto
    {
        public Guid RuleId { get; set; }

        public DateTime StartedAt { get; set; }

        public DateTime? FinishedAt { get; set; }

        public int MatchedCount { get; set; }

        public int AddedCount { get; set; }

        public int RemovedCount { get; set; }

        public int ActionsTriggeredCount { get; set; }

        public bool Truncated { get; set; }

        public bool ActionsTruncated { get; set; }

        public string ErrorMessage { get; set; }
    }
}
