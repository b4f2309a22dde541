/*
 * Lists all ship order ids after a split, plus an optional list of the new ones.
 */
namespace OMS.Models.Shared.ShipOrder;

public class SplitShipOrderItemResult
{
    public IList<long> AllShipOrderIds { get; set; } = null!;

    public IList<long>? NewShipOrderIds { get; set; }
}
