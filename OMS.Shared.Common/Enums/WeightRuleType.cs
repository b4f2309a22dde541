/*
 * The comparison used by a weight rule: below, above or between, valued 0 to 2, with matching Name
 * and Description.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums
{
    public enum WeightRuleType
    {
        [Name("Below")]
        [Description("Below")]
        Below,
        [Name("Above")]
        [Description("Above")]
        Above,
        [Name("Between")]
        [Description("Between")]
        Between,

    }
}
