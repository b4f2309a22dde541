/*
 * Links a pick order item to ship, sale or transfer order items by nullable id, with a quantity.
 */
namespace OMS.Models.Shared.PickOrder
{
    public class PickOrderItemRelationDto
    {
        public long? ShipOrderItemId { get; set; }

        public long? SaleOrderItemId { get; set; }

        public long? TransferOrderItemId { get; set; }

        public decimal Qty { get; set; }
    }
}
