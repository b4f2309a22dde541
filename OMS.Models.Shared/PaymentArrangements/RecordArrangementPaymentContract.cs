/*
 * Request to record a payment against an arrangement activity, with an optional amount and payment
 * id.
 */
namespace OMS.Models.Shared.PaymentArrangements;

public class RecordArrangementPaymentContract
{
    public Guid ActivityId { get; set; }
    public decimal? Amount { get; set; }
    public long? PaymentId { get; set; }
}
