/*
 * Holds a geocoded coordinate pair, which counts as resolved only when both values are set.
 */
namespace OMS.Shared.Common.Managers.Address.Models.Geocode
{
    public class GeocodeResult
    {
        public decimal? Latitude { get; set; }
        public decimal? Longitude { get; set; }

        public bool IsResolved => Latitude.HasValue && Longitude.HasValue;

        /// <summary>
        /// Each access builds a new, unresolved instance.
        /// </summary>
        public static GeocodeResult Empty => new GeocodeResult();
    }
}
