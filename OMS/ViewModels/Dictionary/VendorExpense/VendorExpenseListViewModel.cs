/*
 * Lists vendor expenses and lets the user filter them by name and by chart of account, open the
 * edit form and delete entries. The filter inputs live in the Name and ChartOfAccount fields and
 * reach Filter only when ApplySearchParams copies them. On initialization the view model registers
 * for AddedVendorExpense, which VendorExpenseEditViewModel sends after a save, and it answers each
 * message with a refresh. The account filter picker is filled through the same paged search that
 * the edit form uses, with Skip deciding between replacing and appending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Filter;
using OMS.Remote.Services.Dictionaries;
using OMS.Core.Providers;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.VendorExpense;
using OMS.Navigation;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using DictionaryResources = OMS.Resources.Dictionary;

namespace OMS.ViewModels.Dictionary.VendorExpense
{
    public class VendorExpenseListViewModel : ListViewModel<VendorExpenseDto, VendorExpenseFilter, VendorExpenseDto>
    {
        #region Fields

        private readonly VendorExpenseService _vendorExpenseService;

        private readonly ChartOfAccountProvider _chartOfAccountProvider;

        private readonly NavigationExplorer _navigationExplorer;

        private readonly MessageDialog _messageDialog;

        private string _name;

        private ChartOfAccountShortInfoDto _chartOfAccount;

        /// <summary>
        /// Options for the account filter picker; null until the first search with Skip 0.
        /// </summary>
        private ObservableRangeCollection<ChartOfAccountShortInfoDto> _chartOfAccounts;

        #endregion Fields

        #region Constructors

        public VendorExpenseListViewModel(ViewParams viewParams, VendorExpenseService service,
            NavigationManager navigationManager,
            Messenger messenger, NavigationExplorer navigationExplorer, MessageDialog messageDialog,
            ChartOfAccountProvider chartOfAccountProvider)
            : base(viewParams, service, navigationManager, messenger)
        {
            _vendorExpenseService = service;
            _navigationExplorer = navigationExplorer;
            _messageDialog = messageDialog;
            _chartOfAccountProvider = chartOfAccountProvider;
        }

        #endregion Constructors

        #region Properties

        public AsyncDelegateCommand<SearchFilterModel> SearchAccountByNameCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchAccountByNameCommand, SearchAccountByName);

        /// <summary>
        /// Filter input only; the setter just notifies the view, and the value reaches the query
        /// through ApplySearchParams.
        /// </summary>
        public string Name { get => _name; set { _name = value; RaisePropertyChanged(() => Name); } }

        public ChartOfAccountShortInfoDto ChartOfAccount { get => _chartOfAccount; set { _chartOfAccount = value; RaisePropertyChanged(() => ChartOfAccount); } }

        public ObservableRangeCollection<ChartOfAccountShortInfoDto> ChartOfAccounts
        {
            get => _chartOfAccounts;
            set
            {
                _chartOfAccounts = value;
                RaisePropertyChanged(() => ChartOfAccounts);
            }
        }

        #endregion Properties

        #region Methods

        protected override Task<bool> InitializeInternal()
        {
            // Registered before base initialization with this view model as recipient, so saves
            // made in the edit form refresh this list.
            Messenger.Register<VendorExpenseDto>(EventMessageTypes.AddedVendorExpense, AddedNewModel, this);
            return base.InitializeInternal();
        }

        protected void AddedNewModel(VendorExpenseDto value)
        {
            // The handler is synchronous, so the refresh runs unawaited and Forget discards its
            // task; the sent model itself is not used.
            RefreshData().Forget();
        }

        protected override void ShowEditDialog()
        {
            _navigationExplorer.ShowVendorExpenseEdit();
        }

        protected override void ApplySearchParams()
        {
            base.ApplySearchParams();
            Filter.Name = Name;
            // With no account selected, ChartOfAccountId is set to null.
            Filter.ChartOfAccountId = ChartOfAccount?.Id;
        }

        protected override async Task ClearFilter()
        {
            // Fields are written directly and both change notifications are raised afterwards;
            // awaiting the refresh makes the returned task end only after the reload.
            _name = null;
            _chartOfAccount = null;

            RaisePropertyChanged(() => Name);
            RaisePropertyChanged(() => ChartOfAccount);

            await RefreshData();
        }

        protected override IEnumerable<VendorExpenseDto> MapSearchResultToItems(IEnumerable<VendorExpenseDto> items)
        {
            // Search results are already VendorExpenseDto, so they pass through unchanged.
            return items;
        }

        protected override async Task Delete()
        {
            // Nothing selected, or a row without an Id, means there is nothing to delete.
            if (SelectedModel?.Id == null)
            {
                return;
            }

            // An expense still in use is reported and kept; confirmation is asked only after this
            // server check.
            if (await _vendorExpenseService.IsInUseAsync(SelectedModel.Id.Value))
            {
                _messageDialog.Show(DictionaryResources.m_VendorExpenseIsUsed, OMS.Shared.Common.Enums.MessageType.Info);
                return;
            }

            var messageResult = _messageDialog.Show(DictionaryResources.m_ShureWantToDelete,
                OMS.Shared.Common.Enums.MessageType.Warning, System.Windows.MessageBoxButton.YesNo);
            // Only an explicit No cancels; the dialog offers Yes and No.
            if (messageResult == System.Windows.MessageBoxResult.No)
            {
                return;
            }

            // The server delete runs first, then base.Delete is awaited.
            await _vendorExpenseService.DeleteByIdAsync(SelectedModel.Id.Value);
            await base.Delete();
        }

        private async Task<bool> SearchAccountByName(SearchFilterModel filter)
        {
            var taxGroups = (await _chartOfAccountProvider.SearchByName(filter)).ToArray();
            // Skip 0 starts a new account list; a later page, such as Skip 20, is appended and
            // needs the list from an earlier Skip 0 call.
            if (filter.Skip == 0)
            {
                ChartOfAccounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(taxGroups);
            }
            else
            {
                ChartOfAccounts.AddRange(taxGroups);
            }

            // True when this page had results.
            return taxGroups.Any();
        }

        #endregion Methods
    }
}
