/*
 * Request to move many tasks at once: a list of items plus one target status shared by all of
 * them.
 */
using OMS.Models.Shared.Enums.UserTask;
using System.Collections.Generic;

namespace OMS.Models.Shared.UserTask;

public class BulkChangeUserTaskStatusModel
{
    public IList<BulkChangeUserTaskStatusItem> Items { get; set; }

    public UserTaskStatus NewStatus { get; set; }
}
