/*
 * Fails when the value, converted to double, is greater than MaxValue; null passes. Instead of a
 * fixed bound, the bound can be read from the model through MaxValueProperty on each call. That
 * value overwrites MaxValue on the attribute instance and refreshes the message.
 */
using System;
using OMS.Resources;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers;

namespace OMS.ViewModels.Core.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class NumericMaxValueRuleAttribute : RuleAttribute
    {
        private double _maxValue;
        private string _maxValueProperty;

        public NumericMaxValueRuleAttribute()
        {
            // MaxValue is still 0 here; named arguments in the attribute usage are applied
            // afterwards through the setters, which rebuild the message.
            this.ErrorMessage = string.Format(Dictionary.v_numericMaxRuleMessage, this.MaxValue);
        }

        public double MaxValue
        {
            get
            {
                return this._maxValue;
            }
            set
            {
                this._maxValue = value;
                this.ErrorMessage = string.Format(Dictionary.v_numericMaxRuleMessage, this.MaxValue);
            }
        }

        public string MaxValueProperty
        {
            get
            {
                return this._maxValueProperty;
            }
            set
            {
                this._maxValueProperty = value;
                // The message still uses MaxValue rather than the property path, because the real
                // bound is only known during validation.
                this.ErrorMessage = string.Format(Dictionary.v_numericMaxRuleMessage, this.MaxValue);
            }
        }

        public override ValidationResult Validate(object model, object value)
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            // Runs before the disable and enable checks, so the bound and message are updated even
            // when the rule is skipped. A null nested value converts to 0.
            if (!string.IsNullOrEmpty(this.MaxValueProperty))
            {
                this.MaxValue =
                    Convert.ToDouble(MemberHelper.GetNestedPropertyValue(this.MaxValueProperty, model));
                this.SetErrorMessage(model, string.Format(Dictionary.v_numericMaxRuleMessage, this.MaxValue));
            }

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
                return ValidationResult.Successful;
            }

            return Convert.ToDouble(value) <= this.MaxValue ? ValidationResult.Successful : ValidationResult.Fail;
        }
    }
}
