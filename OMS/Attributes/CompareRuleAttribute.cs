/*
 * Checks that a value equals the value of another property on the same model, read by reflection
 * through MemberHelper. Rules that are disabled, or not enabled for the model, pass without
 * reading that property. A misnamed OppositeProperty throws instead of failing, so the mistake
 * shows while validating.
 */
using System;
using OMS.Resources;
using OMS.Utils.Helpers;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Validation;

namespace OMS.Attributes
{
    /// <summary>
    /// Fails when the value differs from the value held in OppositeProperty (e.g. a confirmation
    /// field that must repeat the password).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class CompareRuleAttribute : RuleAttribute
    {
        public CompareRuleAttribute()
            : base("Values do not match")
        {
        }

        public string OppositeProperty { get; set; }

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

            var oppositeProperty = MemberHelper.GetProperty(this.OppositeProperty, model);
            if (oppositeProperty == null)
            {
                throw new Exception(RuleMessages.InvalidProperty(Dictionary.v_invalidOppositeProperty, this.OppositeProperty, model));
            }

            // object.Equals makes two nulls match and compares boxed values by type as well, so an
            // int 5 and a long 5 do not match.
            return Equals(value, oppositeProperty.GetValue(model, null)) ? ValidationResult.Successful : ValidationResult.Fail;
        }
    }
}
