using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers;
using OMS.Resources;

namespace OMS.ViewModels.Core.Attributes
{
    /// <summary>
    /// Base rule that passes everything. Subclasses use the disable and enable flags and the error
    /// message helpers.
    /// </summary>
    public class RuleAttribute : System.Attribute, IValidationRule
    {
        private string _errorMessageCode;

        public RuleAttribute()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// Defaults to the largest value, so rules with no Order set sort after the ones that have
        /// it.
        /// </summary>
        public int Order { get; set; } = int.MaxValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="RuleAttribute"/> class.
        /// </summary>
        public RuleAttribute(string errorMessage)
        {
            this.ErrorMessage = errorMessage;
        }

        // Error message to use when the validation fails
        public string ErrorMessage { get; set; }

        public string ErrorMessageProperty { get; set; }

        /// <summary>
        /// Code from xml language file
        /// Value of the object will be override the ErrorMessage object property.  
        /// </summary>
        public string ErrorMessageCode
        {
            get
            {
                return this._errorMessageCode;
            }

            // Setting a code replaces ErrorMessage with the resource text. An unknown code gives
            // null.
            set
            {
                this._errorMessageCode = value;
                this.ErrorMessage = Dictionary.ResourceManager.GetString(this._errorMessageCode);
            }
        }

        public string IsDisableValidationProperty { get; set; }

        public string IsEnableValidationProperty { get; set; }

        public string RuleGroup { get; set; }

        public virtual ValidationResult Validate(object model, object value)
        {
            return ValidationResult.Successful;
        }

        /// <summary>
        /// Reads a bool from a nested property path on the model. A null result means the rule is
        /// not disabled, and a non-bool value throws on the cast.
        /// </summary>
        protected bool IsDisabledRule(object model)
        {
            if (model == null)
            {
                return false;
            }

            var isDisabled = MemberHelper.GetNestedPropertyValue(this.IsDisableValidationProperty, model);
            return isDisabled != null && (bool)isDisabled;
        }

        /// <summary>
        /// A null result means the rule is enabled. A null model reports it as not enabled.
        /// </summary>
        protected bool IsEnableRule(object model)
        {
            if (model == null)
            {
                return false;
            }

            var isEnable = MemberHelper.GetNestedPropertyValue(this.IsEnableValidationProperty, model);
            return isEnable == null || (bool)isEnable;
        }

        /// <summary>
        /// If errorMessageProperty is sotred on the model it will be used to set the error message 
        /// else errorMessage will be used
        /// </summary>
        protected void SetErrorMessage(object model, string errorMessage)
        {
            var errorMessageProperty = MemberHelper.GetProperty(this.ErrorMessageProperty, model);

            if (errorMessageProperty != null)
            {
                var errorMessagePropertyValue = (string)errorMessageProperty.GetValue(model, null);
                this.ErrorMessage = errorMessagePropertyValue;
                return;
            }

            this.ErrorMessage = errorMessage;
        }
    }
}
