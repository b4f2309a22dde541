/*
 * Read-only pair of an optional task id and its reminder notifications. Both are set once through
 * the constructor, which stores the given list as passed, null included.
 */
using OMS.Models.Shared.Workspace.Reminder;
using System.Collections.Generic;

namespace OMS.Models.Shared.UserTask;

public class ScheduleUserTaskResult
{
    public ScheduleUserTaskResult(long? userTaskId, IList<ReminderNotificationInfo> notifications)
    {
        UserTaskId = userTaskId;
        Notifications = notifications;
    }

    public long? UserTaskId { get; }

    public IList<ReminderNotificationInfo> Notifications { get; }
}
