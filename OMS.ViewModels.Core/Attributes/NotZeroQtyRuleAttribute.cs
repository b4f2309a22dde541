/*
 * Fails when an int or decimal value equals zero; null and other numeric types, such as double or
 * long, pass. The model's disable and enable switches are checked first.
 */
using System;
using OMS.ViewModels.Core.Validation;
using OMS.Resources;

namespace OMS.ViewModels.Core.Attributes
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class NotZeroQtyRuleAttribute : RuleAttribute
    {
        public NotZeroQtyRuleAttribute()
            : this("Value cannot be 0.")
        {
        }

        public NotZeroQtyRuleAttribute(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public override ValidationResult Validate(object model, object value)
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            if (this.IsDisabledRule(model))
            {
                return ValidationResult.Successful;
            }

            if (!this.IsEnableRule(model))
            {
                return ValidationResult.Successful;
            }

            // A decimal such as 0.00m equals 0 and also fails.
            if ((value is int && (int)value == 0) ||
                (value is decimal && (decimal)value == 0))
            {
                return ValidationResult.Fail;
            }

            return ValidationResult.Successful;
        }
    }
}
