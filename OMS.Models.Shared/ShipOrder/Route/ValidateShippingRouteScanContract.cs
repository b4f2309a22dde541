using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.ShipOrder.Route
{
    /// <summary>
    /// Scan/paste handler input for the route planner. The caller passes the textarea blob verbatim;
    /// the server splits on whitespace/newlines, resolves each token against any of the four
    /// documents (no document-type hint — any document is valid), and runs the shared
    /// dual-placement effective-address build over the results.
    /// </summary>
    public class ValidateShippingRouteScanContract: BaseDto
    {
        public string Input { get; set; }

        /// <summary>
        /// The route the user is currently editing, or null when there is no route open yet
        /// (the empty-state scan that lets the user start a route). When set, tokens whose
        /// dual-placement routes include this id surface as <see cref="ShippingRouteScanOutcome.CanMove"/>
        /// rows so the same shared effective-address build handles both move and add shapes.
        /// </summary>
        public long? CurrentRouteId { get; set; }
    }
}
