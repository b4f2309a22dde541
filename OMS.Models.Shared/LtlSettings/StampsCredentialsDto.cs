/*
 * Stores Stamps login and integration settings on top of the shared billing and warehouse fields.
 */
using Newtonsoft.Json;

namespace OMS.Models.Shared.LtlSettings
{
    public class StampsCredentialsDto : BaseLtlSettingsDto
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// Include makes Newtonsoft write this flag even when it is false and default values are
        /// otherwise omitted.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Include)]
        public bool PasswordIsSet { get; set; }
        public string IntegrationId { get; set; }
        public string RemoteAddress { get; set; }
        public bool ShowAllPackageTypesAndOptions { get; set; }
        public bool IsSampleLabel { get; set; }

        /// <summary>
        /// True when any of UserName, Password, IntegrationId or RemoteAddress is blank; the
        /// boolean options are not considered.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return string.IsNullOrWhiteSpace(UserName)
                    || string.IsNullOrWhiteSpace(Password)
                    || string.IsNullOrWhiteSpace(IntegrationId)
                    || string.IsNullOrWhiteSpace(RemoteAddress);
            }
        }
    }
}
