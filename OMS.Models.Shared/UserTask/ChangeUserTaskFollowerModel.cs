/*
 * Pairs a task id with a user id to add or remove that user as a follower.
 */
namespace OMS.Models.Shared.UserTask;

public class ChangeUserTaskFollowerModel
{
    public long UserTaskId { get; set; }

    public long UserId { get; set; }
}
