/*
 * Sets one task's due date; a null DueDate is allowed by the type.
 */
using System;

namespace OMS.Models.Shared.UserTask;

public class SetUserTaskDueDateModel
{
    public long Id { get; set; }

    public DateTime? DueDate { get; set; }
}
