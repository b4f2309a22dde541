/*
 * Request to attach an incoming email payload to one document, chosen by target type and source
 * id.
 */
using OMS.Models.Shared.UserTask;

namespace OMS.Models.Shared.Outlook
{
    public class AttachEmailToDocumentModel
    {
        public AttachEmailTargetType TargetType { get; set; }
        public long SourceId { get; set; }
        public AttachIncomingEmailPayload Payload { get; set; }
    }
}
