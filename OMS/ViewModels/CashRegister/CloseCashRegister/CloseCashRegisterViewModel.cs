/*
 * Closes a cash register: loads an existing closing by id, or builds a new one from
 * end-of-register-day input, then wraps its checks and denomination lines in child view models.
 * Setters cascade so derived totals stay in step. OpeningBalance feeds CashAmount, which feeds
 * TotalAmount, the summary and Discrepancy. Bill and coin counts feed TotalCounted, and leave
 * amounts feed TotalLeave, and both re-check the Deposit rule. InitViewParamsInternal stores the
 * id, mode and input that InitializeInternal then loads. Saving reserves or checks the batch
 * number, stores the record, may print and archive, sets the status and closes the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.CashRegister.Domain.Models;
using OMS.CashRegister.Services;
using OMS.Core.Base.Security;
using OMS.Domain.Enums;
using OMS.Domain.Helpers;
using OMS.Domain.Models.Filter;
using OMS.Helpers.Report;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CashRegister;
using OMS.Models.Shared.CashRegister.Report;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Enums;
using OMS.Navigation;
using OMS.Remote.Services.ChartOfAccount;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Exceptions;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.CashRegister.CloseCashRegister;

public class CloseCashRegisterViewModel : EditViewModel<CloseCashRegisterDto>
{
    /// <summary>
    /// Token source for the load in progress. InitializeInternal replaces it for each load and
    /// clears it in a finally block, so Cancel only has work to do while a load runs.
    /// </summary>
    protected CancellationTokenSource CancellationTokenSource;
    private ObservableRangeCollection<CloseCashRegisterCoinDetailViewModel> _coinDetails;
    private ObservableRangeCollection<CloseCashRegisterCoinDetailViewModel> _billDetails;
    private ObservableRangeCollection<CloseCashRegisterCheckViewModel> _checks;
    private CloseCashRegisterTab _selectedTab;
    private ObservableRangeCollection<ChartOfAccountShortInfoDto> _chartOfAccounts;
    private readonly ChartOfAccountService _chartOfAccountService;
    private readonly ReportsPrintService _reportsPrintService;
    private readonly CashRegisterService _cashRegisterService;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly SecurityManager _securityManager;
    private readonly IAppConfig _appConfig;
    private bool _noNeedValidateChartOfAccounts;
    /// <summary>
    /// Batch number passed in as a string "InputParameter". It is handed to ViewClosed when an
    /// existing closing is loaded.
    /// </summary>
    private string _initBatchNumber;
    /// <summary>
    /// Edit mode is the negation of the ViewMode parameter. It stays false when that parameter is
    /// absent.
    /// </summary>
    private bool _isEditView;
    private bool _printReport;
    private bool _calculatedHasMistake;
    /// <summary>
    /// Backing fields for totals that are derived here rather than stored on the model.
    /// </summary>
    private decimal? _totalAmount;
    private decimal? _totalCounted;
    private decimal? _totalLeave;
    private decimal _discrepancy;
    private bool _canOverwriteCashRegisterOpenBalance;

    public CloseCashRegisterViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager,
        Messenger messenger, CashRegisterService cashRegisterService, ChartOfAccountService chartOfAccountService, NavigationExplorer navigationExplorer, ReportsPrintService reportsPrintService, IAppConfig appConfig,
        SecurityManager securityManager)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _chartOfAccountService = chartOfAccountService;
        _cashRegisterService = cashRegisterService;
        _navigationExplorer = navigationExplorer;
        _reportsPrintService = reportsPrintService;
        _appConfig = appConfig;
        _securityManager = securityManager;
    }

    /// <summary>
    /// The rule passes when TotalCounted equals TotalLeave + Deposit. For example, counted 530,
    /// leave 130 and deposit 400 passes, but deposit 350 fails. It is re-run whenever TotalCounted
    /// or TotalLeave is set.
    /// </summary>
    [ActionRule(Action = nameof(CheckCalculatedForMistake), ErrorMessage = "Not equal to total Counted")]
    public decimal? Deposit { get => Model.Deposit; set => SetProperty(() => Deposit, () => Model.Deposit, Model, value); }
    public bool NoNeedValidateChartOfAccounts { get => _noNeedValidateChartOfAccounts; set => _noNeedValidateChartOfAccounts = value; }

    #region Buttons


    /// <summary>
    /// Completing is enabled only when CanSaveCompleted allows it, which takes the discrepancy into
    /// account.
    /// </summary>
    public AsyncDelegateCommand<BaseChildControl> SaveCompletedCommand => GetAsyncCommand(() => SaveCompletedCommand, SaveCompleted, CanSaveCompleted);

    /// <summary>
    /// Paged search: a filter with Skip 0 replaces the list, and any other Skip appends to it.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchChartOfAccountsCommand => GetAsyncCommand(()
        => SearchChartOfAccountsCommand, SearchChartOfAccounts);

    public DelegateCommand NotFoundCommand => GetCommand(() => NotFoundCommand, NotFound);

    /// <summary>
    /// The four commands below quick-fill a field from the totals already entered.
    /// </summary>
    public DelegateCommand CoinsCountAddCommand => GetCommand(() => CoinsCountAddCommand, CoinsCountAdd);

    public DelegateCommand LeaveBillsAddCommand => GetCommand(() => LeaveBillsAddCommand, LeaveBillsAdd);

    public DelegateCommand LeaveCoinsAddCommand => GetCommand(() => LeaveCoinsAddCommand, LeaveCoinsAdd);

    public DelegateCommand DepositAddCommand => GetCommand(() => DepositAddCommand, DepositAdd);

    #endregion Buttons

    #region ListProperties

    /// <summary>
    /// Replaced as a whole by InitChildData with the denomination lines whose coin type is not in
    /// its coin list.
    /// </summary>
    public ObservableRangeCollection<CloseCashRegisterCoinDetailViewModel> BillDetails { get => _billDetails; set => _billDetails = value; }

    public ObservableRangeCollection<CloseCashRegisterCoinDetailViewModel> CoinDetails { get => _coinDetails; set => _coinDetails = value; }

    public ObservableRangeCollection<CloseCashRegisterCheckViewModel> Checks { get => _checks; set => _checks = value; }

    public string Note => Model.Note;

    public CloseCashRegisterTab SelectedTab => _selectedTab;

    #endregion ListProperties

    #region Register

    /// <summary>
    /// Setting it recomputes CashAmount, which in turn recomputes TotalAmount, the summary and
    /// Discrepancy.
    /// </summary>
    [RequiredRule(Order = 0)]
    public decimal? OpeningBalance { get => Model.OpeningBalance; set { SetProperty(() => OpeningBalance, () => Model.OpeningBalance, Model, value); UpdateCashAmount(); } }
    public decimal? CheckCount { get => Model.CheckCount; set => SetProperty(() => CheckCount, () => Model.CheckCount, Model, value); }
    /// <summary>
    /// A change to the check total flows into TotalAmount and into PaidIn and Total.
    /// </summary>
    public decimal? CheckAmount { get => Model.CheckAmount; set { SetProperty(() => CheckAmount, () => Model.CheckAmount, Model, value); UpdateTotalAmount(); UpdateSummary(); } }
    /// <summary>
    /// CashAmount drives three results: TotalAmount, the summary, and Discrepancy against
    /// TotalCounted.
    /// </summary>
    public decimal? CashAmount { get => Model.CashAmount; set { SetProperty(() => CashAmount, () => Model.CashAmount, Model, value); UpdateTotalAmount(); UpdateSummary(); UpdateDiscrepancy(); } }
    public decimal? TotalAmount { get => _totalAmount; set => SetProperty(() => TotalAmount, ref _totalAmount, value); }
    public decimal? BillCount { get => Model.BillCount; set { SetProperty(() => BillCount, () => Model.BillCount, Model, value); UpdateTotalCounted(); } }
    public decimal? CoinsCount { get => Model.CoinsCount; set { SetProperty(() => CoinsCount, () => Model.CoinsCount, Model, value); UpdateTotalCounted(); } }
    /// <summary>
    /// Discrepancy and the Deposit rule both depend on this value, so both are refreshed on every
    /// set.
    /// </summary>
    public decimal? TotalCounted { get => _totalCounted; set { SetProperty(() => TotalCounted, ref _totalCounted, value); UpdateDiscrepancy(); Validate(() => Deposit); } }
    public decimal? LeaveBills { get => Model.LeaveBills; set { SetProperty(() => LeaveBills, () => Model.LeaveBills, Model, value); UpdateTotalLeave(); } }
    public decimal? LeaveCoins { get => Model.LeaveCoins; set { SetProperty(() => LeaveCoins, () => Model.LeaveCoins, Model, value); UpdateTotalLeave(); } }
    /// <summary>
    /// Deposit is re-validated here because its rule compares against TotalLeave.
    /// </summary>
    public decimal? TotalLeave { get => _totalLeave; set { SetProperty(() => TotalLeave, ref _totalLeave, value); Validate(() => Deposit); } }
    /// <summary>
    /// Counted cash minus expected cash, with nulls taken as zero. Unless the user has the role
    /// checked at load, only a zero value lets the closing be completed.
    /// </summary>
    public decimal Discrepancy { get => _discrepancy; set => SetProperty(() => Discrepancy, ref _discrepancy, value); }
    public decimal Payouts { get => Model.Payouts; }

    /// <summary>
    /// Set once in InitializeInternal from whether the current user has role UserCode9. It is false
    /// when no user is known.
    /// </summary>
    private bool CanCloseCashRegisterWithDiscrepancy { get; set; }

    #endregion Register

    #region Summary

    public decimal PaidIn { get => Model.PaidIn; set => SetProperty(() => PaidIn, () => Model.PaidIn, Model, value); }
    public decimal PaidOut { get => Model.PaidOut; }
    public decimal GiftCardTotal { get => Model.GiftCardTotal; }
    public decimal VoucherTotal { get => Model.VoucherTotal; }
    public decimal CheckTotal { get => Model.CheckTotal; }
    public decimal CashTotal { get => Model.CashTotal; }
    public decimal Total { get => Model.Total; set => SetProperty(() => Total, () => Model.Total, Model, value); }

    #endregion Summary

    public ObservableRangeCollection<ChartOfAccountShortInfoDto> ChartOfAccounts { get => _chartOfAccounts; set => _chartOfAccounts = value; }
    public ChartOfAccountShortInfoDto SelectedChartOfAccount { get => Model.ChartOfAccount; set => SetProperty(() => SelectedChartOfAccount, () => Model.ChartOfAccount, Model, value); }

    public string CashRegisterName => Model.CashRegister?.Name;
    public string WarehouseName => Model.CashRegister?.Warehouse?.Name;
    public string OpenUserName => Model.OpenUserName;
    public string CloseUserName => Model.CloseUserName;
    public DateTime? OpenDate => Model.OpenDate;
    /// <summary>
    /// Falls back to the current time on every read while the model has no close date.
    /// </summary>
    public DateTime? CloseDate => Model.CloseDate ?? DateTime.Now;
    public CloseCashRegisterStatus Status => Model.Status;
    /// <summary>
    /// Snapshot of TotalCounted taken by UpdateDetailsTotal. Its change notice is raised by hand
    /// because this is an auto-property.
    /// </summary>
    public decimal DetailsTotal { get; set; }

    #region SaveDataFromAssistantConfig

    /// <summary>
    /// Register-day input taken from the view parameters. When present with an id and both dates,
    /// it drives the new-closing path and links the saved record to that day.
    /// </summary>
    protected EndOfRegisterDayModel EndOfRegisterDayModel { get; set; }

    #endregion SaveDataFromAssistantConfig

    public bool IsEditView => _isEditView;

    public bool PrintReport { get => _printReport; set => _printReport = value; }
    public bool CanOverwriteCashRegisterOpenBalance { get => _canOverwriteCashRegisterOpenBalance; set => _canOverwriteCashRegisterOpenBalance = value; }

    /// <summary>
    /// Cancels a running load if one exists and is not already cancelled. It always ends with no
    /// source held.
    /// </summary>
    public async Task Cancel()
    {
        if (CancellationTokenSource is not null && !CancellationTokenSource.IsCancellationRequested)
        {
            await CancellationTokenSource.CancelAsync();
        }
        CancellationTokenSource = null;
    }

    #region Constructors / Initialization

    /// <summary>
    /// Sums the amounts of the bill and coin lines, skipping empty ones. For example, bills 100 and
    /// 50 with coins 2.5 give TotalCounted 152.5, and DetailsTotal copies that figure.
    /// </summary>
    public void UpdateDetailsTotal()
    {
        BillCount = BillDetails.Where(x => x.Amount.HasValue).Sum(x => x.Amount.Value);
        CoinsCount = CoinDetails.Where(x => x.Amount.HasValue).Sum(x => x.Amount.Value);
        UpdateTotalCounted();

        DetailsTotal = TotalCounted.GetValueOrDefault();
        RaisePropertyChanged(() => DetailsTotal);
    }

    /// <summary>
    /// TotalCounted is reassigned from DetailsTotal, so a missing count becomes zero before the
    /// summary and discrepancy are refreshed.
    /// </summary>
    public void UpdateTotalCount()
    {
        UpdateDetailsTotal();
        TotalCounted = DetailsTotal;
        UpdateSummary();
        UpdateDiscrepancy();
    }

    #endregion Constructors / Initialization

    /// <summary>
    /// Splits an amount across the lines in collection order, each line taking as many whole units
    /// as fit into what is left. For example, 7.80 over coefficients 5, 1, 0.5 and 0.1 gives counts
    /// 1, 2, 1 and 3. Zero counts become null, and once nothing is left the remaining lines are
    /// cleared. A null amount leaves every count untouched.
    /// </summary>
    private void RecalculateDetails(decimal? amount, ObservableRangeCollection<CloseCashRegisterCoinDetailViewModel> details)
    {
        if (amount == null) return;

        foreach (CloseCashRegisterCoinDetailViewModel item in details)
        {
            if (amount == 0)
            {
                item.Count = null;
                continue;
            }

            var coin = item.GetCoinCoefficent();
            var remainder = amount % coin;

            item.Count = (amount - remainder) / coin;
            amount = remainder;

            if (item.Count == 0)
            {
                item.Count = null;
            }
        }
    }

    /// <summary>
    /// A null Id means a new closing. "InputParameter" holds either a batch number string or an
    /// EndOfRegisterDayModel, and the string form is checked first.
    /// </summary>
    protected override void InitViewParamsInternal()
    {
        Id = ViewParams.Get<long?>(nameof(Id));

        if (ViewParams.HasValue<bool>(nameof(ViewMode)))
        {
            _isEditView = !ViewParams.Get<bool>(nameof(ViewMode));
        }

        if (ViewParams.HasValue<string>("InputParameter"))
        {
            _initBatchNumber = ViewParams.Get<string>("InputParameter");
        }
        else if (ViewParams.HasValue<EndOfRegisterDayModel>("InputParameter"))
        {
            EndOfRegisterDayModel = ViewParams.Get<EndOfRegisterDayModel>("InputParameter");
            // Taken once, so a closing opened later ("View balance") is not read as this day's.
            ViewParams.RemoveParams("InputParameter");
        }
    }
    
    /// <summary>
    /// The order matters: permissions are set, empty lists are created, the model is loaded, child
    /// view models are built from it, and only then are the derived totals recomputed.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        // A change of application mode re-reads the opening-balance permission, since the required
        // role depends on the mode.
        Messenger.Register<bool>(EventMessageTypes.AppModeChange, InitPermission, this);
        CanCloseCashRegisterWithDiscrepancy = _securityManager?.CurrentUser?.Roles.Contains(UserRoles.UserCode9) ?? false;
        InitPermission();

        #region Init collections

        Checks = new ObservableRangeCollection<CloseCashRegisterCheckViewModel>();
        CoinDetails = new ObservableRangeCollection<CloseCashRegisterCoinDetailViewModel>();
        BillDetails = new ObservableRangeCollection<CloseCashRegisterCoinDetailViewModel>();

        #endregion Init collections

        Wait();
        try
        {
            // Any earlier load is cancelled before a new token source is created for this one.
            await Cancel();
            CancellationTokenSource = new CancellationTokenSource();
            if (Id.HasValue)
            {
                Model = await _cashRegisterService.ViewClosed(Id.Value, _initBatchNumber, CancellationTokenSource);
            }
            else if (this.EndOfRegisterDayModel != null && this.EndOfRegisterDayModel.Id != null &&
                this.EndOfRegisterDayModel.StartDate != null && this.EndOfRegisterDayModel.EndDate != null)
            {
                // Only taken when the register-day input has an id and both dates. The check
                // amount is then seeded from the model's check total.
                Model = await _cashRegisterService.InitClosedInfo(this.EndOfRegisterDayModel.Id.Value, this.EndOfRegisterDayModel.StartDate.Value, this.EndOfRegisterDayModel.EndDate.Value, CancellationTokenSource);
                this.CheckAmount = this.Model.CheckTotal;
            }
        }
        finally
        {
            // The token source is cleared whether the load finished or threw.
            CancellationTokenSource = null;
        }

        // Must run after the load, because it reads the model's checks and denomination lines.
        InitChildData();

        // The sum of nullable amounts skips empty lines.
        BillCount = BillDetails.Select(x => x.Amount).Sum();
        PrintReport = true;

        // In edit mode the opening balance gets the stored leave amounts added back; for example,
        // 100 + 20 coins + 80 bills gives 200. Check totals are then rebuilt without the checks
        // marked not found.
        if (IsEditView)
        {
            this.NoNeedValidateChartOfAccounts = this.Deposit == 0;
            OpeningBalance = Model.OpeningBalance + Model.LeaveCoins + Model.LeaveBills;
            RecalculationWithoutIsNotFound();
        }

        if (EndOfRegisterDayModel != null && EndOfRegisterDayModel.ChartOfAccount != null)
        {
            // The first page of accounts is loaded. The selection is then matched against that
            // page by id, so it ends up null when the account is not on it.
            await SearchChartOfAccounts(new SearchFilterModel());
            SelectedChartOfAccount = new ChartOfAccountShortInfoDto { Id = EndOfRegisterDayModel.ChartOfAccount.Id, Name = EndOfRegisterDayModel.ChartOfAccount.Name };
            this.SelectedChartOfAccount = this.ChartOfAccounts.FirstOrDefault(x => x.Id == this.EndOfRegisterDayModel.ChartOfAccount.Id);
        }

        // Recompute every derived total now that the model and child lists are in place.
        UpdateCashAmount();
        UpdateTotalCount();
        UpdateTotalAmount();
        UpdateTotalLeave();
        UpdateTotalCounted();
        Wait(false);

        return true;
    }

    /// <summary>
    /// The bool from the messenger is ignored. Point of sale mode checks role UserCode10, and any
    /// other mode checks UserCode10_5.
    /// </summary>
    private void InitPermission(bool arg = false)
    {
        if (_appConfig.AppMode == ApplicationMode.PointOfSale)
        {
            CanOverwriteCashRegisterOpenBalance = _securityManager.CurrentUser.Roles.Contains(UserRoles.UserCode10);
        }
        else
        {
            CanOverwriteCashRegisterOpenBalance = _securityManager.CurrentUser.Roles.Contains(UserRoles.UserCode10_5);
        }
    }

    /// <summary>
    /// Steps run in a fixed order. The batch number is checked or reserved, then the record is
    /// added or modified, and the list is told to reload. The report is printed before the status
    /// is updated. The closing is archived if it has no transactions. Last, the window is closed
    /// with the model, and the batch sequence is released if the window was not confirmed.
    /// </summary>
    protected async Task<bool> Save(BaseChildControl window, CloseCashRegisterStatus status)
    {
        // Stays 0 when an existing record is edited. Add receives whether a sequence value was
        // confirmed.
        long confirmedSequenceValue = 0;
        if (base.Id.HasValue)
        {
            // A batch number that is no longer unique reloads the list and throws before anything
            // is stored.
            if (!await _cashRegisterService.IsUniqueBatchNumber((long)base.Id))
            {
                Messenger.Send(EventMessageTypes.ClosedCashRegisterListReload, this);
                throw new DuplicateBatchNumberException("CloseCashRegisterBatchNumberExist");
            }
        }
        else
        {
            // A new closing confirms its batch number against the close-register sequence.
            SequenceWithEnableDisableAndFilialPrefix sequenceInfo = await _cashRegisterService.GetSequenceInfoForCloseCashRegister();
            confirmedSequenceValue = await _cashRegisterService.ModifyAndConfirmBatchNumberSequence(sequenceInfo!.Id, base.Model.BatchNumber);
        }
        if (this.EndOfRegisterDayModel != null && this.EndOfRegisterDayModel.Id != null)
        {
            base.Model.RegisterDayId = this.EndOfRegisterDayModel.Id.Value;
        }
        if (base.Id.HasValue)
        {
            await _cashRegisterService.Modify(base.Model);
        }
        else
        {
            // The new id is copied onto the model so the report, the status update and the
            // transaction filter below can use it.
            base.Id = await _cashRegisterService.Add(base.Model, confirmedSequenceValue != 0);
            Model.Id = base.Id;
        }
        Messenger.Send(EventMessageTypes.ClosedCashRegisterListReload, this);
        // Only a completed closing prints, and only while PrintReport is set; InitializeInternal
        // turns it on.
        if (PrintReport && status == CloseCashRegisterStatus.Completed)
        {
            _reportsPrintService.PrintCloseCashRegisterReceiptReport(window, Model);
        }
        await _cashRegisterService.UpdateStatus((long)base.Id, status);
        // For users with role UserCode16, the closing is archived when it has no unarchived
        // transactions in its open-to-close window.
        if (_securityManager.CurrentUser.Roles.Contains(UserRoles.UserCode16))
        {
            if (base.Id.HasValue)
            {
                CashRegisterTransactionFilterModel cashRegisterTransactionFilterModel = 
                    new CashRegisterTransactionFilterModel() 
                {
                    CloseCashRegisterId = Model.Id,
                    DateFrom = Model.OpenDate,
                    DateTo = Model.CloseDate,
                    WarehouseId = Model.CashRegister.Warehouse.Id,
                    CashRegisterId = Model.CashRegister.Id,
                    ShowArchived = false
                };

                // The pattern is true for a null list as well as an empty one.
                if (await (await _cashRegisterService.GetCashRegisterTransactionsData(cashRegisterTransactionFilterModel)).ToListAsync() is not { Count: > 0 })
                {
                    await _cashRegisterService.ArchiveCloseCashRegister(new List<long>()
                    {
                        base.Id.Value
                    }, true);
                }
            }
        }
        // The base save closes the window with the model, which confirms the dialog.
        await base.Save(window);
        bool result;
        // If the dialog was not confirmed, the batch number's sequence is released and the method
        // returns false.
        if (window.DialogResult != true)
        {
            await _cashRegisterService.CancelSequenceByBatchNumber(base.Model.BatchNumber);
            result = false;
        }
        else
            result = true;
        return result;
    }

    /// <summary>
    /// The plain Save stores the closing as counted.
    /// </summary>
    protected override Task<bool> Save(BaseChildControl window)
    {
        return SaveCounted(window);
    }

    /// <summary>
    /// Saves with the status Counted.
    /// </summary>
    private async Task<bool> SaveCounted(BaseChildControl window)
    {
        return await Save(window, CloseCashRegisterStatus.Counted);
    }

    /// <summary>
    /// Saves with the status Completed, which is also the only status that prints.
    /// </summary>
    private async Task<bool> SaveCompleted(BaseChildControl window)
    {
        return await Save(window, CloseCashRegisterStatus.Completed);
    }

    /// <summary>
    /// Each check and denomination line gets a container-resolved child view model with its parent
    /// and model set before Initialize. Listed coin types go to CoinDetails, and every other type,
    /// unknown ones included, goes to BillDetails. The three lists replace the previous
    /// collections.
    /// </summary>
    private void InitChildData()
    {
        List<CloseCashRegisterCheckViewModel> checkViewModels = new List<CloseCashRegisterCheckViewModel>();
        List<CloseCashRegisterCoinDetailViewModel> billViewModels = new List<CloseCashRegisterCoinDetailViewModel>();
        List<CloseCashRegisterCoinDetailViewModel> coinViewModels = new List<CloseCashRegisterCoinDetailViewModel>();
        foreach (CloseCashRegisterCheckDto check in Model.Checks)
        {
            CloseCashRegisterCheckViewModel closeCashRegisterCheckViewModel = DependencyLocatorBase.DependencyContainer.Resolve<CloseCashRegisterCheckViewModel>();
            closeCashRegisterCheckViewModel.ParentViewModel = this;
            closeCashRegisterCheckViewModel.Model = check;
            closeCashRegisterCheckViewModel.Initialize();
            checkViewModels.Add(closeCashRegisterCheckViewModel);
        }
        foreach (CloseCashRegisterCoinDetailDto coinDetail in Model.CoinDetails)
        {
            CloseCashRegisterCoinDetailViewModel closeCashRegisterCoinDetailViewModel = DependencyLocatorBase.DependencyContainer.Resolve<CloseCashRegisterCoinDetailViewModel>();
            closeCashRegisterCoinDetailViewModel.ParentViewModel = this;
            closeCashRegisterCoinDetailViewModel.Model = coinDetail;
            closeCashRegisterCoinDetailViewModel.Initialize();
            switch (coinDetail.CoinType)
            {
                case CoinType.BGN_0_1:
                case CoinType.BGN_0_2:
                case CoinType.BGN_0_5:
                case CoinType.BGN_1:
                case CoinType.BGN_2:
                case CoinType.BGN_5:
                case CoinType.SusanBDoll:
                case CoinType.HalfDollars:
                case CoinType.Quarters:
                case CoinType.Dimes:
                case CoinType.Nickels:
                case CoinType.Pennies:
                    closeCashRegisterCoinDetailViewModel.Type = CloseCashRegisterCoinDetailType.CoinDetails;
                    coinViewModels.Add(closeCashRegisterCoinDetailViewModel);
                    break;
                default:
                    closeCashRegisterCoinDetailViewModel.Type = CloseCashRegisterCoinDetailType.BillDetails;
                    billViewModels.Add(closeCashRegisterCoinDetailViewModel);
                    break;
            }
        }
        Checks = new ObservableRangeCollection<CloseCashRegisterCheckViewModel>(checkViewModels);
        CoinDetails = new ObservableRangeCollection<CloseCashRegisterCoinDetailViewModel>(coinViewModels);
        BillDetails = new ObservableRangeCollection<CloseCashRegisterCoinDetailViewModel>(billViewModels);
    }

    /// <summary>
    /// Returns whether the page held any rows.
    /// </summary>
    private async Task<bool> SearchChartOfAccounts(SearchFilterModel filter)
    {
        IList<ChartOfAccountShortInfoDto> list = await _chartOfAccountService.SearchByName(filter, false);
        if (filter.Skip == 0)
        {
            ChartOfAccounts = new ObservableRangeCollection<ChartOfAccountShortInfoDto>(list);
            RaisePropertyChanged(() => ChartOfAccounts);
        }
        else
        {
            ChartOfAccounts.AddRange(list);
        }
        return list.Any();
    }

    private void NotFound()
    {
        // The selection is copied to a list before the flags are toggled. Toggling a check twice
        // restores it.
        foreach (CloseCashRegisterCheckViewModel check in Checks.Where(x => x.Selected).ToList())
        {
            check.IsNotFound = !check.IsNotFound;
        }
        RecalculationWithoutIsNotFound();
    }

    /// <summary>
    /// For example, checks of 50, 30 (not found) and 20 give CheckAmount 70 and CheckCount 2.
    /// Setting CheckAmount cascades into the totals.
    /// </summary>
    private void RecalculationWithoutIsNotFound()
    {
        CheckAmount = Checks.Where(x => !x.IsNotFound)
                        .Select(x => x.Amount)
                        .Sum();
        CheckCount = Checks.Count(x => !x.IsNotFound);
    }

    private void CoinsCountAdd()
    {
        // Coins are taken as expected cash minus counted bills; for example, 530 − 500 = 30. The
        // result is null if either value is missing.
        CoinsCount = (CashAmount - BillCount);
    }

    private void LeaveBillsAdd()
    {
        // Bills to leave are the counted bills minus the deposit.
        LeaveBills = (BillCount - Deposit);
    }

    private void LeaveCoinsAdd()
    {
        // The rest after deposit and left bills, capped at the coins counted. For example, 530 −
        // 400 − 100 = 30 with coins at 25 gives 25. A null operand makes the comparison false, so
        // the coin count is taken.
        var leaveBills = TotalCounted - Deposit - LeaveBills;
        LeaveCoins = (leaveBills < CoinsCount) ? leaveBills : CoinsCount;
    }

    private void DepositAdd()
    {
        // Fills the deposit so the Deposit rule holds when both totals have values; for example,
        // 530 − 130 = 400.
        this.Deposit = TotalCounted.GetValueOrDefault() - TotalLeave.GetValueOrDefault();
    }

    private void UpdateCashAmount()
    {
        // For example, 400 cash sales plus an opening balance of 200 minus |−50| payouts gives
        // 550. A null opening balance makes it null.
        this.CashAmount = Model.CashTotal + OpeningBalance - Math.Abs(Payouts);
    }

    private void UpdateSummary()
    {
        // Payouts are added back as an absolute value. Total is then PaidIn plus PaidOut.
        this.PaidIn = CheckAmount.GetValueOrDefault() + CashAmount.GetValueOrDefault() + Math.Abs(this.Payouts);
        this.Total = PaidIn + PaidOut;
    }

    private void UpdateTotalCounted()
    {
        // Null if either count is missing.
        this.TotalCounted = this.BillCount + this.CoinsCount;
    }

    private void UpdateTotalAmount()
    {
        this.TotalAmount = this.CheckAmount + this.CashAmount;
    }

    private void UpdateTotalLeave()
    {
        this.TotalLeave = this.LeaveBills + this.LeaveCoins;
    }

    private void UpdateDiscrepancy()
    {
        // For example, counted 540 against expected 550 gives −10.
        Discrepancy = this.TotalCounted.GetValueOrDefault() - this.CashAmount.GetValueOrDefault();
    }

    private bool CheckCalculatedForMistake()
    {
        // Lifted comparison: a null on either side of the sum makes it null, and two nulls compare
        // as equal.
        return TotalCounted == TotalLeave + Deposit;
    }
    /// <summary>
    /// Completing needs the base save check plus either a zero discrepancy or the discrepancy role.
    /// </summary>
    private bool CanSaveCompleted(BaseChildControl window) => CanSave(window) && (CanCloseCashRegisterWithDiscrepancy || Discrepancy == 0);
}
