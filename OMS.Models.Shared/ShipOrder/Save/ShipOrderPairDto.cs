/*
 * Links a ship order id to an optional new ship order id, and carries an account-lock flag with
 * its message.
 */
namespace OMS.Models.Shared.ShipOrder.Save;

public class ShipOrderPairDto
{
    /// <summary>
    /// Leaves NewShipOrderId null by chaining to the two-argument constructor.
    /// </summary>
    public ShipOrderPairDto(long shipOrderId)
        : this(shipOrderId, null) { }

    public ShipOrderPairDto(long shipOrderId, long? newShipOrderId)
    {
        this.ShipOrderId = shipOrderId;
        this.NewShipOrderId = newShipOrderId;
    }

    public long ShipOrderId { get; set; }

    public long? NewShipOrderId { get; set; }

    public bool AccountLockBlocked { get; set; }

    public string? AccountLockBlockMessage { get; set; }
}
