/*
 * Result of processing a payment: success and message, the created payment id, counts of
 * activities removed from and completed, and paid invoice numbers, which start as an empty list.
 */
namespace OMS.Models.Shared.PaymentArrangements;

public class ProcessPaymentResultDto
{
    public bool Success { get; set; }
    public string Message { get; set; }
    public long? PaymentId { get; set; }
    public int RemovedFromActivityCount { get; set; }
    public int CompletedActivityCount { get; set; }
    public IList<string> PaidInvoiceNumbers { get; set; } = new List<string>();
}
