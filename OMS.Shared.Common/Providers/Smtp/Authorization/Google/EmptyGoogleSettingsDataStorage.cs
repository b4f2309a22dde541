/*
 * No-op storage for Google authorization data. Writes and deletes are discarded and token reads
 * return default, so the Google library never finds a saved token. It fills both the library's
 * IDataStore contract and the app's storage contract with empty behavior.
 */
using System.Threading.Tasks;
using Google.Apis.Auth.OAuth2.Responses;
using Google.Apis.Util.Store;

namespace OMS.Shared.Common.Providers.Smtp.Authorization.Google
{
    public class EmptyGoogleSettingsDataStorage : IGoogleSettingsDataStorage, IDataStore
    {
        public Task StoreAsync<T>(string key, T value)
        {
            return Task.CompletedTask;
        }

        public Task DeleteAsync<T>(string key)
        {
            return Task.CompletedTask;
        }

        public Task<T> GetAsync<T>(string key)
        {
            return Task.FromResult(default(T));
        }

        public Task ClearAsync()
        {
            return Task.CompletedTask;
        }

        public void SetUserData(GoogleAuthResponseModel userData)
        {
        }

        public void SetUserData(string userDataSerialized)
        {
        }

        public GoogleAuthResponseModel GetUserData()
        {
            // Returns a new empty model on each call rather than null; anything written to it is
            // not kept.
            return new GoogleAuthResponseModel();
        }

        public TokenResponse GetTokenResponse()
        {
            return null;
        }

        public GoogleAuthResponseModel SetTokenResponse(TokenResponse tokenResponse)
        {
            return null;
        }
    }
}
