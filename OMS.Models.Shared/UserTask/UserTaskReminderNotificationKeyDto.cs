using OMS.Models.Shared.Enums.UserTask;

namespace OMS.Models.Shared.UserTask
{
    /// <summary>
    /// Identifies a unique reminder notification for a user task: (task, user, event type, offset index).
    /// Used by UserTask Reminder job to avoid re-sending notifications after results are dismissed.
    /// </summary>
    public class UserTaskReminderNotificationKeyDto
    {
        /// <summary>
        /// All four values together form the key; a different OffsetIndex for the same task, user
        /// and event counts as a separate notification.
        /// </summary>
        public long UserTaskId { get; set; }

        public long UserId { get; set; }

        public UserTaskNotificationEventType EventType { get; set; }

        public int OffsetIndex { get; set; }
    }
}
