using System.Linq.Expressions;
using MireDex.Client.Utils;
using OMS.Models.Shared.LtlSettings.UPS;
using OMS.Remote.Services;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Helpers;

namespace OMS.ViewModels.LtlSettings
{
    /// <summary>
    /// UPS freight credential; a warehouse without its own configured account shows the default
    /// warehouse's credential instead.
    /// </summary>
    public class LtlUPSCredentialsViewModel : LtlCredentialsViewModel<UPSCredentialsDto>
    {
        public LtlUPSCredentialsViewModel(
            IValidationManager validationManager,
            NavigationManager navigationManager,
            Messenger messenger,
            ViewParams viewParams,
            AuthCodeCallbackService authCodeCallbackService,
            MessageDialog messageDialog)
            : base(validationManager, navigationManager, messenger, viewParams, authCodeCallbackService, messageDialog)
        {
        }

        [RequiredRule(IsEnableValidationProperty = nameof(FieldsAreRequired), Order = 0)]
        public string AccountNumber
        {
            get => Model.AccountNumber;
            set
            {
                SetProperty(() => AccountNumber, () => Model.AccountNumber, Model, value);
                OnCredentialsChanged();
            }
        }

        public string PaymentAccount
        {
            get => Model.PaymentAccount;
            set => SetProperty(() => PaymentAccount, () => Model.PaymentAccount, Model, value);
        }

        public string ThirdPartyBillingAccount
        {
            get => Model.ThirdPartyBillingAccount;
            set => SetProperty(() => ThirdPartyBillingAccount, () => Model.ThirdPartyBillingAccount, Model, value);
        }

        public string ThirdPartyAccountZipCode
        {
            get => Model.ThirdPartyAccountZipCode;
            set => SetProperty(() => ThirdPartyAccountZipCode, () => Model.ThirdPartyAccountZipCode, Model, value);
        }

        public string ThirdPartyAccountCountryCode
        {
            get => Model.ThirdPartyAccountCountryCode;
            set => SetProperty(() => ThirdPartyAccountCountryCode, () => Model.ThirdPartyAccountCountryCode, Model, value);
        }

        public bool GroundFreightPricingEnabled
        {
            get => Model.GroundFreightPricingEnabled;
            set => SetProperty(() => GroundFreightPricingEnabled, () => Model.GroundFreightPricingEnabled, Model, value);
        }

        public FreightClass FreightClass
        {
            get => Model.FreightClass;
            set => SetProperty(() => FreightClass, () => Model.FreightClass, Model, value);
        }

        /// <summary>
        /// If this warehouse has its own UPS settings that are not yet configured,
        /// returns the default warehouse's credential to display as inherited.
        /// Returns null when this credential is the warehouse's own configured account.
        /// </summary>
        public LtlUPSCredentialsViewModel InheritedCredential
        {
            get
            {
                // A null WarehouseId marks the default credential itself, which never inherits; a
                // configured warehouse credential shows its own values.
                if (Model.WarehouseId == null || IsConfigured) return null;
                // Null when there is no parent, so the view falls back to this credential.
                return ParentViewModel?.DefaultUPSCredential;
            }
        }

        /// <summary>True when this warehouse is using the default warehouse's account.</summary>
        public bool IsInheritingDefaultAccount => InheritedCredential != null;

        /// <summary>
        /// The credential whose GroundFreightPricingEnabled and FreightClass should be displayed and edited.
        /// When inheriting, delegates entirely to the default warehouse's credential.
        /// </summary>
        public LtlUPSCredentialsViewModel GroundFreightPricingCredential =>
            InheritedCredential ?? this;

        /// <summary>True when the freight class control is active (this credential is not inheriting).</summary>
        public bool IsFreightClassEditable => !IsInheritingDefaultAccount && GroundFreightPricingEnabled;

        /// <summary>Raises PropertyChanged for all delegate properties that depend on InheritedCredential.</summary>
        public void RaiseInheritedCredentialChanged()
        {
            // Raised together because all four derive from InheritedCredential; skipping one
            // leaves a stale binding.
            RaisePropertyChanged(() => InheritedCredential);
            RaisePropertyChanged(() => IsInheritingDefaultAccount);
            RaisePropertyChanged(() => GroundFreightPricingCredential);
            RaisePropertyChanged(() => IsFreightClassEditable);
        }

        /// <summary>
        /// UPS also needs an account number on top of the base rules.
        /// </summary>
        public override bool IsConfigured => base.IsConfigured && !string.IsNullOrWhiteSpace(AccountNumber);

        /// <summary>
        /// A typed account number alone is enough to make every field required.
        /// </summary>
        public override bool FieldsAreRequired => base.FieldsAreRequired || !string.IsNullOrWhiteSpace(AccountNumber);

        public override CarrierType Carrier => CarrierType.UPS;

        protected override void OnCredentialsChanged()
        {
            // Lets the parent refresh every warehouse's inherited state after this credential
            // changes.
            ParentViewModel?.RaiseInheritedUPSCredentialChanged();
        }
    }
}
