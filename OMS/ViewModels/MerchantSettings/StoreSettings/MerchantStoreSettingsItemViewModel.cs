/*
 * One editable row that ties a warehouse to a payment provider and to one of that provider's
 * access settings. The row belongs to a MerchantStoreSettingsViewModel, which it holds through a
 * weak reference. Changing the provider clears the chosen setting and reloads the settings
 * available for that provider. Marking the row Default hands it to the parent's
 * SetDefaultForWarehouse, and every change in the row also re-checks the parent's commands.
 * Warehouses come from a paged search.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Payment.Merchant.Settings;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.User;
using OMS.Shared.Common;
using OMS.View.Core.Extensions;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.MerchantSettings.Base;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.ViewModels.MerchantSettings.USAePay;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.MerchantSettings.StoreSettings
{
    public class MerchantStoreSettingsItemViewModel : EditViewModel<StoreMerchantSettingModel>
    {
        #region Fields

        private readonly WarehouseService _warehouseService;
        private readonly MerchantSettingsService _merchantSettingsService;
        /// <summary>
        /// A weak reference, so the row does not keep its parent alive. Target can become null,
        /// which is why every call to the parent uses ?..
        /// </summary>
        private WeakReferenceEx<MerchantStoreSettingsViewModel> _parentViewModel;
        private ObservableCollection<NameDto> _warehouses;
        private IList<PaymentProviderType> _providerTypes;

        #endregion

        #region Constructors

        public MerchantStoreSettingsItemViewModel(
            IValidationManager validationManager,
            MireDex.Client.Utils.ViewParams viewParams,
            NavigationManager navigationManager,
            OMS.Utils.Helpers.Messenger.Messenger messenger,
            WarehouseService warehouseService,
            MerchantSettingsService merchantSettingsService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _warehouseService = warehouseService;
            _merchantSettingsService = merchantSettingsService;
        }

        #endregion

        #region Commands

        public AsyncDelegateCommand<SearchFilterModel> SearchWarehousesCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchWarehousesCommand, SearchWarehouses);

        #endregion

        #region Properties

        public MerchantStoreSettingsViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            // Every assignment, including null, makes a new wrapper.
            set => _parentViewModel = new WeakReferenceEx<MerchantStoreSettingsViewModel>(value);
        }

        [RequiredRule]
        public NameDto Warehouse
        {
            get => Model.Warehouse;
            set => SetProperty(() => Warehouse, () => Model.Warehouse, Model, value);
        }

        public ObservableCollection<NameDto> Warehouses
        {
            get => _warehouses;
            set
            {
                _warehouses = value;
                RaisePropertyChanged(() => Warehouses);
            }
        }

        [RequiredRule]
        public PaymentProviderType? ProviderType
        {
            get => Model.ProviderType;
            set
            {
                // Every assignment also runs UpdateAccessSettings, which drops the currently
                // chosen Settings.
                SetProperty(() => ProviderType, () => Model.ProviderType, Model, value);
                UpdateAccessSettings();
            }
        }

        public IList<PaymentProviderType> ProviderTypes
        {
            get => _providerTypes;
            set
            {
                _providerTypes = value;
                RaisePropertyChanged(() => ProviderTypes);
            }
        }

        [RequiredRule]
        public MerchantAccessSettingShortModel Settings
        {
            get => Model.Settings;
            set => SetProperty(() => Settings, () => Model.Settings, Model, value);
        }

        public IList<MerchantAccessSettingShortModel> AccessSettings
        {
            // The list is stored on Model.AvailableSettings, where InitializeInternal looks up the
            // saved SettingsId.
            get => Model.AvailableSettings;
            set
            {
                Model.AvailableSettings = value;
                RaisePropertyChanged(() => AccessSettings);
            }
        }

        public bool Default
        {
            get => Model.Default;
            set
            {
                Model.Default = value;
                RaisePropertyChanged(() => Default);
                // Only setting the flag to true involves the parent. Setting it to false changes
                // this row alone.
                if (value)
                {
                    ParentViewModel?.SetDefaultForWarehouse(this);
                }
            }
        }

        #endregion

        /// <summary>
        /// A change of this row's fields re-checks whether its screen can save.
        /// </summary>
        public override void RaiseCanExecuteChanged()
        {
            base.RaiseCanExecuteChanged();
            ParentViewModel?.RaiseCanExecuteChanged();
        }

        #region Protected methods

        protected override Task<bool> InitializeInternal()
        {
            // The base task is not awaited here. The setup below runs synchronously, and that task
            // is returned at the end.
            var result = base.InitializeInternal();

            // Enum.GetValues returns one entry per member name, so members that share a value
            // would repeat; Distinct removes those repeats. Demo is never offered for a store row.
            ProviderTypes = Enum.GetValues(typeof(PaymentProviderType))
                .Cast<PaymentProviderType>()
                .Distinct()
                .Where(x => x != PaymentProviderType.Demo)
                .ToList();

            // Restores the saved choice by matching Model.SettingsId against the loaded list, and
            // no match leaves Settings null. Going through Settings rather than ProviderType
            // avoids a reload that would clear the choice.
            if (ProviderType != null && !string.IsNullOrEmpty(Model.SettingsId))
            {
                Settings = AccessSettings.FirstOrDefault(x => x.Id.Equals(Model.SettingsId));
            }

            return result;
        }

        #endregion

        #region Private methods

        private async Task<bool> SearchWarehouses(SearchFilterModel filter)
        {
            var items = await _warehouseService.SearchShortByName(filter.GetNameFilter());

            // Skip 0 starts a new list and any other Skip appends a page. The result is false once
            // a page comes back empty.
            if (filter.Skip == 0)
            {
                Warehouses = new ObservableCollection<NameDto>(items);
            }
            else
            {
                Warehouses.AddRange(items);
            }

            return items.Any();
        }

        private async void UpdateAccessSettings()
        {
            // Cleared first so that a setting from the previous provider is never kept with the
            // new one.
            Settings = null;

            if (ProviderType != null)
            {
                var settings = await _merchantSettingsService.LoadAccessSettings(ProviderType.GetValueOrDefault());
                AccessSettings = settings;
            }
            else
            {
                // With no provider the list becomes empty rather than null.
                AccessSettings = new List<MerchantAccessSettingShortModel>();
            }
        }

        #endregion
    }
}
