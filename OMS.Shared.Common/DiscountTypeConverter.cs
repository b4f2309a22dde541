/*
 * Turns a discount type string into the DiscountType enum, accepting both the short and the long
 * spellings.
 */
using OMS.Shared.Common.Discount.Data.Enums;
using System;

namespace OMS.Shared.Common
{
    public static class DiscountTypeConverter
    {
        public static DiscountType Convert(string value)
        {
            // Dots are stripped first, so "Val." matches Val; matching is then case-sensitive, so
            // "value" throws.
            value = value.Replace(".", "");
            switch (value)
            {
                case DiscountTypeConstants.Value:
                case DiscountTypeConstants.Val:
                    return DiscountType.Value;
                case DiscountTypeConstants.Percentage:
                case DiscountTypeConstants.PercentSymbol:
                    return DiscountType.Percentage;
                default:
                    throw new ArgumentException("Invalid Item Type '" + value + "'");
            }
        }
    }
}
