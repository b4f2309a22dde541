/*
 * One entry of the merchant transaction log, with an id from IdModel: customer, payment, store,
 * card holder and masked card, processing type, payment type and status, amount and memo, plus raw
 * request and response JSON.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.Payment;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Shared.Common.Attributes;

namespace OMS.Models.Shared.Reports;

public class MerchantLogReportListItemDto : IdModel
{
    public string? CustomerName { get; set; }

    public long? PaymentId { get; set; }

    public string? PaymentNumber { get; set; }

    public DateTime CreateDate { get; set; }

    public string? AuthCode { get; set; }

    public string? MerchantTransactionId { get; set; }

    public MerchantTransactionProcessingType Type { get; set; }

    public MerchantPaymentType MerchantPaymentType { get; set; }

    public MerchantTransactionStatus MerchantPaymentStatus { get; set; }

    public decimal? Amount { get; set; }

    public string? Memo { get; set; }

    public long? SourceSaleOrderId { get; set; }
    public string? SourceSaleOrderNumber { get; set; }

    /// <summary>
    /// Store is non-nullable text, while StoreId may be null.
    /// </summary>
    public string Store { get; set; } = null!;

    public long? StoreId { get; set; }

    public string? NameOnCard { get; set; }

    public string MaskedCreditCardNumber { get; set; } = null!;

    public CreditCardTypes CardType { get; set; }


    /// <summary>
    /// Request and response are plain strings, not parsed objects.
    /// </summary>
    public string? RequestJson { get; set; }

    public string? ResponseJson { get; set; }
}
