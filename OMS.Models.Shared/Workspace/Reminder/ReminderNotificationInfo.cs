/*
 * A notification kind paired with its recipient string To.
 */
namespace OMS.Models.Shared.Workspace.Reminder
{
    public class ReminderNotificationInfo
    {
        public ReminderNotificationInfoType Type { get; set; }
        public string To { get; set; }
    }
}
