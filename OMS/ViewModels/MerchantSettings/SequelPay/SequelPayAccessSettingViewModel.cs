/*
 * Wraps one SequelPay API access setting as an editable row on a settings screen that owns it. The
 * login, password, base URL and name read and write the model, and required rules feed validation.
 * Command re-checks are passed to the parent, so the screen's save state follows each row. The key
 * edit command asks the parent how to proceed before it unlocks the credentials. Turning on
 * Default asks the parent to clear that flag on every other row.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Models.Shared.Payment.Merchant.SequelPay;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.MerchantSettings.SequelPay
{
    public class SequelPayAccessSettingViewModel : EditViewModel<SequelPayApiAccessSettings>
    {
        /// <summary>
        /// Weak, so the row does not keep its screen alive; after the screen is collected
        /// ParentViewModel is null.
        /// </summary>
        private WeakReferenceEx<SequelPaySettingsViewModel> _parentViewModel;
        private bool _isCredentialsReadOnly;

        public SequelPayAccessSettingViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Messenger messenger)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        public SequelPaySettingsViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<SequelPaySettingsViewModel>(value);
        }

        /// <summary>
        /// A change of this row's fields re-checks whether its screen can save.
        /// </summary>
        public override void RaiseCanExecuteChanged()
        {
            base.RaiseCanExecuteChanged();
            // The parent's CanSave validates every row, so a change here must re-check the
            // screen's commands too.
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
        /// A null answer cancels and leaves the credentials locked. True unlocks them as they are.
        /// False queues this setting's registrations for invalidation, then clears login and
        /// password through their properties, which makes both required rules fail until new values
        /// are typed.
        /// </summary>
        private async void EditKey()
        {
            if (ParentViewModel == null)
            {
                IsCredentialsReadOnly = false;
                return;
            }

            var answer = await ParentViewModel.ChooseKeyEditAction(PaymentProviderType.SequelPay, Model.Id);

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
                Login = string.Empty;
                Password = string.Empty;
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
        public string Login
        {
            get => Model.Login;
            set => SetProperty(() => Login, () => Model.Login, Model, value);
        }

        [RequiredRule]
        public string Password
        {
            get => Model.Password;
            set => SetProperty(() => Password, () => Model.Password, Model, value);
        }

        [RequiredRule]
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
                SetProperty(() => Default, () => Model.Default, Model, value);
                // Only true calls back. The parent sets the other rows to false, and false does
                // not call back, so there is no loop.
                if (value)
                {
                    ParentViewModel?.SetDefaultSetting(this);
                }
            }
        }
    }
}
