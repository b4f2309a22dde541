/*
 * Filter that narrows BaseFilter to one project type id.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Workspace
{
    public class ProjectTypeSettingsFilter : BaseFilter
    {
        public long ProjectTypeId { get; set; }
    }
}
