/*
 * Top level of a geocoding JSON reply: a status string and an array of results.
 */
using Newtonsoft.Json;

namespace OMS.Domain.Models.GeoCode
{
    public class GeoCodeResponse
    {
        [JsonProperty(PropertyName = "status")]
        public string Status { get; set; }

        [JsonProperty(PropertyName = "results")]
        public GeoResult[] Results { get; set; }
    }
}
