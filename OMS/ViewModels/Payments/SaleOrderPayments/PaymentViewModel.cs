/*
 * Holds the state and wiring of a view model that edits a ReceivePaymentModel. It keeps one
 * observable collection per kind of payment part (card, check, cash, on-account, gift card,
 * voucher, split and applied credit), the pending values typed in for a new part, the remote
 * services it calls, and the commands the view binds to. The constructor stores the services and
 * creates the empty part collections. It then wraps the cash, card and check collections in
 * default collection views that hide parts flagged UIIgnorable, and registers itself as the parent
 * of the credit-payments child view model.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.MerchantPayments;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.Payment.EventArgs;
using OMS.Helpers.Report;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Customer.CreditCard;
using OMS.Models.Shared.Dictionaries.CashRegister;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Enums.Payment;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Models.Shared.Payment.Merchant.Results;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Mappers;
using OMS.Remote.Services;
using OMS.Remote.Services.ChartOfAccount;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Payment;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Weak;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Payments.Interfaces.PaymentParts;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Managers.CashRegister;
using OMS.ViewModels.Payments.SaleOrderPayments.Helpers;

namespace OMS.ViewModels.Payments.SaleOrderPayments
{
    public partial class PaymentViewModel : EditViewModel<ReceivePaymentModel>, IPaymentViewModel
    {
        /// <summary>
        /// Starts as true, and the constructor never changes it, so a host screen has to clear it
        /// on purpose.
        /// </summary>
        public bool ShowGiveChange { get; set; } = true;

        /// <summary>
        /// Also starts as true and is left untouched by the constructor.
        /// </summary>
        public bool NeedPayment { get; set; } = true;

        /// <summary>
        /// The payments total as last calculated by UpdateTotal; a screen that clears its form sets
        /// it back to zero.
        /// </summary>
        public decimal CalculatedPayments { get; set; }

        /// <summary>
        /// The owner's balance left once this document's payments are taken from it, as the
        /// document screen computed it.
        /// </summary>
        public decimal? CustomerBalance { get; set; }

        /// <summary>
        /// The parent panel is held through a WeakReferenceEx instead of a direct reference. The
        /// constructor does not assign it, so it stays null until something sets it.
        /// </summary>
        private WeakReferenceEx<IPaymentPanelViewModel> _parentViewModel;

        /// <summary>
        /// The constructor sets the CreditPaymentsViewModel property, not this field directly.
        /// </summary>
        private ICreditPaymentsViewModel _creditPaymentsViewModel;

        private bool _validateWriteOffByAmountDue = true;
        /// <summary>
        /// Created per instance by the field initializer and never replaced, because it is
        /// readonly.
        /// </summary>
        private readonly PaymentPartIdentityHelper _partIdentityHelper = new PaymentPartIdentityHelper();
        private bool _isEnableWriteOffChartOfAccountReqired = true;
        private decimal _appliedWriteOffAmount;
        private IList<AppliedWriteOffModel> _appliedWriteOffs;
        /// <summary>
        /// Defaults to ReceivePayment until something assigns another BusinessObjectType.
        /// </summary>
        private BusinessObjectType _paymentType = BusinessObjectType.ReceivePayment;
        private bool _isView;
        /// <summary>
        /// The part collections from here through _applyedCredits are created empty in the
        /// constructor, so they are never null once construction finishes.
        /// </summary>
        private ObservableRangeCollection<IPaymentCreditCardViewModel> _cards;
        private ObservableRangeCollection<IPaymentCheckViewModel> _checks;
        private ObservableRangeCollection<IPaymentOnAccountViewModel> _onAccounts;
        private ObservableRangeCollection<IPaymentCashViewModel> _cash;
        private ObservableRangeCollection<PaymentOwnerCreditModel> _customerCredits;
        private ObservableRangeCollection<SplitPaymentViewModel> _splitPayments;
        private ObservableRangeCollection<IFreePaymentViewModel> _applyedCredits;
        /// <summary>
        /// Unlike the part collections above, this list is not created in the constructor and stays
        /// null until assigned.
        /// </summary>
        private List<IFreePaymentViewModel> _usedByCreditPayments;

        /// <summary>
        /// These are the pending values for the next check, card, cash or on-account part being
        /// entered. The nullable amounts let an empty field be told apart from an amount of zero.
        /// </summary>
        private string _checkNumber;
        private CreditCardTypes? _creditCardType;
        private decimal? _creditCardAmount;
        private decimal? _creditCardChargePercent;
        private string _creditCardMemo;
        private decimal? _checkAmount;
        private string _checkMemo;
        private decimal? _accountAmount;
        private decimal? _cashAmount;
        private string _cashMemo;
        private decimal _invoiceAmount;
        private decimal _refund;
        private decimal _putOnBalance;
        private decimal _paymentsMissings;
        private decimal _creditsMissing;
        private CustomerCreditCardDto _selectedCreditCard;
        /// <summary>
        /// This collection is not created in the constructor, so it is null until a list of saved
        /// cards is assigned.
        /// </summary>
        private ObservableRangeCollection<CustomerCreditCardDto> _customerCreditCards;
        
        /// <summary>
        /// These four fields work as a group: the flag records whether the provider type and access
        /// setting id have been looked up. The nullable bool adds a third, unknown state beside
        /// true and false.
        /// </summary>
        private bool _readinessMerchantResolved;
        private PaymentProviderType? _readinessProviderType;
        private string _readinessAccessSettingId;
        private bool? _selectedCardReadyForDefaultMerchant;

        /// <summary>
        /// None of the chart-of-account or ACH collections are created in the constructor, so each
        /// is null until assigned.
        /// </summary>
        private ObservableRangeCollection<ChartOfAccountShortInfoDto> _chartOfAccounts;
        private ObservableRangeCollection<ChartOfAccountShortInfoDto> _vendorCreditCardChartOfAccounts;
        private ObservableRangeCollection<CustomerAchAccountModel> _customerAchChecks;

        /// <summary>
        /// Assigned at the end of the constructor together with the notification manager, after the
        /// collection views are built.
        /// </summary>
        private readonly CommandExecutionManager _commandExecutionManager;
        private readonly ISendNotificationManager _sendNotificationManager;
        /// <summary>
        /// Kept nullable, unlike the plain decimal amounts below, so "no value yet" stays distinct
        /// from zero.
        /// </summary>
        private decimal? _availableInvoicePayment;
        private decimal _availableAmount;
        private decimal _unpaidAmount;
        private bool _writeOffPayment;
        private decimal _writeOffAmount;
        private string _cashCheckNumber;
        private ChartOfAccountShortInfoDto _selectedVendorCreditsChartOfAccount;
        private ObservableRangeCollection<ChartOfAccountShortInfoDto> _vendorBankChartOfAccounts;
        private ChartOfAccountShortInfoDto _selectedVendorCreditCardChartOfAccount;
        private ChartOfAccountShortInfoDto _selectedVendorCheckBankChartOfAccount;
        private ChartOfAccountShortInfoDto _selectedVendorCashBankChartOfAccount;
        private CustomerAchAccountModel _selectedCustomerAchCheck;
        private ObservableRangeCollection<ChartOfAccountShortInfoDto> _customerDepositChartOfAccounts;
        private ChartOfAccountShortInfoDto _selectedCustomerDepositCreditCardChartOfAccount;
        private ChartOfAccountShortInfoDto _selectedCustomerDepositCheckBankChartOfAccount;
        private ChartOfAccountShortInfoDto _selectedCustomerDepositCashBankChartOfAccount;
        private bool _canChargePayment;
        private decimal? _editingWriteOffAmount;
        private bool _isWriteOffEditing;

        /// <summary>
        /// These are pending gift card and voucher entry values. The warehouse fields record where
        /// each card or voucher is looked up or issued, and the nullable amounts keep empty
        /// distinct from zero.
        /// </summary>
        private decimal? _giftCardAmount;
        private string _giftCardNumber;
        private decimal _giftCardBalance;
        private string _searchGiftCardQuery;
        private WarehouseDto _giftCardWarehouse;
        private decimal? _voucherAmount;
        private DateTime? _voucherExpirationDate;
        private decimal? _voucherBalance;
        private string _voucherNumber;
        private string _searchVoucherQuery;
        private WarehouseDto _voucherWarehouse;

        /// <summary>
        /// Both collections are created empty in the constructor next to the other part
        /// collections.
        /// </summary>
        private ObservableRangeCollection<IPaymentGiftCardViewModel> _giftCards;
        private ObservableRangeCollection<IPaymentVoucherViewModel> _vouchers;
        /// <summary>
        /// The constructor creates this collection with NoExceptionOnIndexAccess set, so the view
        /// can index into it while it is still empty.
        /// </summary>
        private ObservableRangeCollection<MerchantOperationResult> _merchantOperationInfo;

        private DateTime? _paymentPartDate;
        /// <summary>
        /// Both event stores are created by field initializers. In C# these run before the base
        /// constructor, so handlers can attach as soon as the object exists.
        /// </summary>
        private FastSmartWeakEvent<EventHandler<PaymentTotalChangedEventArgs>> _totalChanged = new();
        private FastSmartWeakEvent<EventHandler<ChargePaymentApprovedEventArgs>> _chargePaymentApproved = new();
        private bool _sendEmail;
        private ObservableRangeCollection<SalesRepresentativeDto> _salesReps;
        private bool _giftCardActive;
        private WarehouseDto _warehouse;
        private bool _canChargeAch;
        private DateTime? _paymentDate;
        private bool _needSelectedVendorCreditsChartOfAccount;
        private bool _hasRemovedPayments;

        /// <summary>
        /// Every readonly service below is assigned exactly once in the constructor and cannot be
        /// swapped afterwards.
        /// </summary>
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly CustomerCreditCardService _customerCreditCardService;
        private readonly CreditCardMapper _creditCardMapper;
        private readonly ChartOfAccountService _chartOfAccountService;
        private readonly GiftCardService _giftCardService;
        private readonly PaymentService _paymentService;
        private readonly VoucherService _voucherService;
        private readonly MessageDialog _messageDialog;
        private readonly MerchantSettingsService _merchantSettingsService;
        private readonly CustomerService _customerService;
        private readonly MerchantPaymentService _merchantPaymentService;
        private readonly SecurityManager _securityManager;
        private readonly PaymentsPrintService _paymentsPrintService;
        private readonly SalesRepresentativeService _salesRepService;
        private readonly CashRegisterManager _cashRegisterManager;
        private readonly ViewParams _viewParams;
        private readonly ItemService _itemService;
        private readonly LoggerFactory _loggerFactory;
        private readonly VendorService _vendorService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly WarehouseReceiveCreditPaymentService _warehouseReceiveCreditPaymentService;
        private readonly InfoDialogManager _infoDialogManager;
        /// <summary>
        /// These are the vendor picked for each deposit method and the related UI state. All start
        /// at their default values, since the constructor does not set them.
        /// </summary>
        private VendorListDto _selectedCustomerDepositCashVendor;
        private VendorListDto _selectedCustomerDepositCheckVendor;
        private VendorListDto _selectedCustomerDepositCreditCardVendor;
        private CashRegisterDto _loggedCashRegister;
        private string _creditCardFeeItemName;
        private bool _canViewDepositTo;
        private bool _scanCardFocused;
        private decimal? _depositDue;
        private ObservableRangeCollection<VendorListDto> _customerDepositVendors;

        /// <summary>
        /// Takes no parameter and has no can-execute check, so it is always enabled.
        /// </summary>
        public DelegateCommand OpenVendorCheckCommand => GetCommand(() => OpenVendorCheckCommand, OpenVendorCheck);

        /// <summary>
        /// The handler receives the dialog content as its parameter. The can-execute check is given
        /// the command's own name, so a check shared by several commands can tell which one is
        /// asking.
        /// </summary>
        public AsyncDelegateCommand<BaseDialogContent> AddCreditCardCommand => GetAsyncCommand<AsyncDelegateCommand<BaseDialogContent>, BaseDialogContent>(() => AddCreditCardCommand, AddCreditCard, x => CanAddCreditCard(x, nameof(AddCreditCardCommand)));

        /// <summary>
        /// This and the next command share CanAddCreditCardWithMerchant and differ only in the name
        /// passed to it and in the handler they run.
        /// </summary>
        public AsyncDelegateCommand<BaseDialogContent> AddCreditCardWithMerchantPaymentCommand => GetAsyncCommand<AsyncDelegateCommand<BaseDialogContent>, BaseDialogContent>(() => AddCreditCardWithMerchantPaymentCommand, AddCreditCardWithMerchantPayment, x => CanAddCreditCardWithMerchant(x, nameof(AddCreditCardWithMerchantPaymentCommand)));
        public AsyncDelegateCommand<BaseDialogContent> AddCreditCardWithMerchantPaymentDialogCommand => GetAsyncCommand<AsyncDelegateCommand<BaseDialogContent>, BaseDialogContent>(() => AddCreditCardWithMerchantPaymentDialogCommand, AddCreditCardWithMerchantPaymentDialog, x => CanAddCreditCardWithMerchant(x, nameof(AddCreditCardWithMerchantPaymentDialogCommand)));

        /// <summary>
        /// The handler is HandleRefundToCardDialogCommand, and the refund check receives this
        /// command's name in the same way as the add commands.
        /// </summary>
        public AsyncDelegateCommand<BaseDialogContent> RefundToCardCommand => GetAsyncCommand<AsyncDelegateCommand<BaseDialogContent>, BaseDialogContent>(() => RefundToCardCommand, HandleRefundToCardDialogCommand, x => CanRefundToCard(x, nameof(RefundToCardCommand)));

        /// <summary>
        /// Uses the same async pattern as the card commands, with its own check.
        /// </summary>
        public AsyncDelegateCommand<BaseDialogContent> AddCheckCommand => GetAsyncCommand<AsyncDelegateCommand<BaseDialogContent>, BaseDialogContent>(() => AddCheckCommand, AddCheck, x => CanAddCheck(x, nameof(AddCheckCommand)));

        /// <summary>
        /// Unlike the card and cash commands, the merchant check commands are synchronous
        /// DelegateCommand instances, still typed with a BaseDialogContent parameter. Both share
        /// one can-execute check, told apart only by the name passed in.
        /// </summary>
        public DelegateCommand AddCheckWithMerchantPaymentCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => AddCheckWithMerchantPaymentCommand, AddCheckWithMerchantPayment, x => CanAddCheckWithMerchantPayment(x, nameof(AddCheckWithMerchantPaymentCommand)));
        public DelegateCommand AddCheckWithMerchantPaymentDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => AddCheckWithMerchantPaymentDialogCommand, AddCheckWithMerchantPaymentDialog, x => CanAddCheckWithMerchantPayment(x, nameof(AddCheckWithMerchantPaymentDialogCommand)));

        /// <summary>
        /// The on-account and cash commands follow the async pattern, each with its own can-execute
        /// check.
        /// </summary>
        public AsyncDelegateCommand<BaseDialogContent> AddOnAccountCommand => GetAsyncCommand<AsyncDelegateCommand<BaseDialogContent>, BaseDialogContent>(() => AddOnAccountCommand, AddOnAccount, x => CanAddOnAccount(x, nameof(AddOnAccountCommand)));

        public AsyncDelegateCommand<BaseDialogContent> AddCashCommand => GetAsyncCommand<AsyncDelegateCommand<BaseDialogContent>, BaseDialogContent>(() => AddCashCommand, AddCash, x => CanAddCash(x, nameof(AddCashCommand)));

        /// <summary>
        /// The gift card and voucher commands are synchronous as well, each guarded by its own
        /// check.
        /// </summary>
        public DelegateCommand AddGiftCardCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => AddGiftCardCommand, AddGiftCard, x => CanAddGiftCard(x, nameof(AddGiftCardCommand)));

        public DelegateCommand AddVoucherCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => AddVoucherCommand, AddVoucher, x => CanAddVoucher(x, nameof(AddVoucherCommand)));

        /// <summary>
        /// Passing null for the can-execute check leaves this command always enabled. Its parameter
        /// is the PaymentOwnerCreditModel row being opened.
        /// </summary>
        public DelegateCommand OpenCustomerCreditEditCommand => GetCommand<DelegateCommand, PaymentOwnerCreditModel>(() => OpenCustomerCreditEditCommand, OpenCustomerCredit, null);

        /// <summary>
        /// The log and deposit commands are parameterless async commands with no can-execute check.
        /// </summary>
        public SimpleAsyncDelegateCommand ShowGiftCardLogCommand =>
            GetAsyncCommand(() => ShowGiftCardLogCommand, ShowGiftCardLog);

        public SimpleAsyncDelegateCommand ShowVoucherLogCommand =>
            GetAsyncCommand(() => ShowVoucherLogCommand, ShowVoucherLog);

        public SimpleAsyncDelegateCommand OpenDepositDialogCommand =>
            GetAsyncCommand(() => OpenDepositDialogCommand, OpenDepositDialog);

        /// <summary>
        /// Takes the search filter typed into the card lookup and, like the credit edit command,
        /// has no can-execute check.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchCustomerCreditCardsCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchCustomerCreditCardsCommand, SearchCustomerCreditCards, null);

        /// <summary>
        /// The validation manager, view parameters, navigation manager and messenger go to the base
        /// EditViewModel. Of these four, only viewParams is also stored locally.
        /// </summary>
        public PaymentViewModel(
            CustomerCreditCardService customerCreditCardService,
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationExplorer navigationExplorer,
            Messenger messenger,
            NavigationManager navigationManager,
            ICreditPaymentsViewModel creditPaymentsViewModel,
            ChartOfAccountService chartOfAccountService,
            GiftCardService giftCardService,
            PaymentService paymentService,
            MessageDialog messageDialog,
            MerchantSettingsService merchantSettingsService,
            CustomerService customerService,
            MerchantPaymentService merchantPaymentService,
            CommandExecutionManager commandExecutionManager,
            ISendNotificationManager sendNotificationManager,
            SecurityManager securityManager,
            PaymentsPrintService paymentsPrintService,
            SalesRepresentativeService salesRepService,
            CashRegisterManager cashRegisterManager,
            VoucherService voucherService,
            CompanySettingsProvider companySettingsProvider,
            ItemService itemService,
            LoggerFactory loggerFactory,
            VendorService vendorService,
            ITransactionNavigationHelper transactionNavigationHelper,
            CreditCardMapper creditCardMapper,
            WarehouseReceiveCreditPaymentService warehouseReceiveCreditPaymentService,
            InfoDialogManager infoDialogManager) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _warehouseReceiveCreditPaymentService = warehouseReceiveCreditPaymentService;
            _infoDialogManager = infoDialogManager;
            _navigationExplorer = navigationExplorer;
            _customerCreditCardService = customerCreditCardService;
            _creditCardMapper = creditCardMapper;
            _chartOfAccountService = chartOfAccountService;
            _giftCardService = giftCardService;
            _paymentService = paymentService;
            _messageDialog = messageDialog;
            _merchantSettingsService = merchantSettingsService;
            _customerService = customerService;
            _merchantPaymentService = merchantPaymentService;
            // New cards start with the New card type selected, so the entry form opens on a new
            // card rather than a saved one.
            _creditCardType = CreditCardTypes.New;
            _checks = new ObservableRangeCollection<IPaymentCheckViewModel>();
            _cards = new ObservableRangeCollection<IPaymentCreditCardViewModel>();
            _cash = new ObservableRangeCollection<IPaymentCashViewModel>();
            _onAccounts = new ObservableRangeCollection<IPaymentOnAccountViewModel>();
            _customerCredits = new ObservableRangeCollection<PaymentOwnerCreditModel>();
            _splitPayments = new ObservableRangeCollection<SplitPaymentViewModel>();
            _applyedCredits = new ObservableRangeCollection<IFreePaymentViewModel>();
            _giftCards = new ObservableRangeCollection<IPaymentGiftCardViewModel>();
            _vouchers = new ObservableRangeCollection<IPaymentVoucherViewModel>();
            // Created here with the index flag, as the field comment notes, before any binding can
            // read it.
            _merchantOperationInfo = new ObservableRangeCollection<MerchantOperationResult>() { NoExceptionOnIndexAccess = true };
            _securityManager = securityManager;
            _paymentsPrintService = paymentsPrintService;
            _salesRepService = salesRepService;
            _cashRegisterManager = cashRegisterManager;
            _voucherService = voucherService;
            _viewParams = viewParams;
            _itemService = itemService;
            _loggerFactory = loggerFactory;

            // CollectionViewSource.GetDefaultView returns the one default view that WPF shares
            // among all bindings to the same collection, so this filter applies to every control
            // bound to the cash parts.
            CashView = CollectionViewSource.GetDefaultView(_cash);
            // The pattern match also hides any item that is not a PaymentPartBaseViewModel of
            // PaymentCashModel. Parts flagged UIIgnorable stay in the collection and in any totals
            // taken from it, but are not shown.
            CashView.Filter = o =>
                    o is PaymentPartBaseViewModel<PaymentCashModel> model  
                    && !model.UIIgnorable;
            
            // Card parts get the same filter, keyed to PaymentCreditCardModel.
            CardsView = CollectionViewSource.GetDefaultView(_cards);
            CardsView.Filter = o =>
                    o is PaymentPartBaseViewModel<PaymentCreditCardModel> model 
                    && !model.UIIgnorable;

            // Check parts get the same filter, keyed to PaymentCheckModel.
            ChecksView = CollectionViewSource.GetDefaultView(_checks);
            ChecksView.Filter = o =>
                    o is PaymentPartBaseViewModel<PaymentCheckModel> model  
                    && !model.UIIgnorable;

            // Starts as an empty list rather than null, so code that adds check refunds needs no
            // null check.
            CheckRefunds = new List<CheckModel>();
            // The child view model is assigned before its parent is set. The next line then links
            // it back to this instance, so the child can reach the payment it belongs to.
            CreditPaymentsViewModel = creditPaymentsViewModel;
            CreditPaymentsViewModel.ParentViewModel = this;
            // The remaining services are stored last. Nothing earlier in the constructor uses
            // them.
            _commandExecutionManager = commandExecutionManager;
            _sendNotificationManager = sendNotificationManager;
            _companySettingsProvider = companySettingsProvider;
            _vendorService = vendorService;
            _transactionNavigationHelper = transactionNavigationHelper;
        }
    }
}
