/*
 * Channel choices for one user: popup, email, SMS and OnlyIfShortPicked flags, plus reminder index
 * and status lists that start empty rather than null.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Notification
{
    public class WorkflowEventUserChannelDto
    {
        public long UserId { get; set; }
        public bool Popup { get; set; }
        public bool Email { get; set; }
        public bool Sms { get; set; }
        public bool OnlyIfShortPicked { get; set; }
        public IList<int> SelectedReminderIndexes { get; set; } = new List<int>();
        public IList<int> StatusChangeStatuses { get; set; } = new List<int>();
    }
}
