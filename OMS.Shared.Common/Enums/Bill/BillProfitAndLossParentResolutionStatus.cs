/*
 * Outcomes of resolving a bill's parent for profit and loss, numbered 0 to 4 in declared order,
 * each with a Description text.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Bill
{
    public enum BillProfitAndLossParentResolutionStatus
    {
        [Description("Not Applicable")] NotApplicable,
        [Description("Expanded")] Expanded,
        [Description("Depth Limit")] DepthLimit,
        [Description("Broken Parent")] BrokenParent,
        [Description("Ineligible Parent")] IneligibleParent
    }
}
