/*
 * Counts shown before arriving at the warehouse: picked-up items against incomplete pickups.
 */
namespace OMS.Models.Shared.ShipOrder.Route
{
    public class ArriveAtWarehousePreviewResult
    {
        public int PickedUpCount { get; set; }
        public int IncompletePickupCount { get; set; }
    }
}
