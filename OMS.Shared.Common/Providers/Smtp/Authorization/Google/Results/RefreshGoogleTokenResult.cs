/*
 * Outcome of GoogleAuthorizationProvider.RefreshToken: the rebuilt credential and whether its
 * token was refreshed and stored.
 */
using Google.Apis.Auth.OAuth2;

namespace OMS.Shared.Common.Providers.Smtp.Authorization.Google.Results
{
    public class RefreshGoogleTokenResult
    {
        public UserCredential Credential { get; set; }

        public bool Refreshed { get; set; }
    }
}
