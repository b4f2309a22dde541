/*
 * Sets or clears a task's label, since TaskLabelId is nullable.
 */
namespace OMS.Models.Shared.UserTask;

public class SetTaskTagModel
{
    public long UserTaskId { get; set; }

    public long? TaskLabelId { get; set; }
}
