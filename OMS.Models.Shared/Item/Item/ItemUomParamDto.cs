/*
 * Pairs an item id with an optional unit of measure id.
 */
namespace OMS.Models.Shared.Item.Item;

public class ItemUomParamDto
{
    public long ItemId { get; set; }

    public long? UnitOfMeasureId { get; set; }
}
