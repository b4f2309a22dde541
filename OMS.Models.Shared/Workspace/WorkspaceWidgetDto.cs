/*
 * Identifies a widget by string id, with its type, range type and workspace id.
 */
using OMS.Shared.Common.Enums.Workspaces;

namespace OMS.Models.Shared.Workspace
{
    public class WorkspaceWidgetDto
    {
        public string Id { get; set; }
        public WorkspaceWidgetType Type { get; set; }
        public WorkspaceWidgetRangeType RangeType { get; set; }
        public long WorkspaceId { get; set; }
    }
}
