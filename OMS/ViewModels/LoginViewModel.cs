/*
 * Drives the login window: password, Google, Microsoft and quick login, the version check and the
 * handover to the main window. Initialization fills or focuses the fields and asks the version
 * service whether this build is current. If it is not, most sign-in commands are disabled and a
 * download link is offered. Every sign-in path ends in HandleAuthResult, which may show a
 * two-factor dialog, and then in LoadData. LoadData fills the shared security, settings, theme and
 * hub state before it closes this window and opens the main window. Wait(true/false) brackets each
 * remote step, and the IsDataLoading check stops a second sign-in from starting while one is
 * running.
 */
using System.Windows;
using MireDex.Client.Commands;
using OMS.CashRegister.Services;
using OMS.Core.Base.Security;
using OMS.Core.Managers.Theme;
using OMS.Core.Providers;
using OMS.Core.Security;
using OMS.Core.Settings;
using OMS.Domain.Enums;
using OMS.Domain.Models.User;
using OMS.Models.Shared.Auth;
using OMS.Navigation;
using OMS.Remote.Hubs;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.Shared.Common.Enums.Settings;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Exceptions;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Settings;
using OMS.View.Core.Helpers.Settings;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Windows;
using Flurl.Http;
using MireDex.Client.Utils;
using System;
using System.Reflection;
using System.Threading.Tasks;
using System.Linq;
using MireDex.Client.Helpers.RaisePlanner;
using Microsoft.VisualStudio.Threading;
using Microsoft.AspNetCore.Http;

namespace OMS.ViewModels
{
    public class LoginViewModel : EditViewModel<LoginModel>
    {
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly AuthService _authService;
        private readonly NavigationExplorer _explorer;
        private readonly SecurityManager _securityManager;
        private readonly VersionsService _versionsService;
        private readonly IAppConfig _appConfig;
        private readonly UiSettingStorage _settingStorage;
        private readonly ThemeManager _themeManager;
        private readonly ModulesSettingsStorage _modulesSettingsStorage;
        private readonly IHubManager _hubManager;
        private readonly CashRegisterService _cashRegisterService;
        private readonly SalesRepresentativeService _salesRepresentativeService;
        private readonly MessageDialog _messageDialog;
        private readonly UserSettings _userSettings;
        private readonly IExternalLoginProvider _externalLoginProvider;

        /// <summary>
        /// Gates the sign-in, quick login and external login commands; it is set true at start and
        /// falls back to true when the version service can't be reached.
        /// </summary>
        private bool _isLastVersion;
        private string _lastVersionUri;
        private bool _showError;
        private bool _isLoginFocused;
        private bool _isPasswordFocused;

        public LoginViewModel(IValidationManager validationManager,
                              ViewParams viewParams,
                              AuthService authService,
                              NavigationExplorer explorer,
                              SecurityManager securityManager,
                              CompanySettingsProvider companySettingsProvider,
                              Messenger messenger,
                              VersionsService versionsService,
                              NavigationManager navigationManager,
                              IAppConfig appConfig,
                              UiSettingStorage settingStorage,
                              ThemeManager themeManager,
                              ModulesSettingsStorage modulesSettingsStorage,
                              IHubManager hubManager,
                              CashRegisterService cashRegisterService,
                              SalesRepresentativeService salesRepresentativeService,
                              MessageDialog messageDialog,
                              UserSettings userSettings,
                              IExternalLoginProvider externalLoginProvider
            ) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _authService = authService;
            _explorer = explorer;
            _securityManager = securityManager;
            _companySettingsProvider = companySettingsProvider;
            _versionsService = versionsService;
            _appConfig = appConfig;
            _settingStorage = settingStorage;
            _themeManager = themeManager;
            _modulesSettingsStorage = modulesSettingsStorage;
            _hubManager = hubManager;
            _cashRegisterService = cashRegisterService;
            _salesRepresentativeService = salesRepresentativeService;
            _messageDialog = messageDialog;
            _userSettings = userSettings;
            _externalLoginProvider = externalLoginProvider;
        }

        public AsyncDelegateCommand<Window> SignInCommand =>
            GetAsyncCommand<AsyncDelegateCommand<Window>, Window>(() => SignInCommand, SignIn, CanSignIn);

        public DelegateCommand DownloadCommand => GetCommand(() => DownloadCommand, Download);
        public AsyncDelegateCommand<Window> QuickLoginCommand =>
            GetAsyncCommand<AsyncDelegateCommand<Window>, Window>(() => QuickLoginCommand, QuickLogin, CanQuickLogin);
        public AsyncDelegateCommand<Window> GoogleSignInCommand =>
            GetAsyncCommand<AsyncDelegateCommand<Window>, Window>(() => GoogleSignInCommand, SignInWithGoogle, CanSignInExternal);
        public AsyncDelegateCommand<Window> MicrosoftSignInCommand =>
            GetAsyncCommand<AsyncDelegateCommand<Window>, Window>(() => MicrosoftSignInCommand, SignInWithMicrosoft, CanSignInExternal);

        /// <summary>
        /// Raised when a sign-in attempt fails and cleared again at the start of LoadData.
        /// </summary>
        public bool ShowError { get => _showError; set => SetProperty(() => ShowError, ref _showError, value); }
        /// <summary>
        /// Backed by Model, so the validation rules and the login calls see the same value.
        /// </summary>
        [RequiredRule]
        public string Email { get => Model.Email; set => SetProperty(() => Email, () => Model.Email, Model, value); }

        [RequiredRule]
        [StringLengthRule(6, 32)]
        public string Password { get => Model.Password; set => SetProperty(() => Password, () => Model.Password, Model, value); }

        /// <summary>
        /// These setters call no SetProperty, so unlike ShowError or Email they raise no change
        /// notification on their own.
        /// </summary>
        public bool IsLastVersion { get => _isLastVersion; set => _isLastVersion = value; }
        public string LastVersionUri { get => _lastVersionUri; set => _lastVersionUri = value; }

        /// <summary>
        /// Установлен ли фокус на поле ввода логина
        /// </summary>
        public bool IsLoginFocused { get => _isLoginFocused; set => _isLoginFocused = value; }

        /// <summary>
        /// Установлен ли фокус на поле ввода пароля
        /// </summary>
        public bool IsPasswordFocused { get => _isPasswordFocused; set => _isPasswordFocused = value; }
        /// <summary>
        /// Window title text, also passed to the quick login dialog as its caption.
        /// </summary>
        public string AppName => _appConfig.AppName;

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            // Set true before the check so the commands are not disabled while the version request
            // is in flight.
            IsLastVersion = true;

            // With AutoLogin the credentials are filled with fixed values, and no remembered login
            // or focus change is used.
            if (_appConfig.AutoLogin)
            {
                Email = "user@mail.example";
                Password = "<password>";
            }
            else
            {
                Email = await _settingStorage.GetLastLogin();

                // Deferred through DelayedCall with 500: if a last login was remembered, focus
                // goes to the password field, otherwise to the login field.
                await DelayedCall(() =>
                {
                    if (!string.IsNullOrEmpty(Email))
                    {
                        IsPasswordFocused = true;
                    }
                    else
                    {
                        IsLoginFocused = true;
                    }
                }, 500);
            }

            Wait(true);

            try
            {
                // The entry assembly's version string is compared on the server; a false answer
                // disables the sign-in commands and fetches the download address.
                var result = await _versionsService.CheckVersion(Assembly.GetEntryAssembly().GetName().Version.ToString());
                IsLastVersion = result;

                if (!IsLastVersion)
                {
                    LastVersionUri = await _versionsService.GetLastVersionUri();
                }
            }
            catch (RequestException)
            {
                // An unreachable version service must not block login, so the build is treated as
                // current; the finally block still ends the wait state.
                IsLastVersion = true;
                return true;
            }
            finally
            {
                Wait(false);
            }

            return true;
        }

        protected override bool CloseWindowInternal()
        {
            // Closing the login window quits the application, because there is nothing to return
            // to without a signed-in user.
            Application.Current.Shutdown();
            return true;
        }

        /// <summary>
        /// Runs only after authentication has succeeded, and it must run in this order because the
        /// theme, the cash register and the hubs read the user and company state set first.
        /// </summary>
        private async Task<bool> LoadData(Window window, CurrentUserModel result)
        {
            ShowError = false;

            _securityManager.CurrentUser = result;

            // The sales representative lookup is skipped when there is no user or the user has no
            // Id, so CurrentSalesRep is not set in that case.
            if (result?.Id != null)
            {
                _securityManager.CurrentSalesRep = await _salesRepresentativeService.GetByUser(result.Id.Value);
            }

            // Stores the address typed or returned by the external provider, which later prefills
            // Email in InitializeInternal.
            await _settingStorage.UpdateLastLogin(Email);

            var companySettings = await _companySettingsProvider.Get();

            var environmentIdentifier  = companySettings.EnvironmentIdentifier;
            // Both static helpers get the company's environment identifier before any hub starts.
            RaisePlanner.EnvironmentIdentifier = environmentIdentifier;
            RaiseTimer.EnvironmentIdentifier = environmentIdentifier;

            // Matched by exact DisplayName; when no system zone has that name, FirstOrDefault
            // yields null.
            TimeZoneHelper.LocalTimeZone =
                TimeZoneInfo.GetSystemTimeZones().FirstOrDefault(x => x.DisplayName == companySettings.CurrentTimeZoneTitle);

            // Defaults to Light when the user model is null or carries no theme mode.
            _userSettings.ThemeColorMode = result?.ThemeColorMode ?? ThemeColorMode.Light;

            await _themeManager.ApplyTheme();

            await _cashRegisterService.LoginToDefaultRegister();

            // Quoting mode starts the full hub, and every other mode starts only the permission
            // hub; both starts are fire-and-forget, so connection failures do not hold up opening
            // the main window.
            if (_appConfig.AppMode == ApplicationMode.Quoting)
            {
                _hubManager.Initialize();
                _hubManager.Start().Forget();
            }
            else
            {
                _hubManager.InitializePermissionHub();
                _hubManager.StartPermissionHub().Forget();
            }

            // This window is closed before the main dialog is shown (quick login has none). From
            // here the program stays up without a window and ends when the main window closes.
            Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            window?.Close();
            _explorer.ShowMainWindowDialog();
            // With OnExplicitShutdown set above, the application only ends here, once
            // ShowMainWindowDialog has returned.
            Application.Current.Shutdown();

            return true;
        }

        /// <summary>
        /// The password path tries an online login and, on a connection-type failure and the user's
        /// agreement, a second Login call with both flags true.
        /// </summary>
        private async Task<bool> SignIn(Window window)
        {
            // Returns false without touching the wait state when another remote operation is
            // already running.
            if (IsDataLoading)
            {
                return false;
            }

            Wait(true);

            AuthResultModel<CurrentUserModel> result = null;

            try
            {
                result = await _authService.Login(Email, Password, false, false);
            }
            catch (RequestException exception)
            {
                // Counts a failed connection, or HTTP 400, 403, 404, 405, 406 or 408 from the
                // inner Flurl exception, as a connection problem. For example, a 401 is not in the
                // list, so result stays null and the error is shown.
                var isConnectionError = exception.ExceptionType == RequestExceptionType.ConnectionFailed ||
                    (exception.InnerException is FlurlHttpException httpException && (
                            httpException.StatusCode == StatusCodes.Status400BadRequest ||
                            httpException.StatusCode == StatusCodes.Status403Forbidden ||
                            httpException.StatusCode == StatusCodes.Status404NotFound ||
                            httpException.StatusCode == StatusCodes.Status405MethodNotAllowed ||
                            httpException.StatusCode == StatusCodes.Status406NotAcceptable ||
                            httpException.StatusCode == StatusCodes.Status408RequestTimeout
                        ));

                if (isConnectionError)
                {
                    // If the user answers No, or the second call also returns null, result stays
                    // null and the error flag is raised below.
                    var answer = _messageDialog.Show(Resources.Dictionary._mAreYouSureWantLoginOffline, MessageBoxButton.YesNo);

                    if (answer == MessageBoxResult.Yes)
                    {
                        result = await _authService.Login(Email, Password, true, true);
                    }
                }
            }

            try
            {
                if (result != null)
                {
                    // The wait state is ended in finally even if the two-factor dialog or LoadData
                    // throws.
                    await HandleAuthResult(result, window);
                }
                else
                {
                    ShowError = true;
                }
            }
            finally
            {
                Wait(false);
            }

            // Returns true whether or not the sign-in succeeded; failure shows only through
            // ShowError.
            return true;
        }

        /// <summary>
        /// Quick login and external login depend only on the version check, not on the Email and
        /// Password validation that CanSignIn uses.
        /// </summary>
        private bool CanQuickLogin(Window window)
        {
            return IsLastVersion;
        }

        private bool CanSignInExternal(Window window)
        {
            return IsLastVersion;
        }

        private Task<bool> SignInWithGoogle(Window window)
        {
            return SignInExternal(window, true);
        }

        private Task<bool> SignInWithMicrosoft(Window window)
        {
            return SignInExternal(window, false);
        }

        /// <summary>
        /// useGoogle selects both the token provider and the matching AuthService login call, so
        /// the two stay paired.
        /// </summary>
        private async Task<bool> SignInExternal(Window window, bool useGoogle)
        {
            if (IsDataLoading)
            {
                return false;
            }

            Wait(true);

            try
            {
                var settings = await _authService.GetOAuthLoginSettings();
                // The OAuth settings come from the server first, and the current Email is passed
                // along with them to the provider.
                var idToken = useGoogle
                    ? await _externalLoginProvider.GetGoogleIdToken(settings, Email)
                    : await _externalLoginProvider.GetMicrosoftIdToken(settings, Email);

                // An empty token ends the attempt with the error shown; the finally block still
                // ends the wait state.
                if (string.IsNullOrEmpty(idToken))
                {
                    ShowError = true;
                    return false;
                }

                var result = useGoogle
                    ? await _authService.LoginByGoogle(idToken)
                    : await _authService.LoginByMicrosoft(idToken);

                if (result != null)
                {
                    // Email is replaced by the address of the account that signed in, so LoadData
                    // remembers that account for the next start.
                    if (!string.IsNullOrEmpty(result.User?.Email))
                    {
                        Email = result.User.Email;
                    }

                    await HandleAuthResult(result, window);
                }
                else
                {
                    ShowError = true;
                }
            }
            catch
            {
                // Any failure in the external flow, including provider or network errors, is shown
                // only through the error flag.
                ShowError = true;
            }
            finally
            {
                Wait(false);
            }

            return true;
        }

        /// <summary>
        /// The quick login dialog does its own authentication, and this method only hands a
        /// successful result on to HandleAuthResult.
        /// </summary>
        private async Task QuickLogin(Window window)
        {
            if (IsDataLoading)
            {
                return;
            }

            Wait(true);

            AuthResultModel<CurrentUserModel> result = null;

            try
            {
                result = await _explorer.ShowDialogControl<object, AuthResultModel<CurrentUserModel>, QuickLoginWindow>(null, _appConfig.AppName);
                

                // The dialog shows its own errors and closes with a result only on success, so a
                // null result is a cancelled dialog and the login window stays as it was.
                if (result != null)
                {
                    await HandleAuthResult(result, window);
                }
            }
            catch (RequestException ex) when (ex.Message.Contains("Quick login setting is off or Email quick login option is not enabled", StringComparison.OrdinalIgnoreCase))
            {
                // Runs only for the server message about quick login being off. With Yes, the
                // stored passcode flag is cleared and the login window dialog is shown again; No
                // or Cancel leave things as they are.
                var becauseQuickLogin = _messageDialog.Show(Resources.Dictionary._mSomethingWrongMessage, Resources.Dictionary._mEnterTheSystemAsAnotherUser, MessageBoxButton.YesNoCancel);

                // log out
                if (becauseQuickLogin == MessageBoxResult.Yes)
                {
                    _userSettings.PassCodeIsSet = false;
                    _explorer.ShowLoginWindowDialog();
                }
            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// The two-factor dialog reads the user and default security method from these shared view
        /// parameter keys, so they are set before it opens. A null user from the dialog ends the
        /// sign-in and leaves this window open.
        /// </summary>
        private async Task HandleAuthResult(AuthResultModel<CurrentUserModel> result, Window window)
        {
            if (result.NeedTwoFactorAuth)
            {
                ViewParams["InputModel"] = result.User;
                ViewParams["InputParameter"] = result.DefaultSecurityMethod;
                var user = await _explorer.ShowTwoFactorAuthDialog();

                if (user != null)
                {
                    await LoadData(window, user);
                }
            }
            else
            {
                await LoadData(window, result.User);
            }
        }

        private void Download()
        {
            // Opened modally, so the login window waits until the download window is closed.
            var window = new DownloadNewVersionWindow();

            window.ShowDialog();
        }

        private bool CanSignIn(Window window)
        {
            // Errors the base reports as unhandled, or an outdated build, disable sign-in even
            // when the fields pass validation. Otherwise Email must be present and Password must
            // be 6 to 32 characters long, as their rule attributes require.
            if (HasUnhandledErrors || !IsLastVersion)
            {
                return false;
            }

            return !HasErrors;
        }
    }
}
