/*
 * Carries an outgoing email sender setup: the send-from mode, an optional sender user id, and BCC
 * addresses starting as an empty list.
 */
using OMS.Shared.Common.Enums.Notification;
using System.Collections.Generic;

namespace OMS.Models.Shared.Settings
{
    public class AutomaticSenderResolution
    {
        public OutgoingEmailSendFromMode SenderMode { get; set; }

        //Sender is defined from settings
        public long? SendFromUserId { get; set; }

        public List<string> BccEmails { get; set; } = new List<string>();
    }
}
