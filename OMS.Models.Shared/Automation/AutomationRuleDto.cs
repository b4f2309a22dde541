using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.Automation;
using OMS.Shared.Common.Enums;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Automation
{
    /// <summary>
    /// Full rule definition for editing, with conditions and actions held inline.
    /// </summary>
    public class AutomationRuleDto : BaseUidDto
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public string Color { get; set; }

        public string Icon { get; set; }

        public AutomationRuleKind Kind { get; set; }

        public AutomationEvaluationFrequency EvaluationFrequency { get; set; }

        /// <summary>
        /// Used with an every-N-days frequency; null otherwise.
        /// </summary>
        public int? EveryNDays { get; set; }

        public int? LookbackWindowDays { get; set; }

        /// <summary>
        /// Active time window; a pair where From is later than To would cross midnight, and how
        /// that is handled rests with the scheduler.
        /// </summary>
        public TimeSpan? ActiveHoursFrom { get; set; }

        public TimeSpan? ActiveHoursTo { get; set; }

        /// <summary>
        /// One bit per weekday; null means no day restriction is stored.
        /// </summary>
        public int? ActiveDaysBitmask { get; set; }

        /// <summary>
        /// New rules start active.
        /// </summary>
        public bool IsActive { get; set; } = true;

        public bool AutoResolve { get; set; }

        /// <summary>
        /// True needs every condition group to match; false needs any one group.
        /// </summary>
        public bool MatchAllGroups { get; set; }

        public DateTime? LastExecutedAt { get; set; }

        public long? CreatedByUserId { get; set; }

        public DateTime? CreateDate { get; set; }

        public DateTime? UpdateDate { get; set; }

        /// <summary>
        /// Defaults to <see cref="AutomationScheduleUnit.Day"/>.
        /// </summary>
        public AutomationScheduleUnit ScheduleUnit { get; set; } = AutomationScheduleUnit.Day;

        /// <summary>
        /// The entity type this rule targets.
        /// </summary>
        public BusinessObjectType? EntityType { get; set; }

        // ---------- Custom SQL authoring ----------

        public AutomationAuthoringMode AuthoringMode { get; set; }

        /// <summary>
        /// The admin's SELECT statement. Null for built-in rules.
        /// </summary>
        public string CustomSql { get; set; }

        /// <summary>
        /// How a CustomSql rule reads its data; not used by built-in rules.
        /// </summary>
        public AutomationReadMode ReadMode { get; set; }

        public AutomationActionDelivery ActionDelivery { get; set; }

        /// <summary>
        /// Hard cap on the result set a CustomSql rule may return; null = use the configured default.
        /// </summary>
        public int? MaxRows { get; set; }

        /// <summary>
        /// Per-rule dispatch cap; null = the setting-level cap.
        /// </summary>
        public int? MaxActionsPerRun { get; set; }

        /// <summary>
        /// Execution-time timeout override for this rule's SQL; null = the configured default.
        /// </summary>
        public int? QueryTimeoutSeconds { get; set; }

        /// <summary>
        /// CSV attachment ceiling override for this rule's SQL; null = the configured default.
        /// </summary>
        public long? MaxExportSizeBytes { get; set; }

        public DateTime? LastPreviewSucceededAt { get; set; }

        /// <summary>
        /// Lists start empty rather than null, so a rule with no conditions or actions still
        /// serializes.
        /// </summary>
        public IList<AutomationRuleConditionDto> Conditions { get; set; } = new List<AutomationRuleConditionDto>();

        public IList<AutomationRuleActionDto> Actions { get; set; } = new List<AutomationRuleActionDto>();
    }
}
