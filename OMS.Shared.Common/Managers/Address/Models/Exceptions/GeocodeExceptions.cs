/*
 * Two exception types for failed route-provider requests. Each builds its message either from an
 * HTTP status code or from a free-text reason.
 */
namespace OMS.Shared.Common.Managers.Address.Models.Exceptions
{
    public sealed class GoogleDirectionsRequestFailedException : System.Exception
    {
        /// <summary>
        /// For example, status 403 gives "Google Directions request failed with HTTP status 403."
        /// </summary>
        public GoogleDirectionsRequestFailedException(int statusCode)
            : base($"Google Directions request failed with HTTP status {statusCode}.")
        {
        }

        /// <summary>
        /// A period is appended to the reason, so "timeout" gives "...failed: timeout.".
        /// </summary>
        public GoogleDirectionsRequestFailedException(string reason)
            : base($"Google Directions request failed: {reason}.")
        {
        }
    }

    public sealed class OpenRouteServiceRequestFailedException : System.Exception
    {
        public OpenRouteServiceRequestFailedException(int statusCode)
            : base($"OpenRouteService matrix request failed with HTTP status {statusCode}.")
        {
        }

        public OpenRouteServiceRequestFailedException(string reason)
            : base($"OpenRouteService matrix request failed: {reason}.")
        {
        }
    }
}
