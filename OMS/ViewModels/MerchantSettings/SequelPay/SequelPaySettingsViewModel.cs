/*
 * Manages the list of SequelPay access settings for one merchant and saves them as a whole.
 * LoadData builds a row for each stored setting, with its credentials locked and the row linked
 * back to this screen. Rows call back here to keep one default and to re-check whether the screen
 * can save. Save asks for a key edit mode first and then sends every row's model. Delete asks for
 * confirmation only for rows that were already stored.
 */
using System.Collections.ObjectModel;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Payment.Merchant;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Models.Shared.Payment.Merchant.SequelPay;
using OMS.Remote.Services;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.MerchantSettings.Base;
using OMS.View.Core.UserControls.Base;

namespace OMS.ViewModels.MerchantSettings.SequelPay
{
    public class SequelPaySettingsViewModel : MerchantSettingsBaseViewModel
    {
        private ObservableCollection<SequelPayAccessSettingViewModel> _items;
        private SequelPayAccessSettingViewModel _selectedItem;

        public SequelPaySettingsViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, Messenger messenger, MerchantSettingsService service,
            MessageDialog messageDialog)
            : base(validationManager, viewParams, navigationManager, messenger, service, messageDialog)
        {
        }

        public DelegateCommand AddNewCommand => GetCommand(() => AddNewCommand, AddNew);

        public DelegateCommand DeleteCommand =>
            GetCommand<SequelPayAccessSettingViewModel>(() => DeleteCommand, Delete);

        public SequelPayAccessSettingViewModel SelectedItem => _selectedItem;

        public ObservableCollection<SequelPayAccessSettingViewModel> Items => _items;

        public override async Task LoadData()
        {
            // ParentInfo.Id must have a value, or Nullable.Value throws before anything loads. The
            // field is replaced without change notice, so this has to run before the view binds to
            // Items.
            _items = new ObservableCollection<SequelPayAccessSettingViewModel>((await Service.Load<IList<SequelPayApiAccessSettings>>(ParentInfo.Id!.Value))
                .Select(CreateSettingsViewModel));
            ((System.ComponentModel.INotifyPropertyChanged)_items).PropertyChanged += Settings_PropertyChanged;
        }

        protected override async void Save(BaseChildControl window)
        {
            try
            {
                // A null mode means the user cancelled, so nothing is sent.
                var mode = await ChooseKeyEditMode(PaymentProviderType.SequelPay);
                if (!mode.HasValue)
                {
                    return;
                }

                var models = Items.Select(x => x.Model).ToArray();
                await SaveSettings(PaymentProviderType.SequelPay, models, mode.Value);
            }
            catch (Exception)
            {
            }
        }

        protected override bool CanSave(BaseChildControl window)
        {
            // Every row has to validate, so an empty list passes and can be saved.
            return Items.All(x => x.Validate() == ValidationResult.Successful);
        }

        private void AddNew()
        {
            // A new row gets no stored Id and stays unlocked, because IsCredentialsReadOnly is
            // left false.
            var vm = DependencyLocatorBase.Resolve<SequelPayAccessSettingViewModel>();
            vm.ParentViewModel = this;
            vm.Initialize();

            Items.Add(vm);

            RaiseCanExecuteChanged();
        }

        private async void Delete(SequelPayAccessSettingViewModel vm)
        {
            // A row with an empty Id was never stored, so it is removed with no prompt. A stored
            // row is kept if the user declines invalidating its registrations.
            if (!string.IsNullOrEmpty(vm.Model.Id) && !await ConfirmInvalidateRegistrations(PaymentProviderType.SequelPay, vm.Model.Id))
            {
                return;
            }
            
            QueueAccessSettingRegistrationsForInvalidation(vm.Model.Id, false);
            Items.Remove(vm);

            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// For example, with rows A, B and C, setting B to default sets A and C to false; their
        /// setters do not call back, so each row changes once.
        /// </summary>
        public void SetDefaultSetting(SequelPayAccessSettingViewModel defaultViewModel)
        {
            foreach (var item in Items.Where(x => !x.Equals(defaultViewModel)))
            {
                item.Default = false;
            }
        }

        /// <summary>
        /// A change of the list (a row added or removed) re-checks whether the screen can save.
        /// </summary>
        private void Settings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RaiseCanExecuteChanged();
        }

        private SequelPayAccessSettingViewModel CreateSettingsViewModel(SequelPayApiAccessSettings x)
        {
            var vm = DependencyLocatorBase.Resolve<SequelPayAccessSettingViewModel>();
            vm.Model = x;
            vm.ParentViewModel = this;
            // Stored credentials start locked, and the edit key command decides how they may be
            // changed.
            vm.IsCredentialsReadOnly = true;
            vm.Initialize();

            return vm;
        }
    }
}
