/*
 * Notification state of a task: Completed is 0 and Overdue is 1.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.UserTask;

public enum UserTaskNotificationState
{
    [Description("Completed")]
    Completed = 0,
    [Description("Overdue")]
    Overdue = 1,
}
