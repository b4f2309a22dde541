/*
 * Request to move an element, given by id and business object type, to a new status id. The
 * Project factory and the two-argument constructor fill it for a project.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Workspace
{
    public class WorkspaceMoveStatusDto
    {
        /// <summary>
        /// ElementType is fixed to Project, so this constructor only builds project moves.
        /// </summary>
        public WorkspaceMoveStatusDto(long projectId, long statusId)
        {
            ElementId = projectId;
            ElementType = BusinessObjectType.Project;
            NewStatusId = statusId;
        }

        public WorkspaceMoveStatusDto()
        {
        }

        public long ElementId { get; set; }
        public BusinessObjectType ElementType { get; set; }
        public long NewStatusId { get; set; }

        /// <summary>
        /// Shorthand for the two-argument constructor.
        /// </summary>
        public static WorkspaceMoveStatusDto Project(long projectId, long statusId)
        {
            return new WorkspaceMoveStatusDto(projectId, statusId);
        }
    }
}
