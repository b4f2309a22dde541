/*
 * A named merchant setting for one provider, with its settings and extra settings stored as JSON
 * strings and an ACH support flag.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Payment.Merchant.Enums;

namespace OMS.Models.Shared.Payment.Merchant.Settings
{
    public class MerchantSettingModel : NameDto
    {
        public PaymentProviderType ProviderType { get; set; }

        public string SettingsModelJson { get; set; }

        public string AdditionalSettingModelJson { get; set; }

        public bool SupportAch { get; set; }
    }
}
