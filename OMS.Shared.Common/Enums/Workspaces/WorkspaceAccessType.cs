/*
 * Whether workspace access comes from a workspace assignment or a project assignment.
 */
namespace OMS.Shared.Common.Enums.Workspaces;

public enum WorkspaceAccessType
{
    AssignedToWorkspace = 0,

    AssignedToProject = 1
}
