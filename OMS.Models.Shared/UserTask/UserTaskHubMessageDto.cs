/*
 * Task change message with inherited name fields: status, whether status changed, overdue flag and
 * optional assigned user.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.UserTask;

namespace OMS.Models.Shared.UserTask;

public class UserTaskHubMessageDto : NameDto
{
    public UserTaskStatus Status { get; set; }

    public bool StatusChanged { get; set; }

    public bool IsOverdue { get; set; }

    public long? AssignedUserId { get; set; }
}
