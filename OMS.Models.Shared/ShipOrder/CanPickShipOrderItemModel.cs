/*
 * One ship order item id paired with whether it can be picked.
 */
namespace OMS.Models.Shared.ShipOrder
{
    public class CanPickShipOrderItemModel
    {
        public long ShipOrderItemId { get; set; }
        public bool CanPick { get; set; }
    }
}
