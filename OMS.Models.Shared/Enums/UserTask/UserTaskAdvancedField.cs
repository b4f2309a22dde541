/*
 * Task fields an advanced filter condition can test, with None at 0 and the fields numbered 1 to
 * 9.
 */
namespace OMS.Models.Shared.Enums.UserTask;

public enum UserTaskAdvancedField
{
    None = 0,
    Tags = 1,
    TaskName = 2,
    TaskStatus = 3,
    AssignedTo = 4,
    CreatedBy = 5,
    DueDate = 6,
    OrderType = 7,
    ProjectType = 8,
    Description = 9
}
