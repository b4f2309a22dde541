/*
 * Compares two report types over a date range, day by day, and lists one row per result as results
 * arrive. InitViewParamsInternal reads the input from the ViewParams entries "InputModel" and
 * "InputParameter". Compare starts the run on the hub with a fresh cancellation token. Each result
 * then comes back as a ReportCheckerGeneratedNewDayByDayReport message, and MapReport turns it
 * into a row. A row's ShowDetails calls back into ShowDetails here, which shows that result in the
 * owned detail panel. Destroying this view model also destroys that panel.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Reports.ReportChecker;
using OMS.Remote.Hubs.Interfaces;
using OMS.Reports.Client.Services;
using OMS.Shared.Common;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums.Reports.ReportChecker;
using OMS.Shared.Common.Extensions;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Reports.ReportChecker.DetailedPanels;
using OMS.ViewModels.Reports.ReportChecker.Models;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace OMS.ViewModels.Reports.ReportChecker;

public class ReportCheckerCompareDayByDayViewModel : EditViewModel
{
    #region Fields

    /// <summary>
    /// Token source for the run in progress; Compare replaces it each time and CancelCompare
    /// cancels it.
    /// </summary>
    private CancellationTokenSource _cts;

    private readonly ReportDataSourceService _service;
    private readonly IReportCheckerHub _reportCheckerHub;

    private DateRange _dateRange;
    private ReportCheckerTypes _actualReportType;
    private string _actualReportName;
    private ReportCheckerTypes _expectedReportType;
    private string _expectedReportName;
    private bool _showOnlyFailed;

    /// <summary>
    /// Rows that MapReport appends as results arrive; Compare clears the list at the start of each
    /// run.
    /// </summary>
    private ObservableCollection<ReportCheckerCompareDayByDayItemViewModel> _dayByDayDetails = new();
    #endregion

    #region Ctor

    public ReportCheckerCompareDayByDayViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, ReportDataSourceService service, IReportCheckerHub reportCheckerHub, ReportCheckerItemDetailedPanelViewModel reportCheckerItemDetailedPanelViewModel)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _service = service;
        _reportCheckerHub = reportCheckerHub;
        // The injected panel is initialized here and destroyed in DestroyInternal; unlike the main
        // checker, this view model does not set the panel's ParentViewModel.
        ItemDetailedPanel = reportCheckerItemDetailedPanelViewModel;
        ItemDetailedPanel.Initialize();
    }

    #endregion

    #region Commands

    public SimpleAsyncDelegateCommand CompareCommand => GetAsyncCommand(() => CompareCommand, Compare, CanCompare);

    public SimpleAsyncDelegateCommand CancelCompareCommand => GetAsyncCommand(() => CancelCompareCommand, CancelCompare);

    #endregion

    #region Properties

    public ReportCheckerItemDetailedPanelViewModel ItemDetailedPanel { get; set; }

    public DateRange DateRange { get => _dateRange; set => SetProperty(() => DateRange, ref _dateRange, value); }

    public ReportCheckerTypes ActualReportType => _actualReportType;
    public string ActualReportName => _actualReportName;

    public ReportCheckerTypes ExpectedReportType => _expectedReportType;
    public string ExpectedReportName => _expectedReportName;

    public bool ShowOnlyFailed => _showOnlyFailed;

    public ObservableCollection<ReportCheckerCompareDayByDayItemViewModel> DayByDayDetails => _dayByDayDetails;

    #endregion

    #region Methods

    public void ShowDetails(ReportCheckerItemDetailedPanelModel model)
    {
        ItemDetailedPanel.Show(model);
    }

    #region Overrides

    protected override void InitViewParamsInternal()
    {
        var model = ViewParams.Get<ReportCheckerItemDetailedPanelModel>("InputModel");

        var dateRange = ViewParams.Get<DateRange>("InputParameter");

        // If either entry is missing, the range and report types keep their defaults, and
        // CanCompare stays false while DateRange is null.
        if (model is null || dateRange is null)
            return;

        // Start and end are copied into a new range, so editing the range here does not change the
        // caller's range object.
        _dateRange = new()
        {
            StartDate = dateRange.StartDate,
            EndDate = dateRange.EndDate
        };

        _actualReportType = model.ActualReportType;
        _actualReportName = model.ActualReportType.GetEnumDescription();
        _expectedReportType = model.ExpectedReportType;
        _expectedReportName = model.ExpectedReportType.GetEnumDescription();
    }

    #endregion

    /// <summary>
    /// Needs both ends of the range and no load in progress; a range with StartDate set and EndDate
    /// null keeps the command disabled.
    /// </summary>
    private bool CanCompare()
    {
        if (DateRange != null && DateRange.StartDate.HasValue && DateRange.EndDate.HasValue && !IsDataLoading)
            return true;
        return false;
    }

    private async Task Compare()
    {
        try
        {
            // Cancels any earlier run still going before the new token is made, so at most one
            // token is live at a time.
            _cts?.Cancel();
            _cts = new CancellationTokenSource();
            // Rows are cleared before the hub call, so results from the new run start on an empty
            // list.
            _dayByDayDetails.Clear();
            // Nothing is read from this call's result; rows come only from the messenger handler
            // registered in AttachEvents.
            await _reportCheckerHub.StartReportCheckerCompareDayByDay(ActualReportType, ExpectedReportType, _dateRange, _cts.Token);
        }
        catch (Exception ex)
        {
        }
        finally
        {
            // Runs whether the call finished, was cancelled or threw, so the view is refreshed in
            // every case.
            RefreshData();
        }
    }

    /// <summary>
    /// Cancels the current token only; rows already added stay in the list.
    /// </summary>
    private async Task CancelCompare()
    {
        if (_cts != null)
            _cts.Cancel();

        await Task.CompletedTask;
    }

    protected override void AttachEvents()
    {
        base.AttachEvents();

        // Every message of this type is mapped into a row while this view model is registered,
        // whichever run produced it.
        Messenger.Register(OMS.Utils.Helpers.Messenger.EventMessageTypes.ReportCheckerGeneratedNewDayByDayReport, (ReportCheckerComparisonResponseDto item) =>
        {
            MapReport(item);
        }, this);
    }

    protected override void DestroyInternal()
    {
        base.DestroyInternal();

        if (ItemDetailedPanel != null)
        {
            ItemDetailedPanel.Destroy();
            ItemDetailedPanel = null;
        }
    }

    private void MapReport(ReportCheckerComparisonResponseDto item)
    {
        // Each row is resolved from the container and initialized before it is added, and it keeps
        // a weak reference back to this view model for ShowDetails.
        var itemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ReportCheckerCompareDayByDayItemViewModel>();

        // Date is null when the result has no Actual part.
        itemViewModel.Date = item.Actual?.DateFrom;
        // A day is good only when every field reports IsGood; an empty Fields list counts as good,
        // because All returns true when there are no elements.
        itemViewModel.IsGood = item.Fields.All(x => x.IsGood());
        itemViewModel.Fields = item.Fields;
        itemViewModel.ParentViewModel = this;

        itemViewModel.Initialize();

        _dayByDayDetails.Add(itemViewModel);

        RefreshData();
    }

    #endregion
}
