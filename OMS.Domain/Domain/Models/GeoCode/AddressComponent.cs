/*
 * One address component of a geocoding JSON reply. Newtonsoft attributes map its snake_case keys
 * onto these properties, and ToString yields the long name.
 */
using Newtonsoft.Json;

namespace OMS.Domain.Models.GeoCode
{
    public class AddressComponent
    {
        [JsonProperty(PropertyName = "long_name")]
        public string LongName { get; set; }

        [JsonProperty(PropertyName = "short_name")]
        public string ShortName { get; set; }

        [JsonProperty(PropertyName = "types")]
        public string[] Types { get; set; }

        public override string ToString()
        {
            return this.LongName;
        }
    }
}
