/*
 * Reports the email id along with the source id and target type it was attached to.
 */
namespace OMS.Models.Shared.Outlook
{
    public class AttachEmailToDocumentResult
    {
        public long EmailId { get; set; }
        public long SourceId { get; set; }
        public AttachEmailTargetType TargetType { get; set; }
    }
}
