/*
 * Bundles an item sold-quantity filter with the columns to include and a flag for the POS flow.
 */
namespace OMS.Models.Shared.Item.Item.Params;

public class BuildItemSoldQtyDataSourceContract
{
    public ItemSoldQtyFilter Filter { get; set; }
    public IList<string> Columns { get; set; }
    public bool IsPOSFlow { get; set; }
}
