/*
 * Name filter narrowed to a list of project ids.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Workspace;

public class UserProjectFilter : NameFilter
{
    public IList<long> ProjectIds { get; set; }
}
