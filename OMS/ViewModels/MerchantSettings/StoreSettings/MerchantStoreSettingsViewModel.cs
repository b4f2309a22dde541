/*
 * Edits the list that links a provider's settings to a warehouse, loading it through the merchant
 * settings service and saving it whole. Each row is resolved from the locator, given this screen
 * as parent, and initialized. Rows call SetDefaultForWarehouse, so each warehouse keeps one
 * default. Save turns each row into a save contract, shows a wait message while the call runs, and
 * closes the window afterwards. Items stays null until initialization and becomes null again on
 * destroy, so CanSave checks for that.
 */
using System.Collections.ObjectModel;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Models.Shared.Payment.Merchant.Settings;
using OMS.Models.Shared.Payment.Merchant.Settings.Save;
using OMS.Remote.Services;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.View.Core.Windows;

namespace OMS.ViewModels.MerchantSettings.StoreSettings
{
    public class MerchantStoreSettingsViewModel : ValidationViewModel
    {
        private readonly MerchantSettingsService _merchantSettingsService;
        private ObservableCollection<MerchantStoreSettingsItemViewModel> _items;

        public MerchantStoreSettingsViewModel(IValidationManager validationManager, NavigationManager navigationManager,
            Messenger messenger, ViewParams viewParams, MerchantSettingsService merchantSettingsService)
            : base(validationManager, navigationManager, messenger, viewParams)
        {
            _merchantSettingsService = merchantSettingsService;
        }

        public DelegateCommand AddSettingCommand => GetCommand(() => AddSettingCommand, AddSetting);

        public DelegateCommand RemoveSettingCommand =>
            GetCommand<MerchantStoreSettingsItemViewModel>(() => RemoveSettingCommand, RemoveSetting);

        public DelegateCommand SaveCommand => GetCommand<BaseChildControl>(() => SaveCommand, Save, CanSave);

        public ObservableCollection<MerchantStoreSettingsItemViewModel> Items
        {
            get => _items;
            set
            {
                _items = value;
                RaisePropertyChanged(() => Items);
            }
        }

        /// <summary>
        /// Every instance returns the same empty id from both overloads.
        /// </summary>
        public override object GetHashId(ViewParams viewParams) => string.Empty;

        public override object GetHashId() => string.Empty;

        public void SetDefaultForWarehouse(MerchantStoreSettingsItemViewModel defaultViewModel)
        {
            // Rows match on warehouse Id, so two rows with no warehouse count as the same group.
            // For example, making row B default for warehouse W1 clears row A on W1 but not row C
            // on W2.
            foreach (var item in Items.Where(x => x.Warehouse?.Id == defaultViewModel.Warehouse?.Id && !x.Equals(defaultViewModel)))
            {
                item.Default = false;
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            bool result = await base.InitializeInternal();

            // Rows are built only after base initialization, and each is given its parent before
            // Initialize runs.
            var settings = await _merchantSettingsService.LoadStoreSettings();

            Items = new ObservableCollection<MerchantStoreSettingsItemViewModel>(settings.Select(x =>
            {
                var vm = DependencyLocatorBase.Resolve<MerchantStoreSettingsItemViewModel>();
                vm.ParentViewModel = this;
                vm.Model = x;
                vm.Initialize();

                return vm;
            }));

            return result;
        }

        private void AddSetting()
        {
            var vm = DependencyLocatorBase.Resolve<MerchantStoreSettingsItemViewModel>();
            vm.ParentViewModel = this;
            vm.Initialize();

            Items.Add(vm);

            this.RaiseCanExecuteChanged();
        }

        private void RemoveSetting(MerchantStoreSettingsItemViewModel vm)
        {
            Items.Remove(vm);

            this.RaiseCanExecuteChanged();
        }

        private async void Save(BaseChildControl window)
        {
            // Each row must have a provider type and a warehouse. A missing one throws here,
            // before the waiter exists.
            var models = Items.Select(x => new StoreMerchantSettingSaveContract
            {
                Id = x.Model.Id,
                ProviderType = x.ProviderType!.Value,
                SettingsId = x.Settings.Id,
                WarehouseId = x.Warehouse!.Id,
                Default = x.Default
            }).ToArray();
            
            var setWaiter = new SetWaiter(window);

            try
            {
                setWaiter.WaitText = "Saving changes...";
                await setWaiter.Set(_merchantSettingsService.SaveStoreSettings(models), false);
            }
            catch (Exception)
            {
            }
            finally
            {
                setWaiter.Dispose();
                // The window closes whether the save succeeded or failed.
                window.Close();
            }
        }

        private bool CanSave(BaseChildControl arg)
        {
            // Before initialization Items is null, so saving is blocked. An empty list passes All
            // and can be saved.
            return Items != null && Items.All(x => x.Validate() == ValidationResult.Successful);
        }

        protected override void DestroyInternal()
        {
            // Setting the property raises change notice, so bindings let go of the rows before the
            // base teardown runs.
            Items = null;

            base.DestroyInternal();
        }
    }
}
