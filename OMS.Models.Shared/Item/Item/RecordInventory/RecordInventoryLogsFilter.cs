/*
 * Filters the inventory count log list to one item.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Item.Item.RecordInventory;

public class RecordInventoryLogsFilter : BaseFilter
{
    public long ItemId { get; set; }
}
