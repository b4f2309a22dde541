/*
 * Filters for which projects or reminders a workspace view shows. None is 0.
 */
namespace OMS.Shared.Common.Enums.Workspaces;

public enum WorkspaceViewCriteria
{
    None = 0,
    OnlyProjectsAssignedToUser = 1,
    OnlyProjectsCreatedByUser = 2,
    AllProjects = 3,
    AllReminders = 4,
}
