/*
 * Auto-follow link saying one user follows another, with the uid fields from BaseUidDto.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.UserTask;

public class UserTaskAutoFollowDto : BaseUidDto
{
    public long FollowerUserId { get; set; }

    public long FollowedUserId { get; set; }
}
