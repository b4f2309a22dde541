/*
 * Request to process a payment for a customer over a list of invoices, with an optional payment
 * method, an amount, a processing date held as a string, and a note.
 */
namespace OMS.Models.Shared.PaymentArrangements;

public class ProcessPaymentContract
{
    public long CustomerId { get; set; }
    public long? PaymentMethodId { get; set; }
    public decimal Amount { get; set; }
    public string ProcessingDate { get; set; }
    public string Note { get; set; }
    public IList<long> InvoiceIds { get; set; } = new List<long>();
}
