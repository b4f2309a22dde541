/*
 * Owns the list of Cardknox access-setting rows for one merchant, plus one additional-settings
 * view model, and drives their load, add, delete and save. LoadData wraps each fetched setting in
 * a row that points back here with read-only credentials, then builds AdditionalSettings on a new
 * model. Deleting a saved row queues its registrations in the base-class queue. Save runs any
 * deferred confirmations, sends the rows together with AdditionalSettings.Model, publishes fresh
 * merchant data, and only then invalidates the queued registrations.
 */
using OMS.Models.Shared.Payment.Merchant.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.Payment.Merchant.Cardknox;
using CardknoxAdditionalSettingsModel = OMS.Models.Shared.Payment.Merchant.Cardknox.CardknoxAdditionalSettings;
using OMS.Remote.Services;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.MerchantSettings.Base;

namespace OMS.ViewModels.MerchantSettings.Cardknox
{
    public class CardknoxSettingsViewModel : MerchantSettingsBaseViewModel
    {
        private ObservableCollection<CardknoxAccessSettingViewModel> _items;
        private CardknoxAccessSettingViewModel _selectedItem;
        
        public CardknoxSettingsViewModel(IValidationManager validationManager,
            ViewParams viewParams, NavigationManager navigationManager, 
            Messenger messenger, MerchantSettingsService service, MessageDialog messageDialog) : base(validationManager, viewParams, navigationManager, 
            messenger, service, messageDialog)
        {
        }

        public sealed override async Task LoadData()
        {
            // ParentInfo and its Id must be set first, since .Value on a null Id throws.
            var response = await Service.Load<IList<CardknoxApiAccessSettings>>(ParentInfo.Id!.Value);
            
            _items = new ObservableCollection<CardknoxAccessSettingViewModel>(
                response.Select(x =>
                {
                    var vm = DependencyLocatorBase.Resolve<CardknoxAccessSettingViewModel>();
                    vm.Model = x;
                    vm.ParentViewModel = this;
                    vm.IsCredentialsReadOnly = true;
                    // Initialize is started but not awaited, so each row is listed before its
                    // initialization completes.
                    vm.Initialize().Forget();
                    return vm;
                }));

            // Rebuilt on every load from a new model rather than from fetched data, and given a
            // back-reference to this screen just as the rows are.
            AdditionalSettings = DependencyLocatorBase.Resolve<CardknoxAdditionalSettingsViewModel>();
            AdditionalSettings.Model = new CardknoxAdditionalSettingsModel();
            AdditionalSettings.ParentViewModel = this;
            AdditionalSettings.Initialize().Forget();
        }

        protected override async void Save(OMS.View.Core.UserControls.Base.BaseChildControl window)
        {
            // Cancelling any deferred confirmation stops the save before anything is sent.
            if (!await ConfirmPendingAccessSettingRegistrationInvalidations(PaymentProviderType.Cardknox))
            {
                return;
            }

            // AdditionalSettings must already exist, so LoadData has to run before Save.
            var response = await Service.SaveMerchant(ParentInfo, 
                PaymentProviderType.Cardknox, _items.Select(vm => vm.Model), AdditionalSettings.Model);
            // An error keeps the queue, so a later successful save still flushes it.
            if (response.Error)
            {
                MessageDialog.ShowError(response.ErrorText);
                return;
            }
            
            var merchantData = await Service.LoadAvailable();
            Messenger.Publish(merchantData);
            
            // Registrations are invalidated only after the settings are stored and merchant data
            // is published.
            await FlushPendingAccessSettingRegistrationInvalidations(PaymentProviderType.Cardknox);
            MessageDialog.ShowSuccess("Cardknox settings were updated successfully.");
        }

        protected override bool CanSave(OMS.View.Core.UserControls.Base.BaseChildControl window)
        {
            // Only the rows are validated, not AdditionalSettings, and an empty list passes
            // because All is true when there are no items.
            return Items.All(x => x.Validate() == ValidationResult.Successful);
        }

        public DelegateCommand AddNewCommand
        {
            get
            {
                return GetCommand(() => AddNewCommand, AddNew);
            }
        }

        public DelegateCommand DeleteCommand
        {
            get
            {
                return GetCommand<DelegateCommand, CardknoxAccessSettingViewModel>(() => DeleteCommand, Delete);
            }
        }

        private void AddNew()
        {
            var vm = DependencyLocatorBase.Resolve<CardknoxAccessSettingViewModel>();
            vm.ParentViewModel = this;
            vm.Initialize().Forget();
            Items.Add(vm);
            RaiseCanExecuteChanged();
        }

        private async void Delete(CardknoxAccessSettingViewModel vm)
        {
            // Applies to saved rows only, and the prompt shows impact counts read from the
            // service; unsaved rows are dropped without asking.
            if (!string.IsNullOrEmpty(vm.Model.Id))
            {
                var accepted = await ConfirmInvalidateRegistrations(PaymentProviderType.Cardknox, vm.Model.Id);
                if (!accepted)
                {
                    return;
                }
            }

            // Passes false because confirmation was just given, and an empty Id returns from the
            // queue call without recording anything. The actual invalidation waits for Save.
            QueueAccessSettingRegistrationsForInvalidation(vm.Model.Id, false);
            Items.Remove(vm);
            RaiseCanExecuteChanged();
        }
        
        public CardknoxAdditionalSettingsViewModel AdditionalSettings { get; set; }

        public void SetDefaultSetting(CardknoxAccessSettingViewModel defaultViewModel)
        {
            // Sets Default to false on every row other than the one passed, as judged by Equals;
            // the passed row is left unchanged.
            var otherItems = Items.Where(x => !x.Equals(defaultViewModel));
            foreach (var item in otherItems)
            {
                item.Default = false;
            }
        }

        public CardknoxAccessSettingViewModel SelectedItem
        {
            get
            {
                return _selectedItem;
            }
        }

        public ObservableCollection<CardknoxAccessSettingViewModel> Items
        {
            get
            {
                return _items;
            }
        }
    }
}
