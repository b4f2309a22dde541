/*
 * Request to mark an installment paid, with an optional payment id and paid amount and a flag for
 * an outside payment.
 */
namespace OMS.Models.Shared.PaymentArrangements;

public class MarkInstallmentPaidContract
{
    public Guid InstallmentId { get; set; }
    public long? PaymentId { get; set; }
    public decimal? PaidAmount { get; set; }
    public bool IsOutsidePayment { get; set; }
}
