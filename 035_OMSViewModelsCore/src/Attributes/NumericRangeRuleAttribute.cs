using System;
using OMS.Resources;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers;

namespace OMS.ViewModels.Core.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class NumericRangeRuleAttribute : RuleAttribute
    {
        public string MaxValueOppositeProperty { get; set; }

        public string MinValueOppositeProperty { get; set; }

        public double MinValue { get; set; }

        public double MaxValue { get; set; }

        public string ErrorMessagePattern { get; set; }

        /// <summary>
        /// Both bounds are inclusive. An opposite property replaces the stored bound on the
        /// attribute for every later call.
        /// </summary>
        public override ValidationResult Validate(object model, object value)
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            if (value == null)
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

            if (!string.IsNullOrWhiteSpace(this.MaxValueOppositeProperty))
            {
                var oppositeProperty = MemberHelper.GetProperty(this.MaxValueOppositeProperty, model);
                if (oppositeProperty == null)
                {
                    throw new Exception(string.Format(Dictionary.v_invalidOppositeProperty,
                        this.MaxValueOppositeProperty));
                }

                var oppositePropertyValue = oppositeProperty.GetValue(model, null);

                // A null opposite value converts to 0, so the bound becomes 0.
                this.MaxValue = Convert.ToDouble(oppositePropertyValue);
            }

            if (!string.IsNullOrWhiteSpace(this.MinValueOppositeProperty))
            {
                var oppositeProperty = MemberHelper.GetProperty(this.MinValueOppositeProperty, model);
                if (oppositeProperty == null)
                {
                    throw new Exception(string.Format(Dictionary.v_invalidOppositeProperty,
                        this.MinValueOppositeProperty));
                }

                var oppositePropertyValue = oppositeProperty.GetValue(model, null);

                this.MinValue = Convert.ToDouble(oppositePropertyValue);
            }

            var valueAsDouble = Convert.ToDouble(value);
            var validationResult = valueAsDouble >= this.MinValue && valueAsDouble <= this.MaxValue
                ? ValidationResult.Successful
                : ValidationResult.Fail;

            // ErrorMessage is overwritten with the formatted text, so a later failure formats the
            // already filled-in message unless ErrorMessagePattern is set. ErrorMessagePattern
            // gets {0} for min and {1} for max.
            if (validationResult != ValidationResult.Successful)
            {
                this.ErrorMessage = string.Format(
                    !string.IsNullOrWhiteSpace(this.ErrorMessagePattern)
                        ? this.ErrorMessagePattern
                        : this.ErrorMessage,
                    this.MinValue, this.MaxValue);
            }

            return validationResult;
        }
    }
}
