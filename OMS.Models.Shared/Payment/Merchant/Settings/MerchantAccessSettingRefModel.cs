/*
 * References one access setting by provider type and id, with its display name, whether it is the
 * default, and a token.
 */
using OMS.Models.Shared.Payment.Merchant.Enums;

namespace OMS.Models.Shared.Payment.Merchant.Settings
{
    public class MerchantAccessSettingRefModel
    {
        public PaymentProviderType ProviderType { get; set; }

        public string AccessSettingId { get; set; }

        public string Name { get; set; }

        public bool IsDefault { get; set; }

        public string Token { get; set; }
    }
}
