/*
 * Checks that a numeric property value is at least the number held in another property of the same
 * model, which is found by name with MemberHelper. Validate first returns success when the rule is
 * disabled or not enabled. It then reads the opposite property's value, turns both values into
 * nullable decimals with CheckForString, and compares them. On failure it formats an error message
 * with the opposite value and hands it to SetErrorMessage before returning Fail.
 */
using System;
using OMS.Resources;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers;

namespace OMS.ViewModels.Core.Attributes
{
    /// <summary>
    /// Fails when the value is smaller than the number held in OppositeProperty. Unlike the
    /// less-than rule, a missing opposite property always throws.
    /// </summary>
    public class MoreThanOrEqualsNumericRuleAttribute : RuleAttribute
    {
        /// <summary>
        /// Holds the unformatted message after a failure, so later failures on this instance format
        /// it again with the current opposite value.
        /// </summary>
        private string _initialErrorMessage = string.Empty;

        public string OppositeProperty { get; set; }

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
                throw new Exception(string.Format(Dictionary.v_invalidOppositeProperty, this.OppositeProperty));
            }

            var oppositePropertyValue = oppositeProperty.GetValue(model, null);

            // Example: "12.5" gives 12.5 and an int 3 gives 3, while a double, a long or
            // unparsable text gives null, which makes the rule pass below.
            var valueAsDecimal = this.CheckForString(objectValue);
            var oppositeAsDecimal = this.CheckForString(oppositePropertyValue);

            // If one of the values is Null we dont check
            if (!valueAsDecimal.HasValue || !oppositeAsDecimal.HasValue)
            {
                return ValidationResult.Successful;
            }

            // Fails when the value is smaller than the opposite value
            if ((valueAsDecimal < oppositeAsDecimal) && (valueAsDecimal.HasValue && oppositeAsDecimal.HasValue))
            {
                // With no ErrorMessage, the resource text is formatted on every failure; for
                // example, value 7 against opposite 10 fails, and the text is formatted with 10 as
                // its argument.
                if (string.IsNullOrEmpty(this.ErrorMessage))
                {
                    this._initialErrorMessage = Dictionary.v_cantBeLessThanValue;
                    this.SetErrorMessage(model, string.Format(Dictionary.v_cantBeLessThanValue, oppositeAsDecimal));
                }
                else if (string.IsNullOrEmpty(this._initialErrorMessage))
                {
                    this._initialErrorMessage = this.ErrorMessage;
                    this.SetErrorMessage(model, string.Format(this.ErrorMessage, oppositeAsDecimal));
                }
                else
                {
                    this.SetErrorMessage(model, string.Format(this._initialErrorMessage, oppositeAsDecimal));
                }

                return ValidationResult.Fail;
            }

            return ValidationResult.Successful;
        }

        /// <summary>
        /// Reads strings, decimals and ints only.
        /// </summary>
        private decimal? CheckForString(object objectValue)
        {
            decimal? valueAsDecimal = null;
            // decimal.TryParse reads the text with the current culture. Rejected text matches
            // neither later branch, because those test for decimal and int, so it yields null.
            if ((objectValue is string) && decimal.TryParse((string)objectValue, out decimal parsedDecimal))
            {
                valueAsDecimal = parsedDecimal;
            }
            else if (objectValue is decimal)
            {
                valueAsDecimal = (decimal)objectValue;
            }
            else if (objectValue is int)
            {
                valueAsDecimal = (int)objectValue;
            }

            return valueAsDecimal;
        }
    }
}
