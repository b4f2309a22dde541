/*
 * Identifies a payment receipt by its payment link id and received payment id.
 */
namespace OMS.Models.Shared.Payment.CustomerPayment;

public class CustomerPaymentReceiptModel
{
    public Guid PaymentLinkId { get; set; }
    public long ReceivePaymentId { get; set; }
}
