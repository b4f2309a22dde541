using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.Automation;

namespace OMS.Models.Shared.Automation
{
    /// <summary>
    /// One condition; conditions combine within a group by their joiners.
    /// </summary>
    public class AutomationRuleConditionDto : UIdModel
    {
        /// <summary>
        /// Zero-based index of the group this condition belongs to.
        /// </summary>
        public int GroupId { get; set; }

        /// <summary>
        /// Order of this condition inside its group; joiners link each condition to the next in
        /// this order.
        /// </summary>
        public int OrderInGroup { get; set; }

        public string FieldPath { get; set; }

        public AutomationOperator Operator { get; set; }

        /// <summary>
        /// Operand as JSON, so one field can hold a single value, a list or a range.
        /// </summary>
        public string OperatorValueJson { get; set; }

        /// <summary>
        /// How this condition joins the next condition in the same group.
        /// </summary>
        public AutomationConditionJoiner? AndOrJoinerWithNext { get; set; }
    }
}
