using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;

namespace OMS.Models.Shared.ShipOrder.Route
{
    /// <summary>
    /// One row per (entity × address). Carries enough context for the UI to render a select-list
    /// item ("SO-00123 — Customer ABC, MD") without further lookups.
    /// </summary>
    public class ShippingRouteScanCandidateDto
    {
        /// <summary>
        /// ShipOrderId for ShippingOrder rows; AdditionalOrderId for TransferOrder /
        /// DirectPurchaseOrder / DirectSaleOrder rows.
        /// </summary>
        public long EntityId { get; set; }
        /// <summary>
        /// Together with EntityId this identifies the row, because ids of different document types
        /// may overlap.
        /// </summary>
        public BusinessObjectType EntityType { get; set; }
        public string Number { get; set; }

        /// <summary>Customer name for SO-shaped stops, PickupFromName for transfer stops, etc.</summary>
        public string PartyName { get; set; }

        public bool HasAddress { get; set; }
        public RoutePickupStage? RoutePickupStage { get; set; }
    }
}
