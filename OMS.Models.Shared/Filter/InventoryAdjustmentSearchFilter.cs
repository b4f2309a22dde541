/*
 * A name filter that can also match a single id or a list of ids.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter;

public class InventoryAdjustmentSearchFilter : NameFilter
{
    public long? Id { get; set; }
    public IList<long> Ids { get; set; }
}
