/*
 * Workspace widget kinds. AvgWorkSpeed has no initializer and so takes the value 6.
 */
namespace OMS.Shared.Common.Enums.Workspaces;

public enum WorkspaceWidgetType
{
    Todo = 0,
    Late = 1,
    Updated = 2,
    LastDays = 3,
    TimeSpent = 4,
    NewProject = 5,
    AvgWorkSpeed,
}
