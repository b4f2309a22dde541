/*
 * Asks to validate one stored credit card against a given provider and access setting.
 */
using OMS.Models.Shared.Payment.Merchant.Enums;

namespace OMS.Models.Shared.Payment.Merchant
{
    public class ValidateCreditCardModel
    {
        public PaymentProviderType ProviderType { get; set; }

        public string AccessSettingId { get; set; }

        public long CreditCardId { get; set; }
    }
}
