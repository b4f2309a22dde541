/*
 * Client id and secret pair returned by GoogleAuthSettings.
 */
namespace OMS.Shared.Common.Providers.Smtp.Authorization.Google
{
    public class GoogleAuthSettingsModel
    {
        public string ClientId { get; set; }

        public string ClientSecret { get; set; }
    }
}
