/*
 * Base rule for pattern checks: a non-empty value is turned into text with ToString and must
 * contain a match of RegularExpression. Null and empty strings pass before the disable and enable
 * switches are consulted. Subclasses supply the pattern and message through the constructors.
 */
using System.Text.RegularExpressions;
using OMS.ViewModels.Core.Validation;
using OMS.Resources;

namespace OMS.ViewModels.Core.Attributes
{
    public class RegularExpressionRuleAttribute : RuleAttribute
    {
        /// <summary>
        /// Uses the generic invalid-input message from the resource dictionary.
        /// </summary>
        public RegularExpressionRuleAttribute(string expression)
            : this(expression, Dictionary.v_invalidInputData)
        {
        }

        public RegularExpressionRuleAttribute(string expression, string errorMessage)
            : base(errorMessage)
        {
            this.RegularExpression = expression;
        }

        public string RegularExpression { get; }

        public override ValidationResult Validate(object model, object value)
        {
            if (value == null || (value is string && string.IsNullOrEmpty((string)value)))
            {
                return ValidationResult.Successful;
            }

            if (this.IsDisabledRule(model))
            {
                return ValidationResult.Successful;
            }

            if (!this.IsEnableRule(model))
            {
                return ValidationResult.Successful;
            }

            var regex = new Regex(this.RegularExpression);
            // Match finds the pattern anywhere in the text, so only anchored patterns that use ^
            // and $ check the whole value. A new Regex is built on each call.
            var match = regex.Match(value.ToString());
            while (!match.Success)
            {
                return ValidationResult.Fail;
            }

            return ValidationResult.Successful;
        }
    }
}
