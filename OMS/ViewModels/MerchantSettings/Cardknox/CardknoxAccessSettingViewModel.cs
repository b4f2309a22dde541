/*
 * Wraps one Cardknox API access setting as an editable row on a settings screen, holding the
 * screen as its parent. Each field reads and writes the model directly, and the required fields
 * feed validation. Every re-check of its commands is passed on to the parent, so the screen's save
 * state follows the row's state. The key edit command asks the parent how to proceed before it
 * unlocks the stored key. Turning on Default asks the parent to clear that flag on the other rows.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Payment.Merchant.Cardknox;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.MerchantSettings.Cardknox
{
    public class CardknoxAccessSettingViewModel : EditViewModel<CardknoxApiAccessSettings>
    {
        /// <summary>
        /// Held weakly, so the row does not keep its screen alive; ParentViewModel returns null
        /// once that screen is gone.
        /// </summary>
        private WeakReferenceEx<CardknoxSettingsViewModel> _parentViewModel;
        /// <summary>
        /// Starts false, so the credential fields are editable unless the creator locks them.
        /// </summary>
        private bool _isCredentialsReadOnly;

        public CardknoxAccessSettingViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Messenger messenger)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        public CardknoxSettingsViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<CardknoxSettingsViewModel>(value);
        }

        /// <summary>
        /// A change of this row's fields re-checks whether its screen can save.
        /// </summary>
        public override void RaiseCanExecuteChanged()
        {
            base.RaiseCanExecuteChanged();
            // The parent's CanSave depends on every row validating, so it must re-check whenever
            // this row does.
            ParentViewModel?.RaiseCanExecuteChanged();
        }

        public bool IsCredentialsReadOnly
        {
            get => _isCredentialsReadOnly;
            set
            {
                _isCredentialsReadOnly = value;
                RaisePropertyChanged(() => IsCredentialsReadOnly);
            }
        }

        public DelegateCommand EditKeyCommand => GetCommand(() => EditKeyCommand, EditKey);

        /// <summary>
        /// With no parent there is no one to ask, so the key is unlocked at once. A null answer
        /// cancels and leaves it locked. True unlocks the current key as it is. False marks this
        /// setting's registrations to be invalidated, clears the key so a new one must be typed,
        /// and then unlocks it.
        /// </summary>
        private async void EditKey()
        {
            if (ParentViewModel == null)
            {
                IsCredentialsReadOnly = false;
                return;
            }

            var answer = await ParentViewModel.ChooseKeyEditAction(PaymentProviderType.Cardknox, Model.Id);

            if (!answer.HasValue)
            {
                return;
            }

            if (answer.Value)
            {
                IsCredentialsReadOnly = false;
            }
            else
            {
                ParentViewModel.QueueAccessSettingRegistrationsForInvalidation(Model.Id, true);
                // Clearing through the property, not the model, raises change notice and makes the
                // required rule fail until a key is entered.
                Key = string.Empty;
                IsCredentialsReadOnly = false;
            }
        }

        [RequiredRule]
        public string Name
        {
            get => Model.Name;
            set => SetProperty(() => Name, () => Model.Name, Model, value);
        }

        [RequiredRule]
        public string Key
        {
            get => Model.Key;
            set => SetProperty(() => Key, () => Model.Key, Model, value);
        }

        [RequiredRule]
        public string Version
        {
            get => Model.Version;
            set => SetProperty(() => Version, () => Model.Version, Model, value);
        }

        [RequiredRule]
        public string SoftwareName
        {
            get => Model.SoftwareName;
            set => SetProperty(() => SoftwareName, () => Model.SoftwareName, Model, value);
        }

        [RequiredRule]
        public string SoftwareVersion
        {
            get => Model.SoftwareVersion;
            set => SetProperty(() => SoftwareVersion, () => Model.SoftwareVersion, Model, value);
        }
        
        [RequiredRule]
        public string BaseUrl
        {
            get => Model.BaseUrl;
            set => SetProperty(() => BaseUrl, () => Model.BaseUrl, Model, value);
        }

        [RequiredRule]
        public string Gateway
        {
            get => Model.Gateway;
            set => SetProperty(() => Gateway, () => Model.Gateway, Model, value);
        }
        
        [RequiredRule]
        public string ReportGateway
        {
            get => Model.ReportGateway;
            set => SetProperty(() => ReportGateway, () => Model.ReportGateway, Model, value);
        }
        
        /// <summary>
        /// Only a true value calls the parent. When the parent turns other rows off, their setters
        /// get false and do not call back, so the clearing does not loop.
        /// </summary>
        public bool Default
        {
            get => Model.Default;
            set
            {
                SetProperty(() => Default, () => Model.Default, Model, value);
                if (value)
                {
                    ParentViewModel?.SetDefaultSetting(this);
                }
            }
        }
    }
}
