/*
 * Top-level tag notification settings: a global enable flag, an optional sender user and send
 * mode, and the rule list, which starts empty rather than null.
 */
using System.Collections.Generic;
using OMS.Shared.Common.Enums.Notification;

namespace OMS.Models.Shared.Notification
{
    public class TagNotificationSettingsDto
    {
        public bool Enabled { get; set; }
        public long? SendFromUserId { get; set; }
        public OutgoingEmailSendFromMode? SendFromMode { get; set; }
        public List<TagNotificationRuleDto> Rules { get; set; } = new List<TagNotificationRuleDto>();
    }
}
