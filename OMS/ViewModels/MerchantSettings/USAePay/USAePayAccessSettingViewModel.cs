/*
 * Editable row for one USAePay API credential set: name, key, pin, base URL and a default flag.
 * The row belongs to a USAePaySettingsViewModel that it holds weakly. Its required fields feed the
 * Validate call that the parent's CanSave checks, and it forwards can-execute changes to the
 * parent. Rows loaded from the server start with their credentials read-only, and EditKeyCommand
 * unlocks them after asking the parent how to proceed.
 */
using System.Collections.Generic;
using MireDex.Client.Commands;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Models.Shared.Payment.Merchant.USAePay;
using OMS.Remote.Services.User;
using OMS.Shared.Common;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.MerchantSettings.USAePay
{
    public class USAePayAccessSettingViewModel : EditViewModel<USAePayApiAccessSettings>
    {
        #region Fields

        private WeakReferenceEx<USAePaySettingsViewModel> _parentViewModel;
        /// <summary>
        /// False for rows made by AddNew. The parent's ToViewModel sets it to true for rows loaded
        /// from the server.
        /// </summary>
        private bool _isCredentialsReadOnly;
        #endregion

        #region Constructors

        public USAePayAccessSettingViewModel(IValidationManager validationManager,
            MireDex.Client.Utils.ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        #endregion

        #region Properties

        public USAePaySettingsViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<USAePaySettingsViewModel>(value);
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
            get => _isCredentialsReadOnly;
            set
            {
                _isCredentialsReadOnly = value;
                RaisePropertyChanged(() => IsCredentialsReadOnly);
            }
        }

        public DelegateCommand EditKeyCommand => GetCommand(() => EditKeyCommand, EditKey);

        [RequiredRule(Order = 0)]
        public string Name
        {
            get => Model.Name;
            set => SetProperty(() => Name, () => Model.Name, Model, value);
        }

        [RequiredRule(Order = 0)]
        public string Key
        {
            get => Model.ApiKey;
            set => SetProperty(() => Key, () => Model.ApiKey, Model, value);
        }

        [RequiredRule(Order = 0)]
        public string Pin
        {
            get => Model.ApiPin;
            set => SetProperty(() => Pin, () => Model.ApiPin, Model, value);
        }

        [RequiredRule(Order = 0)]
        public string BaseUrl
        {
            get => Model.BaseUrl;
            set => SetProperty(() => BaseUrl, () => Model.BaseUrl, Model, value);
        }

        public bool Default
        {
            get => Model.Default;
            set
            {
                Model.Default = value;
                RaisePropertyChanged(() => Default);

                // Only true reaches the parent. The parent then sets the other rows to false,
                // which does not call back, so no loop forms.
                if (value)
                {
                    ParentViewModel?.SetDefaultSetting(this);
                }
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// ChooseKeyEditAction has three outcomes. Null cancels and leaves the credentials locked.
        /// True unlocks them and keeps the current key and pin. False queues this setting's Id for
        /// invalidation, empties the key and pin, and then unlocks. Without a parent, the row
        /// unlocks at once.
        /// </summary>
        private async void EditKey()
        {
            if (ParentViewModel == null)
            {
                IsCredentialsReadOnly = false;
                return;
            }

            var editConfirmed = await ParentViewModel.ChooseKeyEditAction(PaymentProviderType.USAePay, Model.Id);

            if (!editConfirmed.HasValue)
            {
                return;
            }

            if (editConfirmed.GetValueOrDefault())
            {
                IsCredentialsReadOnly = false;
                return;
            }

            // Queued before the key and pin are cleared, while Model.Id still identifies the
            // stored setting.
            ParentViewModel.QueueAccessSettingRegistrationsForInvalidation(Model.Id, true);

            // Emptied through the properties, the same path that user edits take, rather than
            // written straight to Model.
            Key = string.Empty;
            Pin = string.Empty;

            IsCredentialsReadOnly = false;
        }

        #endregion
    }
}
