using System;

namespace OMS.Models.Shared.Automation
{
    /// <summary>
    /// Last automation run state for a single rule.
    /// </summary>
    public class AutomationRuleLastRunDto
    {
        /// <summary>
        /// Latest run only; no earlier run is kept here.
        /// </summary>
        public Guid RuleId { get; set; }

        public DateTime StartedAt { get; set; }

        public int MatchedCount { get; set; }

        public bool Truncated { get; set; }

        public bool ActionsTruncated { get; set; }
    }
}
