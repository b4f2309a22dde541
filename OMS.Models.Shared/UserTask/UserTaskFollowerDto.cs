/*
 * Follower link between a task and a user, recording the source of the follow, with BaseUidDto
 * fields.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.UserTask;

namespace OMS.Models.Shared.UserTask;

public class UserTaskFollowerDto : BaseUidDto
{
    public long UserTaskId { get; set; }

    public long UserId { get; set; }

    public UserTaskFollowerSource Source { get; set; }
}
