/*
 * Applies the inherited required check only while the model property named by RuleProperty holds a
 * non-null value; otherwise the value passes.
 */
using System;
using System.Reflection;
using OMS.ViewModels.Core.Validation;
using OMS.Resources;
using OMS.Utils.Helpers;

namespace OMS.ViewModels.Core.Attributes
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class RequiredIfPropertyNotNull : RequiredRuleAttribute
    {
        public string RuleProperty { get; set; }

        public override ValidationResult Validate(object model, object value)
        {
            // When no property is found under RuleProperty, the rule passes.
            var property = MemberHelper.GetProperty(this.RuleProperty, model);
            if (property == null)
            {
                return ValidationResult.Successful;
            }

            var propertyValue = property.GetValue(model, null);

            return propertyValue != null ? base.Validate(model, value) : ValidationResult.Successful;
        }
    }
}
