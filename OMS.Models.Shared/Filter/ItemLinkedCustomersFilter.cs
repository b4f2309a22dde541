/*
 * Lists customers linked to one item. ItemId is not nullable, so it is 0 when unset.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter;

public class ItemLinkedCustomersFilter : BaseFilter
{
    public long ItemId { get; set; }
    public string CustomerName { get; set; }
    public string Description { get; set; }
}
