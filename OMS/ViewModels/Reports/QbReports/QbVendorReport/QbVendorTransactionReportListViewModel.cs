using MireDex.Client.Utils;
using OMS.Models.Shared.Filter.Vendor;
using OMS.View.Core.Controls.Notification;
using OMS.Models.Shared.Vendor;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Reports.QbReports.DetailedPanels;
namespace OMS.ViewModels.Reports.QbReports.QbVendorReport;

using MireDex.Client.Commands;
using Models.Shared.Filter.Reports.QuickBooks;
using Remote.Services;
using Shared.Common.Enums;
using Microsoft.Win32;
using Models.Shared.Reports.QuickBooks;
using OMS.Core.Managers;
using OMS.Reports.Client.Services;
using ViewModels.AdminVerification;

/// <summary>
/// Represents the view model for a list of QuickBooks vendor transaction reports.
/// </summary>
public partial class QbVendorTransactionReportListViewModel : ListViewModel<QbVendorTransactionReportListDto, QbVendorTransactionReportFilter, QbVendorTransactionReportItemViewModel>
{
    private readonly VendorService _vendorService;
    private readonly ReportDataSourceService _reportService;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private readonly DialogHelper _dialogHelper;
    private readonly SyncEntityManager _syncEntityManager;
    private readonly ICheckAdminVerificationManager _checkAdminVerificationManager;

    private bool _selectAll;
    private BusinessObjectType? _type;
    private string? _number;
    private VendorListDto? _selectedVendor;
    private bool _viewNotSynced = true;
    private ObservableRangeCollection<VendorListDto>? _vendors;
    private bool _excludeZeroAmount;
    private bool _showNeedReSync;

    /// <summary>
    /// Initializes a new instance of the vendor transaction report list view model.
    /// </summary>
    /// <param name="viewParams"></param>
    /// <param name="service"></param>
    /// <param name="navigationManager"></param>
    /// <param name="listFilterDateRangeRequiredViewModel"></param>
    /// <param name="listFilterUpdateDateRangeRequiredViewModel"></param>
    /// <param name="messenger"></param>
    public QbVendorTransactionReportListViewModel(
        ViewParams viewParams,
        ReportDataSourceService service,
        NavigationManager navigationManager,
        ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel,
        ListFilterDateRangeRequiredViewModel listFilterUpdateDateRangeRequiredViewModel,
        Messenger messenger,
        VendorService vendorService,
        ColumnSelectorViewModel columnSelector,
        ITransactionNavigationHelper transactionNavigationHelper,
        DialogHelper dialogHelper,
        SyncEntityManager syncEntityManager,
        QbLogExceptionDetailedPanelViewModel qbLogExceptionDetailedPanelViewModel,
        ICheckAdminVerificationManager checkAdminVerificationManager)
        : base(viewParams, service, navigationManager, messenger)
    {
        ColumnSelector = columnSelector;
        ListFilterDateRange = listFilterDateRangeRequiredViewModel;
        ListFilterUpdateDateRange = listFilterUpdateDateRangeRequiredViewModel;
        _vendorService = vendorService;
        _reportService = service;
        _transactionNavigationHelper = transactionNavigationHelper;
        _dialogHelper = dialogHelper;
        _syncEntityManager = syncEntityManager;
        _checkAdminVerificationManager = checkAdminVerificationManager;

        // Both date-range filters are handed this view model as parent; the transaction-date range
        // is the one CanSearch consults, so it must be initialized and parented before any search
        // can run.
        ListFilterDateRange!.ParentViewModel = this;
        ListFilterUpdateDateRange!.ParentViewModel = this;
        // The update-date range is optional: validation is switched off so an empty update range
        // never blocks a search, unlike the transaction-date range.
        ListFilterUpdateDateRange.DisabledValidation = true;
        QbLogExceptionDetailedPanel = qbLogExceptionDetailedPanelViewModel;
    }

    #region Commands

    /// <summary>
    /// Command to search vendors by name.
    /// </summary>
    public AsyncDelegateCommand<OMS.Domain.Models.Filter.SearchFilterModel> SearchVendorsByNameCommand => GetAsyncCommand(() => SearchVendorsByNameCommand, SearchVendorsByName);

    /// <summary>
    /// Commands for open selected transaction. 
    /// </summary>
    public DelegateCommand OpenCommand => GetCommand(() => OpenCommand, OpenSelectedItem);

    /// <summary>
    /// Command to export data to an Excel file.
    /// </summary>
    public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);

    /// <summary>
    /// Command to show the details panel for selected entity info.
    /// </summary>
    public DelegateCommand ShowLogExceptionDetailedPanelCommand => GetCommand(() => ShowLogExceptionDetailedPanelCommand, ShowLogExceptionDetailedPanel, CanShowLogExceptionDetailedPanel);

    /// <summary>
    /// Command to re syc entities.
    /// </summary>
    public DelegateCommand ReSyncCommand => GetCommand(() => ReSyncCommand, ReSync, CanReSync);

    #endregion Commands

    /// <summary>
    /// Gets or sets the view model for the QuickBooks log exception details panel.
    /// </summary>
    public QbLogExceptionDetailedPanelViewModel? QbLogExceptionDetailedPanel { get; set; }

    /// <summary>
    /// Indicates whether all items are selected.
    /// </summary>
    public bool SelectAll => _selectAll;

    /// <summary>
    /// Type of business object.
    /// </summary>
    public BusinessObjectType? Type
    {
        get => _type;
        set
        {
            _type = value;
            RaisePropertyChanged(() => Type);
        }
    }

    /// <summary>
    /// Transaction number.
    /// </summary>
    public string? Number
    {
        get => _number;
        set
        {
            _number = value;
            RaisePropertyChanged(() => Number);
        }
    }

    /// <summary>
    /// Selected Vendor.
    /// </summary>
    public VendorListDto? SelectedVendor
    {
        get => _selectedVendor;
        set
        {
            _selectedVendor = value;
            RaisePropertyChanged(() => SelectedVendor);
        }
    }

    /// <summary>
    /// Indicates whether only unsynchronized items should be displayed.
    /// </summary>
    public bool ViewNotSynced
    {
        get => _viewNotSynced;
        set
        {
            _viewNotSynced = value;
            RaisePropertyChanged(() => ViewNotSynced);
        }
    }

    /// <summary>
    /// Indicates whether items with a zero amount should be excluded.
    /// </summary>
    public bool ExcludeZeroAmount
    {
        get => _excludeZeroAmount;
        set
        {
            _excludeZeroAmount = value;
            RaisePropertyChanged(() => ExcludeZeroAmount);
        }
    }

    /// <summary>
    /// Indicates whether items that are Need Re Sync should be shown.
    /// </summary>
    public bool ShowNeedReSync
    {
        get => _showNeedReSync;
        set
        {
            _showNeedReSync = value;
            RaisePropertyChanged(() => ShowNeedReSync);
        }
    }

    /// <summary>
    /// Filter by transaction date.
    /// </summary>
    public ListFilterDateRangeRequiredViewModel? ListFilterDateRange { get; set; }

    /// <summary>
    /// Filter by transaction update date.
    /// </summary>
    public ListFilterDateRangeRequiredViewModel? ListFilterUpdateDateRange { get; set; }

    /// <summary>
    /// Collection of the vendor model.
    /// </summary>
    public ObservableRangeCollection<VendorListDto>? Vendors
    {
        get => _vendors;
        set
        {
            _vendors = value;
            RaisePropertyChanged(() => Vendors);
        }
    }

    /// <summary>
    /// Should be auto load on init view ?
    /// </summary>
    public override bool AutoLoadOnInit => false;

    /// <summary>
    /// When selection of the item has changed execute.
    /// </summary>
    public void SelectionChanged()
    {
        // Recomputes the select-all flag from the rows; with no rows All returns true, so an empty
        // list reads as all selected. Also refreshes command availability so ReSync tracks the
        // current selection.
        _selectAll = Items.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll);
        RaiseCanExecuteChanged();
    }

    /// <inheritdoc/>
    public override object GetHashId(ViewParams viewParams) => Guid.NewGuid();

    /// <inheritdoc/>
    protected override async Task<bool> InitializeInternal()
    {
        // The filter panels and the error detail panel are initialized before the base
        // initialization, so they are ready when the base class sets up the list.
        await ListFilterDateRange!.Initialize();
        await ListFilterUpdateDateRange!.Initialize();
        await QbLogExceptionDetailedPanel!.Initialize();

        return await base.InitializeInternal();
    }

    /// <inheritdoc/>
    protected override async Task<bool> InitColumnPicker()
    {
        // This name keys the saved column layout; changing it or the column titles below detaches
        // users from any layout already stored under it.
        const string reportName = "QbVendorReportColumns";
        var columnNames = new[]
        {
            "Document Type",
            "Order #",
            "Vendor",
            "Order Date",
            "Amount",
            "Update Date",
            "Sync Status",
            "NeedReSync",
        };

        var items = new List<ColumnSelectorItemViewModel>();
        foreach (var columnName in columnNames)
        {
            var item = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            item.Map(columnName);
            items.Add(item);
        }

        return await ColumnSelector!.Init(items, reportName);
    }

    /// <inheritdoc/>
    protected override IEnumerable<QbVendorTransactionReportItemViewModel>
        MapSearchResultToItems(IEnumerable<QbVendorTransactionReportListDto> items) =>
        items.Select(x =>
        {
            var item = DependencyContainer.Resolve<QbVendorTransactionReportItemViewModel>();
            // Each row gets a back reference to this list so it can reach the list that holds it.
            item.ParentViewModel = this;
            item.Model = x;
            return item;
        });

    /// <inheritdoc/>
    protected override void ApplySearchParams()
    {
        Filter.DateFrom = ListFilterDateRange?.DateRange?.StartDate;
        Filter.DateTo = ListFilterDateRange?.DateRange?.EndDate;
        // Null start or end dates pass through unchanged, leaving that side of the update range
        // unbounded in the filter.
        Filter.UpdatedFrom = ListFilterUpdateDateRange?.DateRange?.StartDate;
        Filter.UpdatedTo = ListFilterUpdateDateRange?.DateRange?.EndDate;
        Filter.Type = Type;
        Filter.VendorId = SelectedVendor?.Id;
        Filter.ViewNotSynced = ViewNotSynced;
        Filter.Number = Number;
        Filter.ExcludeZeroAmount = ExcludeZeroAmount;
        Filter.ShowNeedReSync = ShowNeedReSync;
    }

    /// <summary>
    /// Clears the applied filter. Can be override in the child view model.
    /// </summary>
    protected override Task ClearFilter()
    {
        Number = null;
        // Clearing sets ViewNotSynced to false, although a new instance starts with it true, so a
        // cleared filter shows synced rows as well.
        ViewNotSynced = false;
        ExcludeZeroAmount = false;
        ShowNeedReSync = false;
        SelectedVendor = null;
        Type = null;
        ListFilterDateRange?.Clear();
        ListFilterUpdateDateRange?.Clear();
        // The backing field is reset directly because SelectAll has no setter; the change is then
        // raised by hand.
        _selectAll = false;
        RaisePropertyChanged(() => SelectAll);

        return Task.CompletedTask;
    }

    /// <inheritdoc/>
    protected override void DestroyInternal()
    {
        base.DestroyInternal();
        ColumnSelector?.Destroy();

        if (QbLogExceptionDetailedPanel is not null)
        {
            QbLogExceptionDetailedPanel.Destroy();
            QbLogExceptionDetailedPanel = null;
        }
    }

    /// <summary>
    /// Determines whether the search can be performed based on the filter criteria.
    /// </summary>
    private bool CanSearch() => ListFilterDateRange?.CanSearch() == true;

    /// <summary>
    /// Searches for vendors by name using the specified search filter.
    /// </summary>
    /// <param name="filter">The search filter model containing criteria for searching vendors by name.</param>
    /// <returns>True if there are any matching vendors; otherwise, false.</returns>
    private async Task<bool> SearchVendorsByName(OMS.Domain.Models.Filter.SearchFilterModel filter)
    {
        var data = await _vendorService.SearchVendors(VendorBaseFilter.FromNameFilter(filter.GetNameFilter(), ActiveState.All));

        // Skip of zero marks a new search, so the list is replaced; a later page is appended to
        // the existing list, which therefore must already exist.
        if (filter.Skip == 0)
        {
            Vendors = new ObservableRangeCollection<VendorListDto>(data);
        }
        else
        {
            Vendors!.AddRange(data);
        }

        // Returns whether this page brought any vendors, so an empty page tells the caller there
        // is nothing more to load.
        return data.Any();
    }

    /// <summary>
    /// Manages events associated with opening the selected item (Preview).
    /// </summary>
    private void OpenSelectedItem()
    {
        if (SelectedModel is null)
        {
            return;
        }

        _transactionNavigationHelper.OpenTransaction(
            SelectedModel.Type,
            SelectedModel.Model.Id,
            SelectedModel.Model.VendorId);
    }

    /// <summary>
    /// Asynchronously exports data to an Excel file.
    /// </summary>
    private async Task ExportExcel()
    {
        var saveFileDialog = new SaveFileDialog
        {
            AddExtension = true,
            DefaultExt = ".xlsx",
            FileName = $"Report Payables {DateTime.Now:MM-dd-yyyy HH-mm}",
            Filter = Strings.FileFilter,
        };

        ExposedItemDto[] columns = _reportService.GetColumns(ColumnSelector!.Source);
        using var stream = await saveFileDialog.OpenFileAsync();
        if (stream is not null)
        {
            // The export uses a clone of the filter produced by CloneWithNullFilters, together
            // with the columns currently picked in the column selector.
            using var internalStream = await _reportService.Export(Filter.CloneWithNullFilters(), columns);

            // The whole export is copied through one pooled buffer, so its size must fit in an
            // int. Rent may hand back a larger array, so only the first length bytes are read and
            // written.
            var length = (int)internalStream.Length;
            var buffer = System.Buffers.ArrayPool<byte>.Shared.Rent(length);

            try
            {
                await internalStream.ReadExactlyAsync(buffer, 0, length);
                await stream.WriteAsync(buffer.AsMemory(0, length));
                await stream.FlushAsync();
                // The file stream is flushed and closed before the success notice is shown, so the
                // notice appears only after the file is fully written.
                stream.Dispose();

                _syncEntityManager.InvokeNotify(
                    ApplicationLocalizations.DownloadFileEntityName,
                    ApplicationLocalizations.DownloadSuccess,
                    NotificationType.Success,
                    NotificationAction.Download,
                    false);
            }
            finally
            {
                // The buffer goes back to the shared pool even when reading or writing throws.
                System.Buffers.ArrayPool<byte>.Shared.Return(buffer);
            }
        }
    }

    /// <summary>
    /// Determines whether the log exception detailed panel can be shown.
    /// </summary>
    private bool CanShowLogExceptionDetailedPanel() => SelectedModel is not null;

    /// <summary>
    /// Shows the sync errors logged for the selected record.
    /// </summary>
    private void ShowLogExceptionDetailedPanel()
    {
        QbLogExceptionDetailedPanel?.Show(SelectedModel?.Model?.Id);
    }

    /// <summary>
    /// Re sync.
    /// </summary>
    private async void ReSync()
    {
        var confirmationResult = await _dialogHelper.ShowYesNoMessage(ApplicationLocalizations.InvoicesReSyncMessage);

        if (!confirmationResult)
        {
            return;
        }

        // Rows without an Id are left out of the request. Each pair carries the row Id and its
        // document type as an int.
        var entityParams = Items.Where(x => x.Selected &&  x.Id.HasValue).Select(x => new KeyValuePair<long, int>(x.Id!.Value, (int)x.Model.Type));

        try
        {
            await _vendorService.ReSyncVendors(entityParams);
            // Only selected rows that were part of the request, having an Id, are reset here.
            var selectedItemIds = Items.Where(x => x.Selected && x.Id.HasValue).Select(x => x.Model);

            foreach (var item in selectedItemIds)
            {
                // After a successful request each selected row is shown as synced at once, with
                // retries, re-sync flag and error text cleared, without reloading the list.
                item.SyncRetryAttempts = 0;
                item.NeedReSync = false;
                item.Status = EntitySyncStatus.Synced;
                item.ExceptionExtendedLocalization = null;
            }
        }
        catch (ConstraintViolationException ex)
        {
            _ = _dialogHelper.ShowErrorMessage(ex.Message);
        }
        catch (LicenseSyncDisabledException)
        {
            // When sync is disabled by licence, admin authorization is requested; if it yields
            // nothing, no message is shown at all.
            var authorizationResult = await _checkAdminVerificationManager.Authorize();
            if (authorizationResult is not null)
            {
                var errorMassage = _checkAdminVerificationManager.CheckVerification(authorizationResult, true);
                if (errorMassage is not null)
                {
                    await _dialogHelper.ShowErrorMessage(errorMassage);
                }
            }
        }
    }

    /// <summary>
    /// Determines whether the re sync operation can be performed.
    /// </summary>
    private bool CanReSync() => true == Items.FirstOrDefault(x => x.Selected)?.Selected;
}
