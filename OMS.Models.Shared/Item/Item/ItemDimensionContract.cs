/*
 * Pairs an optional item id with a list of nullable long values.
 */
namespace OMS.Models.Shared.Item.Item;

public class ItemDimensionContract
{
    public long? ItemId { get; set; }

    public IList<long?> Values { get; set; }
}
