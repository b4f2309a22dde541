using System;
using OMS.Utils.Helpers;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Validation;

namespace OMS.Attributes
{
    /// <summary>
    /// Required only when the value of OppositeProperty is of Type. An unknown property name or a
    /// value of another type makes the rule pass.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class RequiredIfPropertyTypeRuleAttribute : RequiredRuleAttribute
    {
        public Type Type { get; set; }

        public string OppositeProperty { get; set; }

        public override ValidationResult Validate(object model, object value)
        {
            var property = MemberHelper.GetProperty(this.OppositeProperty, model);
            if (property == null)
            {
                return ValidationResult.Successful;
            }

            var propertyValue = property.GetValue(model, null);

            return Type != null && Type.IsInstanceOfType(propertyValue) ? base.Validate(model, value) : ValidationResult.Successful;
        }
    }
}
