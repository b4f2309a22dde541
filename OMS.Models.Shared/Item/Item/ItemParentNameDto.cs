/*
 * Pairs an item id with the name of its parent item.
 */
namespace OMS.Models.Shared.Item.Item;

public class ItemParentNameDto
{
    public long ItemId { get; set; }

    public string ParentName { get; set; }
}
