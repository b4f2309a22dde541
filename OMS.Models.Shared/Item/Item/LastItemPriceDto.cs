/*
 * Holds an item's last rate along with the unit of measure it is expressed in.
 */
namespace OMS.Models.Shared.Item.Item;

public class LastItemPriceDto
{
    public long ItemId { get; set; }

    public decimal Rate { get; set; }

    public long? UnitOfMeasureId { get; set; }
}
