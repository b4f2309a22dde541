/*
 * Main report checker. It builds one tab per reference report, each listing the other report types
 * as selectable items, and compares the selected items against the tab's reference over a date
 * range. Compare resets the items of the selected tab and starts the run on the hub. Results
 * arrive as ReportCheckerGeneratedNewReport messages, and MapReport writes each one into the
 * matching item. Items open their result in the shared detail panel through ShowDetails, and that
 * panel can open the day-by-day dialog using this view model's DateRange. Tabs are built in
 * InitializeInternal, so SelectedReportTab is null before initialization.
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
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace OMS.ViewModels.Reports.ReportChecker;

public partial class ReportCheckerViewModel : EditViewModel
{
    #region Fields

    private readonly ReportDataSourceService _service;
    private readonly IReportCheckerHub _reportCheckerHub;

    private DateRange _dateRange;
    /// <summary>
    /// Token source for the current run; each Compare makes a new one and CancelCompare cancels it.
    /// </summary>
    private CancellationTokenSource _cts;
    private List<ReportCheckerTabViewModel> _reportTabs;
    private ReportCheckerTabViewModel _selectedReportTab;

    #endregion

    #region Ctor

    public ReportCheckerViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, ReportDataSourceService service, ReportCheckerItemDetailedPanelViewModel reportCheckerItemDetailedPanelViewModel, IReportCheckerHub reportCheckerHub)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _service = service;
        _reportCheckerHub = reportCheckerHub;
        ItemDetailedPanel = reportCheckerItemDetailedPanelViewModel;
        // Set so the panel's day-by-day dialog can read DateRange from this view model.
        ItemDetailedPanel.ParentViewModel = this;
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

    public List<ReportCheckerTabViewModel> ReportTabs => _reportTabs;
    /// <summary>
    /// Setting goes through TabSelectionChanged, which raises no property change for
    /// SelectedReportTab.
    /// </summary>
    public ReportCheckerTabViewModel SelectedReportTab { get => _selectedReportTab; set => TabSelectionChanged(value); }

    #endregion

    #region Methods

    public void ShowDetails(ReportCheckerItemDetailedPanelModel model)
    {
        ItemDetailedPanel.Show(model);
    }

    public void TabSelectionChanged(ReportCheckerTabViewModel selectedTab)
    {
        // Tabs are matched by their Tab value, not by reference; the chosen tab's own
        // IsTabSelected is left as it is.
        foreach (var item in ReportTabs.Where(x => x.Tab != selectedTab.Tab))
        {
            item.IsTabSelected = false;
        }

        _selectedReportTab = selectedTab;
    }

    #region Overrides
    protected override Task<bool> InitializeInternal()
    {
        // Tabs are built, and the first one selected, before base initialization runs.
        PreInitTabViewModels();

        // The default range runs from four months ago to two months ago, with both ends keeping
        // the current time of day; it is written to the field, so no change notification is
        // raised.
        _dateRange = new(DateTime.Now.AddMonths(-4), DateTime.Now.AddMonths(-2));

        return base.InitializeInternal();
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

    protected override void AttachEvents()
    {
        base.AttachEvents();

        Messenger.Register(OMS.Utils.Helpers.Messenger.EventMessageTypes.ReportCheckerGeneratedNewReport, (ReportCheckerComparisonResponseDto item) =>
        {
            MapReport(item);
        }, this);
    }
    #endregion

    private async Task CancelCompare()
    {
        // Only cancels the token; items already marked as compared keep their results.
        if (_cts != null)
            _cts.Cancel();

        await Task.CompletedTask;
    }

    private bool CanCompare()
    {
        // Same rule as the day-by-day view: both ends of the range must be set and nothing may be
        // loading.
        if (DateRange != null && DateRange.StartDate.HasValue && DateRange.EndDate.HasValue && !IsDataLoading)
            return true;
        return false;
    }

    private async Task Compare()
    {
        try
        {
            // Any run still going is cancelled before the new token is made.
            _cts?.Cancel();
            _cts = new CancellationTokenSource();
            // Only the types of selected items are sent to the hub.
            var selectedReports = SelectedReportTab.Reports.Where(x => x.Selected).Select(x => x.ReportType).ToList();

            // Every item in the tab is reset, including unselected ones, so results from an
            // earlier run are cleared for all of them.
            foreach (var report in SelectedReportTab.Reports)
                report.CleanDetailsData();

            // MapReport matches the results back to items by their actual report type.
            await _reportCheckerHub.StartReportChecker(SelectedReportTab.ReferenceReportType, selectedReports, _dateRange, _cts.Token);
        }
        catch (Exception ex)
        {

        }
        finally
        {
            // Runs on success, cancellation and error alike.
            RefreshData();
        }
    }

    /// <summary>
    /// One tab per tab name; each tab compares every other report type against its reference report type.
    /// The first tab starts selected.
    /// </summary>
    private void PreInitTabViewModels()
    {
        _reportTabs = new List<ReportCheckerTabViewModel>
        {
            PreInitTabViewModel(ReportCheckerTabNames.SoSales, ReportCheckerTypes.DailySalesOrderSummaryReport),
            PreInitTabViewModel(ReportCheckerTabNames.InvoiceSales, ReportCheckerTypes.SalesTransactions)
        };

        // The first tab is marked selected directly, because TabSelectionChanged only clears the
        // flag on the other tabs.
        _reportTabs[0].IsTabSelected = true;
        TabSelectionChanged(_reportTabs[0]);
    }

    private ReportCheckerTabViewModel PreInitTabViewModel(ReportCheckerTabNames tab, ReportCheckerTypes referenceReportType)
    {
        // Initialize runs after ParentViewModel is set but before Tab, ReferenceReportType and
        // Reports are assigned.
        var tabViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ReportCheckerTabViewModel>();

        tabViewModel.ParentViewModel = this;
        tabViewModel.Initialize();

        tabViewModel.Tab = tab;
        tabViewModel.ReferenceReportType = referenceReportType;
        // Items cover every ReportCheckerTypes value except Default and the reference; in the
        // SoSales tab, for example, SalesTransactions is listed but DailySalesOrderSummaryReport
        // is not.
        tabViewModel.Reports = new System.Collections.ObjectModel.ObservableCollection<ReportCheckerItemViewModel>(
            Enum.GetValues<ReportCheckerTypes>()
                .Where(x => x != ReportCheckerTypes.Default && x != referenceReportType)
                .Select(x => PreInitItemViewModels(x, tabViewModel)));
        // Called after the items exist, so SelectAll starts true, since every item is created
        // selected.
        tabViewModel.SelectionChanged();

        return tabViewModel;
    }

    private ReportCheckerItemViewModel PreInitItemViewModels(ReportCheckerTypes src, ReportCheckerTabViewModel parentTab)
    {
        var itemViewModel = DependencyLocatorBase.DependencyContainer.Resolve<ReportCheckerItemViewModel>();

        itemViewModel.ParentViewModel = parentTab;
        itemViewModel.Initialize();

        itemViewModel.ActualReportName = src.GetEnumDescription();
        itemViewModel.ReportType = src;
        // Every item starts selected; SetSelection notifies Selected but does not update the tab's
        // SelectAll.
        itemViewModel.SetSelection(true);

        return itemViewModel;
    }

    /// <summary>
    /// The result is matched to an item by the actual report type. It is dropped if the tab has
    /// changed or the type is not in the tab. A report is good unless at least one field is
    /// NotEqual, a different rule from the day-by-day rows.
    /// </summary>
    private void MapReport(ReportCheckerComparisonResponseDto src)
    {
        var item = SelectedReportTab?.Reports.FirstOrDefault(s => s.ReportType == src.Actual.ReportType);

        if (item is null)
            return;

        item.DetailsModel = new ReportCheckerItemDetailedPanelModel { ActualReportType = src.Actual.ReportType, ExpectedReportType = src.Expected.ReportType, Fields = src.Fields };
        // Any status other than NotEqual counts as good; for example, three fields with one
        // NotEqual give false, and an empty list gives true.
        item.IsGood = src.Fields.All(s => s.Status != ComparisonResultStatus.NotEqual);
        // IsCompared and IsGood each raise their own change notification; DetailsModel raises
        // none.
        item.IsCompared = true;

        RefreshData();
    }
    #endregion
}
