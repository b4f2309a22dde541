/*
 * Lists rule action codes with display labels from a Description, and only the first two members
 * also carry a Name. Values are 0 and 1, then 4 to 19 with no gaps.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.CartonCBMRules
{
    /// <summary>
    /// Change is zero and Convert is one by declaration order.
    /// </summary>
    public enum CartonCBMRuleActionType
    {
        [Name("Change")]
        [Description("Change")]
        Change,
        [Name("Convert")]
        [Description("Convert")]
        Convert,

        /// <summary>
        /// Values 2 and 3 have no member, and from here members set only Description, not Name.
        /// </summary>
        [Description("Create For Non Quote")]
        CreateForNonQuote = 4,
        [Description("Apply Rules")]
        ApplyRules = 5,
        /// <summary>
        /// None is 6 rather than zero, so the zero default is Change.
        /// </summary>
        [Description("None")]
        None = 6,
        [Description("Preserve Qty")]
        PreserveQty = 7,
        [Description("Recalculate Case")]
        RecalculateCase = 8,
        [Description("Recalculate Qty")]
        RecalculateQty = 9,
        [Description("Use Case Uom")]
        UseCaseUom = 10,
        [Description("Number Of Cases")]
        NumberOfCases = 11,
        [Description("Units Per Case")]
        UnitsPerCase = 12,
        [Description("Select")]
        Select = 13,
        [Description("Calculate")]
        Calculate = 14,
        [Description("Use Rule Qty")]
        UseRuleQty = 15,
        [Description("Use Current Qty")]
        UseCurrentQty = 16,
        [Description("Select And Recalculate")]
        SelectAndRecalculate = 17,
        [Description("Uom")]
        Uom = 18,
        /// <summary>
        /// Pack at 19 is the highest value.
        /// </summary>
        [Description("Pack")]
        Pack = 19,
    }
}
