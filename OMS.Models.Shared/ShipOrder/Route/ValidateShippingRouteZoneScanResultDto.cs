using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.ShipOrder.Route
{
    /// <summary>
    /// Per-row outcome the zone-scan picker uses to refine the active Add Route to Order zone
    /// mode. Mirrors <see cref="ValidateShippingRouteScanResultDto"/> but adds the scanned
    /// order's <see cref="ShippingZoneId"/> so the server-resolved zone can overwrite the
    /// serializer's <c>selectedZoneId</c> when they disagree.
    /// </summary>
    public class ValidateShippingRouteZoneScanResultDto: BaseDto
    {
        public ShippingRouteScanOutcome Outcome { get; set; }
        /// <summary>
        /// For transfer-shaped scans this carries the scanned document's id, matching SONumber.
        /// </summary>
        public long ShipOrderId { get; set; }

        /// <summary>
        /// Immediate-stop address for found rows. Null for <see cref="ShippingRouteScanOutcome.NotFound"/>;
        /// for pickup-shaped routes the immediate stop is the entity's PickUpFrom snapshot, which may
        /// itself be null when the entity has no facility — callers branch on
        /// <see cref="HasAddress"/> to decide which picker entry to present.
        /// </summary>
        public long? AddressId { get; set; }

        /// <summary>
        /// True when the resolved immediate-stop snapshot has an address on it. Mirrors
        /// <see cref="AddressId"/> != null; carried separately so the UI can render the
        /// missing-address warning without parsing the address blob.
        /// </summary>
        public bool HasAddress { get; set; }

        /// <summary>
        /// Pre-existing route id, populated only for <see cref="ShippingRouteScanOutcome.AlreadyOnRoute"/>
        /// rows so callers can render "currently on route X" without a second round-trip.
        /// </summary>
        public long? RouteId { get; set; }

        /// <summary>
        /// Pre-existing route number, paired with <see cref="RouteId"/> so the warning copy
        /// can be localized client-side without further lookups.
        /// </summary>
        public string RouteNumber { get; set; }

        /// <summary>
        /// Stop party name for butter-bar copy ("added to the end of {Name}"). Customer
        /// for SO rows; supplier (PickupFromName) for transfer/DPO/DSO rows.
        /// </summary>
        public string PartyName { get; set; }

        /// <summary>
        /// SO number for found rows; "TO-…"/"DPO-…"/"DSO-…" for transfer-shaped scans.
        /// </summary>
        public string SONumber { get; set; }

        /// <summary>
        /// Zone declared at SO level — null when the SO has no zone (lands in NoZone bucket).
        /// </summary>
        public long? ShippingZoneId { get; set; }

    }
}
