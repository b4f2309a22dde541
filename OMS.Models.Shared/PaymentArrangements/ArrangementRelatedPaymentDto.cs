/*
 * One payment within a payment arrangement: its activity, its sequence number out of PaymentCount,
 * amount, paid amount and balance, arranged date, handling and processing modes, optional payment
 * method, and status with a display label.
 */
using OMS.Shared.Common.Enums.PaymentArrangements;

namespace OMS.Models.Shared.PaymentArrangements;

public class ArrangementRelatedPaymentDto
{
    public Guid ActivityId { get; set; }
    public int SequenceNo { get; set; }
    public int PaymentCount { get; set; }
    public decimal Amount { get; set; }
    public decimal PaidAmount { get; set; }
    public decimal Balance { get; set; }
    public DateTime? ArrangedPaymentDate { get; set; }
    public PaymentHandlingMethod? HandlingMethod { get; set; }
    public ProcessingMode? ProcessingMode { get; set; }

    public long? PaymentMethodId { get; set; }

    public ArrangementPaymentStatus Status { get; set; }
    public string StatusLabel { get; set; }
}
