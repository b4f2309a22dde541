/*
 * Fails when the value, converted to double, is below MinValue; the bound is inclusive and null
 * passes. The model's disable and enable switches are checked first.
 */
using System;
using OMS.Resources;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Core.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public class NumericMinValueRuleAttribute : RuleAttribute
    {
        private double _minValue;

        public NumericMinValueRuleAttribute()
        {
            // The message is built with the default bound of 0; setting MinValue through a named
            // attribute argument rebuilds it.
            this.ErrorMessage = string.Format(Dictionary.v_numericMinRuleMessage, this.MinValue);
        }

        public double MinValue
        {
            get
            {
                return this._minValue;
            }
            set
            {
                 this._minValue = value;
                 this.ErrorMessage = string.Format(Dictionary.v_numericMinRuleMessage, this._minValue);
            }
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

            if (value == null)
            {
                return ValidationResult.Successful;
            }

            return Convert.ToDouble(value) >= this.MinValue ? ValidationResult.Successful : ValidationResult.Fail;
        }
    }
}
