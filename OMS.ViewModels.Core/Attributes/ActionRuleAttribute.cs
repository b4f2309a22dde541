/*
 * Passes or fails a model by calling a parameterless method on it, named by Action, and reading
 * its bool return. The model's disable and enable switches are checked first. A null value passes
 * unless ValidateNullValue is set, and a method that cannot be found also counts as a pass.
 */
using System;
using System.Reflection;
using OMS.Utils.Helpers;
using OMS.Resources;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Core.Attributes
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = true)]
    public class ActionRuleAttribute : RuleAttribute
    {
        /// <summary>
        /// Name of the model method, looked up through MemberHelper.GetMethod; it must return bool,
        /// because its result is cast directly.
        /// </summary>
        public string Action { get; set; }
        /// <summary>
        /// When false, a null value passes without the method being called.
        /// </summary>
        public bool ValidateNullValue { get; set; }

        public ActionRuleAttribute()
        {
        }

        public ActionRuleAttribute(string action)
        {
            Action = action;
        }

        public ActionRuleAttribute(int order, string action)
        {
            Order = order;
            Action = action;
        }

        public ActionRuleAttribute(int order, string action, string errorMessage, bool validateNullValue)
            : base(errorMessage)
        {
            Order = order;
            Action = action;
            ValidateNullValue = validateNullValue;
        }

        public override ValidationResult Validate(object model, object value)
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            // The disable switch is checked before the enable switch, and either one can end the
            // check with a pass.
            if (this.IsDisabledRule(model))
            {
                return ValidationResult.Successful;
            }

            if (!this.IsEnableRule(model))
            {
                return ValidationResult.Successful;
            }

            if (value == null && !this.ValidateNullValue)
            {
                return ValidationResult.Successful;
            }

            var method = MemberHelper.GetMethod(this.Action, model);
            if (method == null)
            {
                return ValidationResult.Successful;
            }

            // Invoked with no arguments; a return value that is not a bool throws on the cast.
            var result = (bool)method.Invoke(model, null);
            // The message is refreshed before the outcome is known. It comes from
            // ErrorMessageProperty on the model when that property exists, otherwise from
            // ErrorMessage.
            this.SetErrorMessage(model, this.ErrorMessage);

            if (!result)
            {
                return ValidationResult.Fail;
            }

            return ValidationResult.Successful;
        }
    }
}
