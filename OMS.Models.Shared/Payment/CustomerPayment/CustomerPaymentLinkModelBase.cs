/*
 * Shared payment link fields: the link id, a total amount and a list of amount entries.
 */
namespace OMS.Models.Shared.Payment.CustomerPayment
{
    public class CustomerPaymentLinkModelBase
    {
        public Guid PaymentLinkId { get; set; }
        public decimal Amount { get; set; }
        public IList<PaymentAmountModel> Amounts { get; set; }
    }
}
