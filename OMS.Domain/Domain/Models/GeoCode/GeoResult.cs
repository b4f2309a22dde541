/*
 * One geocoding result as Newtonsoft deserializes it: the formatted address, its geometry, its
 * type tags and the address components that make it up.
 */
using Newtonsoft.Json;

namespace OMS.Domain.Models.GeoCode
{
    public class GeoResult
    {
        [JsonProperty(PropertyName = "formatted_address")]
        public string FormattedAddress { get; set; }

        [JsonProperty(PropertyName = "geometry")]
        public Geometry Geometry { get; set; }

        [JsonProperty(PropertyName = "types")]
        public string[] Types { get; set; }

        [JsonProperty(PropertyName = "address_components")]
        public AddressComponent[] AddressComponents { get; set; }

    }
}
