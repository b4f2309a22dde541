/*
 * Extends the OAuth credentials with UPS account, billing and freight settings, plus a token model
 * that is held in memory but left out of JSON.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.LtlSettings.UPS
{
    public class UPSCredentialsDto : OAuthLtlCredentialsDto
    {
        /// <summary>
        /// Starts as Class65 unless it is set or deserialized otherwise.
        /// </summary>
        public FreightClass FreightClass { get; set; } = FreightClass.Class65;
        public string AccountNumber { get; set; }
        public string PaymentAccount { get; set; }
        public string ThirdPartyBillingAccount { get; set; }
        public string ThirdPartyAccountZipCode { get; set; }
        public string ThirdPartyAccountCountryCode { get; set; }
        public bool GroundFreightPricingEnabled { get; set; }

        /// <summary>
        /// Kept out of JSON output; TokenIsSet below is always written instead.
        /// </summary>
        [JsonIgnore]
        public UPSResponseTokenModel TokenModel { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public bool TokenIsSet { get; set; }

        /// <summary>
        /// Produces an HTTP Basic header from "id:secret" encoded in UTF-8 and then Base64, e.g.
        /// "a" and "b" give "a:b", then "YTpi", then "Basic YTpi". A null id or secret is
        /// concatenated as an empty string.
        /// </summary>
        public string BuildAuthHeaderValue()
        {
            string combinedCredentials = ClientId + ":" + ClientSecret;
            string encodedCredentials = Convert.ToBase64String(Encoding.UTF8.GetBytes(combinedCredentials));
            return "Basic " + encodedCredentials;
        }
    }
}
