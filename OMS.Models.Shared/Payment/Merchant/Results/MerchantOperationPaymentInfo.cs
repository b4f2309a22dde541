/*
 * Records the payment entities tied to a merchant operation: received payment id, number, memo and
 * part, merchant payment, card charge invoice, transaction status and amount.
 */
using OMS.Models.Shared.Payment.Merchant.Enums;

namespace OMS.Models.Shared.Payment.Merchant.Results;

public class MerchantOperationPaymentInfo
{
    public long? ReceivePaymentId { get; set; }
    public string ReceivePaymentNumber { get; set; }
    public string ReceivePaymentMemo { get; set; }
    public long? ReceivePaymentPartId { get; set; }
    public long? MerchantPaymentId { get; set; }
    public long? CreditCardChargeInvoiceId { get; set; }
    public MerchantTransactionStatus MerchantTransactionStatus { get; set; }
    public decimal? MerchantPaymentAmount { get; set; }
}
