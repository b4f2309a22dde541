/*
 * One task in a bulk status change, with its entity type and an optional entity item id.
 */
using OMS.Models.Shared.Enums.UserTask;

namespace OMS.Models.Shared.UserTask;

public class BulkChangeUserTaskStatusItem
{
    public long Id { get; set; }
    public UserTaskEntityType EntityType { get; set; }
    public long? EntityItemId { get; set; }
}
