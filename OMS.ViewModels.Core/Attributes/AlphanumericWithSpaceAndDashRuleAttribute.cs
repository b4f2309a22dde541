/*
 * Regex rule accepting letters, including Hebrew and Cyrillic, digits, spaces, dots and dashes;
 * null and empty values pass in the base rule.
 */
using OMS.Resources;

namespace OMS.ViewModels.Core.Attributes
{
    public class AlphanumericWithSpaceAndDashRuleAttribute : RegularExpressionRuleAttribute
    {
        public AlphanumericWithSpaceAndDashRuleAttribute()
            : base("^[-a-zA-Z0-9\\p{IsHebrew}\\p{IsCyrillic} .]+$",
                Dictionary.v_alpanumericWithSpaceAndDashMessage)
        {
        }
    }
}
