namespace OMS.Models.Shared.Email
{
    /// <summary>
    /// Outcome of a single send. Check IsSent first; FailedReason only applies when the send
    /// failed.
    /// </summary>
    public class SendOutgoingEmailResultModel
    {
        public bool IsSent { get; set; }
        public string FailedReason { get; set; }

        /// <summary>
        /// Mailbox (inbox or an integrated sender email) that was used as the SMTP sender for this message.
        /// </summary>
        public string ResolvedFromAddress { get; set; }
    }
}
