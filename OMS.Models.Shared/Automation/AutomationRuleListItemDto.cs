/*
 * Compact row for listing rules: name, color, icon, active flag, kind, authoring mode and
 * frequency, condition and action counts, the targeted entity type, and a snapshot of the last
 * run.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.Automation;
using OMS.Shared.Common.Enums;
using System;

namespace OMS.Models.Shared.Automation
{
    public class AutomationRuleListItemDto : BaseUidDto
    {
        public string Name { get; set; }

        public string Color { get; set; }

        public string Icon { get; set; }

        public bool IsActive { get; set; }

        public AutomationRuleKind Kind { get; set; }

        public AutomationAuthoringMode AuthoringMode { get; set; }

        public AutomationEvaluationFrequency EvaluationFrequency { get; set; }

        public int ConditionCount { get; set; }

        public int ActionCount { get; set; }

        /// <summary>
        /// The business-object kind this rule targets.
        /// </summary>
        public BusinessObjectType? EntityType { get; set; }

        public DateTime? LastExecutedAt { get; set; }

        /// <summary>
        /// Nullable, unlike the two last-run truncation flags below, which are plain bools and read
        /// false when never set.
        /// </summary>
        public int? LastMatchedCount { get; set; }

        public bool LastRunTruncated { get; set; }

        public bool LastRunActionsTruncated { get; set; }
    }
}
