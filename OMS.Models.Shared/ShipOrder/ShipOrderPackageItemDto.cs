/*
 * Gives the quantity of one ship order item inside a package.
 */
namespace OMS.Models.Shared.ShipOrder;

public class ShipOrderPackageItemDto
{
    public long? ShipOrderItemId { get; set; }

    public decimal? ItemQty { get; set; }
}
