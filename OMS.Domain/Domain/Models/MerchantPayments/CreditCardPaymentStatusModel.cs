using OMS.Models.Shared.Payment.Merchant.Enums;

namespace OMS.Domain.Models.MerchantPayments
{
    /// <summary>
    /// The merchant's answer to a card charge.
    /// </summary>
    public class CreditCardPaymentStatusModel
    {
        public bool IsApproved { get; set; }
        public MerchantTransactionStatus Status { get; set; }
        public string StatusDescription { get; set; }
    }
}
