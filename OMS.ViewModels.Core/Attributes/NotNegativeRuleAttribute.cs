/*
 * Fails a property whose int or decimal value is below zero, unless the rule's disable or enable
 * checks turn it off for this model.
 */
using System;
using OMS.ViewModels.Core.Validation;
using OMS.Resources;

namespace OMS.ViewModels.Core.Attributes
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class NotNegativeRuleAttribute : RuleAttribute
    {
        public NotNegativeRuleAttribute()
            : this("Value should be more than 0.")
        {
        }

        public NotNegativeRuleAttribute(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        /// <summary>
        /// Chains to the parameterless constructor, so the default message is kept when only an
        /// order is given.
        /// </summary>
        public NotNegativeRuleAttribute(int order)
            : this()
        {
            Order = order;
        }

        /// <summary>
        /// Fails only for negative int or decimal values. Zero, other types and null pass.
        /// </summary>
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

            // Example: -1 and -0.5m fail. 0, a long -5 and a double -1.0 all pass, because only
            // int and decimal values are tested.
            if ((value is int && (int)value < 0) ||
                (value is decimal && (decimal)value < 0))
            {
                return ValidationResult.Fail;
            }

            return ValidationResult.Successful;
        }
    }
}
