/*
 * Required rule switched on or off by a bool read from the form builder settings view model when
 * the attribute is constructed. When it is on, it fails for null, for strings that are empty after
 * trimming, and for empty lists.
 */
using System.Collections;
using System.Collections.Generic;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Validation;
using OMS.Resources;
using OMS.Utils.Helpers;

namespace OMS.ViewModels.Core.Attributes
{
    public class FormBuilderRequiredRule : RuleAttribute
    {
        /// <summary>
        /// Read once at construction, so later changes to the settings are not seen by this
        /// instance.
        /// </summary>
        private readonly bool _isEnabledByFormBuilder;

        public FormBuilderRequiredRule(string formBuilderPropertyPath) : base(Dictionary.v_RequiredMessage)
        {
            // Resolved through the dependency locator, so the settings manager must be registered
            // before the attribute is instantiated, which happens when attributes are read by
            // reflection.
            var settingsManager = DependencyLocatorBase.Resolve<IFormBuilderSettingsManager>();
            this._isEnabledByFormBuilder =
                MemberHelper.GetNestedPropertyValue<bool>(formBuilderPropertyPath,
                    settingsManager.FormBuilderSettingsViewModel);
        }

        public override ValidationResult Validate(object model, object value)
        {
            if (!this._isEnabledByFormBuilder)
            {
                return ValidationResult.Successful;
            }

            // Only the disable switch is honoured; IsEnableValidationProperty has no effect on
            // this rule.
            if (this.IsDisabledRule(model))
            {
                return ValidationResult.Successful;
            }

            if (value == null)
            {
                return ValidationResult.Fail;
            }

            var valueAsString = value as string;

            // A whitespace-only string such as "   " trims to empty and fails.
            if (valueAsString is not null && string.IsNullOrEmpty(valueAsString.Trim()))
            {
                return ValidationResult.Fail;
            }

            // Any IList, including arrays, fails when it has zero items; a non-empty list passes
            // without its items being checked.
            if (value is IList valueAsList && valueAsList.Count == 0)
            {
                return ValidationResult.Fail;
            }

            return ValidationResult.Successful;
        }
    }
}
