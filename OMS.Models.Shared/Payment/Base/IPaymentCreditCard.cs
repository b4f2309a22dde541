using OMS.Models.Shared.Enums.Payment;

namespace OMS.Models.Shared.Payment.Base
{

    /// <summary>
    /// IPaymentCreditCard interface
    /// </summary>
    public interface IPaymentCreditCard : IPaymentPartBase
    {
        /// <summary>
        /// Card type
        /// </summary>
        public CreditCardTypes CardType { get; set; }
        
        /// <summary>
        /// Display Name 
        /// </summary>
        public string DisplayName { get; set; }
        
        /// <summary>
        /// Credit Card Id
        /// </summary>
        public long? CreditCardId { get; set; }
    }
}
