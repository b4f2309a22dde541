/*
 * A log entry naming a task, an optional workspace and the source object by id and type.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Workspace
{
    public class EvreTecLogDto
    {
        public string TaskName { get; set; }
        public long? WorkspaceId { get; set; }
        public long SourceId { get; set; }
        public BusinessObjectType SourceType { get; set; }
    }
}
