namespace OMS.Models.Shared.ShipOrder.Route
{
    /// <summary>
    /// A (shipping order × stop index) pair where the target route already has a stop
    /// at that index, and the order being dropped there currently belongs to a
    /// different route. The caller must agree to keep one place per day before
    /// SaveShippingRoute will accept the change.
    /// </summary>
    public class ShippingRouteStopConflictDto
    {
        /// <summary>
        /// One entry per held order, giving the route that owns it now.
        /// </summary>
        public long ShipOrderId { get; set; }
        public string ShipOrderNumber { get; set; }

        public long CurrentRouteId { get; set; }
        public string CurrentRouteNumber { get; set; }
    }
}
