/*
 * Geometry part of a geocoding result: the location type string and the coordinates object.
 */
using Newtonsoft.Json;

namespace OMS.Domain.Models.GeoCode
{
    public class Geometry
    {
        [JsonProperty(PropertyName = "location_type")]
        public string LocationType { get; set; }

        [JsonProperty(PropertyName = "location")]
        public Location Location { get; set; }
    }
}
