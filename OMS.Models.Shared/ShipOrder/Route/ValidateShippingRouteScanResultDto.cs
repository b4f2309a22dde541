using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.ShipOrder.Route
{
    /// <summary>
    /// Per-row outcome the ShipOrder Priority grid uses to decide what happens to a scanned
    /// document after the server resolves it against the order. Replaces the inline
    /// "found / not found" classification that used to live in TS and could not distinguish
    /// transfers, direct sales/purchases, or recognise pickups already on this route.
    /// </summary>
    public class ValidateShippingRouteScanResultDto: BaseDto
    {
        public ShippingRouteScanOutcome Outcome { get; set; }

        /// <summary>
        /// Resolved id — SO id for ShippingOrder rows, document id for pickup/transfer rows.
        /// </summary>
        public long? EntityId { get; set; }

        /// <summary>
        /// The DocumentTypeEnum that matched the scanned token. For ShippingOrder this is always
        /// ShippingOrder; for pickups it's TransferOrder / DirectPurchaseOrder / DirectSaleOrder.
        /// </summary>
        public BusinessObjectType? EntityType { get; set; }
        
        /// <summary>
        /// When <see cref="Outcome"/> is <see cref="ShippingRouteScanOutcome.AlreadyOnRoute"/>,
        /// the route that currently owns the entity. Null otherwise.
        /// </summary>
        public long? RouteId { get; set; }
        public string RouteNumber { get; set; }

        /// <summary>
        /// Name shown in the picker for the matched document:
        ///   - ShippingOrder → SO customer name (Sold-To party).
        ///   - Pickup/transfer → PickupFromName (where to collect the goods).
        ///   - Direct sale/purchase → CustomerName (the cash buyer/seller).
        /// Empty when not yet resolved.
        /// </summary>
        public string PartyName { get; set; }

        /// <summary>
        /// Id of the resolved immediate-stop address from the shared dual-placement effective-address
        /// build. Null when the document has no address at all. Null also for pickup rows whose
        /// entity has no PickUpFrom facility.
        /// </summary>
        public long? AddressId { get; set; }

        /// <summary>
        /// True when the resolved immediate-stop snapshot has an address on it. Mirrors
        /// <see cref="AddressId"/> != null; carried separately so the UI can render the
        /// missing-address warning without parsing the address blob.
        /// </summary>
        public bool HasAddress { get; set; }

        /// <summary>
        /// Set when the document may be taken off the route that now holds it.
        /// </summary>
        public bool CanTakeFromRoute { get; set; }
    }
}
