using MireDex.Client.Utils;
using OMS.Core.Base.Security;
using OMS.Navigation;
using OMS.Shared.Common.Enums;
using OMS.View.Core.Models;
using System.Linq;

namespace OMS.ViewModels.AdminVerification
{
    public class CheckAdminVerificationManager : ICheckAdminVerificationManager
    {
        private readonly NavigationExplorer _navigationExplorer;
        private readonly SecurityManager _securityManager;
        private readonly ViewParams _viewParams;
        private readonly OMS.Utils.Helpers.DialogHelper _dialogHelper;

        public CheckAdminVerificationManager(
            ViewParams viewParams, 
            NavigationExplorer navigationExplorer, 
            SecurityManager securityManager,
            OMS.Utils.Helpers.DialogHelper dialogHelper)
        {
            _navigationExplorer = navigationExplorer;
            _securityManager = securityManager;
            _viewParams = viewParams;
            _dialogHelper = dialogHelper;
        }

        /// <summary>
        /// Returns true at once when the current user holds the role; otherwise asks for admin
        /// verification.
        /// </summary>
        public bool CanExport(UserRoles userRoles)
        {

            if (_securityManager.CurrentUser.Roles?.Contains(userRoles) ?? false)
            {
                return true;
            }


            // The dialog reads these keys, marking the request as an export check for the given
            // role.
            _viewParams["ForExportAdminVerification"] = true;
            _viewParams["Permissions"] = new[] {userRoles};

            var result = _navigationExplorer.ShowAdminVerificationDialog();
            // A dialog with no result, such as one closed without answering, counts as denied.
            if (result.Result != null)
                return result.Result.Value;

            return false;
        }

        /// <summary>
        /// The administrator check: true at once for an admin user, otherwise the admin
        /// verification dialog decides.
        /// </summary>
        public System.Threading.Tasks.Task<bool> RequestVerificationForAdmin() => IsAdmin(null);

        /// <summary>
        /// True at once when the current user holds the role (Admin when none is given); otherwise
        /// asks for admin verification.
        /// </summary>
        public System.Threading.Tasks.Task<bool> IsAdmin(UserRoles? userRoles)
        {
            var role = userRoles ?? UserRoles.Admin;
            if (_securityManager.CurrentUser.Roles?.Contains(role) ?? false)
            {
                return System.Threading.Tasks.Task.FromResult(true);
            }

            _viewParams["Permissions"] = new[] {role};

            var result = _navigationExplorer.ShowAdminVerificationDialog();
            return System.Threading.Tasks.Task.FromResult(result.Result == true);
        }

        /// <summary>
        /// The operation may run when the current user holds the permission of the same name
        /// (AccessConfigurationScreen, a code no server grants yet) or an administrator verifies it
        /// in the admin verification dialog; otherwise it is denied. The texts say what is checked;
        /// the title and description are shown before the dialog.
        /// </summary>
        public async System.Threading.Tasks.Task<SubscriptionCheckResult> SubscriptionChecker(Operation operation, string title, string shortDescription, string subscriptionTitle, string description)
        {
            var role = operation switch
            {
                Operation.AccessConfigurationScreen => UserRoles.AccessConfigurationScreen,
                _ => UserRoles.Admin
            };

            if (_securityManager.CurrentUser?.Roles?.Contains(role) ?? false)
            {
                return new SubscriptionCheckResult { VerificationStatus = SubscriptionCheckResultType.Success };
            }

            await _dialogHelper.ShowAlert(title, $"{shortDescription}{System.Environment.NewLine}{subscriptionTitle}{System.Environment.NewLine}{description}");

            _viewParams["Permissions"] = new[] { role };
            var result = _navigationExplorer.ShowAdminVerificationDialog();

            return new SubscriptionCheckResult
            {
                VerificationStatus = result.Result == true ? SubscriptionCheckResultType.Success : SubscriptionCheckResultType.Denied
            };
        }

        /// <summary>
        /// Asks the user whether the action is to run now; true when the answer is yes.
        /// </summary>
        public System.Threading.Tasks.Task<bool> MustValidateNow(string caption, string message)
        {
            return _dialogHelper.Question(caption, message);
        }

        /// <summary>
        /// Asks an administrator to verify in the admin verification dialog. The result says
        /// whether the verification passed (Result true); its Result is null when the dialog was
        /// closed without an answer.
        /// </summary>
        public System.Threading.Tasks.Task<OMS.View.Core.Models.DialogResult> Authorize()
        {
            _viewParams["Permissions"] = new[] { UserRoles.Admin };
            return System.Threading.Tasks.Task.FromResult(_navigationExplorer.ShowAdminVerificationDialog());
        }

        /// <summary>
        /// The message to show for an authorization that did not pass; null when it passed, or when
        /// no verification was required.
        /// </summary>
        public string CheckVerification(OMS.View.Core.Models.DialogResult authorizationResult, bool required)
        {
            if (!required || authorizationResult?.Result == true)
            {
                return null;
            }

            return "Admin verification failed: the action was not authorized.";
        }

        /// <summary>
        /// Whether the current user holds the permission behind the check.
        /// </summary>
        public bool CheckAdminVerification(AdminVerificationCode code)
        {
            var role = code switch
            {
                AdminVerificationCode.CanSearchBySalesRepInReports => UserRoles.CanViewOtherSalesRepsReports,
                _ => UserRoles.Admin
            };

            return _securityManager.CurrentUser?.Roles?.Contains(role) ?? false;
        }
    }
}
