/*
 * One row of a bulk task update: the task id and status, plus an optional assignee, due date and
 * project status (all nullable).
 */
using OMS.Models.Shared.Enums.UserTask;
using System;

namespace OMS.Models.Shared.UserTask;

public class BulkUpdateUserTaskStatusDto
{
    public long Id { get; set; }

    public UserTaskStatus Status { get; set; }

    public long? AssignedUserId { get; set; }

    public DateTime? DueDate { get; set; }

    public long? ProjectStatusId { get; set; }
}
