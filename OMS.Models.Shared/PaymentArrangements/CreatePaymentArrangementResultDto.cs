/*
 * Result of creating a payment arrangement: a success flag, the created activity and group ids, an
 * error message and an activity id list that starts empty.
 */
namespace OMS.Models.Shared.PaymentArrangements;

public class CreatePaymentArrangementResultDto
{
    public bool Success { get; set; }
    public Guid? CollectionActivityId { get; set; }
    public Guid? ArrangementGroupId { get; set; }
    public string ErrorMessage { get; set; }
    public IList<Guid> ActivityIds { get; set; } = new List<Guid>();
}
