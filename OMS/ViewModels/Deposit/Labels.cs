namespace OMS.ViewModels.Deposit
{
    /// <summary>
    /// Texts the deposit list shows around deleting and re-syncing deposits.
    /// </summary>
    public static class Labels
    {
        public const string Deposit = "Deposit";
        public const string Deposits = "Deposits";
        public const string ProperNameWasSuccessfullyDeleted = "{0} successfully deleted.";
        public const string ReSyncQuestion = "Re-sync {0}? The selected {1} will be sent to sync again.";
        public const string ReSyncSuccessMessage = "The selected {0} have been re-synced.";
    }
}
