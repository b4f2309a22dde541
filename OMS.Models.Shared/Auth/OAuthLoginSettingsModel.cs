/*
 * Client settings for Google and Microsoft sign-in.
 */
namespace OMS.Models.Shared.Auth
{
    public class OAuthLoginSettingsModel
    {
        public string GoogleClientId { get; set; }

        public string GoogleClientSecret { get; set; }

        public string MicrosoftClientId { get; set; }

        public string MicrosoftTenantId { get; set; }

        /// <summary>
        /// Each provider counts as enabled once its client id is non-empty. The secret and the
        /// tenant id are not checked.
        /// </summary>
        public bool GoogleEnabled => !string.IsNullOrEmpty(GoogleClientId);

        public bool MicrosoftEnabled => !string.IsNullOrEmpty(MicrosoftClientId);
    }
}
