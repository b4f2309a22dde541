/*
 * Manages the list of USAePay access setting rows for the merchant given in ParentInfo. LoadData
 * fetches the settings and wraps each one in a row with locked credentials. AddNew and Delete
 * change the list, and CanSave requires every row to validate. Save first confirms and saves the
 * invalidation registrations, then sends the models of all rows to the service, and then works the
 * invalidation queue before showing a message. Marking a row as default clears the flag on every
 * other row.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Security;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Models.Shared.Payment.Merchant.USAePay;
using OMS.Remote.Services;
using OMS.Remote.Services.User;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.MerchantSettings.Base;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.MerchantSettings.USAePay
{
    public class USAePaySettingsViewModel : MerchantSettingsBaseViewModel
    {
        #region Fields

        /// <summary>
        /// Null until LoadData builds it.
        /// </summary>
        private ObservableCollection<USAePayAccessSettingViewModel> _items;
        private USAePayAccessSettingViewModel _selectedItem;
        #endregion

        #region Constructors

        public USAePaySettingsViewModel(IValidationManager validationManager,
            MireDex.Client.Utils.ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            MerchantSettingsService service, MessageDialog messageDialog)
            : base(validationManager, viewParams, navigationManager, messenger, service, messageDialog)
        {
        }

        #endregion

        #region Commands

        public DelegateCommand AddNewCommand => GetCommand(() => AddNewCommand, AddNew);

        public DelegateCommand DeleteCommand =>
            GetCommand<DelegateCommand, USAePayAccessSettingViewModel>(() => DeleteCommand, Delete);

        #endregion

        #region Properties

        public USAePayAccessSettingViewModel SelectedItem => _selectedItem;

        public ObservableCollection<USAePayAccessSettingViewModel> Items => _items;

        #endregion

        #region Public methods

        public override async Task LoadData()
        {
            // ParentInfo.Id must have a value, which TryInitViewModel provides by setting
            // ParentInfo before LoadData. The ! only suppresses the nullable warning, and .Value
            // throws if Id is null.
            var items = await Service.Load<IList<USAePayApiAccessSettings>>(ParentInfo.Id!.Value);

            _items = new ObservableCollection<USAePayAccessSettingViewModel>(items.Select(ToViewModel));

            // The list is replaced through the field with no property notice, so this re-query is
            // what updates Save's enabled state.
            RaiseCanExecuteChanged();
        }

        #endregion

        #region Protected methods

        protected override async void Save(BaseChildControl window)
        {
            // The registration confirmation runs before the update, and both calls walk the same
            // row models.
            await ConfirmAndSaveAccessSettingInvalidationRegistrations(PaymentProviderType.USAePay, _items.Select(x => x.Model));
            await Service.UpdateApiAccessSettings(PaymentProviderType.USAePay, Items.Select(x => x.Model));

            // These run only after both awaits have returned, so the queue is touched only after
            // the settings update.
            QueueAccessSettingRegistrationsForInvalidation(null);
            ValidateInvalidationQueue(PaymentProviderType.USAePay);

            MessageDialog.ShowMessage(Resources.MerchantSettings.UsaepaySettingsWasUpdated);
        }

        protected override bool CanSave(BaseChildControl window)
        {
            // All is true for an empty list, so a screen with every row removed can still be
            // saved.
            return Items.All(x => x.Validate() == ValidationResult.Successful);
        }

        #endregion

        #region Private methods

        private void AddNew()
        {
            var viewModel = DependencyLocatorBase.Resolve<USAePayAccessSettingViewModel>();
            // The parent is set before Initialize. The new row has no Id, and its credentials are
            // editable because IsCredentialsReadOnly defaults to false.
            viewModel.ParentViewModel = this;
            viewModel.Initialize();

            Items.Add(viewModel);

            this.RaiseCanExecuteChanged();
        }

        private async void Delete(USAePayAccessSettingViewModel vm)
        {
            // Only rows with a stored Id ask for confirmation, and declining leaves the row in
            // place. A row added in this session is removed straight away, and its empty Id is
            // still passed to the queue with false.
            if (!string.IsNullOrEmpty(vm.Model.Id) &&
                !await ConfirmInvalidateRegistrations(PaymentProviderType.USAePay, vm.Model.Id))
            {
                return;
            }

            QueueAccessSettingRegistrationsForInvalidation(vm.Model.Id, false);

            Items.Remove(vm);

            this.RaiseCanExecuteChanged();
        }

        public void SetDefaultSetting(USAePayAccessSettingViewModel defaultViewModel)
        {
            // Rows are compared with Equals. Each other row is set to false, and that path does
            // not call back into this method.
            foreach (var otherVm in Items.Where(x => !x.Equals(defaultViewModel)))
            {
                otherVm.Default = false;
            }
        }

        private USAePayAccessSettingViewModel ToViewModel(USAePayApiAccessSettings x)
        {
            USAePayAccessSettingViewModel viewModel = DependencyLocatorBase.Resolve<USAePayAccessSettingViewModel>();
            viewModel.Model = x;
            viewModel.ParentViewModel = this;
            // Loaded rows lock their credentials until EditKeyCommand unlocks them. Model is
            // assigned before Initialize so the row starts from the stored values.
            viewModel.IsCredentialsReadOnly = true;
            viewModel.Initialize();

            return viewModel;
        }

        #endregion
    }
}
