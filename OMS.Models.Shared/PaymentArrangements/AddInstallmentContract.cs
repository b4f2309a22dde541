/*
 * Request to add an installment with a due date and amount to a collection activity.
 */
namespace OMS.Models.Shared.PaymentArrangements;

public class AddInstallmentContract
{
    public Guid CollectionActivityId { get; set; }
    public DateTime DueDate { get; set; }
    public decimal Amount { get; set; }
}
