/*
 * Request to create a payment arrangement for a customer: the invoices covered, arranged amount,
 * frequency and start date, handling and processing mode, payment method, assignee and optional
 * source activity, plus explicit installments and per-invoice allocations.
 */
using OMS.Shared.Common.Enums.PaymentArrangements;

namespace OMS.Models.Shared.PaymentArrangements;

public class CreatePaymentArrangementContract
{
    public long CustomerId { get; set; }
    /// <summary>
    /// The three collections start empty rather than null, so code can add to them without a null
    /// check unless a setter replaces them.
    /// </summary>
    public IList<long> InvoiceIds { get; set; } = new List<long>();
    public decimal AmountArranged { get; set; }
    public PaymentArrangementFrequency PaymentArrangementFrequency { get; set; }
    public DateTime StartDate { get; set; }
    public string Note { get; set; }

    public PaymentHandlingMethod HandlingMethod { get; set; }
    public ProcessingMode? ProcessingMode { get; set; }
    public long? PaymentMethodId { get; set; }
    public long? AssignedUserId { get; set; }
    public Guid? SourceActivityId { get; set; }

    public IList<PaymentArrangementInstallmentContract> Installments { get; set; } =
        new List<PaymentArrangementInstallmentContract>();

    public IList<PaymentArrangementAllocationContract> Allocations { get; set; } =
        new List<PaymentArrangementAllocationContract>();
}
