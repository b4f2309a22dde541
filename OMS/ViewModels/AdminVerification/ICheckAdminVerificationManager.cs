/*
 * Declares the admin checks a view model can ask for: synchronous checks on roles and on a
 * verification code, plus asynchronous steps that request verification, check a subscription,
 * prompt for validation and authorize, whose dialog result CheckVerification takes together with a
 * required flag.
 */
using OMS.Shared.Common.Enums;
using System.Threading.Tasks;

namespace OMS.ViewModels.AdminVerification
{
    /// <summary>
    /// Export permission depends only on the roles passed in.
    /// </summary>
    public interface ICheckAdminVerificationManager
    {
        bool CanExport(UserRoles userRoles);

        /// <summary>
        /// Unlike CanExport, this accepts a null role value and answers asynchronously.
        /// </summary>
        Task<bool> IsAdmin(UserRoles? userRoles);

        System.Threading.Tasks.Task<bool> RequestVerificationForAdmin();

        System.Threading.Tasks.Task<SubscriptionCheckResult> SubscriptionChecker(Operation operation, string title, string shortDescription, string subscriptionTitle, string description);

        System.Threading.Tasks.Task<bool> MustValidateNow(string caption, string message);

        System.Threading.Tasks.Task<OMS.View.Core.Models.DialogResult> Authorize();

        string CheckVerification(OMS.View.Core.Models.DialogResult authorizationResult, bool required);

        bool CheckAdminVerification(AdminVerificationCode code);
    }
}
