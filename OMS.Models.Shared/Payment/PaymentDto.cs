/*
 * A data carrier with no behaviour that groups a payment's tender parts into one list per kind:
 * cards, checks, customer credits, cash, gift cards and vouchers. None of these lists is
 * initialised, so each one is null until it is set, and readers must check for null. The
 * non-nullable amounts read as zero when unset, while the nullable ones keep "not given" apart
 * from zero.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Check;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Models.Shared.Payment.Merchant.Results;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Payment;

/// <summary>
/// A received payment with all its parts, as the server loads it and as it is sent inside
/// bills, invoices and sale orders.
/// </summary>
public class PaymentDto
{
    public string Number { get; set; }

    public bool Received { get; set; }

    public decimal Amount { get; set; }

    /// <summary>
    /// Non-nullable, so an unset date reads as DateTime.MinValue rather than null.
    /// </summary>
    public DateTime PaymentDate { get; set; }

    public SalesRepresentativeDto SalesRepresentative { get; set; }

    public IList<PaymentCreditCardsDto> CreditCards { get; set; }

    public IList<PaymentCheckDto> ByChecks { get; set; }

    public IList<PaymentCustomerCreditDto> CustomerCredits { get; set; }

    public IList<FreePaymentShortInfoDto> UsedByCreditPayments { get; set; }

    /// <summary>
    /// Typed as the base part, so it can hold parts of any kind, such as gift card or voucher parts
    /// whose Type is fixed by override.
    /// </summary>
    public IList<BasePaymentPartDto> SplitPayments { get; set; }

    public IList<PaymentCashDto> InCash { get; set; }

    public IList<PaymentGiftCardDto> GiftCards { get; set; }

    public IList<PaymentVoucherDto> Vouchers { get; set; }

    public decimal Refund { get; set; }

    public decimal PutOnBalance { get; set; }

    public decimal? CreditAmount { get; set; }

    public string Memo { get; set; }

    public bool CanShowMerchantPayment { get; set; }

    /// <summary>
    /// An enum, not nullable, so it holds the enum's default value when the server sends none.
    /// </summary>
    public MerchantTransactionStatus MerchantPaymentStatus { get; set; }

    public decimal? MerchantPaymentAmount { get; set; }

    public IList<MerchantOperationResult> MerchantTransactionInfo { get; set; }

    public bool IsJournalEntryPayment { get; set; }

    public decimal? RefundAmount { get; set; }

    public IList<NameAmountDto> CheckRefunds { get; set; }

    public bool IsCustomerCreditPayment { get; set; }

    public bool IsDepositPayment { get; set; }

    public ChartOfAccountShortInfoDto WriteOffChartOfAccount { get; set; }

    /// <summary>
    /// Each entry carries its own account, besides the payment-level WriteOffChartOfAccount.
    /// </summary>
    public IList<WriteOffModel> WriteOffAmounts { get; set; }

    public IList<CheckDto> SaleOrderChecks { get; set; }

    public long? WarehouseId { get; set; }

    public NameDto SaleOrder { get; set; }

    public ChartOfAccountShortInfoDto AccountingChartOfAccount { get; set; }

    public ChartOfAccountShortInfoDto ChartOfAccount { get; set; }

    public NameDto CustomerDepositVendor { get; set; }

    public CheckDto VendorCheck { get; set; }

    public ChartOfAccountShortInfoDto VendorCreditsChartOfAccount { get; set; }

    public bool CanDelete { get; set; }

    public bool IsDeposited { get; set; }

    public NameDto Deposit { get; set; }
}
