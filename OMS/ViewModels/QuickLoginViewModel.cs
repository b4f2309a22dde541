/*
 * Signs a user in with a GUID key that arrives as a string through the owning dialog's
 * InitializationExecutedCommand. InitializeInternal attaches SignIn to that command, and SignIn
 * awaits SignInAsync. SignInAsync ignores calls while data is loading and keys shorter than a
 * GUID. It shows an error for keys that don't parse or that the auth service rejects. On success
 * it stores the user and their sales representative in SecurityManager, records the login email
 * and hands the result to the dialog.
 */
using System.Windows.Input;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using NLog;
using OMS.Core.Base.Security;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Security;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Helpers.Settings;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels
{
    public class QuickLoginViewModel : EditViewModel
    {
        private readonly AuthService _authService;
        private readonly SecurityManager _securityManager;
        private readonly UiSettingStorage _settingStorage;
        private readonly SalesRepresentativeService _salesRepresentativeService;
        private bool _isFocused = false;
        private string _key;
        private bool _showError = false;

        public QuickLoginViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, AuthService authService, SecurityManager securityManager, UiSettingStorage settingStorage, SalesRepresentativeService salesRepresentativeService)  : base(validationManager, viewParams, navigationManager, messenger)
        {
            _authService = authService;
            _securityManager = securityManager;
            _settingStorage = settingStorage;
            _salesRepresentativeService = salesRepresentativeService;
        }

        #region Binding Properties

        public bool IsFocused
        {
            get { return _isFocused; }
            set { _isFocused = value; }
        }

        public string Key
        {
            get { return _key; }
        }

        public bool ShowError
        {
            get { return _showError; }
            set { SetProperty(() => ShowError, ref _showError, value); }
        }
        #endregion
        
        /// <summary>
        /// Matches the plain string callback that Attach&lt;string&gt; expects and forwards to the
        /// awaitable sign-in.
        /// </summary>
        private async void SignIn(string key)
        {
            await SignInAsync(key);
        }

   
        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            await Task.Run(() => { IsFocused = true; });
            
            // Registered after the base initialization and the focus step, so keys only reach
            // SignIn once the view model is initialized.
            NavigationManager.FindOwnerDialogByViewModel(this).InitializationExecutedCommand.Attach<string>(
                SignIn);
            
            return true;
        }
        
        public async Task<bool> SignInAsync(string key)
        {
            // Every path returns true, so callers can't tell success from failure by the result;
            // ShowError and the dialog result carry that.
            if (IsDataLoading)
            {
                return true;
            }

            // A GUID's default string form is 36 characters, so a 35-character partial key returns
            // quietly with no error shown, while any string of 36 or more characters that fails to
            // parse sets ShowError.
            var keyLength = Guid.NewGuid().ToString().Length;
            if (string.IsNullOrEmpty(key) || key.Length < keyLength)
            {
                return true;
            }

            // Guid.TryParse also accepts braced or hyphen-free forms, so anything at least 36
            // characters long and in one of those forms passes.
            if (!Guid.TryParse(key, out var guid))
            {
                ShowError = true;
                
                return true;
            }
            Wait(true);
            var result = await _authService.QuickLogin(guid, true);

            try
            {
                if(result != null)
                {
                    ShowError = false;
                    
                    _securityManager.CurrentUser = result.User;

                    // Assumes the returned user has an Id; the null-forgiving operator does no
                    // check, and .Value throws if Id is null.
                    _securityManager.CurrentSalesRep = await _salesRepresentativeService.GetByUser(result.User.Id!.Value);

                    _settingStorage.UpdateLastLogin(result.User.Email);

                    // Passes the whole login result back to the code that opened this dialog.
                    NavigationManager.FindOwnerDialogByViewModel(this).DialogContainer.SetResult(result);
                }
                else
                {
                    ShowError = true;
                }

                return true;
            }
            finally
            {
                Wait(false);
            }
        }

    }
}
