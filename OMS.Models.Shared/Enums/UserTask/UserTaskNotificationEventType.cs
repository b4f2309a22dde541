/*
 * Task notification events, each with a Description for display.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.UserTask;

public enum UserTaskNotificationEventType
{
    [Description("Task Assigned")] TaskAssigned = 0,
    [Description("Task Overdue")] TaskOverdue = 1,
    [Description("Task Reminder")] TaskReminder = 2,
    [Description("Status Change")] StatusChange = 3,
    [Description("Mentioned In Note")] Mentioned = 4,
    [Description("Note Replied")] NoteReplied = 5,

    /// <summary>
    /// Values jump from 5 to 11 and then to 14, so numbers 6 to 10, 12 and 13 are not defined here.
    /// </summary>
    [Description("Unresolved Document Reminder")]
    UnresolvedDocumentReminder = 11,
    [Description("User Task Workflow Event Is Upcoming")]
    UserTaskWorkflowEventIsUpcoming = 14,
}
