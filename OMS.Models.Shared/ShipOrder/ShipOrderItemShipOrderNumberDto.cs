/*
 * Maps a ship order item id to the number of its ship order.
 */
namespace OMS.Models.Shared.ShipOrder;

public class ShipOrderItemShipOrderNumberDto
{
    public long? ShipOrderItemId { get; set; }

    public string ShipOrderNumber { get; set; } = null!;
}
