/*
 * Obtains Microsoft 365 access tokens for mailbox access over IMAP/SMTP (Exchange Online) and for
 * Microsoft Graph. State lives in a Microsoft365AuthConfigModel, loaded from JSON with
 * SetConfiguration or created by the interactive Authorize. Token requests choose a path from that
 * model. A serialized MSAL token cache means delegated tokens acquired silently through a public
 * client; otherwise a client secret means application tokens through a cached confidential client.
 * The public client's cache callbacks write an updated cache back into the model, and a Refreshed
 * result tells the caller to persist GetUserData again.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Security;
using System.Threading.Tasks;
using Microsoft.Identity.Client;
using Newtonsoft.Json;
using OMS.Shared.Common.Providers.Smtp.Authorization.Microsoft365.Results;

namespace OMS.Shared.Common.Providers.Smtp.Authorization.Microsoft365
{
    public class Microsoft365AuthorizationProvider : IMicrosoft365AuthorizationProvider
    {
        /// <summary>
        /// The .default scope requests the application permissions already granted to the client;
        /// these two scopes are used only on the client-secret path.
        /// </summary>
        private const string ExchangeOnlineAppScope = "https://outlook.office365.com/.default";
        private const string GraphAppScope = "https://graph.microsoft.com/.default";

        /// <summary>Tenant used when none is configured.</summary>
        private const string DefaultTenant = "organizations";

        /// <summary>
        /// Delegated Exchange Online scopes: IMAP (read the mailbox) and SMTP AUTH (send).
        /// </summary>
        private static readonly string[] DelegatedExchangeScopes = new[]
        {
            "https://outlook.office365.com/IMAP.AccessAsUser.All",
            "https://outlook.office365.com/SMTP.Send"
        };

        /// <summary>
        /// Delegated Microsoft Graph scopes: Mail.Send and Mail.ReadWrite. A token granted without them makes
        /// <see cref="GetGraphAccessToken"/> report a re-authorization error.
        /// </summary>
        private static readonly string[] DelegatedGraphScopes = new[]
        {
            "https://graph.microsoft.com/Mail.Send",
            "https://graph.microsoft.com/Mail.ReadWrite"
        };

        /// <summary>
        /// Static, so confidential clients and their in-memory token caches are shared by all
        /// provider instances in the process for the same tenant, client and secret.
        /// </summary>
        private static readonly ConcurrentDictionary<string, IConfidentialClientApplication> Applications = new ConcurrentDictionary<string, IConfidentialClientApplication>();

        private readonly IMicrosoft365AuthSettings _settings;
        /// <summary>
        /// Set by SetConfiguration or Authorize and mutated in place by the token cache callbacks;
        /// null means no configuration, which GetToken rejects.
        /// </summary>
        private Microsoft365AuthConfigModel _config;
        /// <summary>
        /// Set by the after-access callback when MSAL changed the cache, and reset before each
        /// silent acquisition so that it reports only that call.
        /// </summary>
        private bool _tokenCacheUpdated;

        public Microsoft365AuthorizationProvider(IMicrosoft365AuthSettings settings)
        {
            _settings = settings;
        }

        public void SetConfiguration(string configurationSerialized)
        {
            // Cleared first, so blank or unparsable input leaves no configuration rather than the
            // previous one; parse errors are swallowed.
            _config = null;

            if (string.IsNullOrWhiteSpace(configurationSerialized))
            {
                return;
            }

            try
            {
                _config = JsonConvert.DeserializeObject<Microsoft365AuthConfigModel>(configurationSerialized);
            }
            catch
            {
                // ignored
            }
        }

        public Microsoft365AuthConfigModel GetUserData()
        {
            // Returns the live model, including any token cache written during the last token
            // call.
            return _config;
        }

        /// <summary>
        /// Interactive delegated sign-in. Must run where a browser can be opened.
        /// Uses the client configured in Microsoft365AuthSettings.
        /// </summary>
        public async Task<Microsoft365AuthConfigModel> Authorize(string userEmail = null)
        {
            var clientId = await _settings.GetClientId();
            var tenantId = await _settings.GetTenantId();

            if (string.IsNullOrWhiteSpace(clientId))
            {
                throw new InvalidOperationException("Microsoft Client Id is not configured. Set it in Company Settings (Email Settings) first.");
            }

            // A new model drops any client secret and earlier token cache. After a successful
            // sign-in, the cache written by the callback makes later token calls take the
            // delegated path.
            _config = new Microsoft365AuthConfigModel
            {
                ClientId = clientId,
                TenantId = string.IsNullOrWhiteSpace(tenantId) ? DefaultTenant : tenantId
            };

            // Consent is asked for the Graph scopes and, in the same sign-in, for the Exchange
            // scopes, so the one cached grant can later serve both GetAccessToken and
            // GetGraphAccessToken silently.
            var request = BuildPublicClient(_config)
                .AcquireTokenInteractive(DelegatedGraphScopes)
                .WithExtraScopesToConsent(DelegatedExchangeScopes);

            if (!string.IsNullOrWhiteSpace(userEmail))
            {
                request = request.WithLoginHint(userEmail);
            }

            var result = await request.ExecuteAsync();

            // Falls back to the given email when MSAL returns no account; this name later selects
            // the account in the token cache.
            _config.Username = result.Account?.Username ?? userEmail;

            return _config;
        }

        /// <summary>
        /// Fresh Exchange Online token for access (IMAP/SMTP).
        /// Delegated (user authorized via UI) when a token cache is present, otherwise application (client secret) token.
        /// </summary>
        public Task<Microsoft365TokenResult> GetAccessToken()
        {
            return GetToken(DelegatedExchangeScopes, ExchangeOnlineAppScope);
        }

        /// <summary>
        /// Token for Microsoft Graph. Delegated tokens must be granted <see cref="DelegatedGraphScopes"/>
        /// (Mail.Send/Mail.ReadWrite); tokens lacking them fail with a re-authorization message.
        /// </summary>
        public Task<Microsoft365TokenResult> GetGraphAccessToken()
        {
            return GetToken(DelegatedGraphScopes, GraphAppScope);
        }

        private Task<Microsoft365TokenResult> GetToken(string[] delegatedScopes, string applicationScope)
        {
            if (_config == null)
            {
                throw new InvalidOperationException("Microsoft 365 authorization is not configured. The SMTP authorization token field is empty or invalid.");
            }

            // A token cache takes precedence over a client secret when both are present.
            if (!string.IsNullOrWhiteSpace(_config.TokenCache))
            {
                return GetDelegatedAccessToken(delegatedScopes);
            }

            if (!string.IsNullOrWhiteSpace(_config.ClientSecret))
            {
                return GetApplicationAccessToken(applicationScope);
            }

            throw new InvalidOperationException("Microsoft 365 authorization is not configured: expected either a delegated token (sign in with Microsoft) or TenantId/ClientId/ClientSecret app credentials.");
        }

        private async Task<Microsoft365TokenResult> GetDelegatedAccessToken(string[] scopes)
        {
            var application = BuildPublicClient(_config);

            var accounts = await application.GetAccountsAsync();

            // Picks the cached account whose Username equals the stored one, ignoring case, else
            // the first account; with no stored Username it simply takes the first.
            IAccount account = string.IsNullOrWhiteSpace(_config.Username)
                ? accounts.FirstOrDefault()
                : accounts.FirstOrDefault(x => string.Equals(x.Username, _config.Username, StringComparison.OrdinalIgnoreCase)) ?? accounts.FirstOrDefault();

            if (account == null)
            {
                throw new InvalidOperationException("The stored Microsoft 365 token contains no account. Re-authorize the mailbox (Microsoft Auth).");
            }

            _tokenCacheUpdated = false;

            try
            {
                // Silent acquisition returns a cached access token while it is still valid, or
                // redeems the refresh token; the callbacks around it load the cache and, if it
                // changed, save it.
                var result = await application.AcquireTokenSilent(scopes, account).ExecuteAsync();

                return new Microsoft365TokenResult
                {
                    AccessToken = result.AccessToken,
                    // flags a changed token cache (fresh access token / rotated refresh token) — the caller must then
                    // persist it (the refresh token itself only exists inside the serialized token cache)
                    Refreshed = _tokenCacheUpdated
                };
            }
            catch (MsalUiRequiredException ex)
            {
                // An interaction-required error means the stored grant does not cover these
                // scopes; it is rethrown as an InvalidOperationException with the original as the
                // inner exception.
                throw new InvalidOperationException(
                    $"Microsoft 365 authorization for '{_config.Username ?? account.Username}' does not cover the required Microsoft Graph " +
                    $"permissions ({string.Join(", ", scopes)}). Re-authorize the mailbox with the 'Microsoft Auth' button, " +
                    "or have a tenant admin grant consent for Mail.Send and Mail.ReadWrite once (which fixes all users in that tenant).", ex);
            }
        }

        private async Task<Microsoft365TokenResult> GetApplicationAccessToken(string scope)
        {
            // TenantId builds the authority URL and ClientId names the application, so the
            // client-secret path needs both.
            if (string.IsNullOrWhiteSpace(_config.TenantId) || string.IsNullOrWhiteSpace(_config.ClientId))
            {
                throw new InvalidOperationException("Microsoft 365 app credentials are incomplete: TenantId and ClientId are required together with ClientSecret.");
            }

            // cache the application instance (incl. its internal token cache) per authority/client/secret —
            // every refresh otherwise rebuilds an un-cached application and goes back to Azure from scratch
            var application = Applications.GetOrAdd($"{_config.TenantId}|{_config.ClientId}|{_config.ClientSecret}", _ => ConfidentialClientApplicationBuilder
                .Create(_config.ClientId)
                .WithClientSecret(_config.ClientSecret)
                .WithAuthority($"https://login.microsoftonline.com/{_config.TenantId}", true)
                .Build());

            // MSAL's own cache in the shared client can answer repeated calls; nothing needs
            // persisting here, so Refreshed stays false.
            var result = await application.AcquireTokenForClient(new[] { scope }).ExecuteAsync();

            return new Microsoft365TokenResult
            {
                AccessToken = result.AccessToken,
                Refreshed = false
            };
        }

        /// <summary>
        /// Public client bound to the stored mailbox token (acquired via UI sign-in), with MSAL serialization round-trip.
        /// </summary>
        private IPublicClientApplication BuildPublicClient(Microsoft365AuthConfigModel config)
        {
            // A new public client is built on each call, with the tenant defaulting to
            // organizations and authority validation on; its only state comes from the serialized
            // cache in config.
            var application = PublicClientApplicationBuilder.Create(config.ClientId)
                .WithAuthority($"https://login.microsoftonline.com/{(string.IsNullOrWhiteSpace(config.TenantId) ? DefaultTenant : config.TenantId)}", true)
                .WithRedirectUri("http://localhost")
                .Build();

            application.UserTokenCache.SetBeforeAccess((TokenCacheNotificationArgs args) =>
            {
                // Before each cache access the stored Base64 MSAL v3 blob is loaded. An empty
                // value leaves the cache empty, and text that is not Base64 makes Convert throw.
                if (!string.IsNullOrWhiteSpace(config.TokenCache))
                {
                    args.TokenCache.DeserializeMsalV3(Convert.FromBase64String(config.TokenCache));
                }
            });

            application.UserTokenCache.SetAfterAccess((TokenCacheNotificationArgs args) =>
            {
                // Writes back only when MSAL reports a change, into the config object captured
                // here, and raises the flag that GetDelegatedAccessToken reads.
                if (args.HasStateChanged)
                {
                    config.TokenCache = Convert.ToBase64String(args.TokenCache.SerializeMsalV3());
                    _tokenCacheUpdated = true;
                }
            });

            return application;
        }
    }
}
