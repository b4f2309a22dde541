/*
 * Newtonsoft bindings for place autocomplete and place details responses. Autocomplete predictions
 * become items holding only description text and a place id. A details result nests address
 * components, each tagged with type strings, together with geometry coordinates read as nullable
 * decimals. The manager reads these components by type to build an order address.
 */
using Newtonsoft.Json;
using System;

namespace OMS.Shared.Common.Managers.Address.Models.Place
{
    public class PlaceAutoCompleteResponse
    {
        /// <summary>
        /// Bound from the "predictions" array, so the property name differs from the JSON key.
        /// </summary>
        [JsonProperty("predictions")]
        public PlaceListResponseItem[] Results { get; set; }
    }

    public class PlaceListResponseItem
    {
        /// <summary>
        /// The JSON "description" text is what appears as the item's name.
        /// </summary>
        [JsonProperty("description")]
        public string Name { get; set; }

        [JsonProperty("place_id")]
        public string PlaceId { get; set; }

        /// <summary>
        /// Returns Name, so the item prints as its description text.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }

    public class PlaceDetailsResponse
    {
        [JsonProperty("result")]
        public PlaceDetailsResult Result { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }
    }

    public class PlaceGeometry
    {
        /// <summary>
        /// There is no attribute here; Newtonsoft's default case-insensitive name matching binds
        /// the JSON "location" key.
        /// </summary>
        public PlaceGeometryLocation Location { get; set; }
    }

    public class PlaceGeometryLocation
    {
        [JsonProperty("lat")]
        public decimal? Latitude { get; set; }

        [JsonProperty("lng")]
        public decimal? Longitude { get; set; }
    }

    public class PlaceDetailsResult
    {
        /// <summary>
        /// Each component may carry several type strings, and consumers pick a component by
        /// checking whether its Types array contains a given type.
        /// </summary>
        [JsonProperty("address_components")]
        public AddressComponent[] AddressComponents { get; set; }

        [JsonProperty("adr_address")]
        public string AdrAddress { get; set; }

        [JsonProperty("formatted_address")]
        public string FormattedAddress { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("place_id")]
        public string PlaceId { get; set; }

        [JsonProperty("reference")]
        public string Reference { get; set; }

        [JsonProperty("types")]
        public string[] Types { get; set; }

        [JsonProperty("url")]
        public Uri Url { get; set; }

        /// <summary>
        /// Not nullable, so an absent offset deserializes as 0.
        /// </summary>
        [JsonProperty("utc_offset")]
        public long UtcOffset { get; set; }

        [JsonProperty("vicinity")]
        public string Vicinity { get; set; }

        [JsonProperty("website")]
        public Uri Website { get; set; }

        [JsonProperty("geometry")]
        public PlaceGeometry Geometry { get; set; }
    }

    public class AddressComponent
    {
        [JsonProperty("long_name")]
        public string LongName { get; set; }

        /// <summary>
        /// Short form of the component, such as an abbreviated state name, where the API supplies
        /// one.
        /// </summary>
        [JsonProperty("short_name")]
        public string ShortName { get; set; }

        [JsonProperty("types")]
        public string[] Types { get; set; }
    }

    public class Location
    {
        [JsonProperty("lat")]
        public double Lat { get; set; }

        [JsonProperty("lng")]
        public double Lng { get; set; }
    }

}
