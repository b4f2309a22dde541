/*
 * Describes one rule action: its type, JSON configuration, ordering index, and an enabled flag
 * that is true unless set otherwise.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.Automation;

namespace OMS.Models.Shared.Automation
{
    public class AutomationRuleActionDto : UIdModel
    {
        public AutomationActionType ActionType { get; set; }

        /// <summary>
        /// JSON object for the action's configuration.
        /// </summary>
        public string ConfigJson { get; set; }

        public int OrderIndex { get; set; }

        public bool IsEnabled { get; set; } = true;
    }
}
