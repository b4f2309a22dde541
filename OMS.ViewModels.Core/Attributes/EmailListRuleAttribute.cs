/*
 * Regex rule for one or more email addresses separated by semicolons or commas with optional
 * whitespace; null and empty input passes in the base rule.
 */
using OMS.Resources;

namespace OMS.ViewModels.Core.Attributes
{
    public class EmailListRuleAttribute : RegularExpressionRuleAttribute
    {
        public EmailListRuleAttribute()
            : base(
                "^(([a-zA-Z0-9_\\-+\\.]+)@((\\[[0-9]{1,3}\\.[0-9]{1,3}\\.[0-9]{1,3}\\.)|(([a-zA-Z0-9\\-]+\\.)+))([a-zA-Z]{2,6}|[0-9]{1,3})(\\]?)(\\s*(;|,)\\s*|\\s*$))*$",
                Dictionary.v_invalidEmails)
        {
        }
    }
}
