/*
 * Runs a dialog for ending a register's day. The user chooses a register and a ledger account, the
 * register's open date fills StartDate, and save writes the register Id, the account and the
 * current time onto the model. CanCloseAllRegisters, set from the user's roles and the app mode,
 * lets any register pass the action rule; without it, only a register whose HardwareId matches
 * this computer passes. The permission is computed at initialization and again on every
 * RegisterStateChanged from the drawer manager, and each time the selection is validated again.
 * Accounts load once at start, and registers come from paged searches.
 */
using Microsoft.VisualStudio.Threading;
using MireDex.Client.Utils;
using OMS.CashRegister.Domain.Models;
using OMS.CashRegister.Services;
using OMS.Core.Base.Security;
using OMS.Domain.Enums;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Dictionaries.CashRegister;
using OMS.Navigation;
using OMS.Remote.Services.ChartOfAccount;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.CashRegister;

public class EndOfRegisterDayViewModel : EditViewModel<EndOfRegisterDayModel>
{
    private readonly CashRegisterService _cashRegisterService;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly CashDrawerManager _cashDrawerManager;
    private readonly SecurityManager _securityManager;
    private readonly IAppConfig _appConfig;
    private readonly ChartOfAccountService _chartOfAccountService;

    private ChartOfAccountShortInfoDto _selectedAccount;
    private ObservableRangeCollection<ChartOfAccountShortInfoDto> _accounts;
    private CashRegisterDto _selectedCashRegister;
    private ObservableRangeCollection<CashRegisterDto> _cashRegisters;

    public EndOfRegisterDayViewModel(
        IValidationManager validationManager,
        NavigationManager navigationManager,
        Messenger messenger,
        ViewParams viewParams,
        CashRegisterService cashRegisterService,
        NavigationExplorer navigationExplorer,
        CashDrawerManager cashDrawerManager,
        SecurityManager securityManager,
        IAppConfig appConfig,
        ChartOfAccountService chartOfAccountService)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _cashRegisterService = cashRegisterService;
        _navigationExplorer = navigationExplorer;
        _cashDrawerManager = cashDrawerManager;
        _securityManager = securityManager;
        _appConfig = appConfig;
        _chartOfAccountService = chartOfAccountService;
    }

    public MireDex.Client.Commands.AsyncDelegateCommand<SearchFilterModel> SearchCashRegistersCommand =>
        GetAsyncCommand<SearchFilterModel>(nameof(SearchCashRegistersCommand), SearchCashRegisters);


    /// <summary>
    /// Has no setter; it is filled once in InitializeInternal and announced by hand there.
    /// </summary>
    public ObservableRangeCollection<ChartOfAccountShortInfoDto> Accounts => _accounts;

    public ObservableRangeCollection<CashRegisterDto> CashRegisters
    {
        get => _cashRegisters;
        set
        {
            _cashRegisters = value;
            RaisePropertyChanged(() => CashRegisters);
        }
    }

    [ViewModels.Core.Attributes.RequiredRule(Order = 0)]
    public ChartOfAccountShortInfoDto SelectedAccount { get => _selectedAccount; set => SetProperty(() => SelectedAccount, ref _selectedAccount, value); }

    /// <summary>
    /// The action rule calls ValidateCashRegister, so its result changes with CanCloseAllRegisters
    /// as well as with the selection.
    /// </summary>
    [ActionRule(Action = nameof(ValidateCashRegister), ErrorMessage = "Only Register from current computer could be selected")]
    [ViewModels.Core.Attributes.RequiredRule(Order = 0)]
    public CashRegisterDto SelectedCashRegister
    {
        get => _selectedCashRegister;
        set
        {
            SetProperty(() => SelectedCashRegister, ref _selectedCashRegister, value);
            // Runs on every set, even when the value is unchanged or null; TryUpdateStartDate
            // ignores those cases itself.
            TryUpdateStartDate().Forget();
        }
    }

    public DateTime? StartDate
    {
        get => Model.StartDate;
        // The value is stored on Model, so it is what the window closes with.
        set => SetProperty(() => StartDate, () => Model.StartDate, Model, value);
    }

    public DateTime? EndDate => Model.EndDate;

    public bool CanCloseAllRegisters { get; set; }

    protected override async Task<bool> InitializeInternal()
    {
        var result = await base.InitializeInternal();

        InitPermissions();

        // After any register state change, the permission is read again and the selection is
        // validated again. A handler is added each time this method runs.
        _cashDrawerManager.RegisterStateChanged += (_, args) => InitPermissions(args);

        // Fills StartDate when a register was already selected before initialization.
        await TryUpdateStartDate();

        _accounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(await _chartOfAccountService.SearchByName(new SearchFilterModel(), false));
        RaisePropertyChanged(() => Accounts);

        return result;
    }

    private void InitPermissions(bool args = false)
    {
        // In Single mode the ViewReports role grants closing every register; in other modes only
        // the CanCloseAllRegisters role does.
        if (_appConfig.AppMode == ApplicationMode.Single)
        {
            CanCloseAllRegisters = _securityManager.CurrentUser.Roles.Contains(UserRoles.ViewReports);
        }
        else
        {
            CanCloseAllRegisters = _securityManager.CurrentUser.Roles.Contains(UserRoles.CanCloseAllRegisters);
        }

        // Validated again because the action rule on the register depends on the flag just set.
        Validate(() => SelectedCashRegister);
    }

    private async Task<bool> SearchCashRegisters(SearchFilterModel filter)
    {
        var result = await _cashRegisterService.Search(filter);

        // Skip 0 is the first page and replaces the list; later pages are appended. The return
        // value tells whether the page had items.
        if (filter.Skip == 0)
        {
            CashRegisters = new ObservableRangeCollection<CashRegisterDto>(result);
        }
        else
        {
            CashRegisters.AddRange(result);
        }

        return result.Any();
    }

    protected override bool CanSave(BaseChildControl window)
    {
        // Stays false until a register's open date has loaded or a start date has been entered.
        return StartDate != null && base.CanSave(window);
    }

    /// <summary>
    /// Puts the chosen register and account and the day's end (now) on the model, which the window
    /// closes with and the opener hands on to the register closing.
    /// </summary>
    protected override Task<bool> SaveModelAsync(BaseChildControl window)
    {
        Model.Id = SelectedCashRegister.Id;
        Model.ChartOfAccount = SelectedAccount;
        Model.EndDate = DateTime.Now;

        return Task.FromResult(true);
    }

    private async Task TryUpdateStartDate()
    {
        // Loads a date only while StartDate is empty. After a first register sets it, choosing
        // another register keeps the first date.
        if (StartDate == null && SelectedCashRegister != null)
        {
            StartDate = await _cashRegisterService.LoadCashRegisterOpenDate(SelectedCashRegister.Id.Value);
        }
    }

    private bool ValidateCashRegister()
    {
        if (CanCloseAllRegisters)
        {
            return true;
        }

        // False when no register is selected or the register has no HardwareId; otherwise it
        // compares that id with this computer's id.
        return SelectedCashRegister?.HardwareId?.Equals(_securityManager.HardwareId) == true;
    }
}
