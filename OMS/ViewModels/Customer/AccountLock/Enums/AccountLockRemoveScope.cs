namespace OMS.ViewModels.Customer.AccountLock.Enums
{
    /// <summary>
    /// Defines who a Lock / Remove Lock operation targets when accounts in the
    /// same hierarchy family are involved.
    /// </summary>
    public enum AccountLockRemoveScope
    {
        /// <summary>
        /// All accounts in the affected family are processed (Master +
        /// Invoice + Shipping). This is the historical behavior and is the
        /// default for backwards compatibility.
        /// </summary>
        All = 0,

        /// <summary>
        /// Only the specific account is processed. Other family members keep
        /// their own lock flags, which can lead to an inconsistent family
        /// state - the user is prompted about this before proceeding.
        /// </summary>
        ThisAccountOnly = 1
    }
}
