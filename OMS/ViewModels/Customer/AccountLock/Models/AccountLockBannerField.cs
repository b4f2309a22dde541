namespace OMS.ViewModels.Customer.AccountLock.Models
{
    /// <summary>
    /// One sub-field inside an account-lock banner line — what the
    /// banner renders as a "Label: Value (note)" chunk.
    /// </summary>
    public class AccountLockBannerField
    {
        public AccountLockBannerField(string label, string value, string? note = null)
        {
            Label = label;
            Value = value;
            Note = note;
        }

        public string Label { get; }

        public string Value { get; }

        public string? Note { get; }

        /// <summary>
        /// Whitespace-only notes count as absent, so the "(note)" part is not shown.
        /// </summary>
        public bool HasNote => !string.IsNullOrWhiteSpace(Note);
    }
}
