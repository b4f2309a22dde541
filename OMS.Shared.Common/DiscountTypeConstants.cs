/*
 * Spellings accepted for discount type input: a value pair and a percentage pair.
 */
namespace OMS.Shared.Common
{
    public class DiscountTypeConstants
    {
        public const string Val = "Val";
        public const string Value = "Value";
        public const string PercentSymbol = "%";
        public const string Percentage = "Percentage";
    }
}
