/*
 * Applies the inherited required check only when the model property named by RuleProperty holds
 * boolean true; otherwise the value passes.
 */
using System;
using System.Reflection;
using OMS.Utils.Helpers;
using OMS.ViewModels.Core.Validation;
using OMS.Resources;

namespace OMS.ViewModels.Core.Attributes
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class RequiredIfPropertyTrue : RequiredRuleAttribute
    {
        public string RuleProperty { get; set; }

        public override ValidationResult Validate(object model, object value)
        {
            var property = MemberHelper.GetProperty(this.RuleProperty, model);
            if (property == null)
            {
                return ValidationResult.Successful;
            }

            var propertyValue = property.GetValue(model, null);

            // A null value, or any value that is not a bool (including the string "true"), counts
            // as false and passes.
            return propertyValue is bool && (bool)propertyValue ? base.Validate(model, value) : ValidationResult.Successful;
        }
    }
}
