/*
 * Stores OAuth client credentials on top of the shared billing and warehouse fields, with a blank
 * check and an account comparison.
 */
using Newtonsoft.Json;

namespace OMS.Models.Shared.LtlSettings
{
    public class OAuthLtlCredentialsDto : BaseLtlSettingsDto
    {
        public bool IsSampleLabel { get; set; }
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public bool ClientSecretIsSet { get; set; }

        public bool IsEmpty
        {
            // True when either the client id or the secret is null, empty or whitespace.
            get { return string.IsNullOrWhiteSpace(ClientId) || string.IsNullOrWhiteSpace(ClientSecret); }
        }
        
        /// <summary>
        /// Compares only the sample-label flag, the client id and the secret, each ordinally;
        /// billing fields and WarehouseId are ignored. A null argument throws.
        /// </summary>
        public bool IsSameAccount(OAuthLtlCredentialsDto other)
        {
            return this.IsSampleLabel == other.IsSampleLabel && 
                this.ClientId == other.ClientId && 
                this.ClientSecret == other.ClientSecret;
        }
    }
}
