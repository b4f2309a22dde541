/*
 * Save request: the rule DTO plus a Kind carried beside the DTO's own.
 */
using OMS.Models.Shared.Enums.Automation;

namespace OMS.Models.Shared.Automation
{
    public class SaveAutomationRuleModel
    {
        public AutomationRuleDto AutomationRuleDto { get; set; }

        public AutomationRuleKind Kind { get; set; }
    }
}
