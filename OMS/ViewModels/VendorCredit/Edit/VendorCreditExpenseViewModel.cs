/*
 * Backs one expense line of a vendor credit, reading and writing a VendorCreditExpenseModel
 * through the base Model. The account and customer pickers page through remote searches. A filter
 * with Skip 0 replaces the bound list, and later pages are appended to it. Choosing an account on
 * the trailing blank row turns that row into a real line and asks the parent view model to add a
 * new blank row. Every Amount assignment asks the parent to recompute its total, and Initialize
 * fills the billable flag and the linked expense names once the base initialization has run.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.VendorCredit;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.View.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using OMS.ViewModels.Core.Attributes;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.Customer;

namespace OMS.ViewModels.VendorCredit.Edit
{
    public class VendorCreditExpenseViewModel : EditViewModel<VendorCreditExpenseModel>
    {
        private readonly ChartOfAccountProvider _chartOfAccountProvider;
        private readonly CustomerService _customerService;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly VendorLinkedExpensesService _vendorLinkedExpensesService;
        private readonly MessageDialog _messageDialog;
        /// <summary>
        /// True while this row is the blank placeholder at the end of the list; it is cleared the
        /// first time an account is chosen.
        /// </summary>
        private bool _isEmptyItem;
        private ObservableRangeCollection<CustomerShortDto> _customers;
        private ObservableRangeCollection<ChartOfAccountShortInfoDto> _accounts;
        private bool _isBillableAccount;
        /// <summary>
        /// The getter yields null until a parent has been assigned, which is why calls on
        /// ParentViewModel go through the null-conditional operator.
        /// </summary>
        private WeakReferenceEx<VendorCreditViewModel> _parentViewModel;
        private bool _hasLinkedExpenses;
        private IList<string> _linkedExpenses;

        public VendorCreditExpenseViewModel(
            ChartOfAccountProvider chartOfAccountProvider,
            CustomerService customerService,
            NavigationExplorer navigationExplorer,
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            VendorLinkedExpensesService vendorLinkedExpensesService,
            MessageDialog messageDialog) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _chartOfAccountProvider = chartOfAccountProvider;
            _customerService = customerService;
            _navigationExplorer = navigationExplorer;
            _vendorLinkedExpensesService = vendorLinkedExpensesService;
            _messageDialog = messageDialog;
        }

        public AttentionNeededReasonDto AttentionNeededReason => Model.AttentionNeededReason;

        /// <summary>
        /// True whenever the model carries an attention reason; the user name and date beside it
        /// are read from the model as well.
        /// </summary>
        public bool HasAttentionNeeded => AttentionNeededReason != null;

        public string AttentionNeededUserName => Model.AttentionNeededUserName;

        public DateTime? AttentionNeededCreatedDate => Model.AttentionNeededCreatedDate;

        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand
        {
            get
            {
                return GetAsyncCommand(() => SearchCustomersByNameCommand,
                    SearchCustomersByName);
            }
        }

        public DelegateCommand AddNewCustomerCommand
        {
            get
            {
                return GetCommand<DelegateCommand, string>(() => AddNewCustomerCommand,
                    AddNewCustomer);
            }
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchAccountByNameCommand
        {
            get
            {
                return GetAsyncCommand(() => SearchAccountByNameCommand,
                    SearchAccountByName);
            }
        }

        public VendorCreditViewModel ParentViewModel
        {
            get { return _parentViewModel?.Target; }
            set { _parentViewModel = new WeakReferenceEx<VendorCreditViewModel>(value); }
        }

        public ObservableRangeCollection<ChartOfAccountShortInfoDto> Accounts { get => _accounts; set => _accounts = value; }

        public ObservableRangeCollection<CustomerShortDto> Customers { get => _customers; set => _customers = value; }

        public bool IsEmptyItem { get => _isEmptyItem; set { _isEmptyItem = value; RaisePropertyChanged(() => IsEmptyItem); } }

        public bool HasLinkedExpenses { get => _hasLinkedExpenses; set => _hasLinkedExpenses = value; }

        public IList<string> LinkedExpenses { get => _linkedExpenses; set => _linkedExpenses = value; }

        /// <summary>
        /// Account and Amount are both required and checked at the same validation order. An account
        /// given to the blank row makes it a line, and a new blank row follows it.
        /// </summary>
        [RequiredRule(Order = 0)]
        public ChartOfAccountShortInfoDto ChartOfAccount
        {
            get => Model.ChartOfAccount;
            set
            {
                // Both conditions must hold: SetProperty must report a change and the row must be
                // the blank one. Reselecting the same account, or editing an existing line, adds
                // no row.
                if (SetProperty(() => ChartOfAccount, () => Model.ChartOfAccount, Model, value) && IsEmptyItem)
                {
                    IsEmptyItem = false;
                    // A property setter cannot await, so the task that adds the new blank row is
                    // started and left to run with Forget.
                    ParentViewModel?.AddNewEmptyExpence().Forget();
                }
            }
        }

        /// <summary>
        /// Unlike the other model-backed properties, this setter writes the model and raises the
        /// change on every assignment, even for the same customer.
        /// </summary>
        public CustomerShortDto Customer { get => Model.Customer; set { Model.Customer = value; RaisePropertyChanged(() => Customer); } }

        [RequiredRule(Order = 0)]
        public decimal? Amount { get => Model.Amount; set { SetProperty(() => Amount, () => Model.Amount, Model, value); ParentViewModel?.UpdateTotal(); } }

        public string Memo { get => Model.Memo; set => SetProperty(() => Memo, () => Model.Memo, Model, value); }

        public bool IsBillableAccount { get => _isBillableAccount; set => _isBillableAccount = value; }

        public bool Billable => Model.Billable;

        public override async Task Initialize()
        {
            // The base initialization runs first, and only afterwards are ChartOfAccount and
            // Model.LinkedExpenses read below.
            await InitializeInternal();

            // With no account chosen, the billable flag keeps its default of false.
            if (ChartOfAccount != null)
            {
                IsBillableAccount = _chartOfAccountProvider.IsBillable(ChartOfAccount);
            }

            // A null list from the model becomes an empty one, so Any() has a list to check and
            // HasLinkedExpenses comes out false.
            LinkedExpenses = Model.LinkedExpenses ?? new List<string>();
            HasLinkedExpenses = LinkedExpenses.Any();
        }

        /// <summary>
        /// Queries the expense items for this row's Id, optionally narrowed by name, and keeps only
        /// the names of items flagged IsSelected. The result replaces LinkedExpenses rather than
        /// merging with it.
        /// </summary>
        public async void SearchExpenses(string itemName = default)
        {
            var expenseItems = await _vendorLinkedExpensesService
                .SearchExpenseItemsByName(itemName, Id);

            LinkedExpenses = expenseItems
                .Where(x => x.IsSelected)
                .Select(x => x.Name)
                .ToList();

            HasLinkedExpenses = LinkedExpenses.Any();
        }

        private async Task<bool> SearchAccountByName(SearchFilterModel filter)
        {
            var accounts = await _chartOfAccountProvider.SearchByName(filter);
            // Skip 0 marks a first page, so the list is replaced and announced. Any later page is
            // appended to the existing list, which an earlier Skip 0 call must have created.
            if (filter.Skip == 0)
            {
                Accounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(accounts);
                RaisePropertyChanged(() => Accounts);
            }
            else
            {
                Accounts.AddRange(accounts);
            }

            // Returns whether this page held any accounts, so an empty page yields false.
            return accounts.Any();
        }

        private void AddNewCustomer(string customerName)
        {
            // These values go into ViewParams before the quick-add window opens: the typed name,
            // the InputParameter flag and CompanyType.Unknown.
            ViewParams["AddNewSearch"] = customerName;
            ViewParams["InputParameter"] = true;
            ViewParams["OrderType"] = CompanyType.Unknown;

            DialogResult result = _navigationExplorer.ShowQuickAddCustomerWindow();
            // Only a dialog result of true is handled; false or null leaves the customer
            // unchanged. A returned customer without an Id is ignored as well.
            if (result.Result.HasValue
                && result.Result.Value)
            {
                CustomerShortDto customer = result.GetOutputResult<CustomerShortDto>();
                if (customer?.Id == null)
                {
                    return;
                }

                // The new customer goes to the top of the current list, which a prior search must
                // have created, and is then selected.
                Customers.Insert(0, customer);

                Customer = customer;
            }
        }

        private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
        {
            var customers = await _customerService.SearchCustomersByName(
                filter,
                false
                );

            // The same paging rule as the account search applies: Skip 0 replaces and announces
            // Customers, and any other Skip appends to the list a first page built.
            if (filter.Skip == 0)
            {
                Customers = new ObservableRangeCollection<CustomerShortDto>(customers);
                RaisePropertyChanged(() => Customers);
            }
            else
            {
                Customers.AddRange(customers);
            }

            // Returns true when the page held at least one customer.
            return customers.Any();
        }
    }
}
