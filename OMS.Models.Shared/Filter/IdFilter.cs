/*
 * Adds a single optional id criterion to the base filter, which is null when not set.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter;

public class IdFilter : BaseFilter
{
    public long? Id { get; set; }
}
