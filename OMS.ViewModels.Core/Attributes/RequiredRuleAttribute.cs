/*
 * Fails a property that is null or holds blank text. Dictionary.v_RequiredMessage is the default
 * message, and an order can optionally be set.
 */
using OMS.Resources;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Core.Attributes
{
    public class RequiredRuleAttribute : RuleAttribute
    {
        public RequiredRuleAttribute()
            : base(Dictionary.v_RequiredMessage)
        {
        }

        public RequiredRuleAttribute(string message)
            : base(message)
        {
        }

        public RequiredRuleAttribute(int order)
            : this()
        {
            Order = order;
        }

        /// <summary>
        /// Fails for null and for strings that are empty after trimming. Empty collections pass.
        /// </summary>
        public override ValidationResult Validate(object model, object value)
        {
            // There is no null check on model here, so the model goes straight to IsDisabledRule.
            if (this.IsDisabledRule(model))
            {
                return ValidationResult.Successful;
            }

            if (!this.IsEnableRule(model))
            {
                return ValidationResult.Successful;
            }

            if (value == null)
            {
                return ValidationResult.Fail;
            }

            var valueAsString = value as string;

            // Trim removes surrounding whitespace, so "   " fails like "". Non-string values such
            // as 0 or false pass, because only null and strings are tested.
            if (valueAsString is not null && string.IsNullOrEmpty(valueAsString.Trim()))
            {
                return ValidationResult.Fail;
            }

            return ValidationResult.Successful;
        }
    }
}
