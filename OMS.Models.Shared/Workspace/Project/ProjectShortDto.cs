/*
 * Minimal project view extending BaseDto with name, status text and color as strings, and
 * workspace id.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Workspace.Project
{
    public class ProjectShortDto : BaseDto
    {
        public string Name { get; set; }
        public string Status { get; set; }
        public string StatusColor { get; set; }
        public long WorkspaceId { get; set; }
    }
}
