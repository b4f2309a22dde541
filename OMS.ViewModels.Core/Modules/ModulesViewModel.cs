/*
 * View model holding the set of enabled modules and the set of modules that were in use.
 * Initialization loads both from ModulesSettingsStorage, then adjusts the enabled set from company
 * settings. The same adjustment runs again each time a CompanySettingsSaved message arrives. Two
 * modules depend on company settings: CashRegister follows SupportCashRegister, and
 * ItemMarkupsReport follows OverrideByVendorMarkup.
 */
using System.Collections.ObjectModel;
using OMS.Core.Providers;
using OMS.Core.Settings;
using OMS.Models.Shared.Settings;
using OMS.Shared.Common.Modules;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Core.Modules
{
    public class ModulesViewModel : BaseViewModel
    {
        #region Fields
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly ModulesSettingsStorage _modulesSettingsStorage;

        private ObservableCollection<ModuleType> _enabledModules;
        private ObservableCollection<ModuleType> _wasInUseModules;
        #endregion
        
        #region Constructor
        public ModulesViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams, ModulesSettingsStorage modulesSettingsStorage, CompanySettingsProvider companySettingsProvider)
    : base(navigationManager, messenger, viewParams)
        {
            _modulesSettingsStorage = modulesSettingsStorage;
            _companySettingsProvider = companySettingsProvider;
        }
        #endregion
        
        #region Properties
        public ObservableCollection<ModuleType> EnabledModules
        {
            get => _enabledModules;
            set => SetProperty(ref _enabledModules, value);
        }
        public ObservableCollection<ModuleType> WasInUseModules
        {
            get => _wasInUseModules;
            set => SetProperty(ref _wasInUseModules, value);
        }
        #endregion
        
        #region Public methods
        /// <summary>
        /// Replaces both collections with new ObservableCollection instances, then applies company
        /// settings to the new EnabledModules. Always returns true.
        /// </summary>
        public async Task<bool> InitCoreModules()
        {
            var enabledModules = await _modulesSettingsStorage.GetEnabledModules();
            EnabledModules = new ObservableCollection<ModuleType>(enabledModules);

            var wasInUseModules = await _modulesSettingsStorage.GetWasInUseModules();
            WasInUseModules = new ObservableCollection<ModuleType>(wasInUseModules);

            // Must come after the assignment above, because RefreshCompanySettings edits
            // EnabledModules in place.
            await RefreshCompanySettings();

            return true;
        }
        #endregion

        #region Protected methods
        protected override async Task<bool> InitializeInternal()
        {
            bool result = await base.InitializeInternal();
            // The base initialization's result is returned. The result of InitCoreModules is not
            // used.
            await InitCoreModules();

            return result;
        }
        protected override void AttachEvents()
        {
            base.AttachEvents();
            
            Messenger.Register<CompanySettingsDto>(EventMessageTypes.CompanySettingsSaved, CompanySettingsUpdated, this);
        }
        #endregion
        
        #region Private methods
        /// <summary>
        /// Ignores the message payload and reads the settings again from the provider.
        /// </summary>
        private async Task CompanySettingsUpdated(CompanySettingsDto model)
        {
            await RefreshCompanySettings();
        }
        /// <summary>
        /// Adds or removes each dependent module so EnabledModules matches the flags without
        /// duplicates. For example, SupportCashRegister false with CashRegister present removes it,
        /// and true with it present changes nothing.
        /// </summary>
        private async Task RefreshCompanySettings()
        {
            var settings = await _companySettingsProvider.Get();
            if (settings.SupportCashRegister && !EnabledModules.Contains(ModuleType.CashRegister))
            {
                EnabledModules.Add(ModuleType.CashRegister);
            }
            else if (!settings.SupportCashRegister && EnabledModules.Contains(ModuleType.CashRegister))
            {
                EnabledModules.Remove(ModuleType.CashRegister);
            }
            
            if (settings.OverrideByVendorMarkup && !EnabledModules.Contains(ModuleType.ItemMarkupsReport))
            {
                EnabledModules.Add(ModuleType.ItemMarkupsReport);
            }
            else if (!settings.OverrideByVendorMarkup && EnabledModules.Contains(ModuleType.ItemMarkupsReport))
            {
                EnabledModules.Remove(ModuleType.ItemMarkupsReport);
            }
        }
        #endregion
    }
}
