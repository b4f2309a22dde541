/*
 * Adds an include-deleted switch to the name filter for channels.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.ECommerce.Models.Filter;

public class ECommerceChannelFilter : NameFilter
{
    public bool IncludeDeleted { get; set; }
}
