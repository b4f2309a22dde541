/*
 * Shows revenue split into periods for one dashboard block, opened with DashboardBlockParamsModel.
 * InitData takes the block's date range type, derives DateType from its
 * DashboardDateRangeDependenceValueAttribute, fills the period count choices and a default,
 * narrows the selectable range types and then runs Search. Search and ExportExcel both send Model
 * and SelectedPeriod to a service, one for grid rows and one for an Excel stream. Clicking a
 * period row opens the sales-by-customer summary with a filter built from Model and that period's
 * dates.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Models.Shared.Dashboard;
using OMS.Models.Shared.Dashboard.BlockModels;
using OMS.Models.Shared.Filter.Reports.SalesByReports;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Reports.Client.Services;
using OMS.Shared.Common;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dashboard;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
namespace OMS.ViewModels.Dashboard.DetailedPanels;

public class DashboardRevenueDetailedPanelViewModel : DetailedPanelViewModel
{
    private readonly DashboardService _dashboardService;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly ReportDataSourceService _reportDataSourceService;
    private readonly DialogHelper _dialogHelper;

    public DashboardRevenueDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager,
        Messenger messenger, DashboardService dashboardService, NavigationExplorer navigationExplorer,
        ReportDataSourceService reportDataSourceService, DialogHelper dialogHelper) : base(validationManager, viewParams,
        navigationManager, messenger)
    {
        _dashboardService = dashboardService;
        _navigationExplorer = navigationExplorer;
        _reportDataSourceService = reportDataSourceService;
        _dialogHelper = dialogHelper;
    }

    #region Commands
    public SimpleAsyncDelegateCommand SearchCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => SearchCommand, Search);
    public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand<SimpleAsyncDelegateCommand>(() => ExportExcelCommand, ExportExcel);
    public DelegateCommand OpenDetailReportCommand => GetCommand<DelegateCommand, DateRevenueByPeriodModel>(() => OpenDetailReportCommand,
        OpenDetailReport);
    #endregion

    #region Init
    protected override async Task InitData(object param)
    {
        // Any other parameter leaves the panel without data and without a search.
        if (param is not DashboardBlockParamsModel blockParams)
        {
            return;
        }

        Model = blockParams;
        var dateRangeType = blockParams.DateRangeType;
        DateType = dateRangeType.GetAttributes<DashboardDateRangeDependenceValueAttribute>().MainType;
        SelectedDateRangeType = dateRangeType;

        InitPeriodList();
        // PeriodsList is an auto-property with no notification, so it is raised by hand;
        // SelectedPeriod is set afterwards so the default is chosen once the list exists.
        RaisePropertyChanged(() => PeriodsList);
        SelectedPeriod = DefaultPeriod;

        // Collects every enum value whose attribute has the same MainType as the block's, then
        // drops the values listed below.
        var possibleDateRangeTypes = new List<DashboardDateRangeType>();
        foreach (DashboardDateRangeType val in Enum.GetValues(typeof(DashboardDateRangeType)).Cast<DashboardDateRangeType>())
        {
            if (val.GetAttributes<DashboardDateRangeDependenceValueAttribute>().MainType == DateType)
            {
                possibleDateRangeTypes.Add(val);
            }
        }

        possibleDateRangeTypes = possibleDateRangeTypes.Where(x => x is not
            (DashboardDateRangeType.MtdVsPrevYear or DashboardDateRangeType.Ttm or DashboardDateRangeType.TtmLy
            or DashboardDateRangeType.MonthlyYtdVsPrevYear or DashboardDateRangeType.WeeklyMtdVsPrevYear
            or DashboardDateRangeType.YtdVsPrevYear or DashboardDateRangeType.DailyMtdVsPrevYear)).ToList();
        DateRangeTypes = possibleDateRangeTypes;

        await Search();
    }

    /// <summary>
    /// Resets only the selected range type; the rest is replaced on the next InitData.
    /// </summary>
    protected override void ClearDataInternal()
    {
        SelectedDateRangeType = null;
    }
    #endregion

    #region Props
    public DashboardDateType DateType { get; private set; }
    public IList<DashboardDateRangeType> DateRangeTypes { get; private set; }
    public DashboardDateRangeType? SelectedDateRangeType { get; private set; }

    public IList<int> PeriodsList { get; private set; }
    private int _selectedPeriod;
    /// <summary>
    /// The number of periods the panel asks for; Search applies a new pick.
    /// </summary>
    public int SelectedPeriod { get => _selectedPeriod; set { _selectedPeriod = value; RaisePropertyChanged(() => SelectedPeriod); } }
    public int DefaultPeriod { get; private set; }
    /// <summary>
    /// ParentCustomerId and the two invoice flags are used only in OpenDetailReport's filter, not
    /// in Search or ExportExcel.
    /// </summary>
    public long? ParentCustomerId { get; set; }
    public bool IncludeProformaInvoices { get; set; }
    public bool ExcludeInReviewInvoices { get; set; }
    public DashboardBlockParamsModel Model { get; set; }

    private ObservableRangeCollection<DateRevenueByPeriodModel> _items;
    /// <summary>
    /// Has no setter, so Search replaces the backing field and raises the change itself.
    /// </summary>
    public ObservableRangeCollection<DateRevenueByPeriodModel> Items => _items;
    #endregion

    #region Methods
    private async Task Search()
    {
        var res = await _dashboardService.LoadRevenueBlockInfoDetail(Model, SelectedPeriod);

        _items = new ObservableRangeCollection<DateRevenueByPeriodModel>(res);
        RaisePropertyChanged(() => Items);
    }

    private async Task ExportExcel()
    {
        // Cancelling the dialog ends the export before any report is requested.
        var saveFileDialog = new SaveFileDialog { Filter = "Excel files |*.xlsx" };
        if (saveFileDialog.ShowDialog() != true)
        {
            return;
        }

        var stream = await _reportDataSourceService.BuildRevenueBlockInfoDetailExcelReport(Model, SelectedPeriod);
        // A null stream returns before the FileStream is opened, so no file is created.
        if (stream is null)
        {
            return;
        }

        await using (stream)
        await using (var fs = new FileStream(saveFileDialog.FileName, FileMode.Create))
        {
            await stream.CopyToAsync(fs);
        }
    }

    /// <summary>
    /// Sets the choices and default for the period count per DateType; a type not listed leaves
    /// both unchanged, so on first init PeriodsList stays null and DefaultPeriod 0.
    /// </summary>
    private void InitPeriodList()
    {
        switch (DateType)
        {
            case DashboardDateType.Day:
                PeriodsList = Enumerable.Range(1, 60).ToList();
                // Day count from the same date a month back to now: on the 15th of a 31-day month
                // it is 30, and on the 31st of a month after a non-leap February it is 31, since
                // AddMonths clamps to the 28th.
                int days = (DateTime.Now - DateTime.Now.AddMonths(-1)).Days;
                DefaultPeriod = days;
                break;

            case DashboardDateType.Week:
                PeriodsList = Enumerable.Range(1, 31).ToList();
                DefaultPeriod = 4;
                break;

            case DashboardDateType.Month:
                PeriodsList = Enumerable.Range(1, 24).ToList();
                DefaultPeriod = 12;
                break;

            case DashboardDateType.PeriodsInWeekFromBeginningMonth:
                PeriodsList = Enumerable.Range(1, 8).ToList();
                DefaultPeriod = 4;
                break;

            case DashboardDateType.QuarterByDate:
                PeriodsList = Enumerable.Range(1, 5).ToList();
                DefaultPeriod = 5;
                break;

            case DashboardDateType.Year:
                PeriodsList = Enumerable.Range(1, 5).ToList();
                DefaultPeriod = 3;
                break;

            default:
                break;
        }
    }

    private void OpenDetailReport(DateRevenueByPeriodModel model)
    {
        var from = model.FirstDayInPeriod.Date;
        // Extends the range to 23:59:59 on the period's last day, so that whole day is included.
        var to = model.LastDayInPeriod.Date.AddDays(1).AddSeconds(-1);

        // ViewParams are filled before ShowSalesByCustomerSummary so they are in place when the
        // summary view is opened.
        ViewParams["CustomerId"] = ParentCustomerId;
        ViewParams["InputFilterParams"] = new CustomerSalesRepSummaryFilter
        {
            DateFrom = from,
            DateTo = to,
            WarehouseIds = Model.WarehouseIds,
            CustomerTypesIds = Model.CustomerTypeIds,
            SalesRepIds = Model.SalesRepIds,
            AltSalesRepIds = Model.AltSalesRepIds,
            HideExcludeItems = Model.HideExcludeItems,
            ExcludeProforma = !IncludeProformaInvoices,
            ExcludeInReview = ExcludeInReviewInvoices
        };
        _navigationExplorer.ShowSalesByCustomerSummary();
    }
    #endregion
}
