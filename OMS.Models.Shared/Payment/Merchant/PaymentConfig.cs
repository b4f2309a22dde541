/*
 * Immutable merchant configuration: a name, the API access settings as JSON, and a provider type,
 * all set once by the constructor and exposed read-only.
 */
using OMS.Models.Shared.Payment.Merchant.Enums;

namespace OMS.Models.Shared.Payment.Merchant
{
    public class PaymentConfig
    {
        public PaymentConfig(string name, string apiAccessJson, PaymentProviderType defaultProviderType)
        {
            this.Name = name;
            this.ApiAccessJson = apiAccessJson;
            this.ProviderType = defaultProviderType;
        }

        public string Name { get; }

        public string ApiAccessJson { get; }

        public PaymentProviderType ProviderType { get; }
    }
}
