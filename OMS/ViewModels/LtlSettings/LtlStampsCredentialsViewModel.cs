/*
 * Edits carrier credentials for the LTL settings by binding each field directly onto Model.
 * Validation switches on only once any of the four text fields holds text, so a completely blank
 * form passes. The password may be left empty when the loaded model reports a stored one and the
 * user name still matches the one that was loaded. Changing the user name cancels that and makes a
 * typed password required again.
 */
using System.Linq.Expressions;
using MireDex.Client.Utils;
using OMS.Models.Shared.LtlSettings;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.LtlSettings
{
    public class LtlStampsCredentialsViewModel : BaseLtlViewModel<StampsCredentialsDto>
    {
        /// <summary>
        /// Captured in OnModelLoaded and compared with UserName, so a stored password counts only
        /// for the user it was saved with.
        /// </summary>
        private string _loadedUserName;

        public LtlStampsCredentialsViewModel(
            IValidationManager validationManager,
            NavigationManager navigationManager,
            Messenger messenger,
            ViewParams viewParams)
            : base(validationManager, navigationManager, messenger, viewParams)
        {
        }

        /// <summary>
        /// Whitespace-only values count as blank. Filling any one of the four fields makes the
        /// others required too.
        /// </summary>
        public bool FieldsAreRequired =>
            (!string.IsNullOrWhiteSpace(UserName) || !string.IsNullOrWhiteSpace(Password) ||
             !string.IsNullOrWhiteSpace(IntegrationId) || !string.IsNullOrWhiteSpace(RemoteAddress));

        /// <summary>
        /// Example: the model loads user "a" with a stored password and the user name is edited to
        /// "b". PasswordIsSet becomes false, so Password turns required.
        /// </summary>
        public bool PasswordRequiredForValidation => FieldsAreRequired && !PasswordIsSet;

        [RequiredRule(IsEnableValidationProperty = nameof(FieldsAreRequired), Order = 0)]
        [StringLengthRule(40, Order = 1)]
        public string UserName
        {
            get => Model.UserName;
            set => SetProperty(() => UserName, () => Model.UserName, Model, value);
        }

        [RequiredRule(IsEnableValidationProperty = nameof(PasswordRequiredForValidation))]
        public string Password
        {
            get => Model.Password;
            set => SetProperty(() => Password, () => Model.Password, Model, value);
        }

        public bool PasswordIsSet => Model.PasswordIsSet && UserName == _loadedUserName;

        [RequiredRule(IsEnableValidationProperty = nameof(FieldsAreRequired), Order = 0)]
        [StringLengthRule(128, Order = 1)]
        public string IntegrationId
        {
            get => Model.IntegrationId;
            set => SetProperty(() => IntegrationId, () => Model.IntegrationId, Model, value);
        }

        [RequiredRule(IsEnableValidationProperty = nameof(FieldsAreRequired), Order = 0)]
        [UrlRule(UriKind.Absolute, Order = 1)]
        public string RemoteAddress
        {
            get => Model.RemoteAddress;
            set => SetProperty(() => RemoteAddress, () => Model.RemoteAddress, Model, value);
        }

        public bool ShowAllPackageTypesAndOptions
        {
            get => Model.ShowAllPackageTypesAndOptions;
            set => SetProperty(() => ShowAllPackageTypesAndOptions, () => Model.ShowAllPackageTypesAndOptions, Model, value);
        }

        public bool IsSampleLabel
        {
            get => Model.IsSampleLabel;
            set => SetProperty(() => IsSampleLabel, () => Model.IsSampleLabel, Model, value);
        }

        /// <summary>
        /// Needs all four values. A stored password for the unchanged user stands in for a typed
        /// one.
        /// </summary>
        public bool IsConfigured
        {
            get { return !string.IsNullOrWhiteSpace(UserName) && (PasswordIsSet || !string.IsNullOrWhiteSpace(Password)) && !string.IsNullOrWhiteSpace(IntegrationId) && !string.IsNullOrWhiteSpace(RemoteAddress); }
        }

        protected override void OnModelLoaded()
        {
            // Records the user name as loaded so PasswordIsSet can later detect an edit to it.
            _loadedUserName = Model.UserName;
        }
    }
}
