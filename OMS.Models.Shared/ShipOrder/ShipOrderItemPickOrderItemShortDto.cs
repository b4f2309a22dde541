/*
 * Pairs a ship order item id with a pick order item id; either may be null.
 */
namespace OMS.Models.Shared.ShipOrder;

public class ShipOrderItemPickOrderItemShortDto
{
    public long? ShipOrderItemId { get; set; }

    public long? PickOrderItemId { get; set; }
}
