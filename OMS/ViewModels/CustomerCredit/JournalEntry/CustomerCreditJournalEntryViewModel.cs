/*
 * Builds the customer credit's journal entries and shows them in two grids, one for cost of goods
 * sold and one for landed cost, under a parent customer credit view model. Initialization, refresh
 * and RefreshGridData all run the same two steps in order. First they load the entry item view
 * models from the parent's model, or for COGS create a credit/debit pair from company settings.
 * Then they build new grid view models from those items and swap them in. Once an item collection
 * holds entries it is kept, so later refreshes only rebuild the grids. Each item gets this object
 * as its parent, and teardown destroys items and grids together.
 */
using System.Windows;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Utils.Helpers.Messenger;
using System.Collections.Generic;
using System.Linq;
using OMS.ViewModels.Invoice.JournalEntry;
using OMS.ViewModels.JournalEntry;
using OMS.Core.Providers;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Core.Managers;
using System.Threading.Tasks;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.JournalEntry;
using OMS.ViewModels.CustomerCredit.Edit;
using OMS.Models.Shared.JournalEntry;
using OMS.Models.Shared.Settings;

namespace OMS.ViewModels.CustomerCredit.JournalEntry
{
    public class CustomerCreditJournalEntryViewModel : EditViewModel, IJournalEntryParentViewModel
    {
        private ObservableRangeCollection<JournalEntryItemViewModel>? _customerCreditCOGSJournalEntryItemViewModels;
        private ObservableRangeCollection<JournalEntryItemViewModel>? _customerCreditLandedCostJournalEntryItemViewModels;
        private JournalEntryGridViewModel? _cogsJournalEntryGridViewModel;
        private JournalEntryGridViewModel? _landedCostJournalEntryGridViewModel;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly SyncEntityManager _syncEntityManager;
        /// <summary>
        /// Held weakly so this child view model does not keep its parent alive; it must be set
        /// before initialization, because loading reads the parent's model.
        /// </summary>
        private WeakReferenceEx<CustomerCreditViewModel> _parentViewModel = null!;

        public CustomerCreditViewModel ParentViewModel
        {
            // Returns the weak reference's target, which the null-forgiving operator lets through
            // even if it is null.
            get => _parentViewModel?.Target!;
            set => _parentViewModel = new WeakReferenceEx<CustomerCreditViewModel>(value);
        }

        public JournalEntryGridViewModel? COGSJournalEntryGridViewModel
        {
            get => _cogsJournalEntryGridViewModel;
            private set => _cogsJournalEntryGridViewModel = value;
        }

        public JournalEntryGridViewModel? LandedCostJournalEntryGridViewModel
        {
            get => _landedCostJournalEntryGridViewModel;
            private set => _landedCostJournalEntryGridViewModel = value;
        }

        public ObservableRangeCollection<JournalEntryItemViewModel>? CustomerCreditCOGSJournalEntryItemViewModels
        {
            get => _customerCreditCOGSJournalEntryItemViewModels;
            private set => _customerCreditCOGSJournalEntryItemViewModels = value;
        }

        public ObservableRangeCollection<JournalEntryItemViewModel>? CustomerCreditLandedCostJournalEntryItemViewModels
        {
            get => _customerCreditLandedCostJournalEntryItemViewModels;
            private set => _customerCreditLandedCostJournalEntryItemViewModels = value;
        }

        public ObservableRangeCollection<ChartOfAccountShortInfoDto> ChartOfAccounts { get; set; }

        public CustomerCreditJournalEntryViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            CompanySettingsProvider companySettingsProvider,
            SyncEntityManager syncEntityManager)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _companySettingsProvider = companySettingsProvider;
            _syncEntityManager = syncEntityManager;
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            // Items must exist before the grids are built, since the grids are filled from these
            // collections.
            await LoadJournalEntryData();
            await InitJournalEntryGridViewModel();
            return true;
        }

        protected override async Task RefreshDataInternal(bool externalRefresh = false)
        {
            await LoadJournalEntryData();
            await InitJournalEntryGridViewModel();
        }
        
        private async Task LoadJournalEntryData()
        {
            // When the setting is off nothing is loaded, the item collections stay null, and the
            // grids are then built without items.
            var companySettings = await _companySettingsProvider.Get();

            if (companySettings.UseCustomerCreditJournalEntry == false)
                return;

            // A missing total counts as zero, so the created COGS entries get an amount of 0
            // rather than null.
            var amount = ParentViewModel.Model.TotalCogs ?? 0;

            await ProcessCogsJournalEntries(companySettings, amount);
            await ProcessLandedCostJournalEntries();
        }

        private async Task ProcessCogsJournalEntries(CompanySettingsDto settings, decimal amount)
        {
            // Once COGS items exist they are reused, so a later change to the parent's total COGS
            // is not picked up on refresh.
            if (CustomerCreditCOGSJournalEntryItemViewModels?.Any() == true)
                return;

            CustomerCreditCOGSJournalEntryItemViewModels = await GetOrCreateJournalEntryItems(
                settings,
                JournalEntryType.CustomerCreditCOGS,
                amount);

            RaisePropertyChanged(() => CustomerCreditCOGSJournalEntryItemViewModels);
        }

        private async Task ProcessLandedCostJournalEntries()
        {
            // An empty collection does not count as loaded, so a refresh looks again for saved
            // landed-cost entries.
            if (CustomerCreditLandedCostJournalEntryItemViewModels?.Any() == true)
                return;

            var existingEntries = ParentViewModel.Model.CustomerCreditJournalEntryItems
                ?.Where(x => x.Type == JournalEntryType.CustomerCreditLandedCost)
                .ToList();

            // Landed-cost items are only mapped from saved entries and never created here; with
            // none saved the grid starts empty.
            CustomerCreditLandedCostJournalEntryItemViewModels = existingEntries?.Any() == true
                ? await MapExistingJournalEntriesToViewModels(existingEntries)
                : new ObservableRangeCollection<JournalEntryItemViewModel>();

            RaisePropertyChanged(() => CustomerCreditLandedCostJournalEntryItemViewModels);
        }

        private async Task<ObservableRangeCollection<JournalEntryItemViewModel>> GetOrCreateJournalEntryItems(
            CompanySettingsDto settings,
            JournalEntryType journalEntryType,
            decimal amount)
        {
            // Saved entries are used only when some match the requested type. For example, if the
            // model holds only landed-cost entries, a new COGS pair is created.
            if (ParentViewModel.Model.CustomerCreditJournalEntryItems?.Any() == true)
            {
                var existingEntries = ParentViewModel.Model.CustomerCreditJournalEntryItems
                    .Where(x => x.Type == journalEntryType);

                if (existingEntries.Any())
                {
                    return await MapExistingJournalEntriesToViewModels(existingEntries);
                }
            }

            return await CreateJournalEntryItems(settings, journalEntryType, amount);
        }

        private async Task<ObservableRangeCollection<JournalEntryItemViewModel>> CreateJournalEntryItems(
            CompanySettingsDto settings,
            JournalEntryType journalEntryType,
            decimal amount)
        {
            // Both entries use the COGS accounts from settings, whatever type is passed in, and
            // both get the same amount. With a total COGS of 150, one credit item of 150 and one
            // debit item of 150 are created, so the pair balances.
            var journalEntryItems = new List<JournalEntryItemViewModel>();

            var creditItem = await CreateJournalEntryItem(
                settings.CreditCustomerCreditCOGSJournalChartOfAccount,
                TransactionType.Credit,
                journalEntryType,
                GetAmountForJournalEntry(settings.CreditCustomerCreditCOGSJournalChartOfAccount, amount));
            journalEntryItems.Add(creditItem);

            var debitItem = await CreateJournalEntryItem(
                settings.DebitCustomerCreditCOGSJournalChartOfAccount,
                TransactionType.Debit,
                journalEntryType,
                GetAmountForJournalEntry(settings.DebitCustomerCreditCOGSJournalChartOfAccount, amount));
            journalEntryItems.Add(debitItem);

            return new ObservableRangeCollection<JournalEntryItemViewModel>(journalEntryItems);
        }

        private async Task<JournalEntryItemViewModel> CreateJournalEntryItem(
            ChartOfAccountShortInfoDto chartOfAccount,
            TransactionType transactionType,
            JournalEntryType journalEntryType,
            decimal? amount)
        {
            // Each item is resolved from the container and given a new model, so created entries
            // are not yet in the parent's saved journal entry list.
            var journalEntryItem = DependencyLocatorBase.DependencyContainer.Resolve<JournalEntryItemViewModel>();

            journalEntryItem.Model = new JournalEntryItemDto
            {
                TransactionType = transactionType,
                ChartOfAccount = chartOfAccount,
                Type = journalEntryType,
                Amount = amount,
            };

            // Setting the parent lets the item reach this object through the journal entry parent
            // interface.
            journalEntryItem.ParentViewModel = this;

            return journalEntryItem;
        }

        private decimal? GetAmountForJournalEntry(ChartOfAccountShortInfoDto chartOfAccount, decimal amount)
        {
            if (chartOfAccount == null)
                return amount;

            return amount;
        }

        private async Task InitJournalEntryGridViewModel()
        {
            // The current grids are kept aside so they can be destroyed after the view has
            // switched to the replacements.
            var oldCogsGridViewModel = _cogsJournalEntryGridViewModel;
            var oldLandedCostGridViewModel = _landedCostJournalEntryGridViewModel;
            COGSJournalEntryGridViewModel = await CreateAndInitializeGridViewModel(
                 CustomerCreditCOGSJournalEntryItemViewModels,
                "COGS");

            LandedCostJournalEntryGridViewModel = await CreateAndInitializeGridViewModel(
                CustomerCreditLandedCostJournalEntryItemViewModels,
                "Landed Cost");

            // Only the COGS grid gets the customer credit's Id and a sync status load; the
            // landed-cost grid gets neither.
            if (COGSJournalEntryGridViewModel != null)
            {
                COGSJournalEntryGridViewModel.Id = ParentViewModel.Model.Id;
                await _syncEntityManager.LoadStatus(COGSJournalEntryGridViewModel);
            }

            // Raised for both grids, because both properties were replaced even when the items did
            // not change.
            RaisePropertyChanged(() => COGSJournalEntryGridViewModel);
            RaisePropertyChanged(() => LandedCostJournalEntryGridViewModel);

            // The replaced grids are destroyed only once the view has the new ones.
            oldCogsGridViewModel?.Destroy();
            oldLandedCostGridViewModel?.Destroy();
        }

        private async Task<JournalEntryGridViewModel> CreateAndInitializeGridViewModel(ObservableRangeCollection<JournalEntryItemViewModel>? journalEntryItems, string title)
        {
            var gridViewModel = DependencyLocatorBase.DependencyContainer.Resolve<JournalEntryGridViewModel>();
            gridViewModel.Title = title;
            // Both grids share this business object type; only the title tells them apart.
            gridViewModel.BusinessObjectType = BusinessObjectType.CustomerCreditJournal;
                
            // Initialize is awaited only when the resolved grid is not already initialized, so it
            // is not run twice.
            if (!gridViewModel.IsInitialized)
                await gridViewModel.Initialize();

            if (journalEntryItems != null)
            {
                // The grid gets its own collection instance holding the same item view models, so
                // adding to or removing from one collection does not change the other. With null
                // items the grid keeps whatever items it started with.
                gridViewModel.JournalEntryItems = new ObservableRangeCollection<JournalEntryItemViewModel>(journalEntryItems);
            }

            return gridViewModel;
        }

        /// <summary>
        /// Public entry that does the same work as RefreshDataInternal, for callers outside the
        /// refresh pipeline.
        /// </summary>
        public async Task RefreshGridData()
        {
            await LoadJournalEntryData();
            await InitJournalEntryGridViewModel();
        }

        protected override void DestroyInternal()
        {
            // The base teardown runs first; the collections are then set to null so a later load
            // would start from scratch.
            base.DestroyInternal();
            
            DestroyJournalEntryItems(CustomerCreditCOGSJournalEntryItemViewModels);
            CustomerCreditCOGSJournalEntryItemViewModels = null;

            DestroyJournalEntryItems(CustomerCreditLandedCostJournalEntryItemViewModels);
            CustomerCreditLandedCostJournalEntryItemViewModels = null;

            _cogsJournalEntryGridViewModel?.Destroy();
            _cogsJournalEntryGridViewModel = null;
            _landedCostJournalEntryGridViewModel?.Destroy();
            _landedCostJournalEntryGridViewModel = null;
        }

        private void DestroyJournalEntryItems(ObservableRangeCollection<JournalEntryItemViewModel>? items)
        {
            if (items != null)
            {
                foreach (var journalEntryItem in items)
                {
                    // Null entries are skipped instead of throwing.
                    journalEntryItem?.Destroy();
                }
            }
        }

        private async Task<ObservableRangeCollection<JournalEntryItemViewModel>> MapExistingJournalEntriesToViewModels(
            IEnumerable<JournalEntryItemDto> existingJournalEntries)
        {
            var journalEntryViewModels = new List<JournalEntryItemViewModel>();

            // Each saved entry keeps its own model object, so edits made through the view model
            // land on the parent's saved entry item.
            foreach (var journalEntryItem in existingJournalEntries)
            {
                var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<JournalEntryItemViewModel>();
                viewModel.Model = journalEntryItem;
                viewModel.ParentViewModel = this;
                journalEntryViewModels.Add(viewModel);
            }

            return new ObservableRangeCollection<JournalEntryItemViewModel>(journalEntryViewModels);
        }

        /// <summary>
        /// Explicit implementation that hands the interface the base class's initialized flag.
        /// </summary>
        bool IJournalEntryParentViewModel.IsInitialized => IsInitialized;
    }
}
