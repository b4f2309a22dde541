/*
 * Limits the length of a string value, 11 characters by default, without counting a trailing "-D"
 * suffix. Null or empty values pass once the disable and enable switches allow the check.
 */
using System;
using OMS.ViewModels.Core.Validation;
using OMS.Resources;

namespace OMS.ViewModels.Core.Attributes
{
    public class OrderNumberLengthRuleAttribute : RuleAttribute
    {
        public OrderNumberLengthRuleAttribute(int maxLength = 11)
        {
            this.MaxLength = maxLength;
            // The message is formatted here, so a later change to MaxLength does not update it.
            this.ErrorMessage = string.Format(Dictionary.v_stringOrderLength, this.MaxLength);
        }

        public int MaxLength { get; set; }

        public override ValidationResult Validate(object model, object value)
        {
            if (this.IsDisabledRule(model))
            {
                return ValidationResult.Successful;
            }

            if (!this.IsEnableRule(model))
            {
                return ValidationResult.Successful;
            }

            // Direct cast: a value that is not a string throws InvalidCastException.
            var valueAsString = (string)value;
            if (string.IsNullOrEmpty(valueAsString))
            {
                return ValidationResult.Successful;
            }

            var valueLength = valueAsString.Length;
            // The suffix check is case-sensitive. With MaxLength 11, "12345678901-D" has 13
            // characters, counts as 11 and passes, while "123456789012" fails.
            if (valueAsString.EndsWith("-D"))
            {
                valueLength -= 2;
            }

            if (valueLength > this.MaxLength)
            {
                return ValidationResult.Fail;
            }

            return ValidationResult.Successful;
        }
    }
}
