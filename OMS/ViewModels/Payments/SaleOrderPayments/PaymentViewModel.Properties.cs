/*
 * Holds the bindable state of a payment-editing view model: its commands, the amount for each
 * payment method (check, credit card, cash, account, gift card, voucher), the write-off settings,
 * and the chart-of-account and vendor selections. Most properties store a backing field through
 * SetProperty, but Memo, AccountingChartOfAccount and WriteOffChartOfAccount read and write
 * through Model instead. Validation attributes refer to companion boolean properties by name, so
 * switches such as WithoutVendorChartOfAccount, NotNeedWriteOffValidation and
 * DisableAmountValidation decide which rules apply. Some setters do more than store: a deposit
 * account selection raises its vendor-transfer flag, and gift card and voucher search text starts
 * an async lookup.
 */
using Microsoft.VisualStudio.Threading;
using MireDex.Client.Commands;
using Nest;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.MerchantPayments;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.Payment.EventArgs;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Check;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.CashRegister;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Enums.Payment;
using OMS.Models.Shared.InventoryAdjustment;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Resources;
using RRes = OMS.Resources.Dictionary;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Weak;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Settings.Terminal;
using OMS.ViewModels.Bill.BulkPayments;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Payments.Interfaces.PaymentParts;
using OMS.ViewModels.Invoice.BulkPayments;
using SimpleInjector;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Net.NetworkInformation;
using System.Security.Principal;

namespace OMS.ViewModels.Payments.SaleOrderPayments;

public partial class PaymentViewModel : EditViewModel<ReceivePaymentModel>, IPaymentViewModel
{
    /// <summary>
    /// Can execute only when the parent panel has an OwnerId and its user type is Customer, the
    /// same condition used by AddCustomerAchCheckCommand.
    /// </summary>
    public DelegateCommand AddNewCreditCardCommand => GetCommand(() => AddNewCreditCardCommand, AddNewCreditCard, () => ParentViewModel.OwnerId.HasValue && ParentViewModel.UserType == UserType.Customer);
    /// <summary>
    /// Each search command takes the SearchFilterModel as its parameter and runs its handler
    /// asynchronously.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchChartOfAccountsCommand => GetAsyncCommand(() => SearchChartOfAccountsCommand, SearchChartOfAccounts);
    public AsyncDelegateCommand<SearchFilterModel> SearchVendorCreditCardChartOfAccountsCommand => GetAsyncCommand(() => SearchVendorCreditCardChartOfAccountsCommand, SearchVendorCreditCardChartOfAccounts);
    public AsyncDelegateCommand<SearchFilterModel> SearchCustomerDepositBankChartOfAccountsCommand => GetAsyncCommand(() => SearchCustomerDepositBankChartOfAccountsCommand, SearchCustomerDepositBankChartOfAccounts);
    public AsyncDelegateCommand<SearchFilterModel> SearchVendorBankChartOfAccountsCommand => GetAsyncCommand(() => SearchVendorBankChartOfAccountsCommand, SearchVendorBankChartOfAccounts);
    public AsyncDelegateCommand<SearchFilterModel> SearchCustomerAchChecksCommand => GetAsyncCommand(() => SearchCustomerAchChecksCommand, SearchCustomerAchChecks);
    public DelegateCommand AddCustomerAchCheckCommand => GetCommand(() => AddCustomerAchCheckCommand, AddCustomerAchCheck, () => ParentViewModel.OwnerId.HasValue && ParentViewModel.UserType == UserType.Customer);
    public DelegateCommand EditWriteOffCommand => GetCommand(() => EditWriteOffCommand, EditWriteOff);
    /// <summary>
    /// Unlike EditWriteOffCommand, which has no predicate, this command is gated by
    /// CanApplyWriteOff.
    /// </summary>
    public DelegateCommand ApplyWriteOffCommand => GetCommand(() => ApplyWriteOffCommand, ApplyWriteOff, CanApplyWriteOff);
    public AsyncDelegateCommand<SearchFilterModel> SearchSalesRepByNameCommand => GetAsyncCommand(() => SearchSalesRepByNameCommand, SearchSalesRepByName);
    public DelegateCommand FillCashAmountByAmountDueCommand => GetCommand(() => FillCashAmountByAmountDueCommand, FillCashAmountByAmountDue);
    public DelegateCommand ClearCreditCardChargeFeeCommand => GetCommand(() => ClearCreditCardChargeFeeCommand, ClearCreditCardChargeFee);
    public AsyncDelegateCommand<SearchFilterModel> SearchVendorsByNameCommand => GetAsyncCommand(() => SearchVendorsByNameCommand, SearchVendorsByName);

    /// <summary>
    /// Both events are exposed read-only as the weak-event instances held in their backing fields;
    /// handlers subscribe through those objects.
    /// </summary>
    public FastSmartWeakEvent<EventHandler<PaymentTotalChangedEventArgs>> TotalChanged => _totalChanged;
    public FastSmartWeakEvent<EventHandler<ChargePaymentApprovedEventArgs>> ChargePaymentApproved => _chargePaymentApproved;

    public bool CanChargePayment { get => _canChargePayment; set => SetProperty(() => CanChargePayment, ref _canChargePayment, value); }
    public bool CanChargeAch { get => _canChargeAch; set => SetProperty(() => CanChargeAch, ref _canChargeAch, value); }

    /// <summary>
    /// A plain auto-property with no change notification, so bindings do not see updates made after
    /// the view reads it.
    /// </summary>
    public bool DoNotShowChargePaymentPopup { get; set; }
    public TerminalSetting Terminal { get; set; }

    /// <summary>
    /// The panel is held through a WeakReferenceEx wrapper. The getter returns null if no panel was
    /// ever assigned, and otherwise returns whatever the wrapper's Target yields.
    /// </summary>
    public IPaymentPanelViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<IPaymentPanelViewModel>(value);
    }

    /// <summary>
    /// A plain field-backed property that raises no change notification, unlike most properties
    /// here.
    /// </summary>
    public ICreditPaymentsViewModel CreditPaymentsViewModel
    {
        get => _creditPaymentsViewModel;
        set => _creditPaymentsViewModel = value;
    }

    public BusinessObjectType PaymentType { get => _paymentType; set => SetProperty(() => PaymentType, ref _paymentType, value); }

    public bool IsView { get => _isView; set => SetProperty(() => IsView, ref _isView, value); }
    public ChartOfAccountShortInfoDto ChartOfAccount { get; set; }
    public NameDto CustomerDepositVendor { get; set; }
    public CheckDto VendorCheck { get; set; }

    /// <summary>
    /// The inverse of WriteOffPayment. The write-off amount rules on EditingWriteOffAmount name it
    /// as their disabling property.
    /// </summary>
    public bool NotNeedWriteOffValidation => !WriteOffPayment;

    /// <summary>
    /// Selects which upper bound applies to EditingWriteOffAmount. True uses the rule against
    /// AmountDue; false uses the rule against AmountDueWithoutWriteOff through the inverse flag on
    /// the next line.
    /// </summary>
    public bool ValidateWriteOffByAmountDue { get => _validateWriteOffByAmountDue; set => SetProperty(() => ValidateWriteOffByAmountDue, ref _validateWriteOffByAmountDue, value); }
    public bool ValidateWriteOffByAmountDueWithoutWriteOff => !ValidateWriteOffByAmountDue;
    public bool WriteOffPayment { get => _writeOffPayment; set => SetProperty(() => WriteOffPayment, ref _writeOffPayment, value); }
    public bool IsWriteOffEditing { get => _isWriteOffEditing; set => SetProperty(() => IsWriteOffEditing, ref _isWriteOffEditing, value); }
    public bool WriteOffWasManuallyApplied { get; set; }

    /// <summary>
    /// Always needs at least 0.01. It is then capped by AmountDue or by AmountDueWithoutWriteOff,
    /// and ValidateWriteOffByAmountDue picks which cap is checked. For example, with AmountDue 50
    /// and the flag true, entering 60 breaks the less-or-equal rule.
    /// </summary>
    [NumericMinValueRule(MinValue = 0.01, ErrorMessage = "Value should be more than 0.")]
    [LessThanOrEqualsNumericRule(OppositeProperty = nameof(AmountDue),
        IsDisableValidationProperty = nameof(NotNeedWriteOffValidation),
        IsEnableValidationProperty = nameof(ValidateWriteOffByAmountDue))]
    [NumericMaxValueRule(MaxValueProperty = nameof(AmountDueWithoutWriteOff),
        IsDisableValidationProperty = nameof(NotNeedWriteOffValidation),
        IsEnableValidationProperty = nameof(ValidateWriteOffByAmountDueWithoutWriteOff))]
    public decimal? EditingWriteOffAmount { get => _editingWriteOffAmount; set => SetProperty(() => EditingWriteOffAmount, ref _editingWriteOffAmount, value); }

    /// <summary>
    /// WriteOffAmount and AppliedWriteOffAmount are separate notifying values. AppliedWriteOffs
    /// holds the list of applied write-off models.
    /// </summary>
    public decimal WriteOffAmount { get => _writeOffAmount; set => SetProperty(() => WriteOffAmount, ref _writeOffAmount, value); }
    public decimal AppliedWriteOffAmount { get => _appliedWriteOffAmount; set => SetProperty(() => AppliedWriteOffAmount, ref _appliedWriteOffAmount, value); }
    public IList<AppliedWriteOffModel> AppliedWriteOffs { get => _appliedWriteOffs; set => SetProperty(() => AppliedWriteOffs, ref _appliedWriteOffs, value); }
    public bool NotWriteOffPayment => !WriteOffPayment;

    public bool IsEnableWriteOffChartOfAccountRequired { get => _isEnableWriteOffChartOfAccountReqired; set => SetProperty(() => IsEnableWriteOffChartOfAccountRequired, ref _isEnableWriteOffChartOfAccountReqired, value); }

    /// <summary>
    /// Stored on Model rather than in a field, so the getter returns null while Model is null.
    /// Whether the account is required is switched by NotWriteOffPayment and
    /// IsEnableWriteOffChartOfAccountRequired.
    /// </summary>
    [RequiredRule(IsDisableValidationProperty = nameof(NotWriteOffPayment), IsEnableValidationProperty = nameof(IsEnableWriteOffChartOfAccountRequired))]
    public ChartOfAccountShortInfoDto WriteOffChartOfAccount { get => Model?.WriteOffChartOfAccount; set => SetProperty(() => WriteOffChartOfAccount, () => Model.WriteOffChartOfAccount, Model, value); }

    /// <summary>
    /// True only when a parent panel exists and its user type is not Vendor; a missing parent gives
    /// false. This flag switches off the vendor account requirements below and chooses the check
    /// number length.
    /// </summary>
    public bool WithoutVendorChartOfAccount => ParentViewModel != null && ParentViewModel.UserType != UserType.Vendor;

    /// <summary>
    /// A length limit of 11 that names WithoutVendorChartOfAccount as its disabling property, so
    /// the limit concerns vendor-side payments. That matches the 11 returned by MaxCheckLength for
    /// vendors.
    /// </summary>
    [StringLengthRule(11, null,
        IsDisableValidationProperty = nameof(WithoutVendorChartOfAccount),
        Order = 0)]
    public string CashCheckNumber { get => _cashCheckNumber; set => SetProperty(() => CashCheckNumber, ref _cashCheckNumber, value); }

    [RequiredRule(IsDisableValidationProperty = nameof(WithoutVendorChartOfAccount))]
    public ChartOfAccountShortInfoDto SelectedVendorCreditCardChartOfAccount { get => _selectedVendorCreditCardChartOfAccount; set => SetProperty(() => SelectedVendorCreditCardChartOfAccount, ref _selectedVendorCreditCardChartOfAccount, value); }

    /// <summary>
    /// The setter acts only on an actual change. Instead of raising change notification, it
    /// re-validates SelectedVendorCreditsChartOfAccount, so that property's required rule, which
    /// depends on this flag, is checked again at once.
    /// </summary>
    public bool NeedSelectedVendorCreditsChartOfAccount
    {
        get => _needSelectedVendorCreditsChartOfAccount;
        set
        {
            if (_needSelectedVendorCreditsChartOfAccount != value)
            {
                _needSelectedVendorCreditsChartOfAccount = value;
                Validate(() => SelectedVendorCreditsChartOfAccount);
            }
        }
    }

    [RequiredRule(IsDisableValidationProperty = nameof(NeedSelectedVendorCreditsChartOfAccount))]
    public ChartOfAccountShortInfoDto SelectedVendorCreditsChartOfAccount { get => _selectedVendorCreditsChartOfAccount; set => SetProperty(() => SelectedVendorCreditsChartOfAccount, ref _selectedVendorCreditsChartOfAccount, value); }

    [RequiredRule(IsDisableValidationProperty = nameof(WithoutVendorChartOfAccount))]
    public ChartOfAccountShortInfoDto SelectedVendorCheckBankChartOfAccount { get => _selectedVendorCheckBankChartOfAccount; set => SetProperty(() => SelectedVendorCheckBankChartOfAccount, ref _selectedVendorCheckBankChartOfAccount, value); }

    [RequiredRule(IsDisableValidationProperty = nameof(WithoutVendorChartOfAccount))]
    public ChartOfAccountShortInfoDto SelectedVendorCashBankChartOfAccount { get => _selectedVendorCashBankChartOfAccount; set => SetProperty(() => SelectedVendorCashBankChartOfAccount, ref _selectedVendorCashBankChartOfAccount, value); }

    public CustomerAchAccountModel SelectedCustomerAchCheck { get => _selectedCustomerAchCheck; set => SetProperty(() => SelectedCustomerAchCheck, ref _selectedCustomerAchCheck, value); }
    public ObservableRangeCollection<ChartOfAccountShortInfoDto> VendorCreditCardChartOfAccounts { get => _vendorCreditCardChartOfAccounts; set => SetProperty(() => VendorCreditCardChartOfAccounts, ref _vendorCreditCardChartOfAccounts, value); }
    /// <summary>
    /// Only when SetProperty reports a change does it notify
    /// IsVendorTransferCashBankChartOfAccount, because that flag is computed from this selection.
    /// </summary>
    public ChartOfAccountShortInfoDto SelectedCustomerDepositCashBankChartOfAccount { get => _selectedCustomerDepositCashBankChartOfAccount; set { if (SetProperty(() => SelectedCustomerDepositCashBankChartOfAccount, ref _selectedCustomerDepositCashBankChartOfAccount, value)) RaisePropertyChanged(() => IsVendorTransferCashBankChartOfAccount); } }

    /// <summary>
    /// True only when an account is selected, that account is marked IsTransferVendor, no cash
    /// register is logged in, and CanViewDepositTo is set. It makes
    /// SelectedCustomerDepositCashVendor required.
    /// </summary>
    public bool IsVendorTransferCashBankChartOfAccount =>
        SelectedCustomerDepositCashBankChartOfAccount != null
        && SelectedCustomerDepositCashBankChartOfAccount.IsTransferVendor
        && LoggedCashRegister == null
        && CanViewDepositTo;

    /// <summary>
    /// Required only while IsVendorTransferCashBankChartOfAccount is true.
    /// </summary>
    [RequiredRule(IsEnableValidationProperty = nameof(IsVendorTransferCashBankChartOfAccount))]
    public VendorListDto SelectedCustomerDepositCashVendor { get => _selectedCustomerDepositCashVendor; set => SetProperty(() => SelectedCustomerDepositCashVendor, ref _selectedCustomerDepositCashVendor, value); }

    /// <summary>
    /// Follows the same pattern as the cash deposit account: a real change raises
    /// IsVendorTransferCheckBankChartOfAccount.
    /// </summary>
    public ChartOfAccountShortInfoDto SelectedCustomerDepositCheckBankChartOfAccount { get => _selectedCustomerDepositCheckBankChartOfAccount; set { if (SetProperty(() => SelectedCustomerDepositCheckBankChartOfAccount, ref _selectedCustomerDepositCheckBankChartOfAccount, value)) RaisePropertyChanged(() => IsVendorTransferCheckBankChartOfAccount); } }

    /// <summary>
    /// Uses the same four conditions as the cash variant, applied to the check deposit account.
    /// </summary>
    public bool IsVendorTransferCheckBankChartOfAccount =>
        SelectedCustomerDepositCheckBankChartOfAccount != null
        && SelectedCustomerDepositCheckBankChartOfAccount.IsTransferVendor
        && LoggedCashRegister == null
        && CanViewDepositTo;

    /// <summary>
    /// Required only while IsVendorTransferCheckBankChartOfAccount is true.
    /// </summary>
    [RequiredRule(IsEnableValidationProperty = nameof(IsVendorTransferCheckBankChartOfAccount))]
    public VendorListDto SelectedCustomerDepositCheckVendor { get => _selectedCustomerDepositCheckVendor; set => SetProperty(() => SelectedCustomerDepositCheckVendor, ref _selectedCustomerDepositCheckVendor, value); }

    /// <summary>
    /// Follows the same pattern for credit card deposits: a real change raises
    /// IsVendorTransferCreditCardBankChartOfAccount.
    /// </summary>
    public ChartOfAccountShortInfoDto SelectedCustomerDepositCreditCardChartOfAccount { get => _selectedCustomerDepositCreditCardChartOfAccount; set { if (SetProperty(() => SelectedCustomerDepositCreditCardChartOfAccount, ref _selectedCustomerDepositCreditCardChartOfAccount, value)) RaisePropertyChanged(() => IsVendorTransferCreditCardBankChartOfAccount); } }

    /// <summary>
    /// Uses the same four conditions, applied to the credit card deposit account.
    /// </summary>
    public bool IsVendorTransferCreditCardBankChartOfAccount =>
        SelectedCustomerDepositCreditCardChartOfAccount != null
        && SelectedCustomerDepositCreditCardChartOfAccount.IsTransferVendor
        && LoggedCashRegister == null
        && CanViewDepositTo;

    /// <summary>
    /// Required only while IsVendorTransferCreditCardBankChartOfAccount is true.
    /// </summary>
    [RequiredRule(IsEnableValidationProperty = nameof(IsVendorTransferCreditCardBankChartOfAccount))]
    public VendorListDto SelectedCustomerDepositCreditCardVendor { get => _selectedCustomerDepositCreditCardVendor; set => SetProperty(() => SelectedCustomerDepositCreditCardVendor, ref _selectedCustomerDepositCreditCardVendor, value); }

    public ObservableRangeCollection<ChartOfAccountShortInfoDto> CustomerDepositChartOfAccounts { get => _customerDepositChartOfAccounts; set => SetProperty(() => CustomerDepositChartOfAccounts, ref _customerDepositChartOfAccounts, value); }
    public ObservableRangeCollection<ChartOfAccountShortInfoDto> VendorBankChartOfAccounts { get => _vendorBankChartOfAccounts; set => SetProperty(() => VendorBankChartOfAccounts, ref _vendorBankChartOfAccounts, value); }
    public ObservableRangeCollection<ChartOfAccountShortInfoDto> ChartOfAccounts { get => _chartOfAccounts; set => SetProperty(() => ChartOfAccounts, ref _chartOfAccounts, value); }
    public ObservableRangeCollection<CustomerAchAccountModel> CustomerAchChecks { get => _customerAchChecks; set => SetProperty(() => CustomerAchChecks, ref _customerAchChecks, value); }
    public bool SendEmail { get => _sendEmail; set => SetProperty(() => SendEmail, ref _sendEmail, value); }
    public CashRegisterDto LoggedCashRegister { get => _loggedCashRegister; set => SetProperty(() => LoggedCashRegister, ref _loggedCashRegister, value); }
    /// <summary>
    /// A plain auto-property with no notification.
    /// </summary>
    public decimal RealApplied { get; set; }

    /// <summary>
    /// False when the parent panel's own parent is an invoice or bill bulk-payments view model, and
    /// true for every other parent.
    /// </summary>
    public bool CanShowSplitedPayments
    {
        get
        {
            return ParentViewModel.ParentViewModel is not InvoiceBulkPaymentsViewModel
                   && ParentViewModel.ParentViewModel is not BillBulkPaymentsViewModel;
        }
    }

    /// <summary>
    /// The checks run in priority order: any positive TotalCredit gives Credit, then a positive
    /// refund gives Refund, then a negative put-on-balance amount gives PutOnBalance. For example,
    /// TotalCredit 10 with a refund of 5 still gives Credit. A positive put-on-balance amount with
    /// no credit or refund falls through to None.
    /// </summary>
    public ChargesType ChargesType
    {
        get
        {
            if (TotalCredit > 0)
            {
                return ChargesType.Credit;
            }
            else if (_refund > 0)
            {
                return ChargesType.Refund;
            }
            else if (_putOnBalance < 0)
            {
                return ChargesType.PutOnBalance;
            }

            return ChargesType.None;
        }
    }

    #region Properties

    #region ReceivePayment Properties

    /// <summary>
    /// The payment date must be set.
    /// </summary>
    [RequiredRule]
    public DateTime? PaymentDate { get => _paymentDate; set => SetProperty(() => PaymentDate, ref _paymentDate, value); }

    public decimal InvoiceAmount { get => _invoiceAmount; set => SetProperty(() => InvoiceAmount, ref _invoiceAmount, value); }
    public bool SkipOnAccountConfirmation { get; set; }

    #endregion

    #region Cash properties

    #region Check Properties

    /// <summary>
    /// Gives 20 for parents that are not vendors and 11 otherwise. A missing parent makes
    /// WithoutVendorChartOfAccount false, so it also gives 11.
    /// </summary>
    public int MaxCheckLength => WithoutVendorChartOfAccount ? 20 : 11;

    /// <summary>
    /// The rules run in order. The value is required first, and then its length is checked against
    /// MaxCheckLength, so the limit follows the parent's user type.
    /// </summary>
    [RequiredRule(Order = 0)]

    [StringLengthRule(oppositeMaxProperty: nameof(MaxCheckLength), Order = 1)]
    public string CheckNumber { get => _checkNumber; set => SetProperty(() => CheckNumber, ref _checkNumber, value); }

    /// <summary>
    /// The action rule on CheckAmount reads its message from this property, so assigning it changes
    /// the error text shown. It starts as the resource message about the document amount exceeding
    /// the checks.
    /// </summary>
    public string CheckErrorMessage { get; set; } = RRes.DocumentAmountExceedsChecksErrorMessage;

    /// <summary>
    /// The rules run in order: required, then greater than 0.001 unless DisableAmountValidation is
    /// set, then the ValidateCheckAmount action. The action reports CheckErrorMessage.
    /// </summary>
    [RequiredRule(Order = 0)]
    [NumericMinValueRule(Order = 1, MinValue = 0.001, ErrorMessage = "Value should be more than 0.", IsDisableValidationProperty = nameof(DisableAmountValidation))]
    [ActionRule(Order = 2, Action = nameof(ValidateCheckAmount), ErrorMessageProperty = nameof(CheckErrorMessage))]
    public decimal? CheckAmount { get => _checkAmount; set => SetProperty(() => CheckAmount, ref _checkAmount, value); }

    public string CheckMemo { get => _checkMemo; set => SetProperty(() => CheckMemo, ref _checkMemo, value); }

    public DateTime? PaymentPartDate { get => _paymentPartDate; set => SetProperty(() => PaymentPartDate, ref _paymentPartDate, value); }

    /// <summary>
    /// A warehouse must be selected.
    /// </summary>
    [RequiredRule]
    public WarehouseDto Warehouse { get => _warehouse; set => SetProperty(() => Warehouse, ref _warehouse, value); }

    #endregion

    #endregion

    #region CreditCard Properties

    public CreditCardTypes? CreditCardType { get => _creditCardType; set => SetProperty(() => CreditCardType, ref _creditCardType, value); }

    /// <summary>
    /// Stored on Model and limited to 4095 characters.
    /// </summary>
    [StringLengthRule(4095, "4095 QB characters maximum was reached")]
    public string Memo { get => Model?.Memo; set => SetProperty(() => Memo, () => Model.Memo, Model, value); }

    public ChartOfAccountShortInfoDto AccountingChartOfAccount { get => Model?.AccountingChartOfAccount; set => SetProperty(() => AccountingChartOfAccount, () => Model.AccountingChartOfAccount, Model, value); }

    /// <summary>
    /// True only when the parent has an OwnerId and CreditPaymentsViewModel reports an open balance
    /// above zero.
    /// </summary>
    public bool IsCanCredit => ParentViewModel.OwnerId.HasValue && CreditPaymentsViewModel.OpenBalance > 0;

    /// <summary>
    /// The action rule on CreditCardAmount reads its error text from here, in the same way
    /// CheckErrorMessage works for checks.
    /// </summary>
    public string CreditCardErrorMessage { get; set; } = RRes.DocumentAmountExceedsChargeTotalAmount;

    /// <summary>
    /// Uses the same ordered rules as CheckAmount, ending with the ValidateCreditCardAmount action.
    /// </summary>
    [RequiredRule(Order = 0)]
    [NumericMinValueRule(Order = 1, MinValue = 0.001, ErrorMessage = "Value should be more than 0.", IsDisableValidationProperty = nameof(DisableAmountValidation))]
    [ActionRule(Order = 2, Action = nameof(ValidateCreditCardAmount), ErrorMessageProperty = nameof(CreditCardErrorMessage))]
    public decimal? CreditCardAmount { get => _creditCardAmount; set => SetProperty(() => CreditCardAmount, ref _creditCardAmount, value); }

    public decimal? CreditCardChargePercent { get => _creditCardChargePercent; set => SetProperty(() => CreditCardChargePercent, ref _creditCardChargePercent, value); }
    /// <summary>
    /// Gives 0 when the amount is null or zero. Otherwise the fee is amount times percent divided
    /// by 100, rounded by RoundHelper.RoundTotal away from zero, and then added to the amount. For
    /// example, 200 at 3 percent gives a fee of 6 and a result of 206. A null percent counts as 0,
    /// so the result equals the amount.
    /// </summary>
    public decimal? CreditCardAmountWithChargeFeeAmount => CreditCardAmount == null || CreditCardAmount == 0 ? 0 : RoundHelper.RoundTotal(CreditCardAmount!.Value * ((CreditCardChargePercent ?? 0) / 100), MidpointRounding.AwayFromZero) + CreditCardAmount;

    public string CreditCardMemo { get => _creditCardMemo; set => SetProperty(() => CreditCardMemo, ref _creditCardMemo, value); }

    #endregion

    #region Cash Properties

    /// <summary>
    /// Uses the same required and minimum rules as the other amounts, then the ValidateCashAmount
    /// action with a fixed message about refunding more than the total.
    /// </summary>
    [RequiredRule(Order = 0)]
    [NumericMinValueRule(Order = 1, MinValue = 0.001, ErrorMessage = "Value should be more than 0.", IsDisableValidationProperty = nameof(DisableAmountValidation))]
    [ActionRule(Order = 2, Action = nameof(ValidateCashAmount), ErrorMessage = "Unable to refund more than Total")]
    public decimal? CashAmount { get => _cashAmount; set => SetProperty(() => CashAmount, ref _cashAmount, value); }

    public string CashMemo { get => _cashMemo; set => SetProperty(() => CashMemo, ref _cashMemo, value); }

    #endregion

    #region Account Properties

    /// <summary>
    /// Follows the cash pattern, but the final action is ValidateAccountAmount.
    /// </summary>
    [RequiredRule(Order = 0)]
    [NumericMinValueRule(Order = 1, MinValue = 0.001, ErrorMessage = "Value should be more than 0.", IsDisableValidationProperty = nameof(DisableAmountValidation))]
    [ActionRule(Order = 2, Action = nameof(ValidateAccountAmount), ErrorMessage = "Unable to refund more than Total")]
    public decimal? AccountAmount { get => _accountAmount; set => SetProperty(() => AccountAmount, ref _accountAmount, value); }

    #endregion

    /// <summary>
    /// False when Cash is null or empty.
    /// </summary>
    public bool IsCashAmount => Cash != null && Cash.Count > 0;

    /// <summary>
    /// These nullable per-method limits for check, cash, credit card, gift card and voucher
    /// payments are plain auto-properties with no notification or validation of their own.
    /// </summary>
    public decimal? PosMaxCheckPayment { get; set; }

    public decimal? PosMaxCashPayment { get; set; }

    public decimal? PosMaxCreditCardPayment { get; set; }

    public bool CreditCardPaymentOverriden { get; set; }

    public decimal? PosMaxGiftCardPayment { get; set; }

    public decimal? PosMaxVoucherPayment { get; set; }

    #region Gift Card

    public string GiftCardNumber { get => _giftCardNumber; set => SetProperty(() => GiftCardNumber, ref _giftCardNumber, value); }
    public string CreditCardFeeItemName { get => _creditCardFeeItemName; set => SetProperty(() => CreditCardFeeItemName, ref _creditCardFeeItemName, value); }

    public bool CanViewDepositTo { get => _canViewDepositTo; set => SetProperty(() => CanViewDepositTo, ref _canViewDepositTo, value); }

    public long? GiftCardId { get; set; }

    /// <summary>
    /// Must not exceed GiftCardBalance and must pass ValidateGiftCardAmount. For example, a balance
    /// of 25 rejects an amount of 30. The action rule sets no Order, unlike the ordered rules above
    /// it.
    /// </summary>
    [RequiredRule(Order = 0)]
    [NumericMinValueRule(Order = 1, MinValue = 0.001, ErrorMessage = "Value should be more than 0.", IsDisableValidationProperty = nameof(DisableAmountValidation))]
    [LessThanOrEqualsNumericRule(Order = 2, OppositeProperty = nameof(GiftCardBalance))]
    [ActionRule(Action = nameof(ValidateGiftCardAmount), ErrorMessage = "Unable to overpay by gift card")]
    public decimal? GiftCardAmount { get => _giftCardAmount; set => SetProperty(() => GiftCardAmount, ref _giftCardAmount, value); }

    public decimal GiftCardBalance { get => _giftCardBalance; set => SetProperty(() => GiftCardBalance, ref _giftCardBalance, value); }

    public WarehouseDto GiftCardWarehouse { get => _giftCardWarehouse; set => SetProperty(() => GiftCardWarehouse, ref _giftCardWarehouse, value); }

    public bool GiftCardActive { get => _giftCardActive; set => SetProperty(() => GiftCardActive, ref _giftCardActive, value); }

    /// <summary>
    /// Only an actual change starts HandleEnterGiftCardNumberAsync. The task is released with
    /// Forget, so the setter returns before the lookup finishes, and setting the same text again
    /// starts no new lookup.
    /// </summary>
    public string SearchGiftCardQuery { get => _searchGiftCardQuery; set { if (SetProperty(() => SearchGiftCardQuery, ref _searchGiftCardQuery, value)) HandleEnterGiftCardNumberAsync(value).Forget(); } }

    public string VoucherNumber { get => _voucherNumber; set => SetProperty(() => VoucherNumber, ref _voucherNumber, value); }

    public long? VoucherId { get; set; }

    /// <summary>
    /// The less-or-equal rule against VoucherBalance is skipped when the balance is null, so a
    /// voucher with no known balance is checked only by the other rules.
    /// </summary>
    [RequiredRule(Order = 0)]
    [NumericMinValueRule(Order = 2, MinValue = 0.001, ErrorMessage = "Value should be more than 0.", IsDisableValidationProperty = nameof(DisableAmountValidation))]
    [LessThanOrEqualsNumericRule(Order = 3, OppositeProperty = nameof(VoucherBalance), SkipOnOppositePropertyNull = true)]
    [ActionRule(Action = nameof(ValidateVoucherAmount), ErrorMessage = "Unable to overpay by voucher")]
    public decimal? VoucherAmount { get => _voucherAmount; set => SetProperty(() => VoucherAmount, ref _voucherAmount, value); }

    public DateTime? VoucherExpirationDate { get => _voucherExpirationDate; set => SetProperty(() => VoucherExpirationDate, ref _voucherExpirationDate, value); }

    public decimal? VoucherBalance { get => _voucherBalance; set => SetProperty(() => VoucherBalance, ref _voucherBalance, value); }

    public WarehouseDto VoucherWarehouse { get => _voucherWarehouse; set => SetProperty(() => VoucherWarehouse, ref _voucherWarehouse, value); }

    /// <summary>
    /// Works like SearchGiftCardQuery: a changed value starts HandleEnterVoucherNumberAsync without
    /// awaiting it.
    /// </summary>
    public string SearchVoucherQuery { get => _searchVoucherQuery; set { if (SetProperty(() => SearchVoucherQuery, ref _searchVoucherQuery, value)) HandleEnterVoucherNumberAsync(value).Forget(); } }

    public bool ScanCardFocused { get => _scanCardFocused; set => SetProperty(() => ScanCardFocused, ref _scanCardFocused, value); }

    #endregion

    #endregion

    /// <summary>
    /// Each amount property except EditingWriteOffAmount names this flag as the disabling property
    /// of its minimum-value rule. Setting it therefore switches off the greater-than-zero checks
    /// for check, credit card, cash, account, gift card and voucher amounts.
    /// </summary>
    public bool DisableAmountValidation { get; set; }

    /// <summary>
    /// ContainsCards and ContainsChecks are computed from the current collection counts and raise
    /// no notification of their own.
    /// </summary>
    public bool ContainsCards => Cards.Count > 0;

    public bool ContainsChecks => Checks.Count > 0;
}
