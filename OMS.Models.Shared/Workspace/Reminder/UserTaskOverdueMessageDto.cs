/*
 * Names a task and its project by id and name, with the assigned user's id, which may be null.
 */
namespace OMS.Models.Shared.Workspace.Reminder
{
    public class UserTaskOverdueMessageDto
    {
        public long UserTaskId { get; set; }
        public string UserTaskName { get; set; }
        public long ProjectId { get; set; }
        public string ProjectName { get; set; }
        public long? AssignedUserId { get; set; }
    }
}
