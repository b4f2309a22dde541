/*
 * Contract for the payment editor that sits between a payment panel and its individual payment
 * parts. It points up to its IPaymentPanelViewModel through ParentViewModel. It also holds one
 * observable collection per kind of part (cards, checks, cash, gift cards, vouchers, on account),
 * and each element of those collections points back to it. Per-kind input fields, per-kind totals,
 * due and overpayment figures, write-off settings and the chart-of-account and vendor choices all
 * live here. ReceivePaymentModel carries the whole payment in and out through GetModel, SetModel
 * and AddPaymentParts.
 */
using OMS.Domain.Models.MerchantPayments;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.Payment.EventArgs;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Check;
using OMS.Models.Shared.Dictionaries.CashRegister;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Enums.Payment;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.Payment.Merchant.Results;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Weak;
using OMS.Utils;
using OMS.Utils.Settings.Terminal;
using OMS.View.Core.Controls.Dialog;
using MireDex.Client.Commands;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Payments.Interfaces.PaymentParts;
using OMS.Domain.Models.Filter;

namespace OMS.ViewModels.Core.Payments.Interfaces;

public interface IPaymentViewModel
{
    /// <summary>
    /// Subscribers attach EventHandler&lt;PaymentTotalChangedEventArgs&gt; handlers through this
    /// property; it is get-only, so the event object itself cannot be replaced.
    /// </summary>
    FastSmartWeakEvent<EventHandler<PaymentTotalChangedEventArgs>> TotalChanged { get; }

    /// <summary>
    /// Same pattern as TotalChanged, carrying ChargePaymentApprovedEventArgs.
    /// </summary>
    FastSmartWeakEvent<EventHandler<ChargePaymentApprovedEventArgs>> ChargePaymentApproved { get; }

    /// <summary>
    /// Holds a BusinessObjectType value, a different type from the PaymentType enum that the
    /// panel's SelectedPaymentType uses.
    /// </summary>
    BusinessObjectType PaymentType { get; set; }

    /// <summary>
    /// The card, check and cash Add commands are async and take a BaseDialogContent argument.
    /// </summary>
    AsyncDelegateCommand<BaseDialogContent> AddCreditCardCommand { get; }

    AsyncDelegateCommand<BaseDialogContent> AddCheckCommand { get; }

    AsyncDelegateCommand<BaseDialogContent> AddCashCommand { get; }

    /// <summary>
    /// Async command whose parameter is a SearchFilterModel; AddNewCreditCardCommand below is
    /// synchronous and takes none.
    /// </summary>
    AsyncDelegateCommand<SearchFilterModel> SearchCustomerCreditCardsCommand { get; }

    DelegateCommand AddNewCreditCardCommand { get; }

    bool CanChargePayment { get; set; }

    bool CanChargeAch { get; set; }

    bool DoNotShowChargePaymentPopup { get; set; }

    TerminalSetting Terminal { get; set; }

    IPaymentPanelViewModel ParentViewModel { get; set; }

    ICreditPaymentsViewModel CreditPaymentsViewModel { get; set; }

    /// <summary>
    /// WriteOffPayment through IsEnableWriteOffChartOfAccountRequired form the write-off settings;
    /// the parent-side write-off hooks are on IPaymentBasedViewModel.
    /// </summary>
    bool WriteOffPayment { get; set; }

    bool WriteOffWasManuallyApplied { get; set; }

    decimal WriteOffAmount { get; set; }

    IList<AppliedWriteOffModel> AppliedWriteOffs { get; set; }

    ChartOfAccountShortInfoDto WriteOffChartOfAccount { get; set; }

    bool ValidateWriteOffByAmountDue { get; set; }

    /// <summary>
    /// Public is already the default accessibility for interface members, so this declares the same
    /// kind of member as its neighbours.
    /// </summary>
    public bool IsEnableWriteOffChartOfAccountRequired { get; set; }

    decimal RealApplied { get; set; }

    bool NeedPayment { get; set; }

    decimal InvoiceAmount { get; set; }

    bool SkipOnAccountConfirmation { get; set; }

    /// <summary>
    /// Per-kind input fields for check, card, cash, account, gift card and voucher. The amounts are
    /// nullable decimals, so an empty field can be held as null rather than zero.
    /// </summary>
    string CheckNumber { get; set; }
    decimal? CheckAmount { get; set; }

    CreditCardTypes? CreditCardType { get; set; }
    decimal? CreditCardAmount { get; set; }
    decimal? CreditCardChargePercent { get; set; }

    decimal? CashAmount { get; set; }

    decimal? AccountAmount { get; set; }

    /// <summary>
    /// Nullable per-kind maximums for point-of-sale payments, one for each of check, cash, credit
    /// card, gift card and voucher.
    /// </summary>
    decimal? PosMaxCheckPayment { get; set; }
    decimal? PosMaxCashPayment { get; set; }
    decimal? PosMaxCreditCardPayment { get; set; }
    decimal? PosMaxGiftCardPayment { get; set; }
    decimal? PosMaxVoucherPayment { get; set; }

    string GiftCardNumber { get; set; }
    long? GiftCardId { get; set; }
    decimal? GiftCardAmount { get; set; }

    string VoucherNumber { get; set; }
    long? VoucherId { get; set; }
    decimal? VoucherAmount { get; set; }
    DateTime? VoucherExpirationDate { get; set; }

    WarehouseDto Warehouse { get; set; }

    string SearchGiftCardQuery { get; set; }

    bool DisableAmountValidation { get; set; }

    IList<CheckModel> CheckRefunds { get; set; }

    /// <summary>
    /// One ObservableRangeCollection per kind of part, each element typed by that kind's interface
    /// over IBasePaymentElementViewModel. The setters let a caller swap a whole collection, and any
    /// handler bound to the old instance does not see the new one.
    /// </summary>
    ObservableRangeCollection<IPaymentCreditCardViewModel> Cards { get; set; }
    ObservableRangeCollection<IPaymentCheckViewModel> Checks { get; set; }
    ObservableRangeCollection<IPaymentCashViewModel> Cash { get; set; }
    ObservableRangeCollection<IPaymentGiftCardViewModel> GiftCards { get; set; }
    ObservableRangeCollection<IPaymentVoucherViewModel> Vouchers { get; set; }
    ObservableRangeCollection<IPaymentOnAccountViewModel> OnAccounts { get; set; }

    /// <summary>
    /// The figures from here to AvailableCreditTotal mix get-only values, which only the
    /// implementation can produce, with settable ones that callers may assign:
    /// AvailableInvoicePayment, AvailableAmount, UnpaidAmount, PutOnBalance, DepositDue and
    /// TotalCredit.
    /// </summary>
    decimal NewTotal { get; }

    decimal RealCash { get; }

    decimal RealCashCreditCardChargeAmount { get; }

    decimal Total { get; }

    decimal? AvailableInvoicePayment { get; set; }

    decimal AvailableAmount { get; set; }

    decimal UnpaidAmount { get; set; }

    decimal PaymentDue { get; }
    decimal PutOnBalance { get; set; }

    decimal OverPayment { get; }
    /// <summary>
    /// Unlike the OverPayment property, this takes an isProcessed flag, so the caller chooses which
    /// variant of the overpayment it reads.
    /// </summary>
    decimal GetOverPayment(bool isProcessed);

    decimal? DepositDue { get; set; }

    decimal AmountDue { get; }

    /// <summary>
    /// Per-kind totals matching the six part collections, then credit and applied totals; among
    /// these, TotalCredit alone is settable.
    /// </summary>
    decimal TotalCash { get; }
    decimal TotalCheck { get; }
    decimal TotalGiftCard { get; }
    decimal TotalVoucher { get; }
    decimal TotalCard { get; }
    decimal TotalOnAccount { get; }
    decimal TotalCredit { get; set; }
    decimal TotalApplied { get; }
    decimal FullCreditTotal { get; }

    bool CreditIsSoleTender { get; set; }
    decimal AvailableCreditTotal { get; }

    ChargesType ChargesType { get; }

    string Memo { get; set; }

    /// <summary>
    /// Chart-of-account choices split by side: vendor (credits, credit card, check bank, cash bank)
    /// and customer deposit (cash, check, credit card), with a matching vendor choice for each
    /// customer-deposit kind.
    /// </summary>
    ChartOfAccountShortInfoDto AccountingChartOfAccount { get; set; }

    bool IsView { get; set; }

    bool NeedSelectedVendorCreditsChartOfAccount { get; set; }

    ChartOfAccountShortInfoDto SelectedVendorCreditsChartOfAccount { get; set; }

    ChartOfAccountShortInfoDto SelectedVendorCreditCardChartOfAccount { get; set; }

    ChartOfAccountShortInfoDto SelectedVendorCheckBankChartOfAccount { get; set; }

    ChartOfAccountShortInfoDto SelectedVendorCashBankChartOfAccount { get; set; }

    ChartOfAccountShortInfoDto SelectedCustomerDepositCashBankChartOfAccount { get; set; }

    ChartOfAccountShortInfoDto SelectedCustomerDepositCheckBankChartOfAccount { get; set; }

    ChartOfAccountShortInfoDto SelectedCustomerDepositCreditCardChartOfAccount { get; set; }

    VendorListDto SelectedCustomerDepositCashVendor { get; set; }

    VendorListDto SelectedCustomerDepositCheckVendor { get; set; }

    VendorListDto SelectedCustomerDepositCreditCardVendor { get; set; }

    decimal PaymentsMissings { get; set; }
    decimal CreditsMissing { get; set; }

    decimal TotalPayments { get; }

    /// <summary>
    /// The payments total as last calculated by UpdateTotal; a screen that clears its form sets it
    /// back to zero.
    /// </summary>
    decimal CalculatedPayments { get; set; }

    /// <summary>
    /// The owner's balance left once this document's payments are taken from it, as the document
    /// screen computed it.
    /// </summary>
    decimal? CustomerBalance { get; set; }

    decimal Refund { get; }
    DateTime? PaymentDate { get; set; }

    IList<PaymentPartDto> AvailableToRefundMerchantPaymentModels { get; set; }

    bool PaymentPartShouldBeNegative { get; set; }

    /// <summary>
    /// One Disallow flag per kind of part, matching the six collections: credit card, cash, check,
    /// gift card, voucher and account.
    /// </summary>
    bool DisallowCreditCardOverpayment { get; set; }

    bool DisallowCashOverpayment { get; set; }

    bool DisallowCheckOverpayment { get; set; }

    bool DisallowGiftCardOverpayment { get; set; }

    bool DisallowVoucherOverpayment { get; set; }

    bool DisallowAccountOverpayment { get; set; }

    bool ScanCardFocused { get; set; }

    bool SendEmail { get; set; }

    CashRegisterDto LoggedCashRegister { get; set; }

    bool ShowGiveChange { get; set; }

    SalesRepresentativeDto SelectedSalesRep { get; set; }

    bool HasSavedPayments { get; }

    bool HasChangesInPaymentParts { get; }

    bool HasNewPayments { get; }

    /// <summary>
    /// Get-only collection, so callers add to or read from the existing instance but cannot replace
    /// it.
    /// </summary>
    ObservableRangeCollection<MerchantOperationResult> MerchantOperationInfo { get; }

    CheckDto VendorCheck { get; set; }

    Task Initialize();

    /// <summary>
    /// Builds a refund CheckModel asynchronously; number, date and merchant transaction id default
    /// to null when a caller has none.
    /// </summary>
    Task<CheckModel> CreateRefundModel(RefundType refundType,
                                              decimal amount,
                                              string number = null,
                                              DateTime? date = null,
                                              string merchantTransactionId = null);

    /// <summary>
    /// One typed removal per kind of part, each taking that kind's interface; each part's own
    /// RemoveItemCommand is declared on IBasePaymentElementViewModel.
    /// </summary>
    void RemoveCheck(IPaymentCheckViewModel check);
    void RemoveCash(IPaymentCashViewModel cash);
    void RemoveOnAccount(IPaymentOnAccountViewModel onAccount);
    void RemoveGiftCard(IPaymentGiftCardViewModel giftCard);
    void RemoveVoucher(IPaymentVoucherViewModel voucher);
    void RemoveCreditCard(IPaymentCreditCardViewModel creditCard);
    void RemovePayments();

    /// <summary>
    /// Removes one payment part of any kind, through its typed Remove method.
    /// </summary>
    void RemovePayment(IBasePaymentElementViewModel payment);

    /// <summary>
    /// Every payment part of the payment, of all kinds.
    /// </summary>
    IList<IBasePaymentElementViewModel> Payments { get; }

    /// <summary>
    /// The payment parts added since the list was last cleared.
    /// </summary>
    IList<IBasePaymentElementViewModel> AddedPayments { get; }

    /// <summary>
    /// The customer's money (balance) that this payment may take.
    /// </summary>
    decimal CustomersMoneyForPayment { get; set; }

    /// <summary>
    /// Whether the payment passes its validation; with showMessage a failure is explained to the user.
    /// </summary>
    Task<bool> Validate(bool showMessage);

    void Reset();

    /// <summary>
    /// Refreshes the figure that CalculatedPayments holds; through changedByAppliedCredit the
    /// caller states whether the change came from applied credits.
    /// </summary>
    void UpdateTotal(bool changedByAppliedCredit);
    void RemoveIds();

    /// <summary>
    /// Returns the parts as shared CommonPaymentPartDto items, as opposed to the
    /// ReceivePaymentModel that GetModel builds.
    /// </summary>
    IList<CommonPaymentPartDto> GetPaymentParts();

    /// <summary>
    /// All four flags default to false, so a plain call gets the default behaviour; set one only
    /// for the case it names.
    /// </summary>
    ReceivePaymentModel GetModel(bool skipZeroValidation = false, bool skipSavedParts = false, bool customerCreditPayment = false, bool isBillPayment = false);

    /// <summary>
    /// isProcessed defaults to true, so a bare SetModel call loads the model as processed;
    /// AddPaymentParts takes the same model type.
    /// </summary>
    void SetModel(ReceivePaymentModel model, bool isProcessed = true);

    void AddPaymentParts(ReceivePaymentModel model);

    void RaisePropertiesChanged();

    void UpdateAppliedCredits(bool init = false);

    void ClearCharges();

    void Destroy();
    void RaiseCanExecuteChanged();
}
