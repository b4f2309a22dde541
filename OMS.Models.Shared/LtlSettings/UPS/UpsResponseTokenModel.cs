/*
 * Receives an OAuth token response, mapping its snake_case JSON names onto properties through
 * JsonProperty. The four DateTime properties have no attribute, so Newtonsoft binds them by their
 * property names, and nothing in this class sets them.
 */
using System;
using Newtonsoft.Json;

namespace OMS.Models.Shared.LtlSettings.UPS
{
    public class UPSResponseTokenModel
    {
        /// <summary>
        /// Numeric lifetimes and issue times are kept as raw longs exactly as received, with no
        /// unit conversion.
        /// </summary>
        [JsonProperty("refresh_token_expires_in")]
        public long RefreshTokenExpiresIn { get; set; }

        [JsonProperty("refresh_token_status")]
        public string RefreshTokenStatus { get; set; }

        [JsonProperty("token_type")]
        public string TokenType { get; set; }

        [JsonProperty("issued_at")]
        public long IssuedAt { get; set; }

        [JsonProperty("client_id")]
        public string ClientId { get; set; }

        [JsonProperty("access_token")]
        public string AccessToken { get; set; }
        
        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

        [JsonProperty("refresh_token_issued_at")]
        public long RefreshTokenIssuedAt { get; set; }

        [JsonProperty("expires_in")]
        public long ExpiresIn { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }
        /// <summary>
        /// These dates are separate from the raw numeric fields above and are not computed from
        /// them here.
        /// </summary>
        public DateTime AccessTokenIssuedAtDate { get; set; }
        public DateTime AccessTokenExpirationDate { get; set; }
        public DateTime RefreshTokenIssuedAtDate { get; set; }
        public DateTime RefreshTokenExpirationDate { get; set; }
    }
}
