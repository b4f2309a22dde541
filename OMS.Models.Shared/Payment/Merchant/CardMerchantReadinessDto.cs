/*
 * Reports, for one stored credit card, whether it is ready for a provider and access setting, with
 * the merchant name and a message.
 */
using OMS.Models.Shared.Payment.Merchant.Enums;

namespace OMS.Models.Shared.Payment.Merchant
{
    public class CardMerchantReadinessDto
    {
        public long CreditCardId { get; set; }

        public PaymentProviderType ProviderType { get; set; }

        public string AccessSettingId { get; set; }

        public string MerchantName { get; set; }

        public bool IsReady { get; set; }

        public string Message { get; set; }
    }
}
