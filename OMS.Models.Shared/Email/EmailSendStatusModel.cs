/*
 * Send status of one e-mail by id: sent or not, failed with a reason and failure count, or
 * scheduled.
 */
namespace OMS.Models.Shared.Email
{
    public class EmailSendStatusModel
    {
        public long Id { get; set; }
        public bool Sent { get; set; }
        public bool IsFailed { get; set; }
        public string FailedReason { get; set; }
        public int FailedCount { get; set; }
        public bool IsScheduled { get; set; }
    }
}
