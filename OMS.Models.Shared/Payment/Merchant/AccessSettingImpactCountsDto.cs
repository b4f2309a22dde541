namespace OMS.Models.Shared.Payment.Merchant
{
    /// <summary>
    /// Counts of cards and customers touched by changing an access setting.
    /// </summary>
    public class AccessSettingImpactCountsDto
    {
        public int AffectedCardCount { get; set; }

        public int OrphanedCardCount { get; set; }

        public int AffectedCustomerCount { get; set; }

        /// <summary>
        /// The server asks for the three-way prompt (same account with a new key, different account
        /// or cancel) instead of a yes/no question.
        /// </summary>
        public bool NeedsCustomPrompt { get; set; }

        /// <summary>
        /// The access setting's credentials were changed, rather than the setting deleted.
        /// </summary>
        public bool CredentialsChanged { get; set; }
    }
}
