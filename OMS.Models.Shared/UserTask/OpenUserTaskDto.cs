/*
 * Task summary row: inherited NameDto fields plus the creation date, assignee id and name, and
 * status.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.UserTask;
using System;

namespace OMS.Models.Shared.UserTask;

public class OpenUserTaskDto : NameDto
{
    public DateTime CreateDate { get; set; }

    public long? AssignedToId { get; set; }

    public string AssignedToName { get; set; }

    public UserTaskStatus Status { get; set; }
}
