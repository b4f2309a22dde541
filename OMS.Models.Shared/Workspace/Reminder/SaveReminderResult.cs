/*
 * Returns the saved reminder's id together with a list of notification entries.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Workspace.Reminder
{
    public class SaveReminderResult
    {
        public long Id { get; set; }
        public IList<ReminderNotificationInfo> Notifications { get; set; }
    }
}
