using System.ComponentModel;

namespace OMS.Shared.Common.Discount.Data.Enums
{
    /// <summary>
    /// The Description text gives a short symbol for each type.
    /// </summary>
    public enum DiscountType
    {
        /// <summary>
        /// Percentage is 0, so an unset DiscountType means a percentage.
        /// </summary>
        [Description("%")]
        Percentage = 0,

        [Description("Val.")]
        Value = 1,

        [Description("Fixed")]
        Fixed = 4,
        [Description("Markup")]
        Markup = 6,
        [Description("Extended Price")]
        ExtendedPrice = 7,
        [Description("Fixed Price")]
        FixedPrice = 9,
    }
}
