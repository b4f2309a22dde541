/*
 * Stores FedEx account settings on top of the shared billing and warehouse fields. IsEmpty reports
 * whether any required connection field is blank.
 */
using Newtonsoft.Json;

namespace OMS.Models.Shared.LtlSettings
{
    public class FedExCredentialsDto : BaseLtlSettingsDto
    {
        public string Url { get; set; }
        public string ApiKey { get; set; }
        public string SecretKey { get; set; }
        /// <summary>
        /// Include makes Newtonsoft write this flag even when it is false and the serializer
        /// settings omit default values.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public bool SecretKeyIsSet { get; set; }
        public string ShippingAccount { get; set; }
        public bool ShowAllPackageTypesAndOptions { get; set; }
        public string PaymentAccount { get; set; }
        public string ThirdPartyBillingAccount { get; set; }

        /// <summary>
        /// True when any of the four required fields is null, empty or whitespace; PaymentAccount
        /// and ThirdPartyBillingAccount are not checked.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return string.IsNullOrWhiteSpace(Url)
                       || string.IsNullOrWhiteSpace(ApiKey)
                       || string.IsNullOrWhiteSpace(SecretKey)
                       || string.IsNullOrWhiteSpace(ShippingAccount);
            }
        }
    }
}
