/*
 * Transfer shape for one installment of a payment arrangement, tied to its collection activity and
 * numbered by SequenceNo. It holds the planned due date and amount beside paid-state fields and
 * the payments linked to it, and it has no logic.
 */
using OMS.Shared.Common.Enums.PaymentArrangements;

namespace OMS.Models.Shared.CollectionActivities;

public class PaymentArrangementInstallmentDto
{
    public Guid Id { get; set; }

    public Guid CollectionActivityId { get; set; }

    public int SequenceNo { get; set; }

    public DateTime DueDate { get; set; }

    public decimal Amount { get; set; }

    /// <summary>
    /// Paid amount of the child payment collection activity.
    /// </summary>
    public decimal LiveAmount { get; set; }

    /// <summary>
    /// Payment completion lifecycle state.
    /// </summary>
    public PaymentArrangementInstallmentStatus Status { get; set; }

    public DateTime? PaidAt { get; set; }

    public long? PaidPaymentId { get; set; }

    public decimal PaidAmount { get; set; }

    public string? DeclineReason { get; set; }

    public Guid? ChildActivityId { get; set; }

    /// <summary>
    /// Starts as an empty list rather than null.
    /// </summary>
    public List<CollectionArrangementPaymentDto> Payments { get; set; } = new();
}
