/*
 * In-memory store for one Google token, held as a GoogleAuthResponseModel and exposed both to the
 * app and to the Google library as an IDataStore. Keys are ignored: every library call reads,
 * overwrites or clears the same single slot. Token fields are copied between the model and the
 * library's TokenResponse. EmailAddress survives token updates because the existing model is
 * mutated rather than replaced.
 */
using System.Threading.Tasks;
using Google.Apis.Auth.OAuth2.Responses;
using Google.Apis.Util.Store;
using Newtonsoft.Json;

namespace OMS.Shared.Common.Providers.Smtp.Authorization.Google
{
    public class GoogleSettingsDataStorage : IGoogleSettingsDataStorage, IDataStore
    {
        private GoogleAuthResponseModel _userData;

        public void SetUserData(GoogleAuthResponseModel userData)
        {
            _userData = userData;
        }

        public void SetUserData(string userDataSerialized)
        {
            // Cleared first, so invalid JSON leaves no user data instead of the previous value;
            // deserialization errors are swallowed.
            _userData = null;

            try
            {
                _userData = JsonConvert.DeserializeObject<GoogleAuthResponseModel>(userDataSerialized);
            }
            catch
            {
                // ignored
            }
        }

        public GoogleAuthResponseModel GetUserData()
        {
            return _userData;
        }

        /// <summary>
        /// Builds a new TokenResponse copy on each call, so changes made to it do not reach the
        /// stored model.
        /// </summary>
        public TokenResponse GetTokenResponse()
        {
            if (_userData == null)
            {
                return null;
            }

            return new TokenResponse
            {
                AccessToken = _userData.AccessToken,
                ExpiresInSeconds = _userData.ExpiresInSeconds,
                IdToken = _userData.IdToken,
                IssuedUtc = _userData.IssuedUtc,
                RefreshToken = _userData.RefreshToken,
                Scope = _userData.Scope,
                TokenType = _userData.TokenType
            };
        }

        public GoogleAuthResponseModel SetTokenResponse(TokenResponse tokenResponse)
        {
            // Creates the model when it is absent; otherwise the same instance is updated and
            // returned, keeping its EmailAddress.
            if (_userData == null)
            {
                _userData = new GoogleAuthResponseModel();
            }

            _userData.AccessToken = tokenResponse.AccessToken;
            _userData.ExpiresInSeconds = tokenResponse.ExpiresInSeconds;

            _userData.IdToken = tokenResponse.IdToken;
            _userData.IssuedUtc = tokenResponse.IssuedUtc;
            _userData.RefreshToken = tokenResponse.RefreshToken;
            _userData.Scope = tokenResponse.Scope;
            _userData.TokenType = tokenResponse.TokenType;

            return _userData;
        }

        public Task StoreAsync<T>(string key, T value)
        {
            if (value == null)
            {
                return Task.CompletedTask;
            }

            // The JSON round trip turns whatever the library stores into a TokenResponse, whatever
            // T is; a null result is skipped.
            var tokenResponse = JsonConvert.DeserializeObject<TokenResponse>(JsonConvert.SerializeObject(value));

            if (tokenResponse == null)
            {
                return Task.CompletedTask;
            }

            if (_userData == null)
            {
                _userData = new GoogleAuthResponseModel();
            }

            _userData.AccessToken = tokenResponse.AccessToken;
            _userData.ExpiresInSeconds = tokenResponse.ExpiresInSeconds;
            _userData.IdToken = tokenResponse.IdToken;
            _userData.IssuedUtc = tokenResponse.IssuedUtc;
            _userData.RefreshToken = tokenResponse.RefreshToken;
            _userData.Scope = tokenResponse.Scope;
            _userData.TokenType = tokenResponse.TokenType;

            return Task.CompletedTask;
        }

        public Task DeleteAsync<T>(string key)
        {
            // Delete clears the whole slot, token and email alike, whatever the key.
            _userData = null;

            return Task.CompletedTask;
        }

        public Task<T> GetAsync<T>(string key)
        {
            // Reads go the other way: the stored token is serialized as a TokenResponse and
            // deserialized into T, so T must be shaped like TokenResponse to receive the fields.
            return _userData == null
                ? Task.FromResult(default(T))
                : Task.FromResult(JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(GetTokenResponse())));
        }

        public Task ClearAsync()
        {
            _userData = null;

            return Task.CompletedTask;
        }
    }
}
