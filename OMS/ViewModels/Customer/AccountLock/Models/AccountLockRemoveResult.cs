namespace OMS.ViewModels.Customer.AccountLock.Models
{
    /// <summary>
    /// Carried back to the caller when the account-lock remove dialog closes.
    /// </summary>
    public class AccountLockRemoveResult
    {
        /// <summary>
        /// Reason is free text entered by the user when removing the lock.
        /// </summary>
        public string? Reason { get; set; }

        /// <summary>
        /// Excludes only this customer from the lock rather than removing it outright.
        /// </summary>
        public bool ExcludeOnlyThisCustomer { get; set; }
    }
}
