/*
 * Names a customer and one of its cards to mark as the default.
 */
namespace OMS.Models.Shared.Customer.CreditCard
{
    public class SetDefaultCreditCardModel
    {
        public long CustomerId { get; set; }
        public long CreditCardId { get; set; }
    }
}
