/*
 * Request to decline an arrangement activity, with a reason.
 */
namespace OMS.Models.Shared.PaymentArrangements;

public class ArrangementDeclineContract
{
    public Guid ActivityId { get; set; }
    public string Reason { get; set; }
}
