/*
 * Exposes the signed-in user held by SecurityManager and keeps it current when permissions change.
 * After initialization it listens for the PermissionsChanged message. On each one it reloads the
 * user from AuthService, stores it back in SecurityManager, refreshes bindings and command states,
 * and then broadcasts CurrentUserPermissionsUpdated. CheckUserRoleCommand shows a no-access dialog
 * for a given role.
 */
using OMS.Core.Base.Security;
using OMS.Core.Base;
using OMS.Remote.Services;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Core.Base;
using MireDex.Client.ViewModels;
using System.Linq.Expressions;
using OMS.ViewModels.Core;
using MireDex.Client.Commands;
using OMS.Domain.Models.User;
using MireDex.Client.Utils;
using OMS.ViewModels.Core.Navigation;
using OMS.UserControls;
using OMS.View.Core.Controls.Dialog;
using OMS.Shared.Common.Enums;

namespace OMS.ViewModels
{
    public class CurrentUserViewModel : BaseViewModel
    {
        private readonly SecurityManager _securityManager;
        private readonly AuthService _authService;

        #region Constructors

        public CurrentUserViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams, SecurityManager securityManager, AuthService authService) : base(navigationManager, messenger, viewParams)
        {
            _securityManager = securityManager;
            _authService = authService;
        }

        #endregion

        #region Commands

        public AsyncDelegateCommand<UserRoles> CheckUserRoleCommand => GetAsyncCommand<AsyncDelegateCommand<UserRoles>, UserRoles>(() => CheckUserRoleCommand, CheckUserRoleAsync);

        #endregion

        #region Public Properties

        /// <summary>
        /// Reads through to SecurityManager on every get, so bound views see a new user only after
        /// the property-changed raise in PermissionsChanged.
        /// </summary>
        public CurrentUserModel CurrentUser => _securityManager.CurrentUser;

        #endregion

        #region Protected Methods

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            Messenger.Register<bool>(EventMessageTypes.PermissionsChanged, PermissionsChanged, this);

            return true;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The bool payload is not read. The user is stored before RaisePropertiesChanged so
        /// bindings re-read CurrentUser and get the new roles. The follow-up message goes out last,
        /// so listeners that query SecurityManager already find the refreshed user.
        /// </summary>
        private async Task PermissionsChanged(bool value)
        {
            var currentUser = await _authService.GetCurrentUser();
            _securityManager.CurrentUser = currentUser;

            RaisePropertiesChanged();
            RaiseCanExecuteChanged();

            Messenger.Send(EventMessageTypes.CurrentUserPermissionsUpdated, true);
        }

        /// <summary>
        /// Hands the role and an IsPos flag to NoAccessDialog through ViewParams, which must be
        /// filled before the dialog is created. Returns true once the dialog closes, whatever the
        /// user did there.
        /// </summary>
        private async Task<bool> CheckUserRoleAsync(UserRoles userRole)
        {
            ViewParams["InputParameter"] = userRole;
            ViewParams["IsPos"] = true;
            var dialogControl = new DialogControl<object>(typeof(NoAccessDialog));
            await dialogControl.ShowDialog();

            return true;
        }

        #endregion
    }
}
