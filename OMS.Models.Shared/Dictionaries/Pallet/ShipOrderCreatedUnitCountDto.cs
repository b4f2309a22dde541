/*
 * Pairs a ship order id with a decimal unit count.
 */
namespace OMS.Models.Shared.Dictionaries.Pallet;

public class ShipOrderCreatedUnitCountDto
{
    public long ShipOrderId { get; set; }
    public decimal UnitCount { get; set; }
}
