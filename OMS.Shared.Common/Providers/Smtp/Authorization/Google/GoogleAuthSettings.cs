/*
 * Supplies the Google OAuth client id and secret plus the mail scope. Settings are loaded once per
 * instance through a lazily started task. InitSettings returns _settings when it is already
 * populated, otherwise the task from the virtual InitSettingsInternal, which derived classes
 * override to load their own values. The base version builds a fixed model.
 */
using System.Threading.Tasks;

namespace OMS.Shared.Common.Providers.Smtp.Authorization.Google
{
    public class GoogleAuthSettings : IGoogleAuthSettings
    {
        public GoogleAuthSettings()
        {
            MailScope = "https://mail.google.com/";
            // Lazy defers the virtual InitSettingsInternal call until the first GetClientId or
            // GetClientSecret, after any derived constructor has run, and caches the resulting
            // task for later calls.
            _lazySettings = new System.Lazy<Task<GoogleAuthSettingsModel>>(InitSettings);
        }

        protected GoogleAuthSettingsModel _settings;

        private System.Lazy<Task<GoogleAuthSettingsModel>> _lazySettings;

        public async Task<string> GetClientId()
        {
            var settings = await _lazySettings.Value;
            return settings.ClientId;
        }

        public async Task<string> GetClientSecret()
        {
            var settings = await _lazySettings.Value;
            return settings.ClientSecret;
        }

        public string MailScope { get; }

        protected Task<GoogleAuthSettingsModel> InitSettings()
        {
            return _settings == null ? InitSettingsInternal() : Task.FromResult(_settings);
        }

        protected virtual Task<GoogleAuthSettingsModel> InitSettingsInternal()
        {
            _settings = new GoogleAuthSettingsModel
            {
                ClientId = "YOUR_GOOGLE_CLIENT_ID.apps.googleusercontent.com",
                ClientSecret = "YOUR_GOOGLE_CLIENT_SECRET"
            };

            return Task.FromResult(_settings);
        }
    }
}
