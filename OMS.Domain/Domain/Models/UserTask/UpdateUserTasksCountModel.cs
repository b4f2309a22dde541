/*
 * Open and completed user-task counts for one entity, identified by its entity type and
 * TaskEntity.
 */
using OMS.Domain.Base;
using OMS.Domain.Models.User;
using OMS.Models.Shared.Enums.UserTask;
namespace OMS.Domain.Models.UserTask;

public class UpdateUserTasksCountModel
{
    public int OpenUserTasksCount { get; set; }

    public int CompletedUserTasksCount { get; set; }

    public UserTaskEntityType EntityType { get; set; }

    public GroupSubItemNameModel TaskEntity { get; set; }
}
