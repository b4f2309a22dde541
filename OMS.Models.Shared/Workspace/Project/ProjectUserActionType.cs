/*
 * Assign or unassign action on a project's users. Values start at 1.
 */
namespace OMS.Models.Shared.Workspace.Project;

public enum ProjectUserActionType
{
    Assign = 1,
    UnAssign = 2
}
