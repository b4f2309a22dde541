/*
 * Criteria for items linked to one customer: a required customer id, item name and description
 * text, an optional department, and ids to exclude.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Customer;

public class CustomerLinkedItemsFilter : BaseFilter
{
    public long CustomerId { get; set; }

    public string ItemName { get; set; }

    public string Description { get; set; }

    public long? DepartmentId { get; set; }

    public IList<long> ExcludeIds { get; set; }
}
