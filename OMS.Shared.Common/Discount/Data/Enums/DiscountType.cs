/*
 * Lists discount kinds with their Description texts. ExtendedPrice jumps to 7 and carries an
 * Ignore attribute from OMS.Shared.Common.Attributes.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Discount.Data.Enums
{
    public enum DiscountType
    {
        [Description("%")]
        Percentage = 0,

        [Description("Val.")]
        Value = 1,

        [Description("Extended Price")]
        [Ignore]
        ExtendedPrice = 7,
    }
}
