/*
 * Reasons a bill profit and loss entry stayed unresolved, numbered 0 to 6 in declared order, with
 * None at 0.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Bill
{
    public enum BillProfitAndLossUnresolvedReason
    {
        [Description("None")] None,
        /// <summary>
        /// The label reads Non Bill Source, which differs from the member name.
        /// </summary>
        [Description("Non Bill Source")] LegitimateNonBill,
        [Description("Broken Parent")] BrokenParent,
        [Description("Cycle")] Cycle,
        [Description("Depth Limit")] DepthLimit,
        [Description("Ineligible Parent")] IneligibleParent,
        [Description("Historical UOM Limitation")] HistoricalUomLimitation
    }
}
