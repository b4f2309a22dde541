/*
 * Supplies the Microsoft 365 client id and tenant, loaded once per instance through a lazily
 * started task. InitSettings returns _settings when it is already populated, otherwise the task
 * from the virtual InitSettingsInternal. The base version returns an empty model, so both values
 * are null until a derived class fills them.
 */
using System.Threading.Tasks;

namespace OMS.Shared.Common.Providers.Smtp.Authorization.Microsoft365
{
    /// <summary>
    /// Default (global) Microsoft 365 client settings. Derived classes override
    /// <see cref="InitSettingsInternal"/> to provide a client Id and tenant.
    /// </summary>
    public class Microsoft365AuthSettings : IMicrosoft365AuthSettings
    {
        protected Microsoft365AuthSettingsModel _settings;
        private readonly System.Lazy<Task<Microsoft365AuthSettingsModel>> _lazySettings;

        public Microsoft365AuthSettings()
        {
            // The virtual loader is not called during construction; it runs on the first
            // GetClientId or GetTenantId, and its task is reused after that.
            _lazySettings = new System.Lazy<Task<Microsoft365AuthSettingsModel>>(InitSettings);
        }

        public async Task<string> GetClientId()
        {
            var settings = await _lazySettings.Value;

            return settings.ClientId;
        }

        public async Task<string> GetTenantId()
        {
            var settings = await _lazySettings.Value;

            return settings.TenantId;
        }

        protected Task<Microsoft365AuthSettingsModel> InitSettings()
        {
            if (_settings != null)
            {
                return Task.FromResult(_settings);
            }

            return InitSettingsInternal();
        }

        protected virtual Task<Microsoft365AuthSettingsModel> InitSettingsInternal()
        {
            // An empty model leaves ClientId null, which makes
            // Microsoft365AuthorizationProvider.Authorize throw before any sign-in.
            _settings = new Microsoft365AuthSettingsModel();

            return Task.FromResult(_settings);
        }
    }

    public class Microsoft365AuthSettingsModel
    {
        /// <summary>Application (public) client Id</summary>
        public string ClientId { get; set; }

        /// <summary>
        /// Tenant used for sign-in. Null/empty → "organizations".
        /// </summary>
        public string TenantId { get; set; }
    }
}
