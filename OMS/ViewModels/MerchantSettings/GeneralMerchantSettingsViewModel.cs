/*
 * Edits the general payment settings. LoadData fetches the settings into Model and looks up the
 * name entry for its default merchant. The user picks a default merchant from a paged search list,
 * and the pick writes its Id back into Model. Save sends Model to the service and then shows a
 * confirmation. Model must be loaded before DefaultMerchant is set or the flag properties are
 * read, because all of them dereference it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Payment.Merchant;
using OMS.Remote.Services;
using OMS.Utils;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.MerchantSettings.Base;
using OMS.View.Core.UserControls.Base;
using OMS.Utils.Helpers.Messenger;
using System;
using MireDex.Client.Utils;

namespace OMS.ViewModels.MerchantSettings
{
    public class GeneralMerchantSettingsViewModel : MerchantSettingsBaseViewModel
    {
        #region Fields

        private NameDto _defaultMerchant;
        private ObservableRangeCollection<NameDto> _merchants;

        #endregion

        #region Constructors

        public GeneralMerchantSettingsViewModel(IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            MerchantSettingsService service, MessageDialog messageDialog)
            : base(validationManager, viewParams, navigationManager, messenger, service, messageDialog)
        {
        }

        #endregion

        #region Commands

        public AsyncDelegateCommand<SearchFilterModel> SearchMerchantsCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchMerchantsCommand, SearchMerchants);

        #endregion

        #region Properties

        /// <summary>
        /// Null until LoadData assigns it; Save sends this same instance back to the service.
        /// </summary>
        public GeneralMerchantSettings Model { get; set; }

        public NameDto DefaultMerchant
        {
            get => _defaultMerchant;
            set
            {
                _defaultMerchant = value;
                // Assigning null clears DefaultMerchantId through the null-conditional, so
                // removing the pick also removes it from the saved settings.
                Model.DefaultMerchantId = value?.Id;
                RaisePropertyChanged(() => DefaultMerchant);
            }
        }

        public ObservableRangeCollection<NameDto> Merchants
        {
            get => _merchants;
            set
            {
                _merchants = value;
                RaisePropertyChanged(() => Merchants);
            }
        }

        /// <summary>
        /// These three flags are computed from Model on each read, and nothing in this class raises
        /// a change notice for them.
        /// </summary>
        public bool SupportMerchant => Model.SupportMerchant;

        public bool DoNotShowChargePaymentPopup => Model.DoNotShowChargePaymentPopup;

        public override bool SupportAch => Model.SupportAch;

        #endregion

        #region Public methods

        public override async Task LoadData()
        {
            Model = await Service.GetGeneralSettings();

            // Sets the field and not the property, so Model.DefaultMerchantId is not written back
            // and no change notice is raised while loading.
            _defaultMerchant = await Service.GetNameSettingOrDefault(Model.DefaultMerchantId);
        }

        #endregion

        #region Protected methods

        protected override async void Save(BaseChildControl window)
        {
            await Service.UpdateGeneralSettings(Model);

            // Shown only after the update call has completed.
            MessageDialog.ShowMessage(Resources.MerchantSettings.PaymentSettingsWasUpdated);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// A filter with Skip 0 builds a new list, and any larger Skip appends the next page to it.
        /// The result tells the caller whether this page held any items, so an empty page returns
        /// false.
        /// </summary>
        private async Task<bool> SearchMerchants(SearchFilterModel filter)
        {
            var items = await Service.Search(filter.GetNameFilter());

            if (filter.Skip > 0)
            {
                Merchants.AddRange(items);
            }
            else
            {
                Merchants = new ObservableRangeCollection<NameDto>(items);
            }

            return items.Any();
        }

        #endregion
    }
}
