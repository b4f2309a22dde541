/*
 * Open or closed workspace state. Open is 0 and the default.
 */
namespace OMS.Shared.Common.Enums.Workspaces;

public enum WorkspaceStatusType
{
    Open = 0,
    Closed = 1
}
