/*
 * Runs Google OAuth for mail access and keeps the resulting token in an
 * IGoogleSettingsDataStorage. Authorize performs the library's browser sign-in with the storage
 * passed as the library's data store, so the token is read from and written into it. It then
 * records the account email and refreshes a stale token. RefreshToken rebuilds a credential from
 * the stored token alone and refreshes it when stale. Because the storage state is shared, calling
 * SetUserData before RefreshToken decides which token is used.
 */
using System.Threading;
using System.Threading.Tasks;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Auth.OAuth2.Flows;
using Google.Apis.Auth.OAuth2.Responses;
using Google.Apis.Oauth2.v2;
using Google.Apis.Services;
using OMS.Shared.Common.Providers.Smtp.Authorization.Google.Results;

namespace OMS.Shared.Common.Providers.Smtp.Authorization.Google
{
    public class GoogleAuthorizationProvider : IGoogleAuthorizationProvider
    {
        private readonly IGoogleAuthSettings _settings;
        private readonly IGoogleSettingsDataStorage _googleSettingsDataStorage;

        public GoogleAuthorizationProvider(IGoogleAuthSettings settings, IGoogleSettingsDataStorage googleSettingsDataStorage)
        {
            _settings = settings;
            _googleSettingsDataStorage = googleSettingsDataStorage;
        }

        public async Task<GoogleAuthResponseModel> Authorize(string userEmail = null)
        {
            // The user info scope is requested only when no email is given, because then the
            // address has to be read from Google's userinfo endpoint.
            var scopes = userEmail == null
                ? new[] { _settings.MailScope, Oauth2Service.Scope.UserinfoEmail }
                : new[] { _settings.MailScope };

            var clientId = await _settings.GetClientId();
            var clientSecret = await _settings.GetClientSecret();

            var clientSecrets = new ClientSecrets { ClientId = clientId, ClientSecret = clientSecret };

            // The fixed "user" key goes to the data store; GoogleSettingsDataStorage and the empty
            // storage both keep a single slot whatever the key.
            var userCredential = await GoogleWebAuthorizationBroker.AuthorizeAsync(clientSecrets, scopes, "user", CancellationToken.None, _googleSettingsDataStorage);

            // The signed-in address: the caller's when given, else read with the user info scope asked for above.
            var userData = _googleSettingsDataStorage.GetUserData();
            if (userData != null)
            {
                userData.EmailAddress = userEmail ?? (await new Oauth2Service(new BaseClientService.Initializer { HttpClientInitializer = userCredential }).Userinfo.Get().ExecuteAsync()).Email;
            }

            if (userCredential.Token != null && userCredential.Token.IsStale)
            {
                // A failed refresh returns null instead of the stale data. On success the
                // refreshed token has been written through the flow's data store, so the storage's
                // user data holds it.
                return await userCredential.RefreshTokenAsync(CancellationToken.None) ? _googleSettingsDataStorage.GetUserData() : null;
            }

            return _googleSettingsDataStorage.GetUserData();
        }

        public async Task<RefreshGoogleTokenResult> RefreshToken(string userEmail)
        {
            var refreshResult = new RefreshGoogleTokenResult();

            var token = _googleSettingsDataStorage.GetTokenResponse();

            var clientId = await _settings.GetClientId();
            var clientSecret = await _settings.GetClientSecret();

            var clientSecrets = new ClientSecrets { ClientId = clientId, ClientSecret = clientSecret };

            // This flow is built without a data store, so a refreshed token is not saved
            // automatically; SetTokenResponse below writes it back.
            var googleCredentials = new UserCredential(
                new GoogleAuthorizationCodeFlow(new GoogleAuthorizationCodeFlow.Initializer { ClientSecrets = clientSecrets }),
                userEmail,
                token);

            refreshResult.Credential = googleCredentials;

            // No stored token, or one that is not stale, leaves Refreshed false; a failed refresh
            // returns null rather than a result.
            if (googleCredentials.Token != null && googleCredentials.Token.IsStale)
            {
                if (await googleCredentials.RefreshTokenAsync(CancellationToken.None))
                {
                    _googleSettingsDataStorage.SetTokenResponse(googleCredentials.Token);
                    refreshResult.Refreshed = true;
                }
                else
                {
                    return null;
                }
            }

            return refreshResult;
        }

        public void SetUserData(string userDataSerialized)
        {
            _googleSettingsDataStorage.SetUserData(userDataSerialized);
        }

        public GoogleAuthResponseModel GetUserData()
        {
            return _googleSettingsDataStorage.GetUserData();
        }
    }
}
