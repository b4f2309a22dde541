namespace OMS.Models.Shared.UserTask;

/// <summary>
/// A task as picked in the task-reassign window: the task a deleted task's work moves to.
/// </summary>
public class UserTaskSummaryModel
{
    public long? Id { get; set; }

    public string Name { get; set; }
}
