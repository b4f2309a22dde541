/*
 * Gathers account transactions into a single deposit to a chosen account and submits it. Rows
 * reach AccountTransactions in two ways: by ticking items in the base class's list, which arrives
 * through OnItemSelectionChanged, or by adding blank rows by hand in AddTransaction, which are
 * marked IsNew. Changes to the rows are followed by RecalculateTotal, and the account selection
 * together with row errors gates MakeDepositCommand. InitializeInternal preselects an account
 * using the id that InitViewParamsInternal stored, and InitFilterParams narrows the list to the
 * payment ids read from the same view params.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MoreLinq.Extensions;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Enums.ChartOfAccounts;
using OMS.Models.Shared.Extensions;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.ChartOfAccount;
using OMS.Remote.Services.ChartOfAccount;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Customer.DetailedPanels;
using OMS.ViewModels.Dictionary.AccountingTransaction;
using OMS.Core.Providers;
using OMS.Models.Shared.Base;

namespace OMS.ViewModels.Deposit
{
    /// <summary>
    /// The list of transactions on offer comes from the base class (Items, Filter, SelectAll),
    /// while AccountTransactions holds only the rows going into this deposit.
    /// </summary>
    public class MakeDepositEditViewModel : AccountTransactionsListViewModel
    {
        private readonly ChartOfAccountService _chartOfAccountService;
        private readonly DepositService _depositService;
        private readonly MessageDialog _messageDialog;
        private readonly WarehouseService _warehouseService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        /// <summary>
        /// Set from the "Id" view param and read once, in InitializeInternal, to pick the starting
        /// account.
        /// </summary>
        private long? _selectedChartOfAccountId;

        private ChartOfAccountShortInfoDto _selectedChartOfAccount;
        private ObservableRangeCollection<ChartOfAccountShortInfoDto> _chartOfAccounts;

        private ObservableRangeCollection<AccountTransactionListItemViewModel> _accountTransactions;
        private AccountTransactionListItemViewModel _selectedAccountTransaction;
        private decimal? _totalAmount;
        private DateTime? _depositDate;
        /// <summary>
        /// Starts true because AccountTransactions starts empty, and OnItemSelectionChanged keeps
        /// it in step.
        /// </summary>
        private bool _noAccountTransactionItems = true;

        /// <summary>
        /// The same depositService instance is passed to the base constructor twice, in two
        /// parameter positions.
        /// </summary>
        public MakeDepositEditViewModel(ViewParams viewParams, NavigationManager navigationManager, Messenger messenger,
            ChartOfAccountService chartOfAccountService, DepositService depositService, MessageDialog messageDialog,
            CustomerService customerService, WarehouseService warehouseService,
            ITransactionNavigationHelper transactionNavigationHelper, ReportDataSourceService reportDataSourceService,
            DialogHelper dialogHelper, CustomerQuickViewDetailedPanelViewModel customerQuickViewDetailedPanelViewModel, CompanySettingsProvider companySettingsProvider) : base(viewParams,
            depositService, navigationManager, messenger, customerService, warehouseService,
            transactionNavigationHelper, reportDataSourceService, dialogHelper, depositService)
        {
            _chartOfAccountService = chartOfAccountService;
            _depositService = depositService;
            _messageDialog = messageDialog;
            _warehouseService = warehouseService;
            _companySettingsProvider = companySettingsProvider;
            _accountTransactions = new ObservableRangeCollection<AccountTransactionListItemViewModel>();
            _chartOfAccounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>();

            // Held so DestroyInternal can dispose of it and ShowCustomerQuickView can open it for
            // a customer.
            CustomerQuickViewDetailedPanel = customerQuickViewDetailedPanelViewModel;
        }

        /// <summary>
        /// Commands are built through the base GetAsyncCommand/GetCommand helpers, each paired with
        /// its Can* method.
        /// </summary>
        public SimpleAsyncDelegateCommand MakeDepositCommand => GetAsyncCommand(() => MakeDepositCommand, MakeDeposit, CanMakeDeposit);
        public AsyncDelegateCommand<SearchFilterModel> SearchChartOfAccountByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchChartOfAccountByNameCommand, SearchChartOfAccountByName, null);
        public SimpleAsyncDelegateCommand AddTransactionCommand => GetAsyncCommand(() => AddTransactionCommand, AddTransaction, CanAddTransaction);
        public DelegateCommand RemoveTransactionCommand => GetCommand(() => RemoveTransactionCommand, RemoveTransaction, CanRemoveTransaction);
        public DelegateCommand ClearTransactionsCommand => GetCommand(() => ClearTransactionsCommand, ClearTransactions, CanClearTransactions);
        public DelegateCommand ShowCustomerQuickViewCommand => GetCommand<DelegateCommand, long?>(() => ShowCustomerQuickViewCommand, ShowCustomerQuickView, null);

        public CustomerQuickViewDetailedPanelViewModel CustomerQuickViewDetailedPanel { get; set; }

        public decimal? TotalAmount
        {
            get => _totalAmount;
            private set => SetProperty(ref _totalAmount, value);
        }

        public ObservableRangeCollection<ChartOfAccountShortInfoDto> ChartOfAccounts
        {
            get => _chartOfAccounts;
            private set => SetProperty(ref _chartOfAccounts, value);
        }

        public AccountTransactionListItemViewModel SelectedAccountTransaction
        {
            get => _selectedAccountTransaction;
            set => SetProperty(ref _selectedAccountTransaction, value);
        }

        public bool NoAccountTransactionItems
        {
            get => _noAccountTransactionItems;
            private set => SetProperty(ref _noAccountTransactionItems, value);
        }

        public ObservableRangeCollection<AccountTransactionListItemViewModel> AccountTransactions
        {
            get => _accountTransactions;
            set => SetProperty(ref _accountTransactions, value);
        }

        [RequiredRule(Order = 0)]
        public ChartOfAccountShortInfoDto SelectedChartOfAccount
        {
            get => _selectedChartOfAccount;
            set
            {
                // Runs only when the value really changes, so Filter.Id and command state stay as
                // they are when the same account is set again.
                if (SetProperty(() => SelectedChartOfAccount, ref _selectedChartOfAccount, value))
                {
                    // Keeps the base list's filter on the chosen account; clearing the selection
                    // sets Filter.Id to null.
                    Filter.Id = value?.Id;
                    ValidateProperty(value);
                }
            }
        }

        /// <summary>
        /// The screen's one rule is the required deposit-to account; a change re-evaluates whether
        /// the deposit can be made.
        /// </summary>
        private void ValidateProperty(ChartOfAccountShortInfoDto value)
        {
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Valid when a deposit-to account is chosen and no hand-added transaction has errors.
        /// </summary>
        private Task<bool> IsValid()
        {
            return Task.FromResult(SelectedChartOfAccount != null && !AccountTransactions.Where(x => x.IsNew).Any(x => x.HasErrors));
        }

        public DateTime? DepositDate
        {
            get => _depositDate;
            set => SetProperty(ref _depositDate, value);
        }

        public override void OnItemSelectionChanged(AccountTransactionListItemViewModel model)
        {
            // The Contains check stops a row from being added twice when it is selected again,
            // which would count its amount twice in the total.
            if (model.Selected)
            {
                if (!AccountTransactions.Contains(model))
                {
                    AccountTransactions.Add(model);
                }
            }
            else
            {
                AccountTransactions.Remove(model);
            }

            NoAccountTransactionItems = AccountTransactions.Count == 0;
            RecalculateTotal();

            // The base handler runs last, after the deposit rows and total already reflect the
            // change.
            base.OnItemSelectionChanged(model);
        }

        public override void RecalculateTotal()
        {
            // Every row adds its Amount, and new rows also add any NewDepositAmount typed in. For
            // example, saved rows of 100 and 50 plus a new row with Amount 0 and NewDepositAmount
            // 20 give 170, while a new row with no NewDepositAmount adds only its Amount.
            TotalAmount = AccountTransactions.Sum(x => x.Amount) + AccountTransactions.Where(x => x.IsNew && x.NewDepositAmount.HasValue).Sum(x => x.NewDepositAmount.Value);
        }

        protected override void InitViewParamsInternal()
        {
            base.InitViewParamsInternal();
            // Null when no id was passed, and then no account is preselected.
            _selectedChartOfAccountId = ViewParams.Get<long?>("Id");

            if (ViewParams.HasValue<IList<NameDescriptionDto>>("OrderIds"))
            {
                SelectedPayments = ViewParams.Get<IList<NameDescriptionDto>>("OrderIds");
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            // If base setup fails, accounts are not loaded and the failure is passed on.
            var check = await base.InitializeInternal();
            if (!check)
            {
                return false;
            }

            // Loads only the first 15 matches with no name filter; later pages come through
            // SearchChartOfAccountByName.
            ChartOfAccounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(await _chartOfAccountService.SearchByNameWithoutTypeAsync(new ChartOfAccountFilter()
            {
                ChartOfAccountTypes = new[] { DefaultChartOfAccountTypes.UndepositedFunds },
                Skip = 0,
                Take = 15,
                Name = null
            }));

            // An account whose DefaultForType is UndepositedFunds is never preselected, and an id
            // missing from these 15 leaves the selection empty.
            SelectedChartOfAccount = ChartOfAccounts.FirstOrDefault(c => c.Id == _selectedChartOfAccountId && c.DefaultForType != DefaultChartOfAccountTypes.UndepositedFunds);
            return true;
        }

        protected override void InitFilterParams()
        {
            base.InitFilterParams();
            if (SelectedPayments != null)
            {
                // Rows without an Id are dropped. For example, ids 5, null and 9 become PaymentIds
                // [5, 9], and a list made only of null ids leaves Filter untouched.
                if (SelectedPayments.Any(x => x.Id.HasValue))
                {
                    // Filter may still be null here, so one is created before PaymentIds is set.
                    Filter ??= new DepositFilter();
                    Filter.PaymentIds = SelectedPayments.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList();
                }
            }
        }

        protected override async Task<bool> InitWarehouses()
        {
            var companySettings = await _companySettingsProvider.Get();
            // StoreInStore is passed only when the setting is explicitly false; true or null
            // passes null.
            var warehouses = await _warehouseService.GetAllByAllocationType(companySettings.ShowWarehouseTypeStoreInStoreDropdown == false ? WarehouseAllocationType.StoreInStore : null);
            Warehouses = new ObservableRangeCollection<Models.Shared.Warehouse.WarehouseDto>(warehouses);
            return true;
        }

        protected override Task ClearFilter()
        {
            // The payment restriction and its message are cleared before the base reset, so the
            // base class handles a filter with no payment ids.
            Filter.PaymentIds = null;
            SelectedPayments = null;
            PaymentsDepositedMessage = null;
            return base.ClearFilter();
        }

        protected override void DestroyInternal()
        {
            base.DestroyInternal();
            // The panel is destroyed and the reference dropped after base cleanup.
            if (CustomerQuickViewDetailedPanel is not null) { CustomerQuickViewDetailedPanel.Destroy(); CustomerQuickViewDetailedPanel = null; }
        }

        private async Task<bool> SearchChartOfAccountByName(SearchFilterModel accountName)
        {
            var filter = new ChartOfAccountFilter()
            {
                ChartOfAccountTypes = new[] { DefaultChartOfAccountTypes.UndepositedFunds },
                Name = accountName.Search,
                Skip = accountName.Skip,
                Take = accountName.Take,
            };

            var data = await _chartOfAccountService.SearchByNameWithoutTypeAsync(filter);

            // A Skip of 0 starts a new search and replaces the list, and any other Skip appends
            // the next page to what is shown.
            if (filter.Skip == 0)
            {
                ChartOfAccounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(data);
            }
            else
            {
                ChartOfAccounts.AddRange(data);
            }

            // Returns false on an empty page.
            return data.Any();
        }

        private bool CanMakeDeposit()
        {
            // Only hand-added rows are checked for errors; rows picked from the list are not.
            if (AccountTransactions.Where(x => x.IsNew).Any(x => x.HasErrors))
            {
                return false;
            }
            // Besides an account, at least one row of either kind is needed.
            return SelectedChartOfAccount != null && AccountTransactions.Count > 0;
        }
        private async Task<bool> MakeDeposit()
        {
            // Checked again at run time, because the command's CanExecute state may be stale.
            if (await IsValid() == false)
            {
                return false;
            }

            // Deferred query: it is enumerated by Any and again by ToArray.
            var receivablesModels = AccountTransactions.Where(x => x.ReceivableOrPayable).Select(c => new AccountTransactionCustomerDto { AccountTransactionId = c.Id.Value, CustomerId = c.Model.CustomerId, WarehouseId = c.Model.WarehouseId });
            // Holds every row picked from the list, whether or not it is ReceivableOrPayable.
            var savedReceivables = AccountTransactions.Where(x => x.IsNew == false).ToList();
            // Only one of the two prompts is shown per save: the receivables prompt wins when any
            // item is ReceivableOrPayable. Cancelling either prompt aborts before anything is
            // linked or saved. The linked transactions go with the deposit in one request.
            var accountingTransactions = Array.Empty<AccountTransactionCustomerDto>();
            if (receivablesModels.Any())
            {
                if (await _messageDialog.ShowAsync("The receivable transactions of this deposit will be processed automatically. Continue?",
                        MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    accountingTransactions = receivablesModels.ToArray();
                }
                else
                {
                    return false;
                }
            }
            else if (savedReceivables.Count > 0)
            {
                if (await _messageDialog.ShowAsync("The saved transactions of this deposit will be split and linked to their receivables. Continue?",
                        MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    accountingTransactions = savedReceivables.Select(c => new AccountTransactionCustomerDto { AccountTransactionId = c.Id.Value, CustomerId = c.Model.CustomerId, WarehouseId = c.Model.WarehouseId }).ToArray();
                }
                else
                {
                    return false;
                }
            }

            // Saved items and hand-added items each go once into the deposit lines: a saved item as
            // its own transaction, an added one from what was typed in its row.
            // SelectedChartOfAccount is assumed non-null here, which CanMakeDeposit enforces.
            var success = await _depositService.MakeDepositAsync(
                SelectedChartOfAccount.Id.Value,
                accountingTransactions,
                AccountTransactions.Where(x => x.IsNew == false).Select(x => new DepositItemDto { Id = x.Id, Date = x.Date, CustomerId = x.CustomerId, Amount = x.Amount })
                    .Concat(AccountTransactions.Where(x => x.IsNew).Select(x => x.GetDepositModel()))
                    .ToArray(),
                DepositDate);

            // On success the "CashFlowRefresh" flag is added to ViewParams and true is returned.
            if (success)
            {
                ViewParams.Add("CashFlowRefresh", true);
                return true;
            }

            // When the save fails, the owning view is closed and false is returned.
            NavigationManager.CloseOwnerByViewModel(this);

            return false;
        }

        protected override AccountTransactionListItemViewModel MapModel(AccountTransactionListItemDto model)
        {
            // Reuses the row already held in AccountTransactions for this Id and gives it the
            // fresh model, so a reloaded list keeps the same instance, and with it the selection
            // and deposit entry.
            var result = AccountTransactions.SingleOrDefault(c => c.Id == model.Id);

            if (result != null)
            {
                result.Model = model;
            }

            return result ?? base.MapModel(model);
        }

        private bool CanRemoveTransaction()
        {
            return SelectedAccountTransaction != null;
        }

        private void RemoveTransaction()
        {
            // Hand-added rows exist only in AccountTransactions, so they are removed outright.
            // Saved rows are only marked unselected here.
            if (SelectedAccountTransaction.IsNew)
            {
                AccountTransactions.Remove(SelectedAccountTransaction);
            }
            else
            {
                SelectedAccountTransaction.SetSelected(false);
            }

            // Runs for both branches so the total drops at once.
            RecalculateTotal();
        }

        private async Task AddTransaction()
        {
            // Each call resolves a new row instance from the container, and its model is dated
            // now.
            var vm = DependencyLocatorBase.DependencyContainer.Resolve<AccountTransactionListItemViewModel>();
            vm.Model = new AccountTransactionListItemDto { Date = DateTime.Now };
            // Initialize runs before NewDate and ParentViewModel are set on the row.
            await vm.Initialize();
            vm.NewDate = DateTime.Now;
            vm.ParentViewModel = this;

            AccountTransactions.Add(vm);

            RecalculateTotal();
        }

        private bool CanAddTransaction()
        {
            return true;
        }

        private void ClearTransactions()
        {
            // When select-all is on, turning it off is the whole action and items are not
            // deselected one by one.
            if (SelectAll)
            {
                SelectAll = false;
                return;
            }
            // Otherwise every item in the base list is unselected, passing true as the second
            // argument.
            Items.ForEach(x => x.SetSelected(false, true));
        }

        private bool CanClearTransactions()
        {
            // A null collection yields a null comparison, so the command is disabled.
            return AccountTransactions?.Count > 0;
        }

        private void ShowCustomerQuickView(long? customerId)
        {
            // Rows without a customer open no panel.
            if (customerId.HasValue == false)
            {
                return;
            }

            CustomerQuickViewDetailedPanel.Show(customerId.Value);
        }
    }
}
