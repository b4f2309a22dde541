/*
 * Marks one checklist item, found by Guid, as completed or not on one task.
 */
using System;

namespace OMS.Models.Shared.UserTask;

public class ToggleChecklistItemModel
{
    public long UserTaskId { get; set; }

    public Guid ItemId { get; set; }

    public bool Completed { get; set; }
}
