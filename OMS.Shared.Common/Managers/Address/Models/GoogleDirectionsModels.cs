/*
 * Result of a directions request: an encoded route polyline plus, for each leg, a distance in
 * meters and a duration in seconds.
 */
using System.Collections.Generic;

namespace OMS.Shared.Common.Managers.Address.Models
{
    public class GoogleDirectionsResult
    {
        public string EncodedPolyline { get; set; }
        public IList<GoogleDirectionsLeg> Legs { get; set; }
    }

    public class GoogleDirectionsLeg
    {
        public int DistanceMeters { get; set; }
        public int DurationSeconds { get; set; }
    }
}
