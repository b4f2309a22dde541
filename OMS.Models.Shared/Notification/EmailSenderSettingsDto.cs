/*
 * Sender user id plus a BCC address list. The list starts empty rather than null.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Notification
{
    public class EmailSenderSettingsDto
    {
        public long? SendFromUserId { get; set; }
        public List<string> BccEmails { get; set; } = new List<string>();
    }
}
