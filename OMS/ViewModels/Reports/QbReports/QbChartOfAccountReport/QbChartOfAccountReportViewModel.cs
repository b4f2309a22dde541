/*
 * Drives the chart-of-accounts sync report screen. ApplySearchParams copies the filter fields
 * bound in the view into Filter, and search results become row view models that hold this screen
 * as their parent. Row selection feeds SelectAll through SelectionChanged and enables ReSync.
 * ReSync sends the selected account ids after an admin verification check and then searches again.
 * The account-type picker loads types page by page, and the Excel export streams the report built
 * from the same Filter into a file the user picks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Core.Managers;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Filter.Reports.QuickBooks;
using OMS.Models.Shared.Reports.QuickBooks;
using OMS.Reports.Client.Services;
using OMS.Remote.Services.ChartOfAccount;
using OMS.Resources;
using OMS.Utils;
using OMS.Domain.Extensions;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Reports.QbReports.DetailedPanels;

namespace OMS.ViewModels.Reports.QbReports.QbChartOfAccountReport;
using Dictionary = OMS.Resources.Dictionary;

public partial class QbChartOfAccountReportViewModel : ListViewModel<QbChartOfAccountReportListDto, QbChartOfAccountReportFilter, QbChartOfAccountItemViewModel>
{
    /// <summary>
    /// Used only by the Excel export. The constructor's other ReportDataSourceService argument,
    /// service, goes to the base class.
    /// </summary>
    private readonly ReportDataSourceService _reportService;
    private readonly ChartOfAccountService _chartOfAccountService;
    private readonly DialogHelper _dialogHelper;
    private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
    private readonly SyncEntityManager _syncEntityManager;
    /// <summary>
    /// Backing value for the SelectAll checkbox. SelectionChanged and ClearFilter write it
    /// directly, so the setter's loop over every row does not run.
    /// </summary>
    private bool _selectAll;
    private ChartOfAccountTypeDto _selectedType;
    private ObservableRangeCollection<ChartOfAccountTypeDto> _types;
    private string _name;
    private bool _viewNotSynced;
    private bool _showNeedReSync;

    public QbChartOfAccountReportViewModel(ViewParams viewParams,
        ReportDataSourceService service,
        NavigationManager navigationManager,
        Messenger messenger,
        ReportDataSourceService reportService,
        ChartOfAccountService chartOfAccountService,
        ColumnSelectorViewModel columnSelector,
        DialogHelper dialogHelper,
        ICheckAdminVerificationManager checkAdminVerificationManager,
        SyncEntityManager syncEntityManager,
        QbLogExceptionDetailedPanelViewModel qbLogExceptionDetailedPanel) : base(viewParams, service, navigationManager, messenger)
    {
        ColumnSelector = columnSelector;
        _reportService = reportService;
        _chartOfAccountService = chartOfAccountService;
        _dialogHelper = dialogHelper;
        _checkAdminVerificationManager = checkAdminVerificationManager;
        _syncEntityManager = syncEntityManager;
        QbLogExceptionDetailedPanel = qbLogExceptionDetailedPanel;
    }

    public QbLogExceptionDetailedPanelViewModel QbLogExceptionDetailedPanel { get; set; }

    public AsyncDelegateCommand<SearchFilterModel> SearchTypesByNameCommand =>
        GetAsyncCommand(() => SearchTypesByNameCommand, SearchTypesByName);
    public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);
    public SimpleAsyncDelegateCommand ReSyncCommand => GetAsyncCommand(() => ReSyncCommand, ReSync, CanReSync);
    public DelegateCommand ShowLogExceptionDetailedPanelCommand => GetCommand(() => ShowLogExceptionDetailedPanelCommand, ShowLogExceptionDetailedPanel, CanShowLogExceptionDetailedPanel);

    //Binding
    public bool SelectAll
    {
        get => _selectAll;
        set
        {
            _selectAll = value;
            // Pushes the new state into every row. RaiseCanExecuteChanged then lets ReSync
            // re-check CanReSync against the new selection.
            foreach (var item in Items)
                item.SetSelection(value);
            RaisePropertyChanged(() => SelectAll);
            RaiseCanExecuteChanged();
        }
    }
    public string Name
    {
        get => _name;
        set
        {
            _name = value;
            RaisePropertyChanged(() => Name);
        }
    }
    public bool ViewNotSynced
    {
        get => _viewNotSynced;
        set
        {
            _viewNotSynced = value;
            RaisePropertyChanged(() => ViewNotSynced);
        }
    }
    public bool ShowNeedReSync
    {
        get => _showNeedReSync;
        set
        {
            _showNeedReSync = value;
            RaisePropertyChanged(() => ShowNeedReSync);
        }
    }
    public ObservableRangeCollection<ChartOfAccountTypeDto> Types
    {
        get => _types;
        set
        {
            _types = value;
            RaisePropertyChanged(() => Types);
        }
    }
    public ChartOfAccountTypeDto SelectedType
    {
        get => _selectedType;
        set
        {
            _selectedType = value;
            RaisePropertyChanged(() => SelectedType);
        }
    }
    public override string NoItemsMessage => Dictionary.l_ChartOfAccountsNotFound;
    public override async Task Initialize()
    {
        await QbLogExceptionDetailedPanel.Initialize();
        await base.Initialize();
    }

    /// <summary>
    /// A new Guid per call means no two opened screens share a hash id, even when their ViewParams
    /// are identical.
    /// </summary>
    public override object GetHashId(ViewParams viewParams)
    {
        return Guid.NewGuid();
    }
    public void SelectionChanged()
    {
        // All returns true on an empty Items, so with no rows SelectAll reads as checked. One
        // unselected row out of three makes it false.
        _selectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll);
        RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Registers five columns, all visible by default, under the key QbChartOfAccountReportColumns.
    /// It returns whatever ColumnSelector.Init reports.
    /// </summary>
    protected override async Task<bool> InitColumnPicker()
    {
        var items = new List<ColumnSelectorItemViewModel>();

        var item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        item.Map("Name", true);
        items.Add(item);

        item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        item.Map("Type", true);
        items.Add(item);

        item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        item.Map("Update Date", true);
        items.Add(item);

        item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        item.Map("Sync Status", true);
        items.Add(item);

        item = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        item.Map("NeedReSync", true);
        items.Add(item);

        return await ColumnSelector.Init(items, "QbChartOfAccountReportColumns", true);
    }

    protected override IEnumerable<QbChartOfAccountItemViewModel> MapSearchResultToItems(IEnumerable<QbChartOfAccountReportListDto> items)
    {
        // The projection is deferred, so each enumeration of the returned sequence resolves fresh
        // row view models. ParentViewModel is set before Model.
        return items.Select(x =>
        {
            var viewModel = DependencyLocatorBase.DependencyContainer.Resolve<QbChartOfAccountItemViewModel>();
            viewModel.ParentViewModel = this;
            viewModel.Model = x;
            return viewModel;
        });
    }

    /// <summary>
    /// A cleared type picker sends a null ChartOfAccountTypeId. The two checkboxes are copied as
    /// they are.
    /// </summary>
    protected override void ApplySearchParams()
    {
        Filter.Name = Name;
        Filter.ChartOfAccountTypeId = SelectedType?.Id;
        Filter.ViewNotSynced = ViewNotSynced;
        Filter.ShowNeedReSync = ShowNeedReSync;
    }
    protected override Task ClearFilter()
    {
        Name = null;
        SelectedType = null;
        ViewNotSynced = false;
        ShowNeedReSync = false;
        // Only the checkbox state is reset here; rows that are already selected keep their
        // Selected value.
        _selectAll = false;
        RaisePropertyChanged(() => SelectAll);
        return Task.CompletedTask;
    }
    protected override void DestroyInternal()
    {
        base.DestroyInternal();

        ColumnSelector?.Destroy();
        // The panel is destroyed and then dropped, so a second DestroyInternal finds it null and
        // skips it.
        if (QbLogExceptionDetailedPanel != null)
        {
            QbLogExceptionDetailedPanel.Destroy();
            QbLogExceptionDetailedPanel = null;
        }
    }

    private bool CanReSync()
    {
        return Items.Any(x => x.Selected);
    }
    private async Task ReSync()
    {
        // When MustValidateNow returns false, nothing is sent and the list is not reloaded.
        var mustValidate = await _checkAdminVerificationManager.MustValidateNow(Dictionary.l_QbReSync, Dictionary.l_QbReSyncInLongRunning);

        if (mustValidate)
        {
            // Rows without an Id are left out even when selected. Three selected rows, one with a
            // null Id, send two ids.
            var selectedItem = Items.Where(x => x.Selected && x.Id.HasValue).Select(x => x.Id.Value);

            var result = await _chartOfAccountService.ReSync(selectedItem);

            // Setting this raises CanExecuteChanged before the list reloads through Search.
            QueryCanExecuteStatus = false;
            await Search();
        }
    }
    private void ShowLogExceptionDetailedPanel()
    {
        // CanShowLogExceptionDetailedPanel stops this from running with no SelectedModel. The
        // panel receives the selected row's DTO Id.
        QbLogExceptionDetailedPanel.Show(SelectedModel.Model.Id);
    }

    private bool CanShowLogExceptionDetailedPanel()
    {
        return SelectedModel != null;
    }
    private async Task<bool> SearchTypesByName(SearchFilterModel filter)
    {
        var response = await _chartOfAccountService.SearchTypesByName(filter);
        // Materializes the response once, reusing it when it is already an array, so it is not
        // enumerated twice below.
        var result = response as ChartOfAccountTypeDto[] ?? response.ToArray();

        // A Skip of zero starts a new lookup and replaces Types. Any later page is appended to the
        // existing collection.
        if (filter.Skip == 0)
        {
            Types = new ObservableRangeCollection<ChartOfAccountTypeDto>(result);
        }
        else
        {
            Types.AddRange(result);
        }

        // An empty page returns false, for example a request with Skip 40 that finds nothing.
        return result.Any();
    }
    /// <summary>
    /// The report this screen shows.
    /// </summary>
    public QbReportModel Model { get; } = new QbReportModel { Report = QbReport.ChartOfAccounts };

    private bool _queryCanExecuteStatus;

    /// <summary>
    /// Setting it has the screen's commands check again whether they can run.
    /// </summary>
    public bool QueryCanExecuteStatus
    {
        get => _queryCanExecuteStatus;
        set
        {
            _queryCanExecuteStatus = value;
            RaiseCanExecuteChanged();
        }
    }

    /// <summary>
    /// The dialog suggests the report description as the file name and adds .xlsx. ShowDialog
    /// returns a nullable bool, so cancel or null ends here without requesting the report.
    /// </summary>
    private async Task ExportExcel()
    {
        var dialog = new SaveFileDialog
        {
            AddExtension = true,
            DefaultExt = ".xlsx",
            FileName = Model.Report.GetDescription()
        };

        if (dialog.ShowDialog() == true)
        {
            // The returned stream and the file stream are both disposed when the block ends.
            // FileMode.Create overwrites any existing file of that name.
            await using var stream = await _reportService.GetReport(Model.Report, dialog.FileName, "DataSources", Filter);

            await using (var fs = new System.IO.FileStream(dialog.FileName, System.IO.FileMode.Create))
                await stream.CopyToAsync(fs);
        }
    }
}
