/*
 * Holds one customer's unpaid invoice counts and amounts split into four age buckets: current, up
 * to 30, up to 60 and from 61. The totals are summed from these buckets.
 */
namespace OMS.Models.Shared.Invoice;

public class AmountPastDueDto
{
    public long CustomerId { get; set; }
    public long UnpaidCurrentCount { get; set; }
    public decimal UnpaidCurrentAmount { get; set; }
    public long UnpaidTo30Count { get; set; }
    public decimal UnpaidTo30Amount { get; set; }
    public long UnpaidTo60Count { get; set; }
    public decimal UnpaidTo60Amount { get; set; }
    public long UnpaidFrom61Count { get; set; }
    public decimal UnpaidFrom61Amount { get; set; }
    /// <summary>
    /// Recomputed on every read and never stored; bucket counts 2, 1, 0 and 3 give 6.
    /// </summary>
    public long TotalUnpaidCount => UnpaidCurrentCount + UnpaidTo30Count + UnpaidTo60Count + UnpaidFrom61Count;
    public decimal TotalUnpaidAmount => UnpaidCurrentAmount + UnpaidTo30Amount + UnpaidTo60Amount + UnpaidFrom61Amount;
}
