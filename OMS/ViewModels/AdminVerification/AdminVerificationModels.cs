using System.ComponentModel;

namespace OMS.ViewModels.AdminVerification
{
    /// <summary>
    /// Operations whose use is checked before they run (SubscriptionChecker).
    /// </summary>
    public enum Operation
    {
        [Description("Access Configuration Screen")]
        AccessConfigurationScreen = 0,
    }

    /// <summary>
    /// Outcome of an operation check.
    /// </summary>
    public enum SubscriptionCheckResultType
    {
        Success = 0,
        Denied = 1,
    }

    public class SubscriptionCheckResult
    {
        public SubscriptionCheckResultType VerificationStatus { get; set; }
    }

    /// <summary>
    /// Checks a screen makes against the current user's permissions (CheckAdminVerification).
    /// </summary>
    public enum AdminVerificationCode
    {
        [Description("Can Search By Sales Rep In Reports")]
        CanSearchBySalesRepInReports = 0,
    }
}
