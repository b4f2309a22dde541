/*
 * Runs an end-of-day cash register report screen and lets the user print, export and complete the
 * listed register sessions. The filter inputs (date range, store, register, user, discrepancy-only
 * flag and tab) only update fields until ApplySearchParams copies them into the shared Filter
 * before a search. Result rows become item view models whose checkboxes drive printing and
 * completing. RefreshCounters reloads the tab counters and the totals row from the report data
 * source. Three lookup commands page stores, registers and users into their picker collections,
 * and Complete hands the checked rows to the close-register popup and decides from its answer
 * whether a second user must approve before the list is refreshed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.CashRegister.Services;
using OMS.Core.Base.Security;
using OMS.Domain.Enums;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.User;
using OMS.Helpers.Report;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CashRegister.Report;
using OMS.Models.Shared.Dictionaries.CashRegister;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.Reports.Transaction;
using OMS.Models.Shared.Reports.Transaction;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.User;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.CashRegister.CloseCashRegister;
using OMS.ViewModels.CashRegister.PayoutDetails;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using static OMS.ViewModels.Core.Locators.DependencyLocatorBase;

namespace OMS.ViewModels.Reports.CashRegister.EndOfDayCashReport;

public partial class EndOfDayCashRegisterReportViewModel : ListViewModel<SalesTransactionListItemDto, SalesTransactionsFilter,
    EndOfDayCashRegisterReportItemViewModel>
{
    /// <summary>
    /// Cancel leaves this null once cancellation has been requested, so a later check finds no
    /// source instead of a spent one.
    /// </summary>
    protected CancellationTokenSource CancellationTokenSource;

    private readonly ReportDataSourceService _service;
    private readonly WarehouseService _warehouseService;

    private readonly CashRegisterService _cashRegisterService;
    private readonly UserService _userService;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly DialogHelper _dialogHelper;

    private readonly ReportsPrintService _reportsPrintService;
    private readonly SecurityManager _securityManager;
    private readonly MessageDialog _messageDialog;
    private readonly IAppConfig _appConfig;

    /// <summary>
    /// The current tab. The column visibility predicates in InitColumnPicker, the export file name
    /// and Print all read it.
    /// </summary>
    private CloseCashRegisterStatus _selectedTab;
    /// <summary>
    /// Replaced as a whole on each RefreshCounters. Complete reads TotalRegisterCloseOpen from it.
    /// </summary>
    private CashRegisterEndOfDayReportCounters _counters;

    private DateRange _dateRange;

    private ObservableRangeCollection<WarehouseDto> _warehouses;
    private WarehouseDto _selectedWarehouse;
    private ObservableRangeCollection<CashRegisterDto> _cashRegisters;
    private CashRegisterDto _selectedCashRegister;
    private ObservableRangeCollection<UserModel> _users;
    private UserModel _selectedUser;
    private bool _showOnlyDiscrepancy;

    /// <summary>
    /// Backing fields for the totals row. RefreshCounters overwrites all of them together, and only
    /// when totals are returned.
    /// </summary>
    private decimal _totalSales;
    private decimal _totalReturn;
    private decimal _totalDiscount;
    private decimal _totalTax;
    private decimal _totalPayments;
    private decimal _totalCash;
    private decimal _totalCheck;
    private decimal _totalCreditCard;
    private decimal _totalGiftCard;
    private decimal _totalAccount;
    private decimal _totalPayout;
    private decimal _totalCashTotal;
    private decimal _totalDrawCount;
    private decimal _totalDiscrepancy;

    private bool _isExpandedTotals;
    /// <summary>
    /// Only SelectionChanged recomputes this and only ClearFilter resets it. There is no setter, so
    /// the view can only read it.
    /// </summary>
    private bool _selectAll;
    private decimal _totalOpeningBalance;
    private decimal _totalVoucher;


    /// <summary>
    /// Stores the collaborators. Counters starts as an empty instance so bindings have an object
    /// before the first RefreshCounters replaces it.
    /// </summary>
    public EndOfDayCashRegisterReportViewModel(ViewParams viewParams, ReportDataSourceService service,
        NavigationManager navigationManager, Messenger messenger, WarehouseService warehouseService,
        CashRegisterService cashRegisterService, UserService userService, NavigationExplorer navigationExplorer,
        DialogHelper dialogHelper, ColumnSelectorViewModel columnSelector, ReportsPrintService reportsPrintService,
        SecurityManager securityManager, MessageDialog messageDialog, IAppConfig appConfig,
        PayoutDetailsPanelViewModel payoutDetailsPanelViewModel) : base(viewParams, service, navigationManager, messenger)
    {
        _service = service;
        _warehouseService = warehouseService;
        _cashRegisterService = cashRegisterService;
        _userService = userService;
        _navigationExplorer = navigationExplorer;
        _dialogHelper = dialogHelper;
        _reportsPrintService = reportsPrintService;
        _securityManager = securityManager;
        _messageDialog = messageDialog;
        _appConfig = appConfig;

        ColumnSelector = columnSelector;

        Counters = new CashRegisterEndOfDayReportCounters();
        PayoutDetailsPanel = payoutDetailsPanelViewModel;
    }

    /// <summary>
    /// Picker lookups for the filter bar. Each handler returns whether the requested page held any
    /// items.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchWarehouseByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(
        () => SearchWarehouseByNameCommand,
        SearchWarehouses);

    public AsyncDelegateCommand<SearchFilterModel> SearchCashRegistersCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(
        () => SearchCashRegistersCommand,
        SearchCashRegisters);

    public AsyncDelegateCommand<SearchFilterModel> SearchUsersByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(
        () => SearchUsersByNameCommand,
        SearchUsersByName);

    public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => ExportExcelCommand,
        ExportExcel);

    public DelegateCommand OpenDetailReportCommand => GetCommand<DelegateCommand>(() => OpenDetailReportCommand, OpenDetailReport);

    /// <summary>
    /// CompleteCommand and PrintCommand are gated by CanComplete and CanPrint. SelectionChanged
    /// raises RaiseCanExecuteChanged so gated commands can re-evaluate when checkboxes change.
    /// </summary>
    public SimpleAsyncDelegateCommand CompleteCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => CompleteCommand, Complete, CanComplete);
    public DelegateCommand PrintCommand => GetCommand<DelegateCommand, BaseChildControl>(() => PrintCommand, Print, CanPrint);
    public DelegateCommand ShowPayoutDetailsPanelCommand => GetCommand<DelegateCommand>(() => ShowPayoutDetailsPanelCommand, ShowPayoutDetailsPanel);

    public CloseCashRegisterStatus SelectedTab
    {
        get => _selectedTab;
        // Column visibility is refreshed before the search because several columns depend on
        // _selectedTab. The search is started and not awaited, so the setter returns at once.
        set
        {
            _selectedTab = value;
            RaisePropertyChanged(() => SelectedTab);
            ColumnSelector?.Refresh();
            Search().Forget();
        }
    }

    public PayoutDetailsPanelViewModel PayoutDetailsPanel { get; set; }

    public CashRegisterEndOfDayReportCounters Counters
    {
        get => _counters;
        set
        {
            _counters = value;
            RaisePropertyChanged(() => Counters);
        }
    }

    /// <summary>
    /// Unlike SelectedTab, this setter and the other filter setters below only notify. Their values
    /// reach Filter on the next ApplySearchParams.
    /// </summary>
    public DateRange DateRange
    {
        get => _dateRange;
        set
        {
            _dateRange = value;
            RaisePropertyChanged(() => DateRange);
        }
    }

    public ObservableRangeCollection<WarehouseDto> Warehouses
    {
        get => _warehouses;
        set
        {
            _warehouses = value;
            RaisePropertyChanged(() => Warehouses);
        }
    }

    public WarehouseDto SelectedWarehouse
    {
        get => _selectedWarehouse;
        set
        {
            _selectedWarehouse = value;
            RaisePropertyChanged(() => SelectedWarehouse);
        }
    }

    public ObservableRangeCollection<CashRegisterDto> CashRegisters
    {
        get => _cashRegisters;
        set
        {
            _cashRegisters = value;
            RaisePropertyChanged(() => CashRegisters);
        }
    }

    public CashRegisterDto SelectedCashRegister
    {
        get => _selectedCashRegister;
        set
        {
            _selectedCashRegister = value;
            RaisePropertyChanged(() => SelectedCashRegister);
        }
    }

    public ObservableRangeCollection<UserModel> Users
    {
        get => _users;
        set
        {
            _users = value;
            RaisePropertyChanged(() => Users);
        }
    }

    public UserModel SelectedUser
    {
        get => _selectedUser;
        set
        {
            _selectedUser = value;
            RaisePropertyChanged(() => SelectedUser);
        }
    }

    public bool ShowOnlyDiscrepancy
    {
        get => _showOnlyDiscrepancy;
        set
        {
            _showOnlyDiscrepancy = value;
            RaisePropertyChanged(() => ShowOnlyDiscrepancy);
        }
    }

    public decimal TotalSales
    {
        get => _totalSales;
        set
        {
            _totalSales = value;
            RaisePropertyChanged(() => TotalSales);
        }
    }

    public decimal TotalReturn
    {
        get => _totalReturn;
        set
        {
            _totalReturn = value;
            RaisePropertyChanged(() => TotalReturn);
        }
    }

    public decimal TotalDiscount
    {
        get => _totalDiscount;
        set
        {
            _totalDiscount = value;
            RaisePropertyChanged(() => TotalDiscount);
        }
    }

    public decimal TotalTax
    {
        get => _totalTax;
        set
        {
            _totalTax = value;
            RaisePropertyChanged(() => TotalTax);
        }
    }

    public decimal TotalPayments
    {
        get => _totalPayments;
        set
        {
            _totalPayments = value;
            RaisePropertyChanged(() => TotalPayments);
        }
    }

    public decimal TotalOpeningBalance
    {
        get => _totalOpeningBalance;
        set
        {
            _totalOpeningBalance = value;
            RaisePropertyChanged(() => TotalOpeningBalance);
        }
    }

    public decimal TotalCash
    {
        get => _totalCash;
        set
        {
            _totalCash = value;
            RaisePropertyChanged(() => TotalCash);
        }
    }

    public decimal TotalCheck
    {
        get => _totalCheck;
        set
        {
            _totalCheck = value;
            RaisePropertyChanged(() => TotalCheck);
        }
    }

    public decimal TotalCreditCard
    {
        get => _totalCreditCard;
        set
        {
            _totalCreditCard = value;
            RaisePropertyChanged(() => TotalCreditCard);
        }
    }

    public decimal TotalGiftCard
    {
        get => _totalGiftCard;
        set
        {
            _totalGiftCard = value;
            RaisePropertyChanged(() => TotalGiftCard);
        }
    }

    public decimal TotalVoucher
    {
        get => _totalVoucher;
        set
        {
            _totalVoucher = value;
            RaisePropertyChanged(() => TotalVoucher);
        }
    }

    public decimal TotalAccount
    {
        get => _totalAccount;
        set
        {
            _totalAccount = value;
            RaisePropertyChanged(() => TotalAccount);
        }
    }

    /// <summary>
    /// Holds the payout total negated in RefreshCounters, so payouts of 150 show here as -150.
    /// </summary>
    public decimal TotalPayout
    {
        get => _totalPayout;
        set
        {
            _totalPayout = value;
            RaisePropertyChanged(() => TotalPayout);
        }
    }

    public decimal TotalCashTotal
    {
        get => _totalCashTotal;
        set
        {
            _totalCashTotal = value;
            RaisePropertyChanged(() => TotalCashTotal);
        }
    }

    public decimal TotalDrawCount
    {
        get => _totalDrawCount;
        set
        {
            _totalDrawCount = value;
            RaisePropertyChanged(() => TotalDrawCount);
        }
    }

    public decimal TotalDiscrepancy
    {
        get => _totalDiscrepancy;
        set
        {
            _totalDiscrepancy = value;
            RaisePropertyChanged(() => TotalDiscrepancy);
        }
    }

    public bool IsExpandedTotals => _isExpandedTotals;

    public bool SelectAll => _selectAll;

    /// <summary>
    /// Set once in InitializeInternal from the current user's roles. When it is false, CanComplete
    /// requires the focused row's Discrepancy to be exactly zero.
    /// </summary>
    private bool CanCloseCashRegisterWithDiscrepancy { get; set; }

    /// <summary>
    /// Called when row selection changes. All() over an empty Items returns true, so SelectAll
    /// reads true when the grid has no rows.
    /// </summary>
    public void SelectionChanged()
    {
        _selectAll = Items.All(x => x.Selected);

        RaisePropertyChanged(() => SelectAll);

        this.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// CancelAsync runs only for a source that exists and is not already cancelled. A null source
    /// and an already-cancelled one both fall straight through to clearing the field.
    /// </summary>
    public async Task Cancel()
    {
        if (CancellationTokenSource is { IsCancellationRequested: false })
        {
            await CancellationTokenSource.CancelAsync();
        }

        CancellationTokenSource = null;
    }

    /// <summary>
    /// Counters is replaced before the totals are requested. If the totals call returns null, every
    /// total property keeps its previous value instead of being zeroed.
    /// </summary>
    protected override async Task RefreshCounters()
    {
        Counters = await _service.LoadCashRegisterReportBucketCounters(Filter);

        var totals = await _service.LoadSalesTransactionsReportTotals(Filter);

        if (totals is null)
        {
            return;
        }

        TotalSales = totals.TotalSales;
        TotalReturn = totals.TotalReturn;
        TotalDiscount = totals.TotalDiscount;
        TotalTax = totals.TotalTax;
        TotalPayments = totals.TotalPayments;
        TotalOpeningBalance = totals.TotalOpeningBalance;
        TotalCash = totals.TotalCash;
        TotalCheck = totals.TotalCheck;
        TotalCreditCard = totals.TotalCreditCard;
        TotalGiftCard = totals.TotalGiftCard;
        TotalAccount = totals.TotalAccount;
        TotalPayout = -totals.TotalPayouts;
        TotalCashTotal = totals.CashTotal;
        TotalDrawCount = totals.TotalDrawCount;
        TotalDiscrepancy = totals.TotalDiscrepancy;
        TotalVoucher = totals.TotalRedeemVoucher;
    }

    /// <summary>
    /// Select is deferred, so a fresh item view model is resolved from the container each time the
    /// sequence is enumerated. Each item is linked back to this view model through ParentViewModel
    /// and carries the DTO's Id.
    /// </summary>
    protected override IEnumerable<EndOfDayCashRegisterReportItemViewModel> MapSearchResultToItems(
        IEnumerable<SalesTransactionListItemDto> items)
    {
        return items.Select(x =>
        {
            var itemViewModel = DependencyContainer.Resolve<EndOfDayCashRegisterReportItemViewModel>();

            itemViewModel.ParentViewModel = this;
            itemViewModel.Model = x;
            itemViewModel.Id = x.Id;

            return itemViewModel;
        });
    }
    
    /// <summary>
    /// The base values are applied first and then overwritten here. Null pickers become null ids,
    /// and GroupByRegister, ForceCheckRegister and IgnoreDates are set to true on every search.
    /// SelectedTab goes into CashRegisterTab, so the tab decides which sessions the server returns.
    /// </summary>
    protected override void ApplySearchParams()
    {
        base.ApplySearchParams();

        Filter.DateFrom = DateRange?.StartDate;
        Filter.DateTo = DateRange?.EndDate;
        Filter.SetWarehouse(SelectedWarehouse?.Id);
        Filter.CashRegisterId = SelectedCashRegister?.Id;
        Filter.UserId = SelectedUser?.Id;
        Filter.ShowOnlyDiscrepancy = Filter.ShowOnlyDiscrepancy;
        Filter.GroupByRegister = true;
        Filter.CashRegisterTab = SelectedTab;
        Filter.ShowOnlyDiscrepancy = ShowOnlyDiscrepancy;
        Filter.ForceCheckRegister = true;
        Filter.IgnoreDates = true;
    }

    /// <summary>
    /// Resets the fields directly, which starts no searches, then runs a single RefreshData at the
    /// end. SelectedTab is not reset, so the current tab stays active.
    /// </summary>
    protected override async Task ClearFilter()
    {
        DateRange = null;
        SelectedWarehouse = null;
        SelectedCashRegister = null;
        SelectedUser = null;
        ShowOnlyDiscrepancy = false;
        _selectAll = false;

        RaisePropertyChanged(nameof(SelectAll));

        await RefreshData();
    }

    /// <summary>
    /// Every column passes true as its second argument. The five with a third argument depend on
    /// _selectedTab: Open Date &amp; Time's predicate is true only on the Filled tab, while Close
    /// Date &amp; Time, Closed by User, Draw Count and Discrepancy are true on every other tab. The
    /// SelectedTab setter calls ColumnSelector.Refresh so these predicates are read again.
    /// </summary>
    protected override async Task<bool> InitColumnPicker()
    {
        var columnSelectorItems = new List<ColumnSelectorItemViewModel>
        {
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Open Date & Time", true,
                () => _selectedTab == CloseCashRegisterStatus.Filled),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Close Date & Time", true,
                () => _selectedTab != CloseCashRegisterStatus.Filled),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Store", true),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Register", true),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Batch Number", true),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Closed by User", true,
                () => _selectedTab != CloseCashRegisterStatus.Filled),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Opening Balance", true),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Sales", true),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Returns", true),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Discount", true),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Taxes", true),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Cash", true),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Check", true),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Credit Card", true),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Gift Card", true),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Voucher", true),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Open Balance", true),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Used from Account", true),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Applied on Account", true),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Total Payment", true),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Payout", true),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Cash Total", true),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Draw Count", true,
                () => _selectedTab != CloseCashRegisterStatus.Filled),
            DependencyContainer.Resolve<ColumnSelectorItemViewModel>().Map("Discrepancy", true,
                () => _selectedTab != CloseCashRegisterStatus.Filled)
        };

        return await ColumnSelector.Init(columnSelectorItems, "EndOfDayCashRegisterReportColumns", true);
    }
    
    /// <summary>
    /// The payout panel is initialized before the base initialization runs. The role check comes
    /// last, and a missing security manager or current user yields false.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        await PayoutDetailsPanel.Initialize();
        await base.InitializeInternal();

        CanCloseCashRegisterWithDiscrepancy = _securityManager?.CurrentUser?.Roles.Contains(UserRoles.AccessAllCashRegisters) ?? false;
        
        return true;
    }
    
    protected override void DestroyInternal()
    {
        base.DestroyInternal();

        ColumnSelector?.Destroy();
    }
    
    /// <summary>
    /// Skip of 0 marks a first page, which replaces the collection. Any later page is appended, so
    /// a page with Skip above 0 needs Warehouses to exist from an earlier first-page search.
    /// ToArray enumerates the service result once for both the collection and the Any check. An
    /// empty page returns false, which tells the caller there is nothing more to load.
    /// </summary>
    private async Task<bool> SearchWarehouses(SearchFilterModel filter)
    {
        var items = (await _warehouseService.Search(filter.GetNameFilter())).ToArray();

        if (filter.Skip == 0)
        {
            Warehouses = new ObservableRangeCollection<WarehouseDto>(items);
        }
        else
        {
            Warehouses.AddRange(items);
        }

        return items.Any();
    }
    
    /// <summary>
    /// Passes the whole picker filter to the register service, not a name-only filter. Otherwise it
    /// pages like SearchWarehouses: replace on Skip 0, append otherwise.
    /// </summary>
    private async Task<bool> SearchCashRegisters(SearchFilterModel filter)
    {
        var items = (await _cashRegisterService.Search(filter));

        if (filter.Skip == 0)
        {
            CashRegisters = new ObservableRangeCollection<CashRegisterDto>(items);
        }
        else
        {
            CashRegisters.AddRange(items);
        }

        return items.Any();
    }

    /// <summary>
    /// The picker filter is turned into a UserFilter by copying the name, skip and take from its
    /// name filter. The cast reuses the result when it is already an array instead of copying it.
    /// Whether to replace or append still follows the picker filter's Skip.
    /// </summary>
    private async Task<bool> SearchUsersByName(SearchFilterModel filter)
    {
        var nameFilter = filter.GetNameFilter();

        var userFilter = new UserFilter
        {
            Name = nameFilter.Name,
            Skip = nameFilter.Skip,
            Take = nameFilter.Take
        };

        var foundUsers = await _userService.Search(userFilter);

        var items = foundUsers as UserModel[] ?? foundUsers.ToArray();

        if (filter.Skip == 0)
        {
            Users = new ObservableRangeCollection<UserModel>(items);
        }
        else
        {
            Users.AddRange(items);
        }

        return items.Any();
    }

    /// <summary>
    /// Asks for a target path first. The default name depends on the tab: Filled gives
    /// OpenCashRegistersTotals, and any other tab gives CloseCashRegistersTotals.
    /// </summary>
    private async Task ExportExcel()
    {
        var dialog = new Microsoft.Win32.SaveFileDialog()
        {
            Filter = "Excel Files|*.xlsx",
            DefaultExt = ".xlsx",
            FileName = _selectedTab == CloseCashRegisterStatus.Filled ? "OpenCashRegistersTotals" : "CloseCashRegistersTotals"
        };
        
        // Cancelling the save dialog ends here before any report is requested.
        if (dialog.ShowDialog() == false)
        {
            return;
        }
        
        // A separate filter is built for the export. It includes every status, turns off paging so
        // all rows are included, and uses the currently selected columns. SetParams then takes the
        // current search parameters from Filter.
        var filter = new SalesTransactionsFilter();

        filter.ApplyStatus(TransactionStatusType.All);
        filter.SkipTake = false;
        filter.ColumnsView = AvailableColumns;
        filter.SetParams(Filter);

        var file = await _service.BuildEndOfDayCashRegisterExcelReport(filter);

        // FileMode.Create overwrites an existing file at the chosen path. The stream is disposed
        // when the method ends, after the copy and after the open-file prompt.
        await using var fileStream = new FileStream(dialog.FileName, FileMode.Create);

        await file.CopyToAsync(fileStream);

        _dialogHelper.ShowOpenFile(dialog.FileName);
    }
    
    /// <summary>
    /// The program's settings, as the print options read them.
    /// </summary>
    public IAppConfig AppConfig => _appConfig;

    /// <summary>
    /// The columns the grid shows, in display order.
    /// </summary>
    private IList<string> AvailableColumns => ColumnSelector.GetSelectedColumns();

    /// <summary>
    /// Shows the payout checks of the focused register session.
    /// </summary>
    private void ShowPayoutDetailsPanel()
    {
        // Needs a focused row with an id. The panel gets that id with the batch number as its
        // display name.
        if (SelectedModel?.Id == null)
        {
            return;
        }

        PayoutDetailsPanel.Show(new NameDto { Id = SelectedModel.Id, Name = SelectedModel.BatchNumber });
    }

    /// <summary>
    /// Drills into the detail report for the focused session. The range is widened to whole days:
    /// the open time is cut to midnight, and a close at 14:30 becomes 23:59:59 of that day. A
    /// missing open or close date leaves that bound null.
    /// </summary>
    private void OpenDetailReport()
    {
        if (SelectedModel == null)
        {
            return;
        }

        var inputFilterParams = new SalesTransactionsFilter
        {
            DateFrom = SelectedModel.CashRegisterOpenDate?.Date,
            DateTo = SelectedModel.CashRegisterCloseDate?.Date.AddDays(1).AddSeconds(-1),
            CashRegisterId = SelectedModel.Id,
            CashRegisterBatchNumber = SelectedModel.BatchNumber
        };
        
        inputFilterParams.SetWarehouse(SelectedModel.WarehouseId);
        
        // The filter goes into the shared ViewParams under InputFilterParams before navigating.
        // That order lets the detail report find it when it opens.
        ViewParams["InputFilterParams"] = inputFilterParams;
        
        _navigationExplorer.ShowEndOfDayCashRegisterDetailReport();
    }
    
    /// <summary>
    /// Completes the checked rows, not the focused one. Two lists are built: id with order type
    /// pairs for the popup and for approval, and id with batch number pairs for the registers to
    /// close. A checked row without an id is left out of both.
    /// </summary>
    private async Task Complete()
    {
        var closeRegisters = Items
            .Where(x => x.Selected && x.Id.HasValue)
            .Select(x => new KeyValuePair<long, BusinessObjectType>(x.Id.Value, x.Model.OrderType))
            .ToList();

        // The popup's inputs are keyed by marker types: the role that allows closing from another
        // machine, the open-register counter, the selected registers, an empty report-name list
        // and the loaded register picker list.
        var parameters = new Dictionary<Type, object>
        {
            {typeof(CloseCashRegisterAllowedUserRoles), GetCanCloseEndOfDayFromDifferentComputer()},
            {typeof(CloseCashRegisterAllowedUserReports), Counters.TotalRegisterCloseOpen},
            {typeof(CloseCashRegisterAllowedRegistersTypes), closeRegisters.ToList()},
            {typeof(CloseCashRegisterAllowedReportNames), Enumerable.Empty<string>()},
            {typeof(CloseCashRegisterAllowedRegisters), CashRegisters},
            {
                typeof(CloseCashRegisterAllowedRegistersToClose),
                Items.Where(x => x.Selected && x.Model.Id.HasValue).Select(x => new NameDto { Id = x.Model.Id, Name = x.BatchNumber }).ToList()
            }
        };

        var closeCashRegisterResult = await _navigationExplorer.ShowCloseCashRegisterPopup(parameters);

        var miscErrors = new List<string>();

        // Entries that carry an AuthorizedUser are skipped. Every other entry contributes its
        // Error and Warning if they are non-empty.
        if (closeCashRegisterResult is { Count: > 0 })
        {
            miscErrors = new List<string>();

            foreach (var closeCashRegisterDto in closeCashRegisterResult)
            {
                if (!string.IsNullOrEmpty(closeCashRegisterDto.AuthorizedUser))
                {
                    continue;
                }
                
                if (!string.IsNullOrEmpty(closeCashRegisterDto.Error))
                {
                    miscErrors.Add(closeCashRegisterDto.Error);
                }

                if (!string.IsNullOrEmpty(closeCashRegisterDto.Warning))
                {
                    miscErrors.Add(closeCashRegisterDto.Warning);
                }
            }
        }


        // An empty or null popup result counts as fully authorized and leads straight to a
        // refresh.
        var fullyAuthorized = closeCashRegisterResult is not { Count: > 0 };

        // For example, if the popup returns two entries, one with AuthorizedUser set and one with
        // only a Warning, miscErrors holds one message. The dialog then shows the Error and
        // Warning lines of both entries, and no refresh follows.
        if (miscErrors is { Count: > 0 })
        {
            StringBuilder message = new StringBuilder();
            
            foreach (var closeCashRegisterDto in closeCashRegisterResult)
            {
                message.Append(closeCashRegisterDto.Error).AppendLine();
                message.Append(closeCashRegisterDto.Warning).AppendLine();
            }

            _messageDialog.ShowDialog("End of Day", message.ToString());
        }
        else
        {
            // With no errors but a non-empty result, another user has to approve. Declining the
            // confirmation returns without a refresh, and otherwise the review dialog's answer
            // decides whether to refresh.
            if (closeCashRegisterResult is { Count: > 0 })
            {
                if (!await _messageDialog.ShowConfirmationDialog("Verification required",
                        "The report requires a different user than the one running the report to be completed. Do you want to continue?"))
                {
                    return;
                }

                fullyAuthorized = await _navigationExplorer.ShowReviewAndApproveCashRegisters(closeRegisters);
            }
        }

        if (fullyAuthorized)
        {
            await RefreshData();
        }
    }

    /// <summary>
    /// Cloud mode maps to CanCloseRemote and any other mode maps to
    /// CanCloseEndOfDayFromDifferentComputer. The result is passed to the close popup.
    /// </summary>
    private UserRoles GetCanCloseEndOfDayFromDifferentComputer()
    {
        if (_appConfig.AppMode == ApplicationMode.Cloud)
        {
            return UserRoles.CanCloseRemote;
        }
        else
        {
            return UserRoles.CanCloseEndOfDayFromDifferentComputer;
        }
    }

    /// <summary>
    /// Loads the reports available for cash registers. Only on the Completed tab are the checked
    /// rows passed as id and batch pairs; on other tabs the list stays null. The options dialog is
    /// initialized before it is shown.
    /// </summary>
    private async void Print(BaseChildControl window)
    {
        var userAvailableReports = await _service.LoadAvailableReports(BusinessObjectType.CashRegister);

        List<NameDto> selectedModels = null;

        if (SelectedTab == CloseCashRegisterStatus.Completed)
        {
            selectedModels = Items.Where(x => x.Selected && x.Id.HasValue).Select(x => new NameDto
            {
                Id = x.Model.Id, Name = x.BatchNumber
            }).ToList();
        }

        var ppvm = new PrintOptionsViewModel(window, _reportsPrintService, _service, _appConfig, this.AppConfig,
            ColumnSelector, BusinessObjectType.CashRegister, userAvailableReports, SelectedTab, selectedModels);

        ppvm.ReportOptions.Item3 = true;

        await ppvm.Initialize();

        await ppvm.ShowDialog();
    }

    /// <summary>
    /// The window argument is not consulted. Printing is allowed when at least one row is checked.
    /// </summary>
    private bool CanPrint(BaseChildControl window)
    {
        return Items.Any(x => x.Selected);
    }

    /// <summary>
    /// Looks only at the focused row, while Complete itself acts on the checked rows. A user
    /// without the discrepancy role can complete only when the focused row's Discrepancy equals
    /// zero.
    /// </summary>
    private bool CanComplete()
    {
        return SelectedModel is not null &&
               (CanCloseCashRegisterWithDiscrepancy || (SelectedModel.Discrepancy == 0));
    }
}
