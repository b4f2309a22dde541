/*
 * Drives a lock screen where the current user re-enters a password to continue. Initialization
 * prefills the email from the security manager, marks the current user as locked, reads the
 * product version of the running assembly and starts the version checker. The first version report
 * arrives through NewVersionAvailable and can switch IsLastVersion off, which disables sign-in and
 * leaves a download URI. A successful sign-in replaces the current user and sales representative
 * and closes the window. Logout closes it with a different result, and the close command shuts
 * down the whole application after confirmation.
 */
#nullable enable
using MireDex.Client.Commands;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Validation;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Utils;
using OMS.Core.Base.Security;
using OMS.Models.Shared.Auth;
using OMS.Shared.Common.Enums;
using OMS.Windows;
using OMS.Core.Providers.CheckLastVersion;
using OMS.Core.Providers.CheckLastVersion.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using System.Reflection;
using System.Diagnostics;
using OMS.View.Core.UserControls.Base;
using OMS.View.Core.Models;
using OMS.Domain.Models.User;
using OMS.Models.Shared.Base;
using OMS.ViewModels.Core.Attributes;

namespace OMS.ViewModels;

public class UnlockViewModel(
	IValidationManager validationManager,
	ViewParams viewParams,
	AuthService authService,
	SecurityManager securityManager,
	NavigationManager navigationManager,
	Messenger messenger,
	VersionsService versionsService,
	SalesRepresentativeService salesRepresentativeService,
	CheckLastVersionProvider checkLastVersionProvider,
	MessageDialog messageDialog) : EditViewModel<LoginModel>(validationManager, viewParams, navigationManager, messenger), ICloseConfirmationViewModel
{
	private readonly AuthService _authService = authService;
	private readonly SecurityManager _securityManager = securityManager;
	private readonly SalesRepresentativeService _salesRepresentativeService = salesRepresentativeService;
    private readonly MessageDialog _messageDialog = messageDialog;
    private readonly CheckLastVersionProvider _checkLastVersionProvider = checkLastVersionProvider;
    private readonly VersionsService _versionsService = versionsService;
    private bool _showError;
	/// <summary>
	/// Sent as the window close result by CloseInternalWindow: true after Logout and false after a
	/// successful sign-in.
	/// </summary>
	private bool _isLogout;
    private bool _isLastVersion;
    private string? _lastVersionUri;
    private string? _currentVersion;
    private bool _lockedScreen;

    /// <summary>
    /// Sign-in and logout receive the hosting child control as their parameter so that
    /// CloseInternalWindow can close it. Sign-in is gated by CanSignIn.
    /// </summary>
    public DelegateCommand SignInCommand => GetCommand<DelegateCommand, BaseChildControl>(() => SignInCommand, SignIn, CanSignIn);
	public DelegateCommand LogoutCommand => GetCommand<DelegateCommand, BaseChildControl>(() => LogoutCommand, Logout);
    public DelegateCommand CloseOMSCommand => GetCommand<DelegateCommand>(() => CloseOMSCommand, CloseOMS);
    public DelegateCommand DownloadCommand => GetCommand<DelegateCommand>(() => DownloadCommand, Download);

    public bool ShowError
    {
        get => _showError;
        private set => SetProperty(() => ShowError, ref _showError, value);
    }

	public string? Email => Model.Email;

	/// <summary>
	/// These rule attributes produce validation errors, which CanSignIn reads through HasErrors.
	/// </summary>
	[RequiredRule]
	[StringLengthRule(6, 32)]
	public string? Password { get => Model.Password; set => SetProperty(() => Password, () => Model.Password, Model, value); }

    /// <summary>
    /// Starts as true in InitializeInternal and is overwritten only by the first version-check
    /// event that is applied.
    /// </summary>
    public bool IsLastVersion
    {
        get => _isLastVersion;
        private set => _isLastVersion = value;
    }

    public string? LastVersionUri
    {
        get => _lastVersionUri;
        private set => _lastVersionUri = value;
    }

    public bool LockedScreen => _lockedScreen;

    public string? CurrentVersion
    {
        get => _currentVersion;
        private set => _currentVersion = value;
    }
    
    /// <summary>
    /// Set to true on every path that closes this window (sign-in, logout and shutdown), always
    /// before the close is requested.
    /// </summary>
    public bool ForceClose { get; set; }

    protected override Task<bool> InitializeInternal()
	{
		// Email is taken from the user who is already signed in. With no current user it stays
		// null, and the Email property only reads it back from the model.
		Model = new LoginModel { Email = _securityManager.CurrentUser?.Email };

		if (_securityManager.CurrentUser != null)
		{
			// Flags the session as locked. A successful SignIn replaces CurrentUser with the newly
			// returned user.
			_securityManager.CurrentUser.IsLockedUser = true;
		}

        Assembly executingAssembly = Assembly.GetExecutingAssembly();
        // ProductVersion comes from the file version resource of the executing assembly, not from
        // its assembly version.
        var productVersion = FileVersionInfo.GetVersionInfo(executingAssembly.Location).ProductVersion;

        CurrentVersion = productVersion;
        // Treated as current until the checker reports otherwise, so sign-in is allowed before any
        // check completes.
        IsLastVersion = true;

        // The check result comes back through the NewVersionAvailable handler attached in
        // AttachEvents.
        _checkLastVersionProvider.Start(CurrentVersion, _versionsService);

        return base.InitializeInternal();
    }

    protected override void AttachEvents()
    {
        _checkLastVersionProvider.NewVersionAvailable.Add(CheckLastVersionProvider_NewVersionAvailable);

        base.AttachEvents();
    }

    /// <summary>
    /// This is async void because it is a command handler. Every exception, including one from the
    /// sales representative lookup, is caught and shown as ShowError. Wait is switched off in
    /// finally on every path.
    /// </summary>
    private async void SignIn(BaseChildControl? window)
	{
		Wait(true);

		try
		{
			var result = await _authService.Login(Email, Password, false, true);

			if (result != null)
			{
				ShowError = false;
				_securityManager.CurrentUser = result.User;
				// The sales representative is looked up by the new user's Id, which is asserted to
				// be non-null here.
				_securityManager.CurrentSalesRep = await _salesRepresentativeService.GetByUser(((IdModel)result.User!).Id!.Value);
				_isLogout = false;
                ForceClose = true;
                // Closes the window only after both the user and the sales representative are
                // stored.
                CloseInternalWindow(window);
			}
			else
			{
				ShowError = true;
			}
		}
		catch
		{
			ShowError = true;
		}
		finally
		{
			Wait(false);
		}
	}

	/// <summary>
	/// Example: a password with a validation error, or a report that a newer version exists, keeps
	/// the button disabled.
	/// </summary>
	private bool CanSignIn(BaseChildControl? window) => HasUnhandledErrors == false && IsLastVersion && !HasErrors;

	private void Logout(BaseChildControl? window)
	{
        _isLogout = true;
        ForceClose = true;
        CloseInternalWindow(window);
    }

    private void CloseOMS()
	{
        var result = _messageDialog.Show("Are you sure ?", MessageType.Question, MessageBoxButton.YesNo);

        if (result == MessageBoxResult.Yes)
        {
            ForceClose = true;
            Application.Current.Shutdown();
        }
    }

    /// <summary>
    /// The close result tells the caller whether the window ended by logout (true) or by sign-in
    /// (false).
    /// </summary>
    private void CloseInternalWindow(BaseChildControl? window) => NavigationManager.CloseWindow(window, new CloseParameter { Result = _isLogout });

    private void CheckLastVersionProvider_NewVersionAvailable(object? sender, LastVersionAlertEventArgs e)
    {
        // Only the first report that sets a URI is applied. After that, later events are ignored,
        // and the checker is stopped once it has reported.
        if (LastVersionUri == null)
        {
            IsLastVersion = e.IsLastVersion;
            LastVersionUri = e.LastVersionUri;
            _checkLastVersionProvider.Stop();
        }
    }

    private void Download()
    {
        // Opens the download window modally, so this command returns only after that window
        // closes.
        var windowDownload = new DownloadNewVersionWindow();
        windowDownload.ShowDialog();
    }
}
