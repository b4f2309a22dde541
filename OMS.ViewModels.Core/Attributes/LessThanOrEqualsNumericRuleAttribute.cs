/*
 * Compares the value against another property of the same model, named by OppositeProperty, after
 * converting both to decimal. A missing opposite property either passes or throws, and a value on
 * either side that cannot be converted passes. On failure the message is formatted with the
 * opposite value, and the unformatted pattern is kept on the instance so that later failures
 * format the original text rather than the already formatted one.
 */
using System;
using OMS.Resources;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers;

namespace OMS.ViewModels.Core.Attributes
{
    public class LessThanOrEqualsNumericRuleAttribute : RuleAttribute
    {
        /// <summary>
        /// Holds the unformatted message pattern after the first failure, because ErrorMessage
        /// itself is overwritten with formatted text.
        /// </summary>
        private string _initialErrorMessage = string.Empty;

        public string OppositeProperty { get; set; }

        /// <summary>
        /// When true, an OppositeProperty name that resolves to no property passes instead of
        /// throwing.
        /// </summary>
        public bool SkipOnOppositePropertyNull { get; set; }

        public LessThanOrEqualsNumericRuleAttribute()
        {
        }

        public LessThanOrEqualsNumericRuleAttribute(int order)
        {
            Order = order;
        }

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
                if (this.SkipOnOppositePropertyNull)
                {
                    return ValidationResult.Successful;
                }

                else
                {
                    throw new Exception(string.Format(Dictionary.v_invalidOppositeProperty, this.OppositeProperty));
                }
            }

            var oppositePropertyValue = oppositeProperty.GetValue(model, null);

            // Only parsable strings, decimals and ints convert; other types, such as double or
            // long, become null and pass.
            var valueAsDecimal = this.CheckForString(objectValue);
            var oppositeAsDecimal = this.CheckForString(oppositePropertyValue);

            // If one of the values is Null we dont check
            if (!valueAsDecimal.HasValue || !oppositeAsDecimal.HasValue)
            {
                return ValidationResult.Successful;
            }

            // A negative opposite value fails when the value is smaller, otherwise when the value is greater
            var isInvalid = oppositeAsDecimal < 0
                ? valueAsDecimal < oppositeAsDecimal
                : valueAsDecimal > oppositeAsDecimal;

            // Example: with an opposite value of 10, a value of 12 fails. With an opposite value
            // of -5, a value of -7 fails and -3 passes.
            if (isInvalid)
            {
                // With no custom message, the default resource pattern is saved and used. On the
                // first failure with a custom message, that message is saved as the pattern. Later
                // failures reuse the saved pattern.
                if (string.IsNullOrEmpty(this.ErrorMessage))
                {
                    this._initialErrorMessage = Dictionary.v_mustBeLessThan;
                    this.SetErrorMessage(model, string.Format(Dictionary.v_mustBeLessThan, oppositeAsDecimal));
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
        /// decimal.TryParse reads strings with the current culture, so the accepted decimal
        /// separator depends on the locale.
        /// </summary>
        private decimal? CheckForString(object objectValue)
        {
            decimal? valueAsDecimal = null;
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
