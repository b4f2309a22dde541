/*
 * Names a received payment and whether it is flagged as an outside payment.
 */
namespace OMS.Models.Shared.CollectionActivities;

public class CollectionArrangementPaymentDto
{
    public long ReceivePaymentId { get; set; }

    public bool IsOutsidePayment { get; set; }
}
