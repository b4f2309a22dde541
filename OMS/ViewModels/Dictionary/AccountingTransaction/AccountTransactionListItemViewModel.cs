/*
 * Backs one row of an account transaction list. The row shows fields read from the wrapped
 * AccountTransactionListItemDto and also holds inputs for a new deposit: a customer or a vendor, a
 * payment method, a chart-of-accounts entry, a date and an amount. The row reaches its parent list
 * through ParentViewModel. Amount edits make the parent recalculate its total, selection changes
 * are reported to the parent, and command-state refreshes are passed up to it. The three search
 * commands load pages into the picker collections, and GetDepositModel turns the filled-in inputs
 * into a DepositItemDto. LoadSourceDocument opens the document the row came from.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.ChartOfAccount;
using OMS.Remote.Services.Customer;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.ChartOfAccounts;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter.ChartOfAccount;
using OMS.Models.Shared.Vendor;
using OMS.Utils.Helpers.Messenger;
using OMS.Models.Shared.Enums.Payment;
using OMS.Models.Shared.Filter.Vendor;
using OMS.Models.Shared.Settings;
using OMS.Shared.Common.Enums;


namespace OMS.ViewModels.Dictionary.AccountingTransaction
{
    public class AccountTransactionListItemViewModel
        : EditViewModel<AccountTransactionListItemDto>, IBaseListItemModel
    {
        public AccountTransactionListItemViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationExplorer navigationExplorer,
            Utils.Helpers.Messenger.Messenger messenger, NavigationManager navigationManager,
            CustomerService customerService, VendorService vendorService,
            ChartOfAccountService chartOfAccountService, CompanySettingsProvider companySettingsProvider,
            ITransactionNavigationHelper transactionNavigationHelper)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _navigationExplorer = navigationExplorer;
            _customerService = customerService;
            _vendorService = vendorService;
            _chartOfAccountService = chartOfAccountService;

            _companySettingsProvider = companySettingsProvider;
            _transactionNavigationHelper = transactionNavigationHelper;
        }

        private bool _selected;

        /// <summary>
        /// Holds the parent list through WeakReferenceEx rather than a direct field;
        /// ParentViewModel reads it back through Target.
        /// </summary>
        private WeakReferenceEx<AccountTransactionsListViewModel> _parentViewModel;

        private ObservableRangeCollection<CustomerShortDto> _customers;

        private CustomerShortDto _selectedCustomer;

        private ObservableRangeCollection<VendorListDto> _vendors;

        private VendorListDto _vendor;

        private ObservableRangeCollection<ChartOfAccountShortInfoDto> _chartOfAccounts;
        private ChartOfAccountShortInfoDto _selectedChartOfAccount;

        private readonly CompanySettingsProvider _companySettingsProvider;

        private readonly ITransactionNavigationHelper _transactionNavigationHelper;

        private readonly NavigationExplorer _navigationExplorer;
        private readonly CustomerService _customerService;
        private readonly VendorService _vendorService;
        private readonly ChartOfAccountService _chartOfAccountService;
        /// <summary>
        /// These three fields and the selected customer, vendor and account hold the new-deposit
        /// inputs that GetDepositModel reads; they are not written back into Model.
        /// </summary>
        private PaymentMethodType? _selectedPaymentMethod;
        private decimal? _newDepositAmount;
        private DateTime? _newDate;


        #region Commands

        /// <summary>
        /// Opens the row's source document; LoadSourceDocument chooses the screen from
        /// Model.DocumentType.
        /// </summary>
        public DelegateCommand LoadSourceDocumentCommand
            => GetCommand(() => LoadSourceDocumentCommand, LoadSourceDocument);

        /// <summary>
        /// Each search command pages its results: a filter with Skip 0 starts a new list, and a
        /// higher Skip appends to the list already loaded.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand
            => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCustomersByNameCommand, SearchCustomersByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand
            => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchVendorsByNameCommand, SearchVendorsByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchChartOfAccountByNameCommand
          => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchChartOfAccountByNameCommand, SearchChartOfAccountByName);

        #endregion Commands

        #region Properties

        public ObservableRangeCollection<CustomerShortDto> Customers
        {
            get => _customers;
            set
            {
                _customers = value;
                RaisePropertyChanged(() => Customers);
            }
        }

        /// <summary>
        /// Customer and vendor are either-or. RequiredRule on SelectedCustomer is skipped once a
        /// vendor is chosen, and the vendor's rule is skipped once a customer is chosen, so at
        /// least one of them must be set. For example, with only a customer picked,
        /// IsDisableVendorValidation is true and the empty vendor gives no error.
        /// </summary>
        public bool IsDisableCustomerValidation
        {
            get => SelectedVendor != null;
        }

        public bool IsDisableVendorValidation
        {
            get => SelectedCustomer != null;
        }
        [RequiredRule(IsDisableValidationProperty = "IsDisableCustomerValidation")]
        public CustomerShortDto SelectedCustomer
        {
            get => _selectedCustomer;
            set
            {
                // Choosing a customer changes whether the vendor rule applies, so the vendor is
                // validated again to clear or restore its error, and command state is refreshed up
                // to the parent.
                if (SetProperty(() => SelectedCustomer, ref _selectedCustomer, value))
                {
                    Validate(() => SelectedVendor);
                    RaiseCanExecuteChanged();
                }
            }
        }

        [RequiredRule]
        public PaymentMethodType? SelectedPaymentMethod
        {
            get => _selectedPaymentMethod;
            set => SetProperty(() => SelectedPaymentMethod, ref _selectedPaymentMethod, value);
        }

        public ObservableRangeCollection<VendorListDto> Vendors
        {
            get => _vendors;
            set
            {
                _vendors = value;
                RaisePropertyChanged(() => Vendors);
            }
        }

        [RequiredRule(IsDisableValidationProperty = "IsDisableVendorValidation")]
        public VendorListDto SelectedVendor
        {
            get => _vendor;
            set
            {
                if (SetProperty(() => SelectedVendor, ref _vendor, value))
                {
                    // Mirrors the customer setter: a vendor choice can lift the customer's
                    // required error, so the customer is validated again.
                    Validate(() => SelectedCustomer);
                    RaiseCanExecuteChanged();
                }
            }
        }

        public ObservableRangeCollection<ChartOfAccountShortInfoDto> ChartOfAccounts
        {
            get => _chartOfAccounts;
            set
            {
                _chartOfAccounts = value;
                RaisePropertyChanged(() => ChartOfAccounts);
            }
        }

        [RequiredRule]
        public ChartOfAccountShortInfoDto SelectedChartOfAccount
        {
            get => _selectedChartOfAccount;
            set => SetProperty(() => SelectedChartOfAccount, ref _selectedChartOfAccount, value);
        }

        /// <summary>
        /// False when no account is chosen; otherwise true only for the Accounts Receivable and
        /// Accounts Payable types.
        /// </summary>
        public bool ReceivableOrPayable
        {
            get
            {
                if (SelectedChartOfAccount == null)
                    return false;

                return SelectedChartOfAccount.AccountType == DefaultAccountTypes.AccountsReceivable ||
                       SelectedChartOfAccount.AccountType == DefaultAccountTypes.AccountsPayable;
            }
        }

        [RequiredRule]
        public DateTime? NewDate
        {
            get => _newDate;
            set => SetProperty(() => NewDate, ref _newDate, value);
        }

        [RequiredRule]
        public decimal? NewDepositAmount
        {
            get => _newDepositAmount;
            set
            {
                // Runs only when SetProperty reports a change, so the parent recalculates its
                // total only after a real amount edit.
                if (SetProperty(() => NewDepositAmount, ref _newDepositAmount, value))
                {
                    ParentViewModel?.RecalculateTotal();
                }
            }
        }

        public AccountTransactionsListViewModel ParentViewModel
        {
            // Returns null if no parent was ever assigned, so callers use ?. on it.
            get => _parentViewModel?.Target;

            set => _parentViewModel = new WeakReferenceEx<AccountTransactionsListViewModel>(value);
        }

        public long? Id
        {
            get => Model.Id;
            // Writes straight into the wrapped Model, so assigning an Id also changes IsNew.
            set => Model.Id = value;
        }

        public bool IsNew => Id == null;

        /// <summary>
        /// The setter goes through SetSelected with raise left true, so setting Selected always
        /// reports the change to the parent list.
        /// </summary>
        public bool Selected { get => _selected; set => SetSelected(value); }

        public string DocumentName => Model.DocumentName;

        public DateTime Date => Model.Date;

        public string WarehouseName => Model.WarehouseName;

        public decimal Amount => Model.Amount;

        public long? DocumentId => Model.DocumentId;

        public BusinessObjectType DocumentType => Model.DocumentType;

        public string CheckNumber => Model.CheckNumber;

        public string Customer => Model.Customer;

        public long? CustomerId => Model.CustomerId;

        /// <summary>
        /// Casts Model.CardType to the payment CreditCardTypes enum; a null card type stays null.
        /// </summary>
        public Models.Shared.Enums.Payment.CreditCardTypes? CardType => (Models.Shared.Enums.Payment.CreditCardTypes?)Model.CardType;

        public IList<OMS.Models.Shared.Base.NameDto> AppliedDocuments => Model.AppliedDocuments;

        #endregion Properties

        #region AsyncCommands

        private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
        {
            // Company settings are read before each search because they decide whether customer
            // display names are returned.
            var setting = await _companySettingsProvider.Get();

            var result = await _customerService
                .SearchCustomersByName(filter, true,
                    returnCustomerDisplayName: setting.ShowCustomerDisplayNameOnOrders);

            // Skip 0 means a fresh search, so the collection is replaced. For example, a second
            // page with Skip 50 leaves the first 50 rows and appends the new ones with AddRange.
            if (filter.Skip == 0)
            {
                Customers = new ObservableRangeCollection<CustomerShortDto>(result);
            }
            else
            {
                Customers.AddRange(result);
            }

            // Reports whether this page returned any rows; an empty page gives false.
            return result.Any();
        }

        private async Task<bool> SearchVendorsByName(SearchFilterModel filter)
        {
            // The name filter is built with ActiveState.All, so the vendor search does not filter
            // on active state.
            var result = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter(), ActiveState.All));

            if (filter.Skip == 0)
            {
                Vendors = new ObservableRangeCollection<VendorListDto>(result);
            }
            else
            {
                Vendors.AddRange(result);
            }

            return result.Any();
        }

        private async Task<bool> SearchChartOfAccountByName(SearchFilterModel accountName)
        {
            // The account type follows the counterparty: with a customer chosen, only Accounts
            // Receivable accounts are searched. Otherwise only Accounts Payable accounts are
            // searched, and this includes the case where neither a customer nor a vendor is set.
            // Paging values are copied from the incoming search model.
            var filter = new ChartOfAccountFilter
            {
                Types = new List<DefaultAccountTypes>() { SelectedCustomer != null ? DefaultAccountTypes.AccountsReceivable : DefaultAccountTypes.AccountsPayable },
                Name = accountName.Search,
                Skip = accountName.Skip,

                Take = accountName.Take
            };

            var result = await _chartOfAccountService.SearchByNameWithTypes(filter);

            // Tests Skip on the new ChartOfAccountFilter, which holds the value copied from
            // accountName.Skip.
            if (filter.Skip == 0)
            {
                ChartOfAccounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(result);
            }
            else
            {
                ChartOfAccounts.AddRange(result);
            }

            return result.Any();
        }

        #endregion

        /// <summary>
        /// Expects NewDate, SelectedPaymentMethod and NewDepositAmount to be set, as their
        /// RequiredRule attributes demand; reading .Value on a null one throws
        /// InvalidOperationException. The customer, vendor and account ids pass through as null
        /// when nothing is chosen.
        /// </summary>
        public DepositItemDto GetDepositModel()
        {

            return new DepositItemDto
            {
                Date = NewDate!.Value,
                VendorId = SelectedVendor?.Id,
                CustomerId = SelectedCustomer?.Id,
                PaymentMethod = SelectedPaymentMethod!.Value,
                ChartOfAccountFromId = SelectedChartOfAccount?.Id,
                Amount = NewDepositAmount!.Value
            };
        }

        #region Methods

        /// <summary>
        /// A row's checks decide whether its list can act (Make Deposit reads the added rows' errors), so the list re-checks too.
        /// </summary>
        public override void RaiseCanExecuteChanged()
        {
            base.RaiseCanExecuteChanged();
            ParentViewModel?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// With raise false, the row updates its own Selected state and notification without
        /// calling OnItemSelectionChanged, so the parent can set rows itself without being called
        /// back.
        /// </summary>
        public void SetSelected(bool value, bool raise = true)
        {
            _selected = value;
            RaisePropertyChanged(() => Selected);

            if (raise)
                ParentViewModel.OnItemSelectionChanged(this);
        }

        private void LoadSourceDocument()
        {
            // Several document types open one shared screen. Estimate, LeadQoute and Prospect all
            // open as an Estimate. The sale return types open as SaleReturn, Repair and Return
            // open as Repair, and the purchase order types open as PurchaseOrder.
            switch (Model.DocumentType)
            {
                case BusinessObjectType.Estimate:
                case BusinessObjectType.LeadQoute:
                case BusinessObjectType.Prospect:
                    _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Estimate, DocumentId);
                    break;
                case BusinessObjectType.SaleReturn:
                case BusinessObjectType.OnlineSaleReturn:
                    _transactionNavigationHelper.OpenTransaction(BusinessObjectType.SaleReturn, DocumentId);
                    break;
                case BusinessObjectType.Job:
                    _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Job, DocumentId);
                    break;
                case BusinessObjectType.Invoice:
                    _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Invoice, DocumentId);
                    break;
                case BusinessObjectType.Repair:
                case BusinessObjectType.Return:
                    _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Repair, DocumentId);
                    break;
                case BusinessObjectType.Voucher:
                    _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Voucher, DocumentId);
                    break;
                case BusinessObjectType.PurchaseOrder:
                case BusinessObjectType.OnlinePurchaseOrder:
                    _transactionNavigationHelper.OpenTransaction(BusinessObjectType.PurchaseOrder, DocumentId);
                    break;
                // For these reconciliation and vendor notification types the command does nothing.
                case BusinessObjectType.CustomerReconciliation:
                case BusinessObjectType.CustomerReconciliationPayment:
                case BusinessObjectType.VendorOtherCost:
                case BusinessObjectType.VendorPurchaseNotification:
                case BusinessObjectType.VendorPurchaseNotificationInvoice:
                case BusinessObjectType.VendorPurchaseNotificationPayment:
                    break;
                // Every type listed here, and any type not named above, is opened by its own
                // DocumentType, and the returned task is passed to Forget.
                case BusinessObjectType.AccountRegister:
                case BusinessObjectType.Expense:
                case BusinessObjectType.Vendor:
                case BusinessObjectType.FeeRepair:
                case BusinessObjectType.ClaimDeductible:
                case BusinessObjectType.ClaimLabor:
                case BusinessObjectType.ClaimParts:
                case BusinessObjectType.ClaimProducts:
                case BusinessObjectType.ClaimOthers:
                case BusinessObjectType.CustomerClaim:
                default:
                    _transactionNavigationHelper.OpenTransaction(Model.DocumentType, DocumentId).Forget();
                    break;
            }
        }

        #endregion

    }
}
