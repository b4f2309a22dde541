/*
 * Defines the view models behind the dashboard tiles. The base class holds a tile's parameter
 * model and a weak link to the parent dashboard. Its commands turn tile clicks into calls on that
 * parent, which open sale order lists, aging reports built from a bucket filter, the
 * sales-by-customer report or the revenue details panel. RevenueBlockViewModel loads revenue
 * through DashboardService, picks a reference date from the model's date settings and has
 * BaseChartViewModel build the item it shows. The generic variant leaves loading to a delegate
 * passed to SetAction. Model (or SetModel) and ParentViewModel must be set before commands run or
 * the tile initializes, and the delegate must be set before initialization.
 */
using OMS.Shared.Common.Extensions;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Dashboard;
using OMS.Models.Shared.Dashboard.BlockModels;
using OMS.Remote.Services;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.Shared.Common;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.Dashboard;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Dashboard;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using OMS.Models.Shared.Filter.Reports.AccountReceivable;

namespace OMS.ViewModels.Dashboard;

public class DashboardBlockViewModel : BaseViewModel, IDashboardBlockModel
{
    /// <summary>
    /// Shared with subclasses; the base class itself never calls it, while RevenueBlockViewModel
    /// uses it to fetch revenue.
    /// </summary>
    protected readonly DashboardService DashboardService;
    /// <summary>
    /// Cancel requests cancellation at most once and then drops the reference, so a second Cancel
    /// finds null and does nothing.
    /// </summary>
    protected CancellationTokenSource CancellationTokenSource;

    /// <summary>
    /// The dashboard is held weakly so a tile does not keep it alive. The Open methods call it
    /// without a null check, so the parent must still be alive when a command runs.
    /// </summary>
    private WeakReferenceEx<DashboardViewModel> _parentViewModel;
    private bool _showCost;
    private bool _isNeedRefresh;

    public DashboardBlockViewModel(
        NavigationManager navigationManager,
        Messenger messenger,
        ViewParams viewParams,
        DashboardService dashboardService) : base(navigationManager, messenger, viewParams)
    {
        DashboardService = dashboardService;
    }

    /// <summary>
    /// Raises a change notification even when the value is unchanged. RevenueBlockViewModel hides
    /// this property with its own field.
    /// </summary>
    public bool ShowCost { get => _showCost; set { _showCost = value; RaisePropertyChanged(nameof(ShowCost)); } }

    /// <summary>
    /// Marks a tile whose data should be loaded again; a refresh clears it.
    /// </summary>
    public bool IsNeedRefresh { get => _isNeedRefresh; set { _isNeedRefresh = value; RaisePropertyChanged(nameof(IsNeedRefresh)); } }

    /// <summary>
    /// A plain auto-property with no change notification; RevenueBlockViewModel.SetModel raises it
    /// itself.
    /// </summary>
    public DashboardBlockParamsModel Model { get; set; }

    public DashboardViewModel ParentViewModel
    {
        // Null when no parent was ever assigned or after the parent has been collected.
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<DashboardViewModel>(value);
    }

    public DelegateCommand OpenDetailReportCommand
    {
        // This command and OpenDetailReportPreviousDateCommand share one handler and differ only
        // in the previousDate flag passed to the parent.
        get { return GetCommand(() => OpenDetailReportCommand, () => { OpenDetailReport(false); }); }
    }

    public DelegateCommand OpenDraftSaleOrderListCommand
    {
        // The typed GetCommand overloads hand the command parameter to a handler that takes that
        // type, here a single sale order status.
        get { return GetCommand<DelegateCommand, SaleOrderStatus>(() => OpenDraftSaleOrderListCommand, OpenDraftSaleOrderList); }
    }

    public DelegateCommand OpenEstimatesCommand
    {
        get { return GetCommand(() => OpenEstimatesCommand, OpenEstimates); }
    }

    public DelegateCommand OpenSaleOrderListCommand
    {
        get { return GetCommand<DelegateCommand, SaleOrderStatus>(() => OpenSaleOrderListCommand, OpenSaleOrderList); }
    }

    public DelegateCommand OpenSaleOrderListBaseCommand
    {
        get { return GetCommand<DelegateCommand, DashboardSalesOrderParamsInfo>(() => OpenSaleOrderListBaseCommand, OpenSaleOrderListBase); }
    }

    public DelegateCommand OpenHolToShipSaleOrderListCommand
    {
        get { return GetCommand(() => OpenHolToShipSaleOrderListCommand, OpenHolToShipSaleOrderList); }
    }

    public DelegateCommand OpenSaleOrderNotReservedListCommand
    {
        // The command parameter is an array of statuses, which becomes the status filter of the
        // Active tab.
        get { return GetCommand<DelegateCommand, SaleOrderStatus[]>(() => OpenSaleOrderNotReservedListCommand, OpenSaleOrderNotReservedList); }
    }

    public DelegateCommand OpenDetailReportPreviousDateCommand
    {
        get { return GetCommand(() => OpenDetailReportPreviousDateCommand, () => { OpenDetailReport(true); }); }
    }

    public DelegateCommand OpenArAgingReportCommand
    {
        get { return GetCommand(() => OpenArAgingReportCommand, OpenArAgingReport); }
    }

    public DelegateCommand OpenCurrentAgingReportCommand
    {
        get { return GetCommand(() => OpenCurrentAgingReportCommand, OpenCurrentAgingReport); }
    }

    public DelegateCommand OpenArAgingReport31Command
    {
        get { return GetCommand(() => OpenArAgingReport31Command, OpenArAging31Report); }
    }

    public DelegateCommand OpenArAgingReport50Command
    {
        get { return GetCommand(() => OpenArAgingReport50Command, OpenArAging50Report); }
    }

    public DelegateCommand OpenArAgingReport60Command
    {
        get { return GetCommand(() => OpenArAgingReport60Command, OpenArAging60Report); }
    }

    public DelegateCommand OpenArAgingReport80Command
    {
        get { return GetCommand(() => OpenArAgingReport80Command, OpenArAging80Report); }
    }

    public DelegateCommand OpenArAgingReport90Command
    {
        get { return GetCommand(() => OpenArAgingReport90Command, OpenArAging90Report); }
    }

    public DelegateCommand OpenArAgingReportOver90Command
    {
        get { return GetCommand(() => OpenArAgingReportOver90Command, OpenArAgingOver90Report); }
    }

    public DelegateCommand ViewRevenueDetailsCommand
    {
        // The parameter is typed object, and ViewRevenueDetails ignores any value that is not a
        // DashboardBlockParamsModel.
        get { return GetCommand<DelegateCommand, object>(() => ViewRevenueDetailsCommand, ViewRevenueDetails); }
    }

    public DashboardDateRangeType? DateRangeType
    {
        get => Model.DateRangeType;
        // Reads and writes go straight through Model, so Model must be set before this property is
        // bound.
        set => SetProperty(() => DateRangeType, () => Model.DateRangeType, Model, value);
    }

    public async Task Cancel()
    {
        // Matches only a non-null source whose cancellation has not yet been requested.
        if (CancellationTokenSource is { IsCancellationRequested: false })
        {
            await CancellationTokenSource.CancelAsync();
        }

        // Cleared whether or not cancellation was requested, so the tile forgets the old source
        // either way.
        CancellationTokenSource = null;
    }

    private void OpenDetailReport(bool previousDate)
    {
        ParentViewModel.OpenSalesByCustomerReport(Model, previousDate);
    }

    private void OpenEstimates()
    {
        // Estimates are listed on the list's Estimates tab, asked for in these four statuses.
        ParentViewModel.OpenSaleOrderList(SaleOrderListTab.Estimates,
            new List<SaleOrderStatus>
            {
                SaleOrderStatus.Open, SaleOrderStatus.FillOrder, SaleOrderStatus.PreparationComplete, SaleOrderStatus.ReadyToPull
            });
    }

    private void OpenDraftSaleOrderList(SaleOrderStatus status)
    {
        ParentViewModel.OpenSaleOrderList(SaleOrderListTab.DraftOrders, status);
    }

    private void OpenSaleOrderList(SaleOrderStatus status)
    {
        // The tab is derived from the status through GetListTab on a one-element array, so the
        // list opens on whichever tab that status belongs to.
        ParentViewModel.OpenSaleOrderList(new[] { status }.GetListTab(), status);
    }

    private void OpenSaleOrderListBase(DashboardSalesOrderParamsInfo filter)
    {
        ParentViewModel.OpenSaleOrderListBase(filter);
    }

    private void OpenHolToShipSaleOrderList()
    {
        ParentViewModel.OpenHolToShipSaleOrderList();
    }

    private void OpenSaleOrderNotReservedList(SaleOrderStatus[] statuses)
    {
        // Orders with inventory that is only partly reserved or not reserved at all, combined with
        // the given order statuses.
        var invStatuses = new List<SaleOrderInventoryStatus>
        {
            SaleOrderInventoryStatus.Partial, SaleOrderInventoryStatus.NotReserved
        };
        // ToList throws ArgumentNullException if the command parameter was null.
        ParentViewModel.OpenSaleOrderList(SaleOrderListTab.Active, statuses.ToList(), invStatuses);
    }

    private void OpenArAgingReport()
    {
        // Every overdue bucket is turned on and ShowCurrent keeps the filter's default. In-review
        // invoices follow the block's flag inverted, so ExcludeInReviewInvoices = true gives
        // IncludeInReviewInvoices = false.
        var model = new ARSummaryFilter
        {
            ShowBalance31 = true,
            ShowBalance50 = true,
            ShowBalance60 = true,
            ShowBalance80 = true,
            ShowBalance90 = true,
            ShowBalanceOver90 = true,
            IncludeInReviewInvoices = !Model.ExcludeInReviewInvoices
        };

        ParentViewModel.OpenArAgingReport(model);
    }
    
    private void OpenCurrentAgingReport()
    {
        // Only the current bucket is shown. Unlike OpenArAgingReport, IncludeInReviewInvoices is
        // not set here, so it keeps the filter's default.
        var model = new ARSummaryFilter
        {
            ShowCurrent = true,
            ShowBalance31 = false,
            ShowBalance50 = false,
            ShowBalance60 = false,
            ShowBalance80 = false,
            ShowBalance90 = false,
            ShowBalanceOver90 = false,
        };

        ParentViewModel.OpenArAgingReport(model);
    }
    
    private void OpenArAging31Report()
    {
        // This method and the next five bucket methods follow the same pattern: exactly one of the
        // seven Show flags is true, so the report opens on that bucket alone.
        var model = new ARSummaryFilter
        {
            ShowCurrent = false,
            ShowBalance31 = true,
            ShowBalance50 = false,
            ShowBalance60 = false,
            ShowBalance80 = false,
            ShowBalance90 = false,
            ShowBalanceOver90 = false,
        };

        ParentViewModel.OpenArAgingReport(model);
    }
    
    private void OpenArAging50Report()
    {
        var model = new ARSummaryFilter
        {
            ShowCurrent = false,
            ShowBalance31 = false,
            ShowBalance50 = true,
            ShowBalance60 = false,
            ShowBalance80 = false,
            ShowBalance90 = false,
            ShowBalanceOver90 = false,
        };

        ParentViewModel.OpenArAgingReport(model);
    }
    
    private void OpenArAging60Report()
    {
        var model = new ARSummaryFilter
        {
            ShowCurrent = false,
            ShowBalance31 = false,
            ShowBalance50 = false,
            ShowBalance60 = true,
            ShowBalance80 = false,
            ShowBalance90 = false,
            ShowBalanceOver90 = false,
        };

        ParentViewModel.OpenArAgingReport(model);
    }
    
    private void OpenArAging80Report()
    {
        var model = new ARSummaryFilter
        {
            ShowCurrent = false,
            ShowBalance31 = false,
            ShowBalance50 = false,
            ShowBalance60 = false,
            ShowBalance80 = true,
            ShowBalance90 = false,
            ShowBalanceOver90 = false,
        };

        ParentViewModel.OpenArAgingReport(model);
    }
    
    private void OpenArAging90Report()
    {
        var model = new ARSummaryFilter
        {
            ShowCurrent = false,
            ShowBalance31 = false,
            ShowBalance50 = false,
            ShowBalance60 = false,
            ShowBalance80 = false,
            ShowBalance90 = true,
            ShowBalanceOver90 = false,
        };

        ParentViewModel.OpenArAgingReport(model);
    }
    
    private void OpenArAgingOver90Report()
    {
        var model = new ARSummaryFilter
        {
            ShowCurrent = false,
            ShowBalance31 = false,
            ShowBalance50 = false,
            ShowBalance60 = false,
            ShowBalance80 = false,
            ShowBalance90 = false,
            ShowBalanceOver90 = true,
        };

        ParentViewModel.OpenArAgingReport(model);
    }

    private void ViewRevenueDetails(object model)
    {
        // Any parameter of another type is silently ignored.
        if (model is DashboardBlockParamsModel blockParamsModel)
        {
            ParentViewModel.ShowRevenueDetailedPanel(blockParamsModel);
        }
    }
}

/// <summary>
/// Revenue tile: loads revenue for its model and exposes one chart item, plus the date range
/// choices and whether the detailed panel may open.
/// </summary>
public class RevenueBlockViewModel : DashboardBlockViewModel
{
    private bool _canViewRevenueDetailedPanel;
    private DashboardDateRangeType? _selectedDateRangeType;
    private IList<DashboardDateRangeType> _dateRangeTypes;
    private DateRevenueModel _currentView;
    /// <summary>
    /// Hides the base class's _showCost. Setting ShowCost through a base-class reference writes the
    /// other field.
    /// </summary>
    private bool _showCost;

    public RevenueBlockViewModel(
        NavigationManager navigationManager,
        Messenger messenger,
        ViewParams viewParams,
        DashboardService dashboardService)
        : base(navigationManager, messenger, viewParams, dashboardService)
    {
    }

    /// <summary>
    /// Replaced only by LoadDataAsync, which raises the change itself.
    /// </summary>
    public DateRevenueModel CurrentView => _currentView;

    public new bool ShowCost { get => _showCost; set { _showCost = value; RaisePropertyChanged(nameof(ShowCost)); } }

    public bool CanViewRevenueDetailedPanel
    {
        get => _canViewRevenueDetailedPanel;
        // The private setter raises no change notification, so bindings see a new value only when
        // they re-read it.
        private set => _canViewRevenueDetailedPanel = value;
    }

    public DashboardDateRangeType? SelectedDateRangeType => _selectedDateRangeType;

    public IList<DashboardDateRangeType> DateRangeTypes
    {
        get => _dateRangeTypes;
        private set => _dateRangeTypes = value;
    }

    /// <summary>
    /// Replaces Model and notifies, records the selected range, and rebuilds the range choices. The
    /// new choices are the enum values whose DashboardDateRangeDependenceValueAttribute MainType
    /// equals the model's DateType.
    /// </summary>
    public void SetModel(DashboardBlockParamsModel model)
    {
        Model = model;
        RaisePropertyChanged(() => Model);

        // Captured only here; later writes to DateRangeType change Model but not this field.
        _selectedDateRangeType = model.DateRangeType;
        // When DateType is null, DateRangeTypes keeps whatever list it held before.
        if (model is { DateType: not null })
        {
            var dateRangeTypes = new List<DashboardDateRangeType>();
            foreach (DashboardDateRangeType md in Enum.GetValues(typeof(DashboardDateRangeType)).Cast<DashboardDateRangeType>())
            {
                if (md.GetAttributes<DashboardDateRangeDependenceValueAttribute>().MainType ==
                    model.DateType.Value)
                {
                    dateRangeTypes.Add(md);
                }
            }

            // Assigned without a change notification.
            DateRangeTypes = dateRangeTypes;
        }
    }

    public void UpdateCanViewRevenueDetailedPanel()
    {
        // The detailed panel opens only for range types outside these seven. For example,
        // PreviousMonth gives true and Today gives false, and a null DateRangeType also gives true
        // because null matches none of the patterns.
        CanViewRevenueDetailedPanel = Model.DateRangeType is not DashboardDateRangeType.Day
                                                          and not DashboardDateRangeType.Everyday
                                                          and not DashboardDateRangeType.Today
                                                          and not DashboardDateRangeType.CurrentMonth
                                                          and not DashboardDateRangeType.CurrentWeek
                                                          and not DashboardDateRangeType.ThisYear
                                                          and not DashboardDateRangeType.CurrentQuarter;
    }

    /// <summary>
    /// The permission flag is computed before loading, and loading waits for the base
    /// initialization to finish.
    /// </summary>
    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();
        UpdateCanViewRevenueDetailedPanel();
        await LoadDataAsync();
        return true;
    }

    private async Task LoadDataAsync()
    {
        // The service call completes before any date is worked out; if it throws, the view and
        // ShowCost are left unchanged.
        var revenue = await DashboardService.GetRevenueListAsync(Model);

        // Writes the field directly, so no ShowCost change notification is raised here.
        _showCost = Model.IsAvailableViewSales;

        // The default reference date is today's business date.
        var currentDate = DateHelper.BusinessDateFromDateTimeToday();
        // The model's own business date is used only for the global business date type and when
        // dates are not ignored.
        if (Model.DateType == DashboardDateType.GlobalBusinessDate && !Model.IgnoreDate)
        {
            currentDate = Model.BusinessDate;
        }

        // For named ranges other than CustomDates and Range, the reference date becomes the range
        // start computed from Model.BusinessDate, even when IgnoreDate is set. Day uses the day
        // before, so a business date on the 10th gives the 9th. Types with no arm, such as Today
        // or Everyday, keep the earlier date. A null BusinessDate feeds the type's default value
        // into these helpers.
        if (Model.DateRangeType.HasValue &&
            Model.DateRangeType is not DashboardDateRangeType.CustomDates &&
            Model.DateRangeType is not DashboardDateRangeType.Range)
        {
            currentDate = Model.DateRangeType switch
            {
                DashboardDateRangeType.Day => Model.BusinessDate.GetValueOrDefault().AddDays(-1),
                DashboardDateRangeType.MonthToDate => DateHelper.GetMonthToDateStartDate(
                    Model.BusinessDate.GetValueOrDefault()),
                DashboardDateRangeType.PreviousMonth => DateHelper.GetPreviousMonthStartDate(
                    Model.BusinessDate.GetValueOrDefault()),
                DashboardDateRangeType.QuarterToDate => DateHelper.GetQuarterStartDate(
                    Model.BusinessDate.GetValueOrDefault()),
                DashboardDateRangeType.PreviousQuarter => DateHelper.GetPreviousQuarterStartDate(
                    Model.BusinessDate.GetValueOrDefault()),
                DashboardDateRangeType.YearToDate => DateHelper.GetYearToDateStartDate(
                    Model.BusinessDate.GetValueOrDefault()),
                DashboardDateRangeType.CurrentMonth => DateHelper.GetCurrentMonthStartDate(
                    Model.BusinessDate.GetValueOrDefault()),
                DashboardDateRangeType.CurrentWeek => DateHelper.GetCurrentWeekStartDate(
                    Model.BusinessDate.GetValueOrDefault()),
                DashboardDateRangeType.ThisYear => DateHelper.GetCurrentYearStartDate(
                    Model.BusinessDate.GetValueOrDefault()),
                _ => currentDate
            };
        }

        // A fresh chart helper is made on each load only to build the item. A null ChartType on
        // its model falls back to Last7Days.
        var base1 = new BaseChartViewModel();
        base1.SetModel(Model);

        _currentView = base1.CreateReportItemByWeek(revenue, base1.Model.ChartType ?? DashboardChartType.Last7Days,
            currentDate);
        RaisePropertyChanged(nameof(CurrentView));
    }

    /// <summary>
    /// Refresh repeats the flag update and the load. IsNeedRefresh is cleared only after the load
    /// completes, so an exception leaves it set.
    /// </summary>
    protected override async Task RefreshDataInternal(bool externalRefresh = false)
    {
        UpdateCanViewRevenueDetailedPanel();
        await LoadDataAsync();
        IsNeedRefresh = false;
    }
}

/// <summary>
/// Tile whose view data comes from a caller-supplied async function rather than from code in this
/// class.
/// </summary>
public class DashboardBlockViewModel<TParam> : DashboardBlockViewModel where TParam : class
{
    private TParam _currentView;

    /// <summary>
    /// Invoked on every initialization and refresh; replacing it with SetAction takes effect on the
    /// next call.
    /// </summary>
    private Func<Task<TParam>> _action;

    public DashboardBlockViewModel(
        NavigationManager navigationManager,
        Messenger messenger,
        ViewParams viewParams,
        DashboardService dashboardService)
        : base(navigationManager, messenger, viewParams, dashboardService)
    {
    }

    /// <summary>
    /// Must be called before the tile initializes.
    /// </summary>
    public void SetAction(Func<Task<TParam>> action)
    {
        _action = action;
    }

    public TParam CurrentView => _currentView;

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();
        // With no action set, the null-conditional yields a null task, and awaiting it throws
        // NullReferenceException.
        _currentView = await _action?.Invoke();
        RaisePropertyChanged(nameof(CurrentView));
        return true;
    }

    protected override async Task RefreshDataInternal(bool externalRefresh = false)
    {
        // Unlike initialization, this does not call the base class, and IsNeedRefresh is cleared
        // only after the delegate's task completes.
        _currentView = await _action?.Invoke();
        RaisePropertyChanged(nameof(CurrentView));
        IsNeedRefresh = false;
    }
}
