/*
 * Shows the available merchant settings and, for the selected one, a provider-specific settings
 * view model. InitializeInternal loads the list and selects the first entry. Each change of
 * SelectedMerchant runs SetSettingsViewModel, which builds a child view model for the merchant's
 * ProviderType through TryInitViewModel, awaits its LoadData and publishes it as
 * SettingsViewModel, but only if the selection is still the same merchant. DestroyInternal
 * destroys the current child and clears the selection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.Models.Shared.Payment.Merchant;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Models.Shared.Payment.Merchant.Settings;
using OMS.Remote.Services;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.MerchantSettings.Banquest;
using OMS.ViewModels.MerchantSettings.Base;
using OMS.ViewModels.MerchantSettings.Cardknox;
using OMS.ViewModels.MerchantSettings.SequelPay;
using OMS.ViewModels.MerchantSettings.USAePay;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.MerchantSettings
{
    public class MerchantSettingsListViewModel : BaseViewModel
    {
        #region Fields

        private readonly MerchantSettingsService _service;
        private MerchantSettingModel _selectedMerchant;
        private IList<MerchantSettingModel> _merchants;
        /// <summary>
        /// The child that is currently shown. A child whose load finishes after the selection has
        /// moved on is destroyed and never stored here.
        /// </summary>
        private IMerchantSettingsViewModel _settingsViewModel;
        #endregion

        #region Constructors

        public MerchantSettingsListViewModel(NavigationManager navigationManager,
            Messenger messenger,
            ViewParams viewParams,
            MerchantSettingsService service)
            : base(navigationManager, messenger, viewParams)
        {
            _service = service;
        }

        #endregion

        #region Properties

        public IList<MerchantSettingModel> Merchants
        {
            get => _merchants;
            set
            {
                _merchants = value;
                RaisePropertyChanged(() => Merchants);
            }
        }

        public MerchantSettingModel SelectedMerchant
        {
            get => _selectedMerchant;
            set
            {
                _selectedMerchant = value;
                RaisePropertyChanged(() => SelectedMerchant);
                // The setter returns before the child has loaded, so SettingsViewModel keeps its
                // previous value until the new load completes.
                SetSettingsViewModel();
            }
        }

        public IMerchantSettingsViewModel SettingsViewModel
        {
            get => _settingsViewModel;
            set
            {
                _settingsViewModel = value;
                RaisePropertyChanged(() => SettingsViewModel);
            }
        }

        #endregion

        #region Public methods

        public override object GetHashId(ViewParams viewParams) => string.Empty;

        public override object GetHashId() => string.Empty;

        #endregion

        #region Protected methods

        protected override async Task<bool> InitializeInternal()
        {
            // The base result is returned unchanged once the merchant list has loaded.
            var result = await base.InitializeInternal();

            Merchants = await _service.LoadAvailable(false);

            // An empty list yields null, and the setter then sets SettingsViewModel to null.
            SelectedMerchant = Merchants.FirstOrDefault();

            return result;
        }

        protected override void DestroyInternal()
        {
            if (Merchants != null)
            {
                // The current child is destroyed only when the merchant list has been loaded.
                SettingsViewModel?.Destroy();
            }

            // Clearing the selection sets SettingsViewModel to null through SetSettingsViewModel.
            SelectedMerchant = null;

            base.DestroyInternal();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// async void from a property setter: a load that finishes after the selection has changed
        /// is discarded rather than assigned to SettingsViewModel.
        /// </summary>
        private async void SetSettingsViewModel()
        {
            if (SelectedMerchant == null)
            {
                SettingsViewModel = null;
                return;
            }

            // The selection is captured before the await so it can be compared afterwards. For
            // example, if the user picks A and then B before A has loaded, A's call finds B
            // selected, destroys its own child and returns, and B's call stores its child.
            var merchant = SelectedMerchant;
            var viewModel = await TryInitViewModel(merchant);

            // This compares references, so an equal but different model instance also counts as a
            // changed selection.
            if (!ReferenceEquals(merchant, SelectedMerchant))
            {
                viewModel?.Destroy();
                return;
            }

            SettingsViewModel = viewModel;
        }

        /// <summary>
        /// Demo maps to the general settings view model. Any other provider type leaves viewModel
        /// null, so LoadData is skipped and the caller stores null.
        /// </summary>
        public async Task<IMerchantSettingsViewModel> TryInitViewModel(MerchantSettingModel model)
        {
            IMerchantSettingsViewModel viewModel = null;

            switch (model.ProviderType)
            {
                case PaymentProviderType.Demo:
                    viewModel = DependencyLocatorBase.Initialize<GeneralMerchantSettingsViewModel>();
                    break;
                case PaymentProviderType.Cardknox:
                    viewModel = DependencyLocatorBase.Initialize<CardknoxSettingsViewModel>();
                    break;
                case PaymentProviderType.USAePay:
                    viewModel = DependencyLocatorBase.Initialize<USAePaySettingsViewModel>();
                    break;
                case PaymentProviderType.SequelPay:
                    viewModel = DependencyLocatorBase.Initialize<SequelPaySettingsViewModel>();
                    break;
                case PaymentProviderType.Banquest:
                    viewModel = DependencyLocatorBase.Initialize<BanquestSettingsViewModel>();
                    break;
            }

            if (viewModel != null)
            {
                // ParentInfo must be set before LoadData, because a provider view model's LoadData
                // reads ParentInfo.Id.
                viewModel.ParentInfo = model;
                await viewModel.LoadData();
            }

            return viewModel;
        }

        #endregion
    }
}
