/*
 * Ways a task list can be grouped, from None at 0 through Tag at 6.
 */
namespace OMS.Models.Shared.Enums.UserTask;

public enum UserTaskGroupByMode
{
    None = 0,
    DocumentType = 1,
    AssignedUser = 2,
    Follower = 3,
    Status = 4,
    DueDate = 5,
    Tag = 6
}
