/*
 * Lists commission calculation kinds as explicit values 0 to 3 with display labels.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.CommissionRules
{
    /// <summary>
    /// Dollar is shown as "Value".
    /// </summary>
    public enum CommissionType
    {
        [Description("Percent")]
        Percent = 0,

        [Description("Value")]
        Dollar = 1,

        [Description("Gross Margin Percent")]
        GrossMarginPercent = 2,
        /// <summary>
        /// FixedValue is 3 and is shown as "Fixed".
        /// </summary>
        [Description("Fixed")]
        FixedValue = 3,
    }
}
