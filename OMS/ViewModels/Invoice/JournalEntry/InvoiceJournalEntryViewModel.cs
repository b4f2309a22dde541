/*
 * Builds and shows the journal entries for one invoice as two grids, one for cost of goods sold
 * (COGS) and one for landed cost, when the company settings turn invoice journal entries on. On
 * initialize or refresh, LoadJournalEntryData first fills the two item collections. Each
 * collection either wraps the invoice's saved entries of that type or is a new debit and credit
 * pair built from the settings' accounts. InitJournalEntryGridViewModel then builds fresh grid
 * view models from those collections, so it must run after the load. The item view models keep a
 * weak reference back to this view model as their parent.
 */
using MireDex.Client.Utils;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain.Base.Interfaces;
using OMS.Models.Shared.JournalEntry;
using OMS.Models.Shared.Settings;
using OMS.Remote.Services.Invoice;
using OMS.Shared.Common.Enums.JournalEntry;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Invoice.Edit;
using OMS.ViewModels.JournalEntry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Shared.Common;
using OMS.ViewModels.Core.Base;

namespace OMS.ViewModels.Invoice.JournalEntry
{
    /// <summary>
    /// Holds the parent invoice only weakly and owns the item view models and grids it creates,
    /// destroying them in DestroyInternal.
    /// </summary>
    public class InvoiceJournalEntryViewModel : EditViewModel, IJournalEntryParentViewModel
    {
        private ObservableRangeCollection<JournalEntryItemViewModel> _invoiceCOGSJournalEntryItemViewModels;
        private ObservableRangeCollection<JournalEntryItemViewModel> _invoiceLandedCostJournalEntryItemViewModels;
        private JournalEntryGridViewModel _cogsJournalEntryGridViewModel;
        private JournalEntryGridViewModel _landedCostJournalEntryGridViewModel;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly InvoiceService _invoiceService;
        private readonly SyncEntityManager _syncEntityManager;
        private WeakReferenceEx<InvoiceViewModel> _parentViewModel;

        public InvoiceJournalEntryViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            CompanySettingsProvider companySettingsProvider,
            InvoiceService invoiceService,
            SyncEntityManager syncEntityManager
            ) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _companySettingsProvider = companySettingsProvider;
            _invoiceService = invoiceService;
            _syncEntityManager = syncEntityManager;
        }

        /// <summary>
        /// Returns null if no parent was set or the invoice view model has been collected;
        /// LoadJournalEntryData checks for that before doing anything.
        /// </summary>
        public InvoiceViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<InvoiceViewModel>(value);
        }

        public JournalEntryGridViewModel COGSJournalEntryGridViewModel
        {
            get => _cogsJournalEntryGridViewModel;
            private set => _cogsJournalEntryGridViewModel = value;
        }

        public JournalEntryGridViewModel LandedCostJournalEntryGridViewModel
        {
            get => _landedCostJournalEntryGridViewModel;
            private set => _landedCostJournalEntryGridViewModel = value;
        }

        public ObservableRangeCollection<JournalEntryItemViewModel> InvoiceCOGSJournalEntryItemViewModels
        {
            get => _invoiceCOGSJournalEntryItemViewModels;
            private set => _invoiceCOGSJournalEntryItemViewModels = value;
        }

        public ObservableRangeCollection<JournalEntryItemViewModel> InvoiceLandedCostJournalEntryItemViewModels
        {
            get => _invoiceLandedCostJournalEntryItemViewModels;
            private set => _invoiceLandedCostJournalEntryItemViewModels = value;
        }

        /// <summary>
        /// Loads the data before building the grids, because the grids copy whatever item
        /// collections exist at that moment.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            await LoadJournalEntryData();
            await InitJournalEntryGridViewModel();

            return true;
        }

        protected override async Task RefreshDataInternal(bool externalRefresh = false)
        {
            await LoadJournalEntryData();
            await InitJournalEntryGridViewModel();
        }

        /// <summary>
        /// Does nothing unless UseInvoiceJournalEntry is on and the parent invoice has an Id, so a
        /// new, unsaved invoice gets no entries.
        /// </summary>
        private async Task LoadJournalEntryData()
        {
            var settings = await _companySettingsProvider.Get();
            if (settings.UseInvoiceJournalEntry && ParentViewModel?.Model?.Id != null)
            {
                // Stays 0 unless a new landed cost pair may be needed. When saved LandedCost
                // entries exist they are mapped as they are and this amount is not used.
                decimal invoiceLandedCosts = 0;
                // The service is called only when no landed cost items are loaded yet and the
                // invoice has no saved LandedCost entries, which avoids a server round trip on
                // refresh.
                if (InvoiceLandedCostJournalEntryItemViewModels == null || !InvoiceLandedCostJournalEntryItemViewModels.Any())
                {
                    if (ParentViewModel.Model.InvoiceJournalEntryItems == null || !ParentViewModel.Model.InvoiceJournalEntryItems.Any(x => x.Type == JournalEntryType.LandedCost))
                    {
                        invoiceLandedCosts = await _invoiceService.LoadInvoiceLandedCostAmount(ParentViewModel.Model.Id.Value);
                    }
                }

                // A null TotalCogs becomes 0, so the debit and credit lines are still created with
                // a zero amount.
                await ProcessCogsJournalEntries(settings, ParentViewModel.Model.TotalCogs ?? 0);
                await ProcessLandedCostJournalEntries(settings, invoiceLandedCosts);
            }
        }

        /// <summary>
        /// Once the collection holds any item, later refreshes keep it as it is. Only
        /// DestroyInternal, which sets it to null, lets a reload rebuild it.
        /// </summary>
        private async Task ProcessCogsJournalEntries(CompanySettingsDto settings, decimal amount)
        {
            if (InvoiceCOGSJournalEntryItemViewModels?.Any() == true)
                return;

            InvoiceCOGSJournalEntryItemViewModels = await GetOrCreateJournalEntryItems(settings, JournalEntryType.COGS, amount);
            RaisePropertyChanged(() => InvoiceCOGSJournalEntryItemViewModels);
        }

        private async Task ProcessLandedCostJournalEntries(CompanySettingsDto settings, decimal amount)
        {
            if (InvoiceLandedCostJournalEntryItemViewModels?.Any() == true)
                return;

            InvoiceLandedCostJournalEntryItemViewModels = await GetOrCreateJournalEntryItems(settings, JournalEntryType.LandedCost, amount);
            RaisePropertyChanged(() => InvoiceLandedCostJournalEntryItemViewModels);
        }

        /// <summary>
        /// Saved entries of the requested type win over new ones. For example, if the invoice has
        /// two saved COGS entries and no LandedCost entries, COGS maps those two and landed cost
        /// gets a new pair.
        /// </summary>
        private async Task<ObservableRangeCollection<JournalEntryItemViewModel>> GetOrCreateJournalEntryItems(
            CompanySettingsDto settings, JournalEntryType journalEntryType, decimal amount)
        {
            if (ParentViewModel.Model.InvoiceJournalEntryItems?.Any() == true)
            {
                var existingEntries = ParentViewModel.Model.InvoiceJournalEntryItems
                    .Where(x => x.Type == journalEntryType);

                if (existingEntries.Any())
                {
                    return await MapExistingJournalEntriesToViewModels(existingEntries);
                }
            }

            return await CreateJournalEntryItems(settings, journalEntryType, amount);
        }

        /// <summary>
        /// Always returns exactly two items, debit first and then credit, both given the same
        /// amount. A TotalCogs of 150 gives a 150 debit on DebitJournalChartOfAccount and a 150
        /// credit on CreditJournalChartOfAccount.
        /// </summary>
        private async Task<ObservableRangeCollection<JournalEntryItemViewModel>> CreateJournalEntryItems(
            CompanySettingsDto settings, JournalEntryType journalEntryType, decimal amount)
        {
            var journalEntryItems = new List<JournalEntryItemViewModel>();

            var debitEntry = await CreateJournalEntryItem(
                settings.DebitJournalChartOfAccount,
                TransactionType.Debit,
                journalEntryType,
                GetAmountForJournalEntry(settings.DebitJournalChartOfAccount, amount)
            );
            journalEntryItems.Add(debitEntry);

            var creditEntry = await CreateJournalEntryItem(
                settings.CreditJournalChartOfAccount,
                TransactionType.Credit,
                journalEntryType,
                GetAmountForJournalEntry(settings.CreditJournalChartOfAccount, amount)
            );
            journalEntryItems.Add(creditEntry);

            return new ObservableRangeCollection<JournalEntryItemViewModel>(journalEntryItems);
        }

        private async Task<JournalEntryItemViewModel> CreateJournalEntryItem(
            Models.Shared.ChartOfAccount.ChartOfAccountShortInfoDto chartOfAccount,
            TransactionType transactionType,
            JournalEntryType journalEntryType,
            decimal? amount)
        {
            // Each item is a new instance from the container, with this view model as its parent
            // so it can query IsInitialized through the interface.
            var journalEntryItemViewModel = DependencyContainer.Resolve<JournalEntryItemViewModel>();
            journalEntryItemViewModel.Model = new JournalEntryItemDto
            {
                TransactionType = transactionType,
                ChartOfAccount = chartOfAccount,
                Type = journalEntryType,
                Amount = amount
            };
            journalEntryItemViewModel.ParentViewModel = this;

            return journalEntryItemViewModel;
        }

        private decimal? GetAmountForJournalEntry(Models.Shared.ChartOfAccount.ChartOfAccountShortInfoDto chartOfAccount, decimal amount)
        {
            if (chartOfAccount == null)
            {
                return amount;
            }

            return amount;
        }

        /// <summary>
        /// Makes new grid view models on every call and destroys the old ones once replaced.
        /// </summary>
        private async Task InitJournalEntryGridViewModel()
        {
            // The old grids are captured before they are replaced, so they can be destroyed only
            // after bindings have been told about the new ones.
            var oldCogsGridViewModel = COGSJournalEntryGridViewModel;
            var oldLandedCostGridViewModel = LandedCostJournalEntryGridViewModel;
            COGSJournalEntryGridViewModel = await CreateAndInitializeGridViewModel(
                InvoiceCOGSJournalEntryItemViewModels, "COGS");
            LandedCostJournalEntryGridViewModel = await CreateAndInitializeGridViewModel(
                InvoiceLandedCostJournalEntryItemViewModels, "Landed Cost");
            // Only the COGS grid gets the invoice Id and a sync status load; the landed cost grid
            // is left without either.
            if (COGSJournalEntryGridViewModel != null)
            {
                COGSJournalEntryGridViewModel.Id = ParentViewModel.Model.Id;
                await _syncEntityManager.LoadStatus(COGSJournalEntryGridViewModel);
            }
            
            // Both notifications are raised even when a grid is unchanged in content, since every
            // call produces new instances.
            RaisePropertyChanged(() => COGSJournalEntryGridViewModel);
            RaisePropertyChanged(() => LandedCostJournalEntryGridViewModel);

            oldCogsGridViewModel?.Destroy();
            oldLandedCostGridViewModel?.Destroy();
        }

        private async Task<JournalEntryGridViewModel> CreateAndInitializeGridViewModel(
            ObservableRangeCollection<JournalEntryItemViewModel> journalEntryItems, string title)
        {
            // Initialize runs only when the resolved instance is not yet initialized, so the item
            // collection is assigned to a ready grid.
            var gridViewModel = DependencyContainer.Resolve<JournalEntryGridViewModel>();
            gridViewModel.Title = title;
            gridViewModel.BusinessObjectType = BusinessObjectType.InvoiceJournal;

            if (!gridViewModel.IsInitialized)
                await gridViewModel.Initialize();

            // With a null source the grid keeps whatever JournalEntryItems it had after
            // Initialize. Otherwise it gets a new collection holding the same item view models.
            if (journalEntryItems != null)
            {
                gridViewModel.JournalEntryItems = new ObservableRangeCollection<JournalEntryItemViewModel>(journalEntryItems);
            }

            return gridViewModel;
        }

        /// <summary>
        /// Refresh journal entry data
        /// </summary>
        public async Task RefreshGridData()
        {
            await LoadJournalEntryData();
            await InitJournalEntryGridViewModel();
        }

        /// <summary>
        /// Destroys the item view models before the grids that display them. It then sets each
        /// reference to null so a later load starts from empty collections.
        /// </summary>
        protected override void DestroyInternal()
        {
            base.DestroyInternal();

            DestroyJournalEntryItems(InvoiceCOGSJournalEntryItemViewModels);
            InvoiceCOGSJournalEntryItemViewModels = null;

            DestroyJournalEntryItems(InvoiceLandedCostJournalEntryItemViewModels);
            InvoiceLandedCostJournalEntryItemViewModels = null;

            _cogsJournalEntryGridViewModel?.Destroy();
            _cogsJournalEntryGridViewModel = null;

            _landedCostJournalEntryGridViewModel?.Destroy();
            _landedCostJournalEntryGridViewModel = null;
        }

        /// <summary>
        /// Accepts a null collection and skips null entries.
        /// </summary>
        private void DestroyJournalEntryItems(ObservableRangeCollection<JournalEntryItemViewModel> items)
        {
            if (items != null)
            {
                foreach (var item in items)
                {
                    item?.Destroy();
                }
            }
        }

        /// <summary>
        /// Wraps each saved DTO in its own item view model and uses the DTO itself as the model, so
        /// changes through the view model reach the invoice's entry.
        /// </summary>
        private async Task<ObservableRangeCollection<JournalEntryItemViewModel>> MapExistingJournalEntriesToViewModels(
            IEnumerable<JournalEntryItemDto> existingJournalEntries)
        {
            var journalEntryItemViewModels = new List<JournalEntryItemViewModel>();

            foreach (var item in existingJournalEntries)
            {
                var journalEntryItem = DependencyContainer.Resolve<JournalEntryItemViewModel>();

                journalEntryItem.Model = item;
                journalEntryItem.ParentViewModel = this;

                journalEntryItemViewModels.Add(journalEntryItem);
            }

            return new ObservableRangeCollection<JournalEntryItemViewModel>(journalEntryItemViewModels);
        }

        #region IJournalEntryParentViewModel Implementation

        /// <summary>
        /// Exposes the base view model's IsInitialized to item view models that see this only
        /// through IJournalEntryParentViewModel.
        /// </summary>
        bool IJournalEntryParentViewModel.IsInitialized => IsInitialized;

        #endregion
    }
}
