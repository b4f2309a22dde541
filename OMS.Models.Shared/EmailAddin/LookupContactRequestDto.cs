namespace OMS.Models.Shared.EmailAddin
{
    /// <summary>
    /// Request model for email add-in contact lookup.
    /// </summary>
    public class LookupContactRequestDto
    {
        /// <summary>
        /// Used as the lookup key, together with Subject, to find a matching contact.
        /// </summary>
        public string SenderEmail { get; set; }
        public string Subject { get; set; }
        /// <summary>
        /// When true, the lookup also returns potential matches, not only exact contacts.
        /// </summary>
        public bool ExpandPotentials { get; set; }
        public EmailIntegrationProvider Provider { get; set; }
    }
}
