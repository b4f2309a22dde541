/*
 * Owns the list of Banquest access-setting rows for one merchant and drives their load, add,
 * delete and save. LoadData fetches the settings for ParentInfo.Id and wraps each one in a row
 * that points back here with read-only credentials. Deleting a saved row or replacing a key queues
 * its registrations in the base-class queue. Save runs any deferred confirmations, stores the
 * rows, publishes fresh merchant data, and only then invalidates the queued registrations. The
 * save command is enabled only while every row validates.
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
using OMS.Models.Shared.Payment.Merchant.Banquest;
using OMS.Remote.Services;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.MerchantSettings.Base;
using OMS.ViewModels.Core.Locators;

namespace OMS.ViewModels.MerchantSettings.Banquest
{
    public class BanquestSettingsViewModel : MerchantSettingsBaseViewModel
    {
        private ObservableCollection<BanquestAccessSettingViewModel> _items;
        private BanquestAccessSettingViewModel _selectedItem;

        public BanquestSettingsViewModel(IValidationManager validationManager,
            ViewParams viewParams, NavigationManager navigationManager, 
            Messenger messenger, MerchantSettingsService service, MessageDialog messageDialog) : base(validationManager, viewParams, navigationManager, 
            messenger, service, messageDialog)
        {
        }

        public sealed override async Task LoadData()
        {
            // ParentInfo and its Id must be set before loading, since .Value on a null Id throws.
            var response = await Service.Load<IList<BanquestApiAccessSettings>>(ParentInfo.Id!.Value);

            // The collection is replaced wholesale, so rows added or deleted before a reload are
            // dropped.
            _items = new ObservableCollection<BanquestAccessSettingViewModel>(
                response.Select(x =>
                {
                    var vm = DependencyLocatorBase.Resolve<BanquestAccessSettingViewModel>();
                    vm.Model = x;
                    vm.ParentViewModel = this;
                    vm.IsCredentialsReadOnly = true;
                    vm.Initialize();
                    return vm;
                }));
        }

        protected override async void Save(OMS.View.Core.UserControls.Base.BaseChildControl window)
        {
            // A cancel in any deferred confirmation stops the save before anything is sent, and
            // leaves the queue intact.
            if (!await ConfirmPendingAccessSettingRegistrationInvalidations(PaymentProviderType.Banquest))
            {
                return;
            }

            // Passes null as the last argument, where the Cardknox screen sends its additional
            // settings.
            var response = await Service.SaveMerchant(ParentInfo,
                PaymentProviderType.Banquest, _items.Select(vm => vm.Model), null);
            // On a failed save the queued invalidations are kept, so a later attempt still applies
            // them.
            if (response.Error)
            {
                MessageDialog.ShowError(response.ErrorText);
                return;
            }

            var merchantData = await Service.LoadAvailable();
            Messenger.Publish(merchantData);

            // Runs only after the save succeeds, so registrations are not invalidated for settings
            // that were never stored.
            await FlushPendingAccessSettingRegistrationInvalidations(PaymentProviderType.Banquest);
            MessageDialog.ShowSuccess("Banquest settings were updated successfully.");
        }

        protected override bool CanSave(OMS.View.Core.UserControls.Base.BaseChildControl window)
        {
            // All is true on an empty list, so a screen with no rows can still save.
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
                return GetCommand<DelegateCommand, BanquestAccessSettingViewModel>(() => DeleteCommand, Delete);
            }
        }
        private void AddNew()
        {
            var vm = DependencyLocatorBase.Resolve<BanquestAccessSettingViewModel>();
            vm.ParentViewModel = this;
            vm.Initialize().Forget();
            Items.Add(vm);
            // Lets the save command re-evaluate CanSave now that the new row is included.
            RaiseCanExecuteChanged();
        }

        private async void Delete(BanquestAccessSettingViewModel vm)
        {
            // Only saved rows (non-empty Id) get a confirmation, which is built from impact counts
            // read from the service; a new row is removed without asking.
            if (!string.IsNullOrEmpty(vm.Model.Id))
            {
                var accepted = await ConfirmInvalidateRegistrations(PaymentProviderType.Banquest, vm.Model.Id);
                if (!accepted)
                {
                    return;
                }
            }

            // Passes false because the user has just confirmed. For a new row the empty Id makes
            // this call do nothing. The invalidation itself waits for Save.
            QueueAccessSettingRegistrationsForInvalidation(vm.Model.Id, false);
            Items.Remove(vm);
            RaiseCanExecuteChanged();
        }
        public void SetDefaultSetting(BanquestAccessSettingViewModel defaultViewModel)
        {
            var otherItems = Items.Where(x => !x.Equals(defaultViewModel));
            foreach (var item in otherItems)
            {
                item.Default = false;
            }
        }

        public BanquestAccessSettingViewModel SelectedItem
        {
            get
            {
                return _selectedItem;
            }
        }

        public ObservableCollection<BanquestAccessSettingViewModel> Items
        {
            get
            {
                return _items;
            }
        }
    }
}
