/*
 * Follower shown as a pill: name plus a lock flag.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.UserTask;

public class UserTaskFollowerPillDto : BaseDto
{
    public string Name { get; set; }

    public bool IsLocked { get; set; }
}
