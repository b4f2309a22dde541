/*
 * Request to change an installment's due date and amount.
 */
namespace OMS.Models.Shared.PaymentArrangements;

public class EditInstallmentContract
{
    public Guid InstallmentId { get; set; }
    public DateTime DueDate { get; set; }
    public decimal Amount { get; set; }
}
