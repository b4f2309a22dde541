/*
 * Duty tariffs are listed here, searched by name, description, type and ledger account. The screen
 * properties only hold the user's choices, and ApplySearchParams copies them into Filter. The
 * account picker loads accounts one page at a time through SearchChartOfAccountByName. A saved
 * tariff, reported over the Messenger by the edit screen, reloads the list. Delete refuses tariffs
 * that are in use and removes any other through the service.
 */
using MireDex.Client.Utils;
using OMS.Models.Shared.Dictionaries.DutyTariff;
using OMS.Models.Shared.Filter;
using OMS.Remote.Services.ChartOfAccount;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.Utils;
using OMS.Navigation;
using Microsoft.VisualStudio.Threading;
using OMS.Resources;
using OMS.Utils.Helpers.Messenger;
using OMS.Models.Shared.ChartOfAccount;
using MireDex.Client.Commands;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Filter.ChartOfAccount;
using System.Windows;

namespace OMS.ViewModels.Dictionary.DutyTariff
{
    /// <summary>
    /// List of duty tariffs with filters by name, description, type and ledger account.
    /// </summary>
    public class DutyTariffListViewModel : ListViewModel<DutyListItemDto, DutyTariffFilter, DutyListItemDto>
    {
        #region Private members

        /// <summary>
        /// The same service object handed to the base class, kept here with its own type so IsInUse
        /// and DeleteById can be called.
        /// </summary>
        private readonly DutyTariffService _dutyTariffService;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly MessageDialog _messageDialog;
        private readonly ChartOfAccountService _chartOfAccountService;
        private string _name;
        private string _description;
        private DutyTariffType? _type;
        private ChartOfAccountShortInfoDto _chartOfAccount;
        /// <summary>
        /// Null until the first account search with Skip 0 creates it; later pages are added to
        /// that same collection.
        /// </summary>
        private ObservableRangeCollection<ChartOfAccountShortInfoDto> _chartOfAccounts;

        #endregion
        #region .ctor
        public DutyTariffListViewModel(ViewParams viewParams, DutyTariffService service,
            NavigationManager navigationManager, Messenger messenger, 
            NavigationExplorer navigationExplorer, MessageDialog messageDialog,
            ChartOfAccountService chartOfAccountService) 
            : base(viewParams, service, navigationManager, messenger)
        {
            _navigationExplorer = navigationExplorer;
            _messageDialog = messageDialog;
            _chartOfAccountService = chartOfAccountService;
            _dutyTariffService = service;
        }
        #endregion

        #region Commands

        /// <summary>
        /// Each run fetches one page of accounts for the picker, and its bool result says whether
        /// that page had any items.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchChartOfAccountByNameCommand => GetAsyncCommand(() => SearchChartOfAccountByNameCommand, SearchChartOfAccountByName);

        #endregion

        #region Properties

        public ObservableRangeCollection<ChartOfAccountShortInfoDto> ChartOfAccounts => _chartOfAccounts;
        public string Name { get => _name; set => SetProperty(ref _name, value); }
        public string Description { get => _description; set => SetProperty(ref _description, value); }
        public DutyTariffType? Type { get => _type; set => SetProperty(ref _type, value); }
		/// <summary>
		/// The account chosen as a filter; only its Id reaches the search.
		/// </summary>
		public ChartOfAccountShortInfoDto ChartOfAccount { get => _chartOfAccount; set => SetProperty(ref _chartOfAccount, value); }

        #endregion


        /// <summary>
        /// Reload whenever an edit screen reports a saved tariff.
        /// </summary>
        protected override void AttachEvents()
        {
            base.AttachEvents();
            // This view model is passed as the recipient of the registration, alongside the
            // message type and handler.
            this.Messenger.Register<DutyTariffDto>(EventMessageTypes.AddedNewDutyTariff, AddedNewModel, this);
        }

        protected void AddedNewModel(DutyTariffDto value)
        {
            // The reload is not awaited so the message handler returns at once.
            this.RefreshData().Forget();
        }

        protected override void ShowEditDialog()
        {
            this._navigationExplorer.ShowDutyTariffEdit();
        }

        /// <summary>
        /// Setting a filter property does not change Filter by itself; its values reach Filter only
        /// when this method runs.
        /// </summary>
        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();
            this.Filter.Name = this.Name;
            this.Filter.Type = this.Type;
            this.Filter.Description = this.Description;
            // A cleared account filter gives a null Id, which puts no account condition on the
            // search.
            this.Filter.ChartOfAccountId = this.ChartOfAccount?.Id;
        }

        protected override async Task ClearFilter()
        {
            // All filter fields are reset before the reload so it runs unfiltered.
            this.Name = null;
            this.Description = null;
            this.Type = null;
            this.ChartOfAccount = null;
            // Awaited here, unlike the reload in AddedNewModel, so the returned task finishes only
            // after the unfiltered data is loaded.
            await this.RefreshData();
        }

        /// <summary>
        /// The search result type and the item type are both DutyListItemDto, so results are shown
        /// unchanged.
        /// </summary>
        protected override IEnumerable<DutyListItemDto> MapSearchResultToItems(IEnumerable<DutyListItemDto> items)
        {
            return items;
        }

        /// <summary>
        /// Nothing happens with no selection, and tariffs used in tax calculations are refused with
        /// a warning; any other is deleted and the list reloaded.
        /// </summary>
        protected override async Task Delete()
        {
            if (this.SelectedModel?.Id == null)
            {
                return;
            }
            if (await _dutyTariffService.IsInUse(this.SelectedModel.Id.Value))
            {
                this._messageDialog.Show(OMS.Resources.Dictionary.m_DutyTariffUsedForTaxCalculations, MessageType.Warning, MessageBoxButton.OK);
                return;
            }
            // DeleteById is awaited first, so base.Delete runs only if the server delete finished
            // without throwing.
            await _dutyTariffService.DeleteById(this.SelectedModel.Id.Value);
            await base.Delete();
        }
        private async Task<bool> SearchChartOfAccountByName(SearchFilterModel accountName)
        {
            // Only Search, Skip and Take are passed on; for example Skip 0 and Take 20 gives the
            // first page, and the next request uses Skip 20.
            var filter = new ChartOfAccountFilter() { Name = accountName.Search, Skip = accountName.Skip, Take = accountName.Take };
            var result = await _chartOfAccountService.SearchByNameWithoutTypeAsync(filter);
            // Skip of 0 starts a fresh account list; other values append the next page.
            if (filter.Skip == 0)
            {
                _chartOfAccounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(result);
                RaisePropertyChanged(() => ChartOfAccounts);
            }
            else
            {
                ChartOfAccounts.AddRange(result);
            }
            // False means the page was empty and the picker can stop asking for more.
            return result.Any();
        }
    }
}
