/*
 * Edits a refund check for a customer or a vendor. It either loads a saved check by id or starts
 * from a check the opener passes in, and keeps the chosen refund type, accounts, amount, customer
 * credit and warehouse on Model. InitViewParamsInternal reads the view parameters first.
 * InitializeInternal then loads or adopts the model, builds the type list and selects a type
 * before the type setter starts reloading accounts. Saving flips the sign for cash and adjustment
 * refunds, fills a default account, checks the store and the server, and then creates a card
 * refund through CreateWithSplit or hands over to the base save. The search commands fill paged
 * lookup lists, and the remaining commands delete the check or open the transactions linked to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.VisualStudio.Threading;
using OMS.Attributes;
using OMS.Domain.Models.Bill;
using OMS.Domain.Models.CustomerCredit;
using OMS.Domain.Models.MerchantPayments;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.Filter;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Enums.ChartOfAccounts;
using OMS.Models.Shared.Filter.ChartOfAccount;
using OMS.Models.Shared.Filter.Customer;
using OMS.Models.Shared.Payment.Merchant;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Models.Shared.Settings;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.ChartOfAccount;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.CustomerCredit;
using OMS.Remote.Services.Payment;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ChartOfAccounts;
using OMS.Shared.Common.Enums.Credits;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.View.Core.Models;
using OMS.Resources;
using OMS.View.Core.UserControls;
using OMS.ViewModels.Core;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.Warehouse;

namespace OMS.ViewModels.Payments
{
    using Dictionary = OMS.Resources.Dictionary;
    public partial class CheckViewModel : EditViewModel<CheckModel>
    {
        /// <summary>
        /// Opens the charge-payment dialog for merchant and PayPal refunds, and the vendor
        /// bulk-payment view.
        /// </summary>
        private readonly NavigationExplorer _navigationExplorer;
        /// <summary>
        /// The check passed as "InputParameter". A new check uses this object itself as Model, and
        /// InitializeInternal reads its CustomerId and Type without a null check, so opening a new
        /// check needs it.
        /// </summary>
        private CheckModel _parameterModel;
        /// <summary>
        /// When true, the type list is reduced and saving goes through SaveRegularRefund, so a card
        /// refund is not created through CreateWithSplit here.
        /// </summary>
        private bool _isCreditRefundParam;
        /// <summary>
        /// When true, the type is taken from the parameter model even if it could be changed, the
        /// payment's amount is not copied into Amount, and saving takes the same route as the
        /// credit-refund flag.
        /// </summary>
        private bool _selectBankAccountMode;
        /// <summary>
        /// The customer credit the check had when it was loaded. The credit search puts it back at
        /// the top of the results when the server filter leaves it out, so the current choice stays
        /// selectable.
        /// </summary>
        private CustomerCreditListItemModel _originalCustomerCredit;
        private readonly ChartOfAccountService _accountService;
        private readonly PaymentService _paymentService;
        private readonly CustomerCreditService _customerCreditService;
        private readonly MerchantSettingsService _merchantSettingsService;
        private readonly MessageDialog _messageDialog;
        private readonly SyncEntityManager _syncEntityManager;
        private readonly CustomerService _customerService;
        private readonly WarehouseService _warehouseService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        /// <summary>
        /// The balance of the selected bank account, filled by UpdateBalance during initialization;
        /// it is 0 when no account with an id is chosen.
        /// </summary>
        private decimal _balance;
        private ObservableRangeCollection<CustomerCreditListItemModel> _customerCredits;
        private ObservableRangeCollection<ChartOfAccountShortInfoDto> _bankAccounts;
        private ObservableRangeCollection<ChartOfAccountShortInfoDto> _chartOfAccounts;
        private ObservableRangeCollection<WarehouseDto> _warehouses;
        private KeyValuePair<string, RefundType> _selectedType;

        public CheckViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationExplorer navigationExplorer, Messenger messenger, NavigationManager navigationManager, 
            ChartOfAccountService accountService,
            PaymentService paymentService,
            CustomerCreditService customerCreditService,
            MerchantSettingsService merchantSettingsService,
            MessageDialog messageDialog,
            SyncEntityManager syncEntityManager,
            CustomerService customerService,
            WarehouseService warehouseService,
            CompanySettingsProvider companySettingsProvider,
            ITransactionNavigationHelper transactionNavigationHelper)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _accountService = accountService;
            _paymentService = paymentService;
            _customerCreditService = customerCreditService;
            _merchantSettingsService = merchantSettingsService;
            _messageDialog = messageDialog;
            _syncEntityManager = syncEntityManager;
            _customerService = customerService;
            _warehouseService = warehouseService;
            _companySettingsProvider = companySettingsProvider;
            _navigationExplorer = navigationExplorer;
            _transactionNavigationHelper = transactionNavigationHelper;
        }
        
        /// <summary>
        /// Every search command is paged: on Skip 0 its handler replaces the list, and on later
        /// pages it appends. It returns whether the page held any items.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchBankAccountByNameCommand
        {
            get
            {
                return GetAsyncCommand(() => SearchBankAccountByNameCommand, SearchBankAccountByName);
            }
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchAccountByNameCommand
        {
            get
            {
                return GetAsyncCommand(() => SearchAccountByNameCommand, SearchAccountByName);
            }
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchCustomerCreditByNameCommand
        {
            get
            {
                return GetAsyncCommand(() => SearchCustomerCreditByNameCommand, SearchCustomerCreditByName);
            }
        }

        public DelegateCommand MerchantRefundCommand
        {
            get
            {
                // Enabled under the same condition as saving, checked against the window.
                return GetCommand(() => MerchantRefundCommand, MerchantRefund, (BaseChildControl x) => CanSave(x));
            }
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand
        {
            get
            {
                return GetAsyncCommand(() => SearchWarehouseByNameCommand, SearchWarehousesAsync);
            }
        }

        public DelegateCommand OpenPaymentCommand
        {
            get
            {
                return GetCommand(() => OpenPaymentCommand, OpenPayment);
            }
        }
        
        public DelegateCommand OpenSourceOrderCommand
        {
            get
            {
                return GetCommand(() => OpenSourceOrderCommand, OpenSourceOrder);
            }
        }

        public DelegateCommand DeleteCommand
        {
            get
            {
                // Enabled only for a saved check, so a new check cannot be deleted.
                return GetCommand(() => DeleteCommand, Delete, CanDelete);
            }
        }
        
        public DelegateCommand EditLinkedTransactionsCommand
        {
            get
            {
                // Enabled only when the check carries the id of a credit card credit receive
                // payment.
                return GetCommand(() => EditLinkedTransactionsCommand, EditLinkedTransactions, () => Model.CreditCardCreditReceivePaymentId.HasValue);
            }
        }

        public DelegateCommand EditVendorLinkedTransactionsCommand
        {
            get
            {
                return GetCommand(() => EditVendorLinkedTransactionsCommand, EditVendorLinkedTransactions);
            }
        }

        /// <summary>
        /// Filled in InitializeInternal. For example, a customer check without the credit-refund
        /// flag gets eight types: Cash, CreditCard, PayPal, COD, NetBank, OtherPayment,
        /// CreditCardFromMilara and RefundSalesOrderAdjustment. A vendor check without the flag
        /// gets only Cash, CreditCard, CreditCardFromMilara and RefundSalesOrderAdjustment.
        /// </summary>
        public List<KeyValuePair<string, RefundType>> Types { get; set; }

        /// <summary>
        /// For a saved check this is true only while it is NotSynced. For a new check it is true
        /// unless the refunded payment is a merchant payment.
        /// </summary>
        public bool CanChangeType { get; set; }

        public bool IsNew
        {
            // Also switches the amount rules, which require at least 0.01 and at least OverPayment
            // only for a new check.
            get { return !Model.Id.HasValue; }
        }
        /// <summary>
        /// This is true for every type except Cash, CreditCard, CreditCardFromMilara and
        /// RefundSalesOrderAdjustment. Any refund type added to the enum therefore counts as a card
        /// refund by default.
        /// </summary>
        public bool IsCreditCardRefund =>
            SelectedType.Value != RefundType.Cash
            && SelectedType.Value != RefundType.CreditCard
            && SelectedType.Value != RefundType.CreditCardFromMilara
            && SelectedType.Value != RefundType.RefundSalesOrderAdjustment;

        /// <summary>
        /// ValidateSelectedType keeps a saved check on the same side of RefundSalesOrderAdjustment
        /// as when it was loaded.
        /// </summary>
        [ActionRule(Action = nameof(ValidateSelectedType), ErrorMessage = "You can not use that type, because it has opposite sign")]
        public KeyValuePair<string, RefundType> SelectedType
        {
            get { return _selectedType; }
            set
            {
                // The type's accounts (and a card refund's number) follow the user's choice; the
                // type set while loading keeps the accounts the opener passed.
                if (SetProperty(() => SelectedType, ref _selectedType, value) && IsInitialized)
                    UpdateByType(value.Value).Forget();
            }
        }

        /// <summary>
        /// Number goes straight to Model.Number and is limited by the length rule of 11.
        /// </summary>
        [StringLengthRule(11)]
        public string Number
        {
            get { return Model.Number; }
            set => SetProperty(() => Number, () => Model.Number, Model, value);
        }

        public string OwnerName
        {
            get { return Model.OwnerName; }
            set
            {
                Model.OwnerName = value;
                RaisePropertyChanged(() => OwnerName);
            }
        }

        [RequiredRule]
        public DateTime? CheckDate
        {
            get { return Model.CheckDate; }
            set => SetProperty(() => CheckDate, () => Model.CheckDate, Model, value);
        }

        public DateTime? DueDate
        {
            get { return Model.DueDate; }
            set
            {
                Model.DueDate = value;
                RaisePropertyChanged(() => DueDate);
            }
        }

        public bool SkipSync
        {
            get { return Model.SkipSync; }
            set
            {
                Model.SkipSync = value;
                RaisePropertyChanged(() => SkipSync);
            }
        }

        /// <summary>
        /// The payment being refunded; it may be null, and every reader here checks for that.
        /// </summary>
        public AvailableToRefundPayment Payment
        {
            get { return Model.Payment; }
        }

        public ObservableRangeCollection<CustomerCreditListItemModel> CustomerCredits
        {
            get { return _customerCredits; }
            set
            {
                _customerCredits = value;
                RaisePropertyChanged(() => CustomerCredits);
            }
        }
        
        /// <summary>
        /// Required only when IsCreditCardRefund is true, and not checked at all when the model
        /// says no customer credit is needed.
        /// </summary>
        [RequiredRule(IsEnableValidationProperty = nameof(IsCreditCardRefund), IsDisableValidationProperty = nameof(SkipCustomerCreditValidation))]
        public CustomerCreditListItemModel SelectedCustomerCredit
        {
            get { return Model.CustomerCredit; }
            set => SetProperty(() => SelectedCustomerCredit, () => Model.CustomerCredit, Model, value);
        }

        public ObservableRangeCollection<ChartOfAccountShortInfoDto> BankAccounts
        {
            get { return _bankAccounts; }
            set
            {
                _bankAccounts = value;
                RaisePropertyChanged(() => BankAccounts);
            }
        }

        /// <summary>
        /// Required. For a new customer check, UpdateByType sets it from the chosen type; Balance
        /// is read from it during initialization.
        /// </summary>
        [RequiredRule(Order = 0)]
        public ChartOfAccountShortInfoDto SelectedBankAccount
        {
            get { return Model.BankAccount; }
            set => SetProperty(() => SelectedBankAccount, () => Model.BankAccount, Model, value);
        }

        public ObservableRangeCollection<ChartOfAccountShortInfoDto> ChartOfAccounts
        {
            get { return _chartOfAccounts; }
            set
            {
                _chartOfAccounts = value;
                RaisePropertyChanged(() => ChartOfAccounts);
            }
        }

        /// <summary>
        /// Required. For a new check, UpdateByType sets it to the first account of the reloaded
        /// list, and a save with it still empty fills in the type's default refund account.
        /// </summary>
        [RequiredRule(Order = 0)]
        public ChartOfAccountShortInfoDto SelectedChartOfAccount
        {
            get { return Model.ChartOfAccount; }
            set => SetProperty(() => SelectedChartOfAccount, () => Model.ChartOfAccount, Model, value);
        }

        /// <summary>
        /// False when there is no payment. A Cash refund never counts as a merchant payment, even
        /// against a merchant payment.
        /// </summary>
        public bool IsMerchantPayment => Payment is { MerchantPayment: true } && SelectedType.Value != RefundType.Cash;

        public bool SkipCustomerCreditValidation
        {
            // Set on the model by whoever builds it. It switches off the customer credit
            // requirement on SelectedCustomerCredit.
            get { return Model.NotNeedCustomerCredit; }
        }

        /// <summary>
        /// For example, with OverPayment 25 a new check with Amount 20 fails the third rule with
        /// "Amount could not be less than 25." Saving later flips the stored sign for Cash and
        /// adjustment refunds.
        /// </summary>
        [RequiredRule(Order = 0)]
        [NumericMinValueRule(MinValue = 0.01, Order = 1, IsEnableValidationProperty = nameof(IsNew))]
        [LessThanOrEqualsNumericRule(OppositeProperty = "PaymentAmount", IsDisableValidationProperty = "NotNeedPaymentValidation")]
        [GreaterOrEqualsThanValueNumericRule(Order = 2, OppositeProperty = nameof(OverPayment), ErrorMessage = "Amount could not be less than {0:#,0.###}.",
            ComparisonType = ComparisonType.GreaterOrEqual, IsEnableValidationProperty = nameof(IsNew))]
        public decimal? Amount
        {
            get { return Model.Amount; }
            set => SetProperty(() => Amount, () => Model.Amount, Model, value);
        }

        public string Memo
        {
            get { return Model.Memo; }
            set
            {
                Model.Memo = value;
                RaisePropertyChanged(() => Memo);
            }
        }

        public decimal Balance
        {
            get { return _balance; }
            set
            {
                _balance = value;
                RaisePropertyChanged(() => Balance);
            }
        }

        public decimal? OverPayment
        {
            // For a new check whose type can change and that has no passed amount, this becomes
            // the starting Amount. After a card refund it is reduced by the saved amount.
            get { return Model.OverPayment; }
        }

        public EntitySyncStatus SyncStatus
        {
            get => Model.SyncStatus;
        }

        public bool IsVendor
        {
            // Chooses the account types: CostOfGoodsSold for vendors and Income for customers. It
            // also decides which types are offered and whether stores of the warehouse type are
            // hidden.
            get => Model.VendorId != null;
        }

        /// <summary>
        /// Set at the end of InitializeInternal from the merchant general settings.
        /// </summary>
        public bool CanChargePayment { get; set; }

        /// <summary>
        /// The type the check had after loading, compared with the current type by
        /// ValidateSelectedType.
        /// </summary>
        public RefundType OriginalType { get; set; }

        public ObservableRangeCollection<WarehouseDto> Warehouses
        {
            get { return _warehouses; }
            set
            {
                _warehouses = value;
                RaisePropertyChanged(() => Warehouses);
            }
        }

        public NameDto SourceOrder
        {
            get { return Model.SourceOrder; }
        }

        public bool ShowCustomerDisplayName { get; set; }

        [RequiredRule]
        public WarehouseDto SelectedWarehouse
        {
            get => Model.Warehouse;
            set => SetProperty(() => SelectedWarehouse, () => Model.Warehouse, Model, value);
        }

        /// <summary>
        /// For a card refund against a merchant payment this is always true. In every other case it
        /// needs a vendor check whose payment has an id; for example, a customer Cash refund gives
        /// false.
        /// </summary>
        public bool CanViewPayment
        {
            get => !IsCreditCardRefund || !IsMerchantPayment 
                ? IsVendor && Payment?.Id != null
                : true;
        }

        /// <summary>
        /// Set during initialization and passed to the warehouse search.
        /// </summary>
        protected bool ExcludeWarehouseTypeStores { get; set; }

        /// <summary>
        /// Reads the view parameters before InitializeInternal runs. A flag that is absent stays
        /// false.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            // A null Id means a new check built from "InputParameter".
            Id = ViewParams.Get<long?>("Id");
            if (ViewParams.HasValue<CheckModel>("InputParameter"))
            {
                _parameterModel = ViewParams.Get<CheckModel>("InputParameter");
            }

            // The overpayment refund sets the flag as a bool.
            if (ViewParams.HasValue<bool>("IsCreditRefund"))
            {
                _isCreditRefundParam = ViewParams.Get<bool>("IsCreditRefund");
            }

            if (ViewParams.HasValue<bool>("SelectBankAccountMode"))
            {
                _selectBankAccountMode = ViewParams.Get<bool>("SelectBankAccountMode");
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            decimal? amount = null;
            // Shows the busy state; the finally block clears it even when a load throws.
            Wait();

            try
            {
                if (Id.HasValue)
                {
                    var checkModel = await _paymentService.GetCheck(Id.Value);
                    Model = checkModel;

                    // Loads the sync status before CanChangeType reads it, so a synced check
                    // cannot change its type.
                    await _syncEntityManager.LoadStatus(Model);

                    RaisePropertyChanged(() => SyncStatus);

                    CanChangeType = Model.SyncStatus == EntitySyncStatus.NotSynced;

                }
                else
                {
                    // The new check is the opener's object, so edits here are visible to the
                    // opener that later stores it.
                    Model = _parameterModel;
                    if (_parameterModel.CustomerId != null)
                    {
                        var customerInfo = await _customerService.LoadAdditionalInfo(_parameterModel.CustomerId.Value);
                        // A new check takes the customer's setting on whether documents are
                        // synced.
                        SkipSync = customerInfo.DoNotSyncDocumentsToQb;
                    }

                    CanChangeType = _parameterModel.Payment == null || !_parameterModel.Payment.MerchantPayment;

                    // Kept aside so the passed amount can be restored after the type is chosen.
                    // When it is null, the overpayment is used instead.
                    amount = _parameterModel.Amount;
                    // A new check is dated now, through the property so the required rule sees it.
                    CheckDate = DateTime.Now;
                }

                // Credit refunds start with an empty list and never offer Cash, CreditCard,
                // CreditCardFromMilara or RefundSalesOrderAdjustment.
                Types = _isCreditRefundParam
                    ? new List<KeyValuePair<string, RefundType>>()
                    : new List<KeyValuePair<string, RefundType>>(2)
                    {
                        new KeyValuePair<string, RefundType>(AttributeHelper.GetDisplayName(RefundType.Cash), RefundType.Cash),
                        new KeyValuePair<string, RefundType>(AttributeHelper.GetDisplayName(RefundType.CreditCard), RefundType.CreditCard)
                    };

                // A vendor check gets these four types only when it carries the credit-refund
                // flag.
                if (!this.IsVendor || _isCreditRefundParam)
                {
                    Types.AddRange(new List<KeyValuePair<string, RefundType>>
                    {
                        new KeyValuePair<string, RefundType>(AttributeHelper.GetDisplayName(RefundType.PayPal), RefundType.PayPal),
                        new KeyValuePair<string, RefundType>(AttributeHelper.GetDisplayName(RefundType.COD), RefundType.COD),
                        new KeyValuePair<string, RefundType>(AttributeHelper.GetDisplayName(RefundType.NetBank), RefundType.NetBank),
                        new KeyValuePair<string, RefundType>(AttributeHelper.GetDisplayName(RefundType.OtherPayment), RefundType.OtherPayment)
                    });
                }

                // Only a check without the credit-refund flag gets these two types.
                if (!_isCreditRefundParam)
                {
                    Types.AddRange(new[]
                    {
                        new KeyValuePair<string, RefundType>(AttributeHelper.GetDisplayName(RefundType.CreditCardFromMilara), RefundType.CreditCardFromMilara),
                        new KeyValuePair<string, RefundType>(AttributeHelper.GetDisplayName(RefundType.RefundSalesOrderAdjustment), RefundType.RefundSalesOrderAdjustment),
                    });
                }


                if (IsNew)
                {
                    // A fixed type or the bank-account choice keeps the opener's type. If that
                    // type is not in the list, FirstOrDefault gives a pair whose key is null.
                    if (!CanChangeType || _selectBankAccountMode)
                    {
                        SelectedType = Types.FirstOrDefault(x => x.Value == _parameterModel.Type);
                        if (!_selectBankAccountMode)
                        {
                            // The full amount of the refunded payment, or null when there is no
                            // payment.
                            Amount = _parameterModel?.Payment?.Amount;
                        }

                    }
                    else
                    {
                        // A changeable new check starts from the opener's type, then takes the
                        // passed amount, or the overpayment when no amount was passed. For
                        // example, with no amount and OverPayment 40, Amount becomes 40.
                        SelectedType = Types.FirstOrDefault(x => x.Value == _parameterModel.Type);
                        if (amount != null)
                        {
                            Amount = amount;
                        }
                        else if (OverPayment != null)
                        {
                            Amount = OverPayment;
                        }
                    }
                }
                else
                {
                    // First throws when the saved type is not offered. For example, a saved Cash
                    // check opened with the credit-refund flag cannot load.
                    SelectedType = Types.First(x => x.Value == Model.Type);
                }

                // Recorded after the initial selection so that ValidateSelectedType compares later
                // changes against the loaded type.
                OriginalType = SelectedType.Value;
                _originalCustomerCredit = Model.CustomerCredit;

                // Loads the balance of whichever bank account the loaded or passed check has.
                await UpdateBalance();

                if (IsNew)
                {
                    var currentWarehouse = await _warehouseService.GetDefaultByUser();
                    // Sets the field directly, replacing any warehouse the opener passed. The
                    // change notification for all properties below refreshes the view.
                    Model.Warehouse = currentWarehouse;
                }

                // Refreshes every binding and runs validation once, so the view shows the check's
                // errors as soon as it opens.
                RaisePropertiesChanged();
                Validate();
                RaiseErrorsChanged();

                var companySettings = await _companySettingsProvider.Get();
                // Stores of the warehouse type are hidden only for customer checks, and only when
                // the company setting does not show them.
                ExcludeWarehouseTypeStores = !companySettings.ShowWarehouseTypeStoreInStoreDropdown && !IsVendor;

                // The window title shows the check number as CheckHelper normalizes it for the
                // selected type.
                ChangeTitle(CheckHelper.NormalizeNumber(Model.Number, SelectedType.Value));
            }
            finally
            {
                Wait(false);
            }

            // Runs after the finally block, so the busy state is already off while the merchant
            // settings load.
            var settings = await _merchantSettingsService.GetGeneralSettings();
            CanChargePayment = settings.SupportMerchant;

            return true;
        }

        /// <summary>
        /// The overpayment refund (IsCreditRefund) and the bank-account choice only collect the
        /// check: the window closes with it and its opener stores it with its payment.
        /// </summary>
        protected override Task<bool> Save(BaseChildControl window)
        {
            // Every other check goes through SaveInternal with regularRefund false.
            return _isCreditRefundParam || _selectBankAccountMode ? SaveRegularRefund(window) : SaveInternal(window);
        }

        /// <summary>
        /// Stores the check (the refund types that do not go through CreateWithSplit); a refusal
        /// is shown and keeps the window open. A check that its opener stores is not stored here.
        /// </summary>
        protected override async Task<bool> SaveModelAsync(BaseChildControl window)
        {
            if (_isCreditRefundParam || _selectBankAccountMode)
            {
                return true;
            }

            var result = await _paymentService.SaveCheck(Model);
            if (!result.IsSuccess)
            {
                // The server's external message is shown. The data is reloaded even after a
                // refusal.
                _messageDialog.Show(result.ExternalMessage, MessageType.Error);
            }

            NavigationManager.ReloadData(this);

            return result.IsSuccess;
        }

        private Task<bool> SaveRegularRefund(BaseChildControl window)
        {
            return SaveInternal(window, true);
        }

        /// <summary>
        /// Changes Model.Amount in place before any server call. The regularRefund argument stops
        /// the card path and marks the passed copy as not charged to the merchant.
        /// </summary>
        private async Task<bool> SaveInternal(BaseChildControl window, bool regularRefund = false)
        {
            SetSelectedTypeToModel();
            // For example, a Cash refund entered as 50 is stored as -50. A null amount stays null.
            var amountKoef = SelectedType.Value == RefundType.Cash || SelectedType.Value == RefundType.RefundSalesOrderAdjustment ? -1 : 1;
            Model.Amount *= amountKoef;
            
            if (IsNew)
            {
                // A new check with no account chosen falls back to the default refund account of
                // its type before saving.
                if (SelectedChartOfAccount == null)
                {
                    var defaultAccount = await _paymentService.GetDefaultRefundChartOfAccount(SelectedType.Value);
                    Model.ChartOfAccount = defaultAccount;
                }

                // For example, if the linked service order's store has id 3 and the check's store
                // has id 5, an error is shown and the save stops.
                if (CanValidateLinkedServiceOrderWarehouse())
                {
                    var linkedServiceOrderWarehouseId = await _paymentService.GetLinkedServiceOrderWarehouseId(Model.CustomerId);
                    if (linkedServiceOrderWarehouseId != null && Model.Warehouse.Id != linkedServiceOrderWarehouseId)
                    {
                        await _messageDialog.ShowErrorMessage(Dictionary.LinkedServiceOrderWarehouseError);
                        // Clears the busy state before leaving early.
                        Wait(false);

                        return false;
                    }
                }
            }

            // When the sign was flipped, the server checks and the card refund get a copy with the
            // entered positive amount. Otherwise they get Model itself, for example a CreditCard
            // refund whose Amount stays as entered.
            var modelToPass = (SwitchAmount() && amountKoef == -1) ? GetSwitchModel(regularRefund) : Model;

            bool metaPossible = await _paymentService.IsMetaPossible(modelToPass);

            // A check that has already been synced and that the server says cannot be updated
            // needs a Yes from the user to go on.
            if (!metaPossible && Model.SyncStatus != EntitySyncStatus.NotSynced)
            {
                bool res = await _messageDialog.ShowAsync(Dictionary.UnableToUpdateCheckError + " Continue?", MessageType.Warning, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
                if (!res)
                {
                    return false;
                }
            }

            if (IsNew)
            {
                // Model.Type was just written from the selection, so this follows the chosen type.
                if (Model.Type == RefundType.PayPal)
                {
                    await StartAuthVaultPayPalFlow();
                }

                if (SelectedType.Value == RefundType.Cash)
                {
                    // For cash, the lock alert is checked against the account and the check date;
                    // a false result stops the save.
                    if (!await _messageDialog.CheckAndShowERPLockAlert(Model.ChartOfAccount?.Id, Model.CheckDate))
                    {
                        return false;
                    }
                }

                // Only a new card refund outside the opener-stored modes goes here. The server
                // creates it and its returned payment replaces Model.
                if (IsCreditCardRefund && !regularRefund)
                {
                    try
                    {
                        Wait();
                        var result = await _paymentService.CreateWithSplit(new CreditCardRefundPaymentModel(modelToPass));
                        Model = result.Payment;

                        // Model is now the returned payment, so its own amount comes off its
                        // overpayment. For example, an overpayment of 100 and a saved amount of 30
                        // leave 70.
                        Model.OverPayment -= result.Payment.Amount.GetValueOrDefault();
                        NavigationManager.ReloadData(this);
                    }
                    catch (Exception ex)
                    {
                        SaveError(ex);
                        return false;
                    }
                    finally
                    {
                        Wait(false);
                    }

                    // Returns true without handing over to the base save, so this path does not
                    // open the payment.
                    return true;
                }

                // Cash, CreditCard, CreditCardFromMilara, adjustment refunds and the opener-stored
                // modes go through the base save.
                var rs = await base.Save(window);
                if (rs)
                {
                    // Opens the refunded payment after a successful save, but only when no parent
                    // view model opened this check.
                    if (!ViewParams.HasValue("ParentViewModel"))
                    {
                        OpenPayment();
                    }
                }

                return rs;
            }

            // A saved check skips the default account, store check, PayPal, lock alert and card
            // steps.
            return await base.Save(window);
        }

        private async Task<bool> SearchAccountByName(SearchFilterModel filter)
        {
            // Customer checks search Income accounts and vendor checks search CostOfGoodsSold
            // accounts, both restricted to OtherDebit.
            var chartOfAccountsFilter = new ChartOfAccountFilter()
            {
                Name = filter.Search,
                Types = new List<DefaultAccountTypes>() { !IsVendor ? DefaultAccountTypes.Income : DefaultAccountTypes.CostOfGoodsSold },
                ChartOfAccountTypes = new List<DefaultChartOfAccountTypes>() { DefaultChartOfAccountTypes.OtherDebit },
                ExtendedSearch = true
            };

            var accounts = await _accountService.SearchByNameWithTypes(chartOfAccountsFilter);

            if (filter.Skip == 0)
            {
                ChartOfAccounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(accounts);
            }
            else
            {
                ChartOfAccounts.AddRange(accounts);
            }
            return accounts.Any();
        }

        private async Task<bool> SearchBankAccountByName(SearchFilterModel filter)
        {
            // CreditCardFromMilara refunds draw from OtherCurrentAsset accounts; every other type
            // draws from Bank accounts.
            var filterModel = new ChartOfAccountFilter()
            {
                Name = filter.Search,
                ChartOfAccountTypes = new List<DefaultChartOfAccountTypes>() { DefaultChartOfAccountTypes.OtherDebit },
                Types = new List<DefaultAccountTypes>()
                    {SelectedType.Value != RefundType.CreditCardFromMilara ? DefaultAccountTypes.Bank : DefaultAccountTypes.OtherCurrentAsset},
                ExtendedSearch = true
            };
            var accounts = await _accountService.SearchByNameWithTypes(filterModel);

            if (filter.Skip == 0)
            {
                BankAccounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(accounts);
            }
            else
            {
                BankAccounts.AddRange(accounts);
            }
            return accounts.Any();
        }

        private async Task<bool> SearchCustomerCreditByName(SearchFilterModel filter)
        {
            // Only posted credits of this customer that are not yet refunded are searched. The
            // current check's id is passed along with the used-balance flag.
            var resultModel =
                await _customerCreditService.Search(new CustomerCreditFilter()
                {
                    CustomerIds = Model.CustomerId.ToList(),
                    Number = filter.Search,
                    Query = filter.Query,
                    Take = filter.Take,
                    Skip = filter.Skip,
                    OrderBy = filter.OrderBy,
                    OrderDirection = filter.OrderDirection,
                    Statuses = new List<CustomerCreditStatus>() {CustomerCreditStatus.Posted},
                    NotRefundedOnly = true,
                    SkipUsedBalance = true,
                    CurrentCheckId = Model.Id
                });

            if (filter.Skip == 0)
            {
                CustomerCredits = new ObservableRangeCollection<CustomerCreditListItemModel>(resultModel);
            }
            else
            {
                CustomerCredits.AddRange(resultModel);
            }

            // Checked against the whole accumulated list after each page, so the original credit
            // is inserted at most once.
            if (_originalCustomerCredit != null && CustomerCredits.All(x => x.Id != _originalCustomerCredit.Id))
            {
                CustomerCredits.Insert(0, _originalCustomerCredit);
            }

            // Reports whether the server page had items, not counting the original credit inserted
            // above.
            return resultModel.Any();

        }

        private async Task<bool> UpdateBalance()
        {
            // A missing account, or one without an id, gives a balance of 0.
            if (SelectedBankAccount is null || !SelectedBankAccount.Id.HasValue)
            {
                Balance = 0.00M;
            }
            else
            {
                var result = await _accountService.LoadAccountBalance(SelectedBankAccount.Id!.Value);
                Balance = result;
            }
            return true;
        }

        /// <summary>
        /// Runs when the user changes the type after initialization. Besides writing the type, it
        /// reloads the accounts only for a new check.
        /// </summary>
        private async Task UpdateByType(RefundType value)
        {
            Model.Type = value;

            if (IsNew)
            {
                if (IsVendor)
                {
                    // Vendors get the first CostOfGoodsSold account, and their bank account is
                    // left as it was.
                    var filter = new ChartOfAccountFilter()
                    {
                        Types = new List<DefaultAccountTypes>() { DefaultAccountTypes.CostOfGoodsSold }
                    };
                    var accounts = await _accountService.SearchByNameWithTypes(filter);
                    ChartOfAccounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(accounts);
                    SelectedChartOfAccount = ChartOfAccounts.FirstOrDefault();
                }
                else
                {
                    var filter = new ChartOfAccountFilter()
                    {
                        Types = new List<DefaultAccountTypes>() { DefaultAccountTypes.Income }
                    };
                    var accounts = await _accountService.SearchByNameWithTypes(filter);
                    ChartOfAccounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(accounts);
                    SelectedChartOfAccount = ChartOfAccounts.FirstOrDefault();

                    // For a card refund the bank account becomes the undeposited-funds account;
                    // for other types it becomes the default refund account of that type.
                    if (IsCreditCardRefund)
                    {
                        SelectedBankAccount = await _accountService.LoadUndepositedFundsAccount();
                    }
                    else
                    {
                        var chartOfAccount = await _paymentService.GetDefaultRefundChartOfAccount(value);
                        SelectedBankAccount = chartOfAccount;
                    }
                }
            }

            // A new CreditCard refund with no number gets the RefundCash text as its number. The
            // Id check uses the id from the view parameters.
            if (value == RefundType.CreditCard && string.IsNullOrEmpty(Number))
            {
                if (!Id.HasValue)
                {
                    Number = Dictionary.RefundCash;
                }
            }

            // IsCreditCardRefund depends on the type. Re-validating applies the customer credit
            // requirement and the type rule at once.
            RaisePropertyChanged(() => IsCreditCardRefund);

            Validate();
            RaiseErrorsChanged();
        }

        private void MerchantRefund(BaseChildControl window)
        {
            // The credit is charged as a Credit merchant payment for the current amount. The
            // chosen customer credit is passed as the order.
            var inputParameter = new MerchantPaymentInitModel()
            {
                Amount = Amount,
                MerchantPaymentType = MerchantPaymentType.Credit,
                CustomerId = Model.CustomerId,
                WarehouseId = Model.WarehouseId,
                OrderNumber = Model.CustomerCredit?.Number,
                OrderId = Model.CustomerCredit?.Id
            };

            ViewParams["InputParameter"] = inputParameter;
            // The dialog returns its result directly. Without an output result, nothing is stored
            // or saved.
            var result = _navigationExplorer.ShowChargePayment();
            if (result.HasOutputResult<ChargePaymentResultModel>())
            {
                var data = result.GetOutputResult<ChargePaymentResultModel>();
                Model.MerchantTransactionId = data.Id;

                // The check is saved with the merchant transaction id just received.
                Save(window);
            }
        }

        private async void Delete(BaseChildControl window)
        {
            // Shows the busy state. Each path below clears it: the early return on No, or
            // DeleteCheck's finally block.
            Wait();

            // Only a synced check that the server says cannot be updated asks for confirmation
            // first.
            if (Model.SyncStatus == EntitySyncStatus.Synced && !(await _paymentService.IsMetaPossible(Model)))
            {
                var result = await _messageDialog.ShowAsync(Dictionary.ConfirmSyncedEntityDeletion, MessageType.Warning, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
                if (!result)
                {
                    Wait(false);
                    return;
                }
            }

            await DeleteCheck(window);
        }

        /// <summary>
        /// Deletes the saved check on the server and closes the window once it is gone; the busy
        /// state is cleared either way.
        /// </summary>
        private async Task DeleteCheck(BaseChildControl window)
        {
            try
            {
                // A check with no id, or a deletion the server refuses, leaves the window open.
                if (Model.Id.HasValue && await _paymentService.DeleteCheck(Model.Id.Value))
                {
                    NavigationManager.CloseWindow(window, new CloseParameter { IsCancel = false, Result = Model });
                }
            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// Only a saved check can be deleted.
        /// </summary>
        private bool CanDelete()
        {
            // Matches the DeleteCommand rule.
            return !IsNew;
        }

        /// <summary>
        /// Writes the chosen refund type onto the check.
        /// </summary>
        private void SetSelectedTypeToModel()
        {
            // Called first in SaveInternal so that the server checks and the PayPal test see the
            // current choice.
            Model.Type = SelectedType.Value;
        }

        /// <summary>
        /// A new customer check in a chosen store is checked against the store of the customer's
        /// linked service order.
        /// </summary>
        private bool CanValidateLinkedServiceOrderWarehouse()
        {
            // Vendor checks, checks without a customer, and checks without a store id skip the
            // check.
            return !IsVendor && Model.CustomerId.HasValue && Model.Warehouse?.Id != null;
        }

        /// <summary>
        /// True when the stored amount is negative, i.e. it was flipped for a cash or adjustment
        /// refund.
        /// </summary>
        private bool SwitchAmount()
        {
            // A null amount compares as false. An amount the user entered as negative also gives
            // true, but the copy is made only when the flip factor is -1.
            return Model.Amount < 0;
        }

        /// <summary>
        /// A copy of the check with the amount back at the entered sign, for the server checks and
        /// the card refund; a regular refund is not charged through the merchant.
        /// </summary>
        private CheckModel GetSwitchModel(bool regularRefund)
        {
            // Changing the copy leaves Model's negative stored amount as it is.
            var model = Model.Copy();
            model.Amount = -Model.Amount;
            // Keeps a merchant exemption already set on the check.
            model.DoNotChargeMerchant = regularRefund || model.DoNotChargeMerchant;
            return model;
        }

        /// <summary>
        /// A PayPal refund is authorized through the merchant credit dialog before the check is
        /// saved; the transaction it returns is kept on the check.
        /// </summary>
        private Task StartAuthVaultPayPalFlow()
        {
            // Built the same way as in MerchantRefund.
            ViewParams["InputParameter"] = new MerchantPaymentInitModel()
            {
                Amount = Amount,
                MerchantPaymentType = MerchantPaymentType.Credit,
                CustomerId = Model.CustomerId,
                WarehouseId = Model.WarehouseId,
                OrderNumber = Model.CustomerCredit?.Number,
                OrderId = Model.CustomerCredit?.Id
            };

            var result = _navigationExplorer.ShowChargePayment();
            // Without an output result, MerchantTransactionId keeps its previous value and the
            // save goes on.
            if (result.HasOutputResult<ChargePaymentResultModel>())
            {
                Model.MerchantTransactionId = result.GetOutputResult<ChargePaymentResultModel>().Id;
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Reports a failed save to the user and the log.
        /// </summary>
        private void SaveError(Exception ex)
        {
            // The dialog is not awaited, so the caller returns false while the message is still
            // open.
            NLog.LogManager.GetCurrentClassLogger().Error(ex);
            _messageDialog.ShowErrorMessage(ex.Message).Forget();
        }

        private bool ValidateSelectedType()
        {
            // For example, a new check is always valid, and a saved Cash check switched to
            // CreditCard is valid. A saved adjustment switched to Cash, or a saved Cash check
            // switched to an adjustment, is invalid.
            return !Model.Id.HasValue
                   || OriginalType == RefundType.RefundSalesOrderAdjustment && SelectedType.Value == RefundType.RefundSalesOrderAdjustment
                   || OriginalType != RefundType.RefundSalesOrderAdjustment && SelectedType.Value != RefundType.RefundSalesOrderAdjustment;
        }

        private async Task<bool> SearchWarehousesAsync(SearchFilterModel filter)
        {
            // Hides stores of the warehouse type when ExcludeWarehouseTypeStores is set.
            var result = await _warehouseService.Search(filter.GetNameFilter(), ExcludeWarehouseTypeStores);

            if (filter.Skip == 0)
            {
                Warehouses = new ObservableRangeCollection<WarehouseDto>(result);
            }
            else
            {
                Warehouses.AddRange(result);
            }

            return result.Any();
        }

        private void OpenPayment()
        {
            // Does nothing when there is no payment or it has no id.
            if (Payment is null || Payment.Id is null)
            {
                return;
            }

            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Payment, Payment.Id);
        }

        private void OpenSourceOrder()
        {
            if (SourceOrder is null || SourceOrder.Id is null)
            {
                return;
            }
            
            // The order is opened as whatever business object type it carries.
            _transactionNavigationHelper.OpenTransaction(SourceOrder.BusinessObjectType, SourceOrder.Id);
        }

        private void EditLinkedTransactions()
        {
            // The command only runs this when the id is present.
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Payment, Model.CreditCardCreditReceivePaymentId);
        }

        private void EditVendorLinkedTransactions()
        {
            // Opens the bulk payment view for this vendor credit refund so that its linked bills
            // can be edited.
            ViewParams["InputParameter"] = new BillBulkPaymentInputModel()
            {
                VendorId = Model.VendorId,
                PaymentType = BusinessObjectType.VendorCreditRefund,
                PaymentId = Model.Id
            };
            _navigationExplorer.ShowBillBulkPayments();
        }
    }
}
