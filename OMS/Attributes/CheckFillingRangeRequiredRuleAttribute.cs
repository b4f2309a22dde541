/*
 * Checks that a discount is filled once either date of its range is filled. Rules that are
 * disabled, or not enabled for this model, pass without reading anything. Both dates are read
 * first, and the discount is read and checked only when at least one date is non-null. The dates
 * come only from named properties, while the discount falls back to the validated value when
 * Discount is unset.
 */
using System;
using OMS.Resources;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Validation;

namespace OMS.Attributes
{
    /// <summary>
    /// A discount with a date range: once either date (StartDate, EndDate) is filled, the
    /// discount (the property named by Discount, or the validated value) is required.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class CheckFillingRangeRequiredRuleAttribute : RuleAttribute
    {
        public CheckFillingRangeRequiredRuleAttribute()
            : base(Dictionary.v_RequiredMessage)
        {
        }

        public string StartDate { get; set; }

        public string EndDate { get; set; }

        public string Discount { get; set; }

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

            // The validated value is not passed for the dates, so an unset StartDate or EndDate
            // reads as null and counts as an empty date; a name that is not a model property
            // throws.
            var start = RangeValues.Read(this.StartDate, model, null, Dictionary.v_invalidStartDate);
            var end = RangeValues.Read(this.EndDate, model, null, Dictionary.v_invalidEndDate);
            if (start == null && end == null)
            {
                return ValidationResult.Successful;
            }

            var discount = RangeValues.Read(this.Discount, model, value, Dictionary.v_invalidOppositeProperty);
            // A string of only whitespace counts as empty, so " " fails; any non-null value that
            // is not a string, 0 included, passes.
            if (discount == null || (discount is string && string.IsNullOrEmpty(((string)discount).Trim())))
            {
                this.SetErrorMessage(model, this.ErrorMessage);
                return ValidationResult.Fail;
            }

            return ValidationResult.Successful;
        }
    }
}
