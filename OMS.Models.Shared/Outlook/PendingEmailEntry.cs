/*
 * Pairs an incoming email payload with the email integration provider it came from.
 */
using OMS.Models.Shared.EmailAddin;
using OMS.Models.Shared.UserTask;

namespace OMS.Models.Shared.Outlook
{
    public class PendingEmailEntry
    {
        public AttachIncomingEmailPayload Payload { get; set; }
        public EmailIntegrationProvider Provider { get; set; }
    }
}
