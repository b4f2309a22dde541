/*
 * Fails when an int or decimal value is greater than zero, so zero and negative values pass; null
 * and other types also pass. The model's disable and enable switches are checked first.
 */
using System;
using System.Collections.Generic;
using OMS.ViewModels.Core.Validation;
using OMS.Resources;

namespace OMS.ViewModels.Core.Attributes
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class NegativeRuleAttribute : RuleAttribute
    {
        /// <summary>
        /// The default message comes from the resource dictionary.
        /// </summary>
        public NegativeRuleAttribute()
            : this(Dictionary.ValueShouldBeLessThanZero)
        {
        }

        public NegativeRuleAttribute(string errorMessage)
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

            // Only boxed int and decimal values are tested; a double of 5.0 or a long of 5 passes.
            if ((value is int && (int)value > 0) ||
                (value is decimal && (decimal)value > 0))
            {
                return ValidationResult.Fail;
            }

            return ValidationResult.Successful;
        }
    }
}
