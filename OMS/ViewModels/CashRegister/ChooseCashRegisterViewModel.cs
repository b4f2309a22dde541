/*
 * Runs a dialog where the user picks a cash register, checks that the register can be used from
 * this computer by this user, suggests an opening balance, and logs in to the register on save.
 * Each new non-null selection starts two tasks that are not awaited. One sets AccountErrorMessage
 * and IsAccountNotLogged, which the rule on SelectedRegister reads. The other loads the register's
 * last closing to fill OpenBalance; it shares CancellationTokenSource, so a newer selection
 * cancels an older load. Save reloads the register, logs in with OpenBalance, sends
 * CashRegisterSelected and closes the window with the logged-in register as its result.
 */
using Microsoft.VisualStudio.Threading;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.CashRegister.Services;
using OMS.Core.Base.Offline;
using OMS.Core.Base.Security;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Dictionaries.CashRegister;
using OMS.Navigation;
using OMS.Utils;
using OMS.Utils.Constants;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace OMS.ViewModels.CashRegister;

public class ChooseCashRegisterViewModel : EditViewModel
{
    /// <summary>
    /// Holds a source only while a closing-balance load from TrySetLeaveValue is running, and is
    /// null otherwise; Cancel cancels it and then clears it.
    /// </summary>
    protected CancellationTokenSource CancellationTokenSource;

    private readonly NavigationExplorer _navigationExplorer;
    private readonly CashRegisterService _cashRegisterService;
    private readonly MessageDialog _messageDialog;
    private readonly SecurityManager _securityManager;
    private readonly IOfflineManager _offlineManager;
    private readonly CashDrawerManager _cashDrawerManager;

    private CashRegisterDto _selectedRegister;
    private ObservableRangeCollection<CashRegisterDto> _registers;
    private decimal _openBalance;
    /// <summary>
    /// Starts true, so no account error shows before any register has been checked.
    /// </summary>
    private bool _isAccountNotLogged = true;
    private string _accountErrorMessage;

    public ChooseCashRegisterViewModel(
        IValidationManager validationManager,
        NavigationExplorer navigationExplorer,
        Messenger messenger,
        ViewParams viewParams,
        CashRegisterService cashRegisterService,
        MessageDialog messageDialog,
        NavigationManager navigationManager,
        SecurityManager securityManager,
        IOfflineManager offlineManager,
        CashDrawerManager cashDrawerManager)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _cashDrawerManager = cashDrawerManager;
        _cashRegisterService = cashRegisterService;
        _messageDialog = messageDialog;
        _securityManager = securityManager;
        _offlineManager = offlineManager;
        _navigationExplorer = navigationExplorer;
    }


    public MireDex.Client.Commands.DelegateCommand AddRegisterCommand =>
        GetCommand<string>(nameof(AddRegisterCommand), AddRegister);


    public MireDex.Client.Commands.AsyncDelegateCommand<SearchFilterModel> SearchRegistersCommand =>
        GetAsyncCommand<SearchFilterModel>(nameof(SearchRegistersCommand), SearchRegisters);


    public MireDex.Client.Commands.DelegateCommand ViewBalanceCommand =>
        GetCommand(nameof(ViewBalanceCommand), ViewBalance, () => SelectedRegister != null);


    public CashRegisterDto SavedAccount { get; set; }

    /// <summary>
    /// True when a saved register exists and the selection differs from it. For example,
    /// SavedAccount Id 3 with SelectedRegister Id 5 gives true, and so does no selection at all.
    /// The change is raised from TrySetLeaveValue once a balance load ends.
    /// </summary>
    public bool ShowWarning => SavedAccount != null && SavedAccount.Id != SelectedRegister?.Id;

    public bool CanChooseRegister { get; set; }

    public string AccountErrorMessage { get => _accountErrorMessage; set { _accountErrorMessage = value; RaisePropertyChanged(() => AccountErrorMessage); } }

    public bool CanChangeRegister { get; set; }

    public bool IsAccountNotLogged
    {
        get => _isAccountNotLogged;
        set
        {
            _isAccountNotLogged = value;
            RaisePropertyChanged(() => IsAccountNotLogged);
        }
    }


    /// <summary>
    /// Points the server rule at the two properties that CheckAccountAvailability fills, so the
    /// rule's result follows that check.
    /// </summary>
    [Attributes.ServerUniqueRule(
        IsUniqueProperty = nameof(IsAccountNotLogged),
        ErrorMessageProperty = nameof(AccountErrorMessage))]
    [ViewModels.Core.Attributes.RequiredRule]
    public CashRegisterDto SelectedRegister
    {
        get => _selectedRegister;
        set
        {
            // Both follow-ups run only when the value really changed and is not null; clearing the
            // selection keeps the last error message and balance. They are not awaited, so the
            // setter returns before either one finishes.
            if (SetProperty(() => SelectedRegister, ref _selectedRegister, value) && value != null)
            {
                CheckAccountAvailability().Forget();
                TrySetLeaveValue(value).Forget();
            }
        }
    }

    public ObservableRangeCollection<CashRegisterDto> Registers
    {
        get => _registers;
        set
        {
            _registers = value;
            RaisePropertyChanged(() => Registers);
        }
    }

    public decimal OpenBalance
    {
        get => _openBalance;
        set
        {
            _openBalance = value;
            RaisePropertyChanged(() => OpenBalance);
        }
    }

    public async Task Cancel()
    {
        // Cancels only a live source that is not yet cancelled; a null or already-cancelled source
        // goes straight to being cleared.
        if (CancellationTokenSource is { IsCancellationRequested: false })
        {
            await CancellationTokenSource.CancelAsync();
        }

        CancellationTokenSource = null;
    }

    protected override async Task<bool> InitializeInternal()
    {
        var result = await base.InitializeInternal();

        CanChangeRegister = NavigationManager.CanOpenView(nameof(ChooseCashRegisterViewModel));

        // Checks a register that was selected before initialization; it returns at once when none
        // is selected.
        await CheckAccountAvailability();

        // The drawer state is reloaded only when the account check left no error, the user may
        // open the drawer manager's view, and the drawer is enabled.
        if (string.IsNullOrEmpty(AccountErrorMessage) && NavigationManager.CanOpenView(nameof(CashDrawerManager)) && _cashDrawerManager.IsDrawerEnabled)
        {
            await CloseCashDrawer();
        }

        return result;
    }

    /// <summary>
    /// The drawer is shut by hand and has no close command; what the program holds of it is the
    /// state of the register it belongs to, which is loaded again and reported to the screens
    /// that follow the drawer.
    /// </summary>
    private Task CloseCashDrawer()
    {
        return _cashDrawerManager.Load();
    }

    protected override bool CanSave(BaseChildControl window)
    {
        // Save needs a selected register that differs from the saved one, so re-choosing the
        // current register keeps it disabled; with no SavedAccount, any selected register passes.
        return SelectedRegister != null && SelectedRegister.Id != SavedAccount?.Id && base.CanSave(window);
    }

    protected override async Task<bool> Save(BaseChildControl window)
    {
        // The register is fetched again so that one removed since the list was loaded is caught.
        // The dialog then stays open and returns false after the choose permission is refreshed.
        var register = await _cashRegisterService.Get(SelectedRegister.Id.Value);

        if (register == null)
        {
            _messageDialog.Show(Constants.ItemNotFoundPleaseReloadIt,
                Constants.ItemNotFound);

            await UpdateCanChoose();

            return false;
        }

        // Logs in with OpenBalance as it stands now, either loaded by TrySetLeaveValue or changed
        // by the user.
        var loggedRegister = await _cashRegisterService.Login(register.Id.Value, OpenBalance);
        // An open point of sale takes the register (and its store) it hears of here.
        Messenger.Send(EventMessageTypes.CashRegisterSelected, loggedRegister);
        NavigationManager.CloseWindow(window, new View.Core.Models.CloseParameter { IsCancel = false, Result = new View.Core.Models.DialogResult(true) { OutputResult = loggedRegister } });

        return true;
    }

    private void AddRegister(string name)
    {
        // The edit view gets no Id and the typed search text through the shared ViewParams.
        ViewParams["Id"] = null;
        ViewParams["AddNewSearch"] = name;

        var result = _navigationExplorer.ShowCashRegisterEdit();

        if (result.Result != null && result.Result.Value)
        {
            var model = result.GetOutputResult<CashRegisterDto>();

            // Only a register that came back with an Id is added and selected; selecting it runs
            // the account check and the balance load.
            if (model?.Id == null)
            {
                return;
            }

            Registers.Add(model);
            SelectedRegister = model;
        }
    }

    private async Task<bool> SearchRegisters(SearchFilterModel filter)
    {
        var result = await _cashRegisterService.Search(filter);

        // Skip 0 is the first page and replaces the list; later pages are appended. The return
        // value tells whether this page had any items.
        if (filter.Skip == 0)
        {
            Registers = new ObservableRangeCollection<CashRegisterDto>(result);
        }
        else
        {
            Registers.AddRange(result);
        }

        return result.Any();
    }

    private async Task UpdateCanChoose()
    {
        Wait();

        // False when nothing is selected or the selection has no Id; otherwise the service
        // decides.
        CanChooseRegister = SelectedRegister?.Id != null
            ? await _cashRegisterService.CanChoose(SelectedRegister.Id.Value)
            : false;

        Wait(false);

        // CanChooseRegister is a plain auto-property, so its change is announced here by hand.
        RaisePropertyChanged(() => CanChooseRegister);
    }

    private void ViewBalance()
    {
        ViewParams["Id"] = SelectedRegister.Id;
        ViewParams["ViewMode"] = true;

        // Open and closed registers show their balance in different views, both keyed by the Id
        // and view mode placed in ViewParams.
        if (SelectedRegister.IsOpen)
        {
            _navigationExplorer.ViewBalanceForCashRegister(SelectedRegister.Name);
        }
        else
        {
            _navigationExplorer.ViewBalanceForClosedCashRegisterDialog(SelectedRegister.Name);
        }
    }

    private async Task CheckAccountAvailability()
    {
        if (SelectedRegister == null)
        {
            return;
        }

        // A register bound to another computer is blocked whatever the user. Otherwise the
        // register is blocked only when a different user is logged into it, and no logged user or
        // the same user clears the error.
        if (SelectedRegister.HardwareId != _securityManager.HardwareId)
        {
            AccountErrorMessage = "Sorry, this Register is not linked to this Computer";

            IsAccountNotLogged = false;
        }
        else
        {
            var result = await _cashRegisterService.LoadLoggedUser(SelectedRegister.Id.Value);

            if (result != null && _securityManager.CurrentUser?.Id != result.Id)
            {
                AccountErrorMessage = "User " + result.Name + " already logged into this Register";
                IsAccountNotLogged = false;
            }
            else
            {
                AccountErrorMessage = string.Empty;
                IsAccountNotLogged = true;
            }
        }

        // The rule reads the two values just set, so the selection is checked again with them.
        Validate(() => SelectedRegister);
        // Refreshes command availability, including ViewBalanceCommand, whose condition depends on
        // the selection.
        RaiseCanExecuteChanged();
    }

    private async Task TrySetLeaveValue(CashRegisterDto dto)
    {
        // This return comes before the try, so a register without an Id keeps the old OpenBalance
        // and ShowWarning is not raised.
        if (dto.Id == null)
        {
            return;
        }

        try
        {
            // Any earlier load is cancelled before the new source is made, so only the latest
            // selection's load runs.
            await Cancel();
            CancellationTokenSource = new CancellationTokenSource();

            var result = await _cashRegisterService.ViewClosed(dto.Id.Value, null, CancellationTokenSource);

            if (result == null)
            {
                OpenBalance = decimal.Zero;
                return;
            }

            // Adds the amount left at the last closing to the register's default opening balance.
            // For example, 150 plus 50 gives 200, and a null value counts as 0.
            OpenBalance = result.TotalLeave.GetValueOrDefault() + dto.DefaultOpenBalance.GetValueOrDefault();
        }
        finally
        {
            RaisePropertyChanged(() => ShowWarning);

            // Clears the shared source whether the load finished, failed or was cancelled.
            CancellationTokenSource = null;
        }
    }
}
