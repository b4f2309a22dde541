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

        private string errorMessageTemplate;

        /// <summary>
        /// Both bounds are inclusive. An opposite property replaces the stored bound for the
        /// current call only; a null opposite leaves that side open.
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

            var minValue = this.MinValue;
            var maxValue = this.MaxValue;

            if (!string.IsNullOrWhiteSpace(this.MaxValueOppositeProperty))
            {
                var oppositeProperty = MemberHelper.GetProperty(this.MaxValueOppositeProperty, model);
                if (oppositeProperty == null)
                {
                    throw new Exception(string.Format(Dictionary.v_invalidOppositeProperty,
                        this.MaxValueOppositeProperty));
                }

                var oppositePropertyValue = oppositeProperty.GetValue(model, null);

                // A null opposite value leaves the maximum open.
                maxValue = oppositePropertyValue != null ? Convert.ToDouble(oppositePropertyValue) : double.MaxValue;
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

                // A null opposite value leaves the minimum open.
                minValue = oppositePropertyValue != null ? Convert.ToDouble(oppositePropertyValue) : double.MinValue;
            }

            var valueAsDouble = Convert.ToDouble(value);
            var validationResult = valueAsDouble >= minValue && valueAsDouble <= maxValue
                ? ValidationResult.Successful
                : ValidationResult.Fail;

            // ErrorMessage is overwritten with the formatted text; the original message is kept and
            // used as the pattern unless ErrorMessagePattern is set. ErrorMessagePattern
            // gets {0} for min and {1} for max.
            if (validationResult != ValidationResult.Successful)
            {
                this.ErrorMessage = string.Format(
                    !string.IsNullOrWhiteSpace(this.ErrorMessagePattern)
                        ? this.ErrorMessagePattern
                        : (this.errorMessageTemplate ?? (this.errorMessageTemplate = this.ErrorMessage)),
                    minValue, maxValue);
            }

            return validationResult;
        }
    }
}
