/*
 * Full payment request that adds a transaction id, invoice numbers, an address, a memo and an
 * optional customer id to the base inputs.
 */
namespace OMS.Models.Shared.Payment.Merchant.Parameters;

public class PaymentParameters<T> : PaymentParametersBase<T>
    where T : class
{
    public string TransactionId { get; set; }
    public string InvoiceNumbers { get; set; }
    public MerchantPaymentAddressDetails AddressDetails { get; set; }
    public string Memo { get; set; }
    public long? CustomerId { get; set; }
}
