/*
 * Latitude and longitude from a geocoding reply, kept as strings rather than numbers.
 */
using Newtonsoft.Json;

namespace OMS.Domain.Models.GeoCode
{
    public class Location
    {
        [JsonProperty(PropertyName = "lat")]
        public string Lat { get; set; }

        [JsonProperty(PropertyName = "lng")]
        public string Lng { get; set; }
    }
}
