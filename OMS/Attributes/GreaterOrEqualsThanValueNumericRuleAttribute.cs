using System;
using OMS.Resources;
using OMS.Utils.Helpers;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Validation;

namespace OMS.Attributes
{
    /// <summary>
    /// Fails when the value is smaller than the number held in OppositeProperty. The error message
    /// may hold {0}, filled with the opposite value. Null values on either side pass.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class GreaterOrEqualsThanValueNumericRuleAttribute : RuleAttribute
    {
        private string _initialErrorMessage = string.Empty;

        public string OppositeProperty { get; set; }

        public ComparisonType ComparisonType { get; set; }

        /// <summary>
        /// Reads the rule from the opposite side: the opposite value must not exceed the value, and
        /// the default message names the value as the limit of the opposite.
        /// </summary>
        public bool Invert { get; set; }

        public override ValidationResult Validate(object model, object objectValue)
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

            var oppositeProperty = MemberHelper.GetProperty(this.OppositeProperty, model);
            if (oppositeProperty == null)
            {
                throw new Exception(RuleMessages.InvalidProperty(Dictionary.v_invalidOppositeProperty, this.OppositeProperty, model));
            }

            var valueAsDecimal = ToDecimal(objectValue);
            var oppositeAsDecimal = ToDecimal(oppositeProperty.GetValue(model, null));

            // If one of the values is Null we dont check
            if (!valueAsDecimal.HasValue || !oppositeAsDecimal.HasValue)
            {
                return ValidationResult.Successful;
            }

            if (this.IsValid(valueAsDecimal.Value, oppositeAsDecimal.Value))
            {
                return ValidationResult.Successful;
            }

            // The first failure keeps the unformatted message, so later failures format it again
            // with the current limit.
            var limit = this.Invert ? valueAsDecimal : oppositeAsDecimal;
            if (string.IsNullOrEmpty(this.ErrorMessage))
            {
                this._initialErrorMessage = this.Invert ? Dictionary.v_cantBeLessThanValue : Dictionary.v_cantBeGreaterThanValue;
            }
            else if (string.IsNullOrEmpty(this._initialErrorMessage))
            {
                this._initialErrorMessage = this.ErrorMessage;
            }

            this.SetErrorMessage(model, string.Format(this._initialErrorMessage, limit));
            return ValidationResult.Fail;
        }

        private bool IsValid(decimal value, decimal opposite)
        {
            switch (this.ComparisonType)
            {
                case ComparisonType.GreaterOrEqual:
                    return this.Invert ? opposite <= value : value >= opposite;
                default:
                    throw new Exception(string.Format(Dictionary.v_invalidCompareRule, this.ComparisonType));
            }
        }

        /// <summary>
        /// Strings that parse and numbers are read; anything else gives null and skips the check.
        /// </summary>
        private static decimal? ToDecimal(object objectValue)
        {
            switch (objectValue)
            {
                case null:
                    return null;
                case string text:
                    return decimal.TryParse(text, out var parsed) ? parsed : (decimal?)null;
                case decimal or double or float or int or long or short or byte or uint or ulong or ushort:
                    return Convert.ToDecimal(objectValue);
                default:
                    return null;
            }
        }
    }
}
