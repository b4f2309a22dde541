/*
 * Pairs a ship order id with one item update for that ship order.
 */
namespace OMS.Models.Shared.ShipOrder.Save;

public class SaveShipOrderItemContract
{
    public long ShipOrderId { get; set; }

    public UpdateShipOrderItemContract Item { get; set; } = null!;
}
