/*
 * Pairs an item id with its unit of measure set id, if any.
 */
namespace OMS.Models.Shared.Item.Item;

public class ItemUomInfoDto
{
    public long Id { get; set; }

    public long? UnitOfMeasureSetId { get; set; }
}
