/*
 * Pairs an item id with the ids of its preferred vendors.
 */
namespace OMS.Models.Shared.Item.Item;

public class ItemWithPrefferedVendorsDto
{
    public long ItemId { get; set; }

    public IList<long> PrefferedVendorsIds { get; set; }
}
