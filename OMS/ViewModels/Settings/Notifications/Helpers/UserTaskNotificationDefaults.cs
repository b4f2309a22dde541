/*
 * Maps user-task notification event types to a default background color and icon key, and lists
 * the icons a user can pick. Get looks an event up in the fixed table. Every icon key used in the
 * table also appears among IconOptions values.
 */
using System.Collections.Generic;
using OMS.Models.Shared;
using OMS.Models.Shared.Enums.UserTask;

namespace OMS.ViewModels.Settings.Notifications.Helpers;

/// <summary>
/// Built-in defaults (background color and icon) for the user-task notification templates.
/// </summary>
public static class UserTaskNotificationDefaults
{
    /// <summary>
    /// Has entries for five event types only. Any other event type has no default here.
    /// </summary>
    private static readonly IReadOnlyDictionary<UserTaskNotificationEventType, (string BgColor, string IconKey)>
        DefaultsByEvent =
            new Dictionary<UserTaskNotificationEventType, (string BgColor, string IconKey)>
            {
                [UserTaskNotificationEventType.TaskAssigned] = ("#43A047", "icon-task-item"),
                [UserTaskNotificationEventType.TaskOverdue] = ("#E53935", "icon-error"),
                [UserTaskNotificationEventType.TaskReminder] = ("#8E24AA", "icon-reminder"),
                [UserTaskNotificationEventType.UserTaskWorkflowEventIsUpcoming] = ("#FB8C00", "icon-reminder"),
                [UserTaskNotificationEventType.StatusChange] = ("#546E7A", "icon-sync"),
            };

    /// <summary>
    /// Name is the display text and Value is the icon key, the same form the defaults table uses.
    /// </summary>
    public static IReadOnlyList<NameValueModel<string>> IconOptions { get; } =
    [
        new NameValueModel<string> { Name = "Task Item", Value = "icon-task-item" },
        new NameValueModel<string> { Name = "Ready", Value = "icon-ready-to-pick" },
        new NameValueModel<string> { Name = "Alert / Overdue", Value = "icon-error" },
        new NameValueModel<string> { Name = "Reminder Bell", Value = "icon-reminder" },
        new NameValueModel<string> { Name = "Sync / Status", Value = "icon-sync" },
    ];

    /// <summary>
    /// Uses the dictionary indexer, so an event type missing from the table throws
    /// KeyNotFoundException rather than returning a fallback.
    /// </summary>
    public static (string BgColor, string IconKey) Get(UserTaskNotificationEventType eventType) =>
        DefaultsByEvent[eventType];
}
