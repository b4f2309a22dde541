/*
 * Backs one editable Banquest access-setting row whose name, API pin, source key, base URL and
 * default flag read and write the bound model. The row calls back to its owning settings screen
 * through ParentViewModel for four things: to ask which key-edit action to take, to queue
 * invalidation of saved registrations, to keep a single default row, and to re-check whether the
 * screen can save. Credential fields of loaded rows start read-only and are unlocked through
 * EditKey.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Payment.Merchant.Banquest;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Linq.Expressions;

namespace OMS.ViewModels.MerchantSettings.Banquest
{
    public class BanquestAccessSettingViewModel : EditViewModel<BanquestApiAccessSettings>
    {
        /// <summary>
        /// Wrapped in WeakReferenceEx rather than held directly. The getter returns null when no
        /// parent was set or the target is gone, so every use below is null-guarded.
        /// </summary>
        private WeakReferenceEx<BanquestSettingsViewModel> _parentViewModel;
        private bool _isCredentialsReadOnly;

        public BanquestAccessSettingViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams,
            navigationManager, messenger)
        {
        }

        public BanquestSettingsViewModel ParentViewModel
        {
            get
            {
                return _parentViewModel?.Target;
            }
            set
            {
                _parentViewModel = new WeakReferenceEx<BanquestSettingsViewModel>(value);
            }
        }

        /// <summary>
        /// A change of this row's fields re-checks whether its screen can save.
        /// </summary>
        public override void RaiseCanExecuteChanged()
        {
            base.RaiseCanExecuteChanged();
            ParentViewModel?.RaiseCanExecuteChanged();
        }

        public bool IsCredentialsReadOnly
        {
            get
            {
                return _isCredentialsReadOnly;
            }
            set
            {
                _isCredentialsReadOnly = value;
                RaisePropertyChanged(() => IsCredentialsReadOnly);
            }
        }

        public DelegateCommand EditKeyCommand
        {
            get
            {
                return GetCommand(() => EditKeyCommand, EditKey);
            }
        }

        private async void EditKey()
        {
            // With no parent there is no dialog or queue to use, so the fields are simply
            // unlocked.
            if (ParentViewModel == null)
            {
                IsCredentialsReadOnly = false;
                return;
            }

            // A null answer means the dialog was dismissed and nothing changes. True only unlocks
            // the fields. False queues this setting's registrations for invalidation with a repeat
            // confirmation at save, blanks the pin and source key, then unlocks.
            var resetCollectorKey = await ParentViewModel.ChooseKeyEditAction(
                PaymentProviderType.Banquest, Model.Id);
            if (resetCollectorKey == null)
            {
                return;
            }

            if (resetCollectorKey == true)
            {
                IsCredentialsReadOnly = false;
                return;
            }

            // Model.Id is empty for a row never saved, and in that case the queue call returns
            // without recording anything.
            ParentViewModel.QueueAccessSettingRegistrationsForInvalidation(Model.Id, true);
            ApiPin = string.Empty;
            ApiSourceKey = string.Empty;
            IsCredentialsReadOnly = false;
        }
        
        [RequiredRule(Order = 0)]
        public string Name
        {
            get
            {
                return Model.Name;
            }
            set => SetProperty(() => Name, () => Model.Name, Model, value);
        }

        [RequiredRule(Order = 0)]
        public string ApiPin
        {
            get
            {
                return Model.ApiPin;
            }
            set => SetProperty(() => ApiPin, () => Model.ApiPin, Model, value);
        }

        [RequiredRule(Order = 0)]
        public string ApiSourceKey
        {
            get
            {
                return Model.ApiSourceKey;
            }
            set => SetProperty(() => ApiSourceKey, () => Model.ApiSourceKey, Model, value);
        }

        [RequiredRule(Order = 0)]
        public string BaseUrl
        {
            get
            {
                return Model.BaseUrl;
            }
            set => SetProperty(() => BaseUrl, () => Model.BaseUrl, Model, value);
        }

        public bool Default
        {
            get
            {
                return Model.Default;
            }
            set
            {
                Model.Default = value;
                RaisePropertyChanged(() => Default);
                // Only a true value notifies the parent, which sets every other row to false;
                // those false assignments skip this branch, so nothing recurses. Example: rows A,
                // B and C with A as default; setting C true sets A and B false, leaving C as the
                // only default.
                if (value)
                {
                    ParentViewModel?.SetDefaultSetting(this);
                }
            }
        }
    }
}
