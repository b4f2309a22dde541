/*
 * Reminder delivery channel, email or SMS. Email is the zero default.
 */
namespace OMS.Models.Shared.Workspace.Reminder;

public enum ReminderNotificationInfoType
{
    Email = 0,
    Sms = 1
}
