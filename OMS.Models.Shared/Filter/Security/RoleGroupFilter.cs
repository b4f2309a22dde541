/*
 * Paging filter for role groups matched by name and description.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Security;

public class RoleGroupFilter : BaseFilter
{
    public string Name { get; set; }
    public string Description { get; set; }
}
