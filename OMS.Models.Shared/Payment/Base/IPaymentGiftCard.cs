namespace OMS.Models.Shared.Payment.Base
{
    /// <summary>
    /// IPaymentGiftCard interface
    /// </summary>
    public interface IPaymentGiftCard : IPaymentPartBase
    {
        /// <summary>
        /// GiftCard ID
        /// </summary>
        public long GiftCardId { get; set; }

        /// <summary>
        /// GiftCard number
        /// </summary>
        public string GiftCardNumber { get; set; }
    }
}
