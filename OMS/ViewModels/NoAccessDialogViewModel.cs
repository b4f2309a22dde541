/*
 * Backs the dialog shown when access is denied. It reads a POS flag and the role to check from the
 * view parameters, then asks the auth service about that role during initialization to decide
 * whether to show the admin warning.
 */
using System.Threading.Tasks;
using MireDex.Client.Utils;
using OMS.Remote.Services;
using OMS.Shared.Common.Enums;
using OMS.View.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels
{
    public class NoAccessDialogViewModel : BaseViewModel
    {
        private readonly AuthService _authService;
        private bool _isPos;
        private bool _isAdminWarning;
        private UserRoles _userRole;

        public bool IsPos => _isPos;

        public bool IsAdminWarning => _isAdminWarning;

        public NoAccessDialogViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams, AuthService authService) : base(navigationManager,
            messenger, viewParams)
        {
            _authService = authService;
        }

        protected override void InitViewParamsInternal()
        {
            if (ViewParams.HasValue<bool>("IsPos"))
            {
                _isPos = ViewParams.Get<bool>("IsPos");
            }
            // Without this parameter the role stays at the enum's default value, and that value is
            // checked.
            if (ViewParams.HasValue<UserRoles>("InputParameter"))
            {
                _userRole = ViewParams.Get<UserRoles>("InputParameter");
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            var baseInit = await base.InitializeInternal();

            var result = await _authService.CheckUserRole(_userRole);
            // The warning shows only for an admin who is still not allowed; a null result gives
            // false.
            _isAdminWarning = result?.IsAdmin == true && !result.IsAllowed;

            return baseInit;
        }
    }
}
