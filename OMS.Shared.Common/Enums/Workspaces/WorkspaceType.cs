/*
 * Workspace kind, regular or template. Regular is 0 and the default.
 */
namespace OMS.Shared.Common.Enums.Workspaces;

public enum WorkspaceType
{
    Regular = 0,
    Template = 1
}
