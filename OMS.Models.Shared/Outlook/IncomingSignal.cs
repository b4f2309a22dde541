namespace OMS.Models.Shared.Outlook
{
    /// <summary>
    /// What part of the incoming email/meeting invite matched an OMS record.
    /// </summary>
    public enum IncomingSignal
    {
        /// <summary>Sender's SMTP address exactly equals MainEmail or AltEmail.</summary>
        SenderEmail = 1,

        /// <summary>Sender's host or TLD appears in MainEmail / AltEmail.</summary>
        SenderDomain = 2,

        /// <summary>Item Name appears as a whole-word token in the incoming email's subject or body.</summary>
        EmailSubject = 3
    }
}
