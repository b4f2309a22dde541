/*
 * Request to mark an installment declined, with a reason.
 */
namespace OMS.Models.Shared.PaymentArrangements;

public class MarkInstallmentDeclinedContract
{
    public Guid InstallmentId { get; set; }
    public string Reason { get; set; }
}
