using System;
using OMS.Resources;
using OMS.Utils.Helpers;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Validation;

namespace OMS.Attributes
{
    /// <summary>
    /// Reports the result of a uniqueness check the view model ran on the server: the rule reads
    /// the bool property named by IsUniqueProperty and fails when it is false. Empty values pass,
    /// so the required rule reports them.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class ServerUniqueRuleAttribute : RuleAttribute
    {
        public ServerUniqueRuleAttribute()
            : base(Dictionary.v_NameIsNotUnique)
        {
        }

        public string IsUniqueProperty { get; set; }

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

            if (value == null || (value is string && string.IsNullOrEmpty((string)value)))
            {
                return ValidationResult.Successful;
            }

            var isUniqueProperty = MemberHelper.GetProperty(this.IsUniqueProperty, model);
            if (isUniqueProperty == null)
            {
                throw new Exception(RuleMessages.InvalidProperty(Dictionary.v_invalidIsUniqueProperty, this.IsUniqueProperty, model));
            }

            var isUnique = isUniqueProperty.GetValue(model, null) as bool?;
            if (isUnique == true)
            {
                return ValidationResult.Successful;
            }

            this.SetErrorMessage(model, this.ErrorMessage);
            return ValidationResult.Fail;
        }
    }
}
