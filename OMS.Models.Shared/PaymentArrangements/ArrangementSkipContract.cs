/*
 * Request to skip an arrangement activity, with a reason.
 */
namespace OMS.Models.Shared.PaymentArrangements;

public class ArrangementSkipContract
{
    public Guid ActivityId { get; set; }
    public string Reason { get; set; }
}
