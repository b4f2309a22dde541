/*
 * Auto-follow rules for one follower: the users they follow (an empty list by default) and an
 * optional user to vacate.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.UserTask;

public class SaveAutoFollowRulesModel
{
    public long FollowerUserId { get; set; }

    public IList<long> FollowedUserIds { get; set; } = new List<long>();

    public long? VacateFollowerUserId { get; set; }
}
