/*
 * Cache entry for a ship order item, with an optional price and an optional user id.
 */
namespace OMS.Models.Shared.ShipOrder
{
    public class ItemPlanForShipOrderCacheDto
    {
        public long ShipOrderItemId { get; set; }

        public decimal? ItemPrice { get; set; }

        public long? UserId { get; set; }
    }
}
