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

        public CheckAdminVerificationManager(
            ViewParams viewParams, 
            NavigationExplorer navigationExplorer, 
            SecurityManager securityManager)
        {
            _navigationExplorer = navigationExplorer;
            _securityManager = securityManager;
            _viewParams = viewParams;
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
    }
}
