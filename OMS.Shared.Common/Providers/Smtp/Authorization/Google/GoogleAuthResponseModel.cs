/*
 * Flat snapshot of a Google OAuth token plus the signed-in email address.
 * GoogleSettingsDataStorage copies the token fields to and from the library's TokenResponse and
 * deserializes SetUserData JSON into this shape.
 */
using System;

namespace OMS.Shared.Common.Providers.Smtp.Authorization.Google
{
    public class GoogleAuthResponseModel
    {
        public string AccessToken { get; set; }

        public long? ExpiresInSeconds { get; set; }

        public string IdToken { get; set; }

        public DateTime IssuedUtc { get; set; }

        public string RefreshToken { get; set; }

        public string Scope { get; set; }

        public string TokenType { get; set; }

        public string Error { get; set; }

        /// <summary>
        /// The address of the signed-in Google account.
        /// </summary>
        public string EmailAddress { get; set; }
    }
}
