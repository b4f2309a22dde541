using System;
using OMS.Resources;
using OMS.Utils.Helpers;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Validation;

namespace OMS.Attributes
{
    /// <summary>
    /// Fails when the start date comes after the end date; the same day passes. StartDate and
    /// EndDate name the model's date properties; a side left unnamed is the validated value.
    /// A missing date on either side passes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class DateRangeRuleAttribute : RuleAttribute
    {
        public string StartDate { get; set; }

        public string EndDate { get; set; }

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

            var start = RangeValues.Read(this.StartDate, model, value, Dictionary.v_invalidStartDate) as DateTime?;
            var end = RangeValues.Read(this.EndDate, model, value, Dictionary.v_invalidEndDate) as DateTime?;
            if (!start.HasValue || !end.HasValue)
            {
                return ValidationResult.Successful;
            }

            if (start.Value.Date > end.Value.Date)
            {
                this.SetErrorMessage(model, this.ErrorMessage);
                return ValidationResult.Fail;
            }

            return ValidationResult.Successful;
        }
    }
}
