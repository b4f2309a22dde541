/*
 * A gift-card part of a payment, adding the gift card id to PaymentBaseContract.
 */
namespace OMS.Models.Shared.Payment.Save
{
    public class PaymentGiftCardContract : PaymentBaseContract
    {
        public long GiftCardId { get; set; }
    }
}
