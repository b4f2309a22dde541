/*
 * Backs a QuickBooks customer sync report list. Before each search it copies the customer,
 * not-synced and need-re-sync choices into the filter, and it turns each result DTO into a new
 * item view model that points back to this list. It keeps track of which rows are ticked, so that
 * re-sync and Excel export act only on those rows. Customer lookup fills a bindable collection
 * page by page. After a re-sync the list reloads and ticks the same rows again. Initialize sets up
 * the log-exception panel before the base initialization runs.
 */
using MireDex.Client.Attributes;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.Win32;
using OMS.Core.Managers;
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter.Reports.QuickBooks;
using OMS.Models.Shared.Reports.QuickBooks;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Interfaces;
using OMS.ViewModels.AdminVerification;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Reports.QbReports.DetailedPanels;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.Models.Shared.Settings;

using Microsoft.Extensions.DependencyInjection;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.Models.QuickBooks;
using OMS.Utils;

namespace OMS.ViewModels.Reports.QbReports.QbCustomerReport;

public partial class QbCustomerReportListViewModel :
    ListViewModel<QbCustomerListDto,
        QbCustomerReportFilter,
        QbCustomerReportItemViewModel>
{
    private readonly CustomerService _customerService;
    private readonly ReportDataSourceService _reportService;
    private readonly DialogHelper _dialogHelper;
    private readonly SyncEntityManager _syncEntityManager;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;
    /// <summary>
    /// Has no setter. It is recomputed only in SelectionChanged and reset to false in ClearFilter,
    /// so SelectAll is read-only to the view.
    /// </summary>
    private bool _selectAll;
    private ObservableRangeCollection<CustomerShortDto> _customers;
    private bool _viewNotSynced;
    private CustomerShortDto _selectedCustomer;
    private bool _showCustomerDisplayNameOnCustomerList;
    private bool _showNeedReSync;

    /// <summary>
    /// Enabled only while at least one row is ticked. SelectionChanged raises CanExecuteChanged, so
    /// the command's state follows the ticks.
    /// </summary>
    public SimpleAsyncDelegateCommand ReSyncCommand => GetAsyncCommand(() => ReSyncCommand, ReSync, CanReSync);

    public QbCustomerReportListViewModel(ViewParams viewParams,
        ReportDataSourceService service,
        NavigationManager navigationManager,
        Messenger messenger,
        CustomerService customerService,
        ReportDataSourceService reportService,
        DialogHelper dialogHelper,
        SyncEntityManager syncEntityManager,
        ITransactionNavigationHelper transactionNavigationHelper,
        QbLogExceptionDetailedPanelViewModel qbLogExceptionDetailedPanelViewModel,
        ColumnSelectorViewModel columnSelector,
        CompanySettingsProvider companySettingsProvider,
        ICheckAdminVerificationManager checkAdminVerificationManager)
        : base(viewParams,
            service,
            navigationManager,
            messenger)
    {
        _customerService = customerService;
        _reportService = reportService;
        _dialogHelper = dialogHelper;
        _syncEntityManager = syncEntityManager;
        _transactionNavigationHelper = transactionNavigationHelper;
        _checkAdminVerificationManager = checkAdminVerificationManager;

        // Starts as true, so the first search includes not-synced records. ClearFilter resets it
        // to false, not to this starting value.
        _viewNotSynced = true;

        ColumnSelector = columnSelector;

        QbLogExceptionDetailedPanel = qbLogExceptionDetailedPanelViewModel;
        _companySettingsProvider = companySettingsProvider;
    }
    public AsyncDelegateCommand<SearchFilterModel> SearchCustomersByNameCommand => GetAsyncCommand(() => SearchCustomersByNameCommand, SearchCustomersByName);
    public DelegateCommand OpenCommand => GetCommand(() => OpenCommand, OpenSelectedItem);
    public DelegateCommand ShowLogExceptionDetailedPanelCommand => GetCommand(() => ShowLogExceptionDetailedPanelCommand, ShowLogExceptionDetailedPanel, CanShowLogExceptionDetailedPanel);
    public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);
    public override bool AutoLoadOnInit => false;

    public bool ShowCustomerDisplayNameOnCustomerList
    {
        get => _showCustomerDisplayNameOnCustomerList;
        set
        {
            _showCustomerDisplayNameOnCustomerList = value;
            RaisePropertyChanged(() => ShowCustomerDisplayNameOnCustomerList, false, true);
        }
    }

    public bool SelectAll => _selectAll;

    public bool ViewNotSynced
    {
        get => _viewNotSynced;
        set
        {
            _viewNotSynced = value;
            RaisePropertyChanged(() => ViewNotSynced, false, true);
        }
    }

    public bool ShowNeedReSync
    {
        get => _showNeedReSync;
        set
        {
            _showNeedReSync = value;
            RaisePropertyChanged(() => ShowNeedReSync, false, true);
        }
    }

    public CustomerShortDto SelectedCustomer
    {
        get => _selectedCustomer;
        set
        {
            _selectedCustomer = value;
            RaisePropertyChanged(() => SelectedCustomer, false, true);
        }
    }


    public ObservableRangeCollection<CustomerShortDto> Customers
    {
        get => _customers;
        set
        {
            _customers = value;
            RaisePropertyChanged(() => Customers, false, true);
        }
    }


    public QbLogExceptionDetailedPanelViewModel QbLogExceptionDetailedPanel { get; set; }

    public void SelectionChanged()
    {
        // All returns true on an empty sequence, so SelectAll reads true whenever Items is empty.
        _selectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll, false, true);

        // Re-evaluates command states such as CanReSync after the ticks change.
        this.RaiseCanExecuteChanged();
    }
    public override object GetHashId(
        ViewParams viewParams)
    {
        // Returns a fresh Guid on every call, so two calls never produce equal ids, even with the
        // same viewParams.
        return Guid.NewGuid();
    }

    public async override Task Initialize()
    {
        // The log panel is initialized first, so it is ready before the base initialization runs.
        await QbLogExceptionDetailedPanel.Initialize();
        await base.Initialize();
    }

    protected async override Task<bool> InitColumnPicker()
    {
        var displayableColumns = new List<ColumnSelectorItemViewModel>();

        var column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Name", true);
        displayableColumns.Add(column);

        column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Open Balance", true);
        displayableColumns.Add(column);

        column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Update Date", true);
        displayableColumns.Add(column);

        column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("Sync Status", true);
        displayableColumns.Add(column);

        column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
        column.Map("NeedReSync", true);
        displayableColumns.Add(column);

        // All five columns are passed as visible, together with the key string that names this
        // column set.
        return await ColumnSelector.Init(displayableColumns, "QbCustomerReportColumns");
    }

    protected async override Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();
        var companySettings = await _companySettingsProvider.Get();
        // Read once per initialization. A later change to the company setting only shows after the
        // list is initialized again.
        ShowCustomerDisplayNameOnCustomerList = companySettings.ShowCustomerDisplayNameOnCustomerList;

        return true;
    }

    protected override IEnumerable<QbCustomerReportItemViewModel> MapSearchResultToItems(IEnumerable<QbCustomerListDto> items)
    {
        // Select is deferred, so each enumeration of the result resolves new item instances and
        // does not reuse earlier ones.
        return items.Select(x =>
        {
            var item = DependencyContainer.Resolve<QbCustomerReportItemViewModel>();
            item.ParentViewModel = this;
            item.Model = x;

            return item;
        });
    }

    protected override void DestroyInternal()
    {
        base.DestroyInternal();

        ColumnSelector?.Destroy();

        if (QbLogExceptionDetailedPanel != null)
        {
            QbLogExceptionDetailedPanel.Destroy();
            QbLogExceptionDetailedPanel = null;
        }
    }

    protected override void ApplySearchParams()
    {
        // When no customer is chosen, CustomerId is sent as null.
        Filter.CustomerId = SelectedCustomer?.Id;
        Filter.ViewNotSynced = ViewNotSynced;
        Filter.ShowNeedReSync = ShowNeedReSync;
    }

    protected override Task ClearFilter()
    {
        // Only the view-model fields are reset here. The values reach Filter on the next
        // ApplySearchParams.
        ViewNotSynced = false;
        ShowNeedReSync = false;
        SelectedCustomer = null;
        _selectAll = false;
        RaisePropertyChanged(nameof(SelectAll), false, true);

        return Task.CompletedTask;
    }

    private async Task<bool> SearchCustomersByName(SearchFilterModel filter)
    {
        var items = await _customerService.SearchCustomersByName(filter, true, null, null, false, false, false, true, null);

        // Skip 0 marks the first page and replaces the collection. Later pages are appended
        // instead. For example, Skip 0 with 20 hits gives 20 entries, then Skip 20 adds the next
        // page to those.
        if (filter.Skip == 0)
        {
            Customers = new ObservableRangeCollection<CustomerShortDto>(items);
        }
        else
        {
            Customers.AddRange(items);
        }

        // Returns false when a page comes back empty, which tells the caller there is nothing more
        // to fetch.
        return items.Any();
    }


    private void OpenSelectedItem()
    {
        // Uses the focused row (SelectedModel), not the ticked rows, and opens the transaction by
        // the model's type and id.
        if (SelectedModel == null)
        {
            return;
        }
        _transactionNavigationHelper.OpenTransaction(SelectedModel.Model.Type, SelectedModel.Model.Id);
    }


    private bool CanShowLogExceptionDetailedPanel()
    {
        // Depends on the focused row rather than the ticks, so the panel command can be enabled
        // while nothing is ticked.
        return SelectedModel != null;
    }

    /// <summary>
    /// Nothing happens when no row is selected. Otherwise the ticked rows are re-synced and the
    /// list reloads with the current selection kept.
    /// </summary>
    private async Task ReSync()
    {
        // The ids only test whether anything is ticked. The re-sync list is built again from the
        // ticked rows' models, cast to ISyncEntityModel.
        var ids = Items.Where(x => x.Selected).Select(x => x.Id).ToList();
        if (ids.Any())
        {
            await _syncEntityManager.ReSync(Items.Where(x => x.Selected).Select(x => (ISyncEntityModel)x.Model).ToList());
            // Reloads after the re-sync so the new sync statuses appear, while the same rows stay
            // ticked.
            await ReloadWithSelection();
        }
    }

    private bool CanReSync()
    {
        return Items.Any(x => x.Selected);
    }

    /// <summary>
    /// Reloads the list and selects again the rows that were selected before the reload.
    /// </summary>
    private async Task ReloadWithSelection()
    {
        // The ids are captured before LoadInternal replaces Items. Rows are matched again by id
        // afterwards. For example, if ids 3 and 7 were ticked and the reload returns only 3, then
        // only 3 is ticked.
        var selectedIds = Items.Where(x => x.Selected).Select(x => x.Id).ToList();

        await LoadInternal();

        foreach (var item in Items.Where(x => selectedIds.Contains(x.Id)))
        {
            item.SetSelection(true);
        }

        // Recomputes SelectAll and the command states once, after all the rows have been ticked
        // again.
        SelectionChanged();
    }

    /// <summary>
    /// Shows the sync exceptions logged for the focused row.
    /// </summary>
    private void ShowLogExceptionDetailedPanel()
    {
        QbLogExceptionDetailedPanel.Show(SelectedModel.Model.Id);
    }

    private async Task ExportExcel()
    {
        var saveFileDialog = new SaveFileDialog
        {
            Filter = CSVColumns.ExcelFileFilter,
            DefaultExt = CSVColumns.ExcelFileExtension
        };
        // Cancelling the dialog returns false and leaves with nothing requested or written.
        if (saveFileDialog.ShowDialog() == false)
            return;

        var fileName = saveFileDialog.FileName;

        // Only ticked rows that have an id are included. When none are ticked, an empty list is
        // sent together with the current Filter.
        var ids = Items.Where(x => x.Selected && x.Id.HasValue).Select(x => x.Id.Value).ToList();
        using var stream = await _reportService.GetQbCustomerReportExcel(ids, this.Filter);
        // FileMode.Create overwrites a file that already exists at the chosen path.
        await using (var fileStream = new FileStream(fileName, FileMode.Create))
        {
            await stream.CopyToAsync(fileStream);
        }

        // UseShellExecute lets the operating system open the saved file with its associated
        // application.
        Process.Start(new ProcessStartInfo(fileName) { UseShellExecute = true });
    }
}
