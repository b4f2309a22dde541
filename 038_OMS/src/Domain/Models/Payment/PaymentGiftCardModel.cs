using OMS.Models.Shared.Payment.Base;

namespace OMS.Domain.Models.Payment
{
    /// <summary>
    /// Gift card part. GiftCardId is not nullable, so it is zero when unset.
    /// </summary>
    public class PaymentGiftCardModel : PaymentBaseModel, IPaymentGiftCard
    {
        #region Properties
        public long GiftCardId { get; set; }
        public string GiftCardNumber { get; set; }

        #endregion
        #region bug 4596
        /// <summary>
        /// Displays the gift card number instead of the type name.
        /// </summary>
        public override string ToString()
        {
            return GiftCardNumber;
        }
        #endregion
    }
}
