/*
 * Newtonsoft binding for a geocoding JSON response: a status string plus an array of results, each
 * nested as geometry, then location, then lat/lng.
 */
using Newtonsoft.Json;

namespace OMS.Shared.Common.Managers.Address.Models.Geocode
{
    public class GeocodeResponse
    {
        [JsonProperty("results")]
        public GeocodeResponseResult[] Results { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }
    }

    public class GeocodeResponseResult
    {
        [JsonProperty("geometry")]
        public GeocodeGeometry Geometry { get; set; }
    }

    public class GeocodeGeometry
    {
        [JsonProperty("location")]
        public GeocodeLocation Location { get; set; }
    }

    public class GeocodeLocation
    {
        /// <summary>
        /// Nullable, so a missing coordinate stays null instead of becoming 0.
        /// </summary>
        [JsonProperty("lat")]
        public decimal? Latitude { get; set; }

        [JsonProperty("lng")]
        public decimal? Longitude { get; set; }
    }
}
