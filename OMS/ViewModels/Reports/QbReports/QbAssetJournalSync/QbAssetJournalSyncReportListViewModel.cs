/*
 * Backs a filterable, paged list of asset journal sync rows. Filter inputs live in this class's
 * own properties and the two date-range view models, and `ApplySearchParams` copies them into
 * `Filter`. Each loaded DTO becomes a row view model that points back here, so row checkbox
 * changes return through `SelectionChanged`. `TotalCount` comes from the `RowsCount` carried by
 * loaded rows and stops further paging once that many rows are present. Checked rows can be
 * resynced or removed from the queue through `SyncEntityService`; on success they are dropped
 * locally and `TotalCount` shrinks, and the current filter can also be exported to an xlsx file.
 */
using OMS.ViewModels.Core.Locators;
using Microsoft.Win32;
using OMS.Models.Shared;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Providers;
using OMS.Models.Shared.Filter.Reports.QuickBooks;
using OMS.Models.Shared.Reports.QuickBooks;
using OMS.Remote.Services;
using OMS.Reports.Client.Services;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.JournalEntry;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Navigation;
using System.IO;
#nullable disable
namespace OMS.ViewModels.Reports.QbReports.QbAssetJournalSync;

public class QbAssetJournalSyncReportListViewModel : ListViewModel<QbAssetJournalSyncItemDto, QbAssetJournalSyncReportFilter, QbAssetJournalSyncReportItemViewModel>
{
    private readonly ReportDataSourceService _reportService;
    private readonly SyncEntityService _syncEntityService;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly DialogHelper _dialogHelper;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;

    private bool _selectAll;
    private BusinessObjectType? _documentType;
    private string _number;
    private bool _includeSynced;
    private ObservableRangeCollection<QbJournalSyncStatus> _selectedStatuses;
    private long _totalCount;

    /// <summary>
    /// Two separate date-range filters are injected: validation is enabled on the document-date
    /// range and disabled on the update-date range, so only the first has its input checked.
    /// </summary>
    public QbAssetJournalSyncReportListViewModel(ViewParams viewParams, ReportDataSourceService service, SyncEntityService syncEntityService, NavigationManager navigationManager, ListFilterDateRangeRequiredViewModel listFilterDateRangeRequiredViewModel, ListFilterDateRangeRequiredViewModel listFilterUpdateDateRangeRequiredViewModel, Messenger messenger, ColumnSelectorViewModel columnSelector, CompanySettingsProvider companySettingsProvider, DialogHelper dialogHelper, ITransactionNavigationHelper transactionNavigationHelper) : base(viewParams, service, navigationManager, messenger)
    {
        ColumnSelector = columnSelector;
        ListFilterDateRange = listFilterDateRangeRequiredViewModel;
        ListFilterUpdateDateRange = listFilterUpdateDateRangeRequiredViewModel;
        _reportService = service;
        _syncEntityService = syncEntityService;
        _companySettingsProvider = companySettingsProvider;
        _dialogHelper = dialogHelper;
        _transactionNavigationHelper = transactionNavigationHelper;

        ListFilterDateRange.ParentViewModel = this;
        ListFilterDateRange.DisabledValidation = false;
        ListFilterUpdateDateRange.ParentViewModel = this;
        ListFilterUpdateDateRange.DisabledValidation = true;
        _selectedStatuses = new();
    }

    /// <summary>
    /// Nothing loads when the view opens; rows appear only after a search is run.
    /// </summary>
    public override bool AutoLoadOnInit => false;
    /// <summary>
    /// Resync and clean are enabled only while at least one checked row qualifies;
    /// `SelectionChanged` calls `RaiseCanExecuteChanged` so they re-evaluate after each checkbox
    /// change.
    /// </summary>
    public SimpleAsyncDelegateCommand ResyncSelectedCommand => GetAsyncCommand(() => ResyncSelectedCommand, ResyncSelected, CanResyncSelected);
    public SimpleAsyncDelegateCommand CleanSelectedCommand => GetAsyncCommand(() => CleanSelectedCommand, CleanSelected, CanCleanSelected);
    public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand, ExportExcel);
    public DelegateCommand OpenCommand => GetCommand(() => OpenCommand, OpenSelectedItem);
    /// <summary>
    /// Read-only here and recomputed by `SelectionChanged`; `ClearFilter` resets the backing field
    /// directly.
    /// </summary>
    public bool SelectAll => _selectAll;

    public BusinessObjectType? DocumentType
    {
        get => _documentType;
        set
        {
            _documentType = value;
            RaisePropertyChanged(() => DocumentType);
        }
    }

    public string Number
    {
        get => _number;
        set
        {
            _number = value;
            RaisePropertyChanged(() => Number);
        }
    }

    public bool IncludeSynced
    {
        get => _includeSynced;
        set
        {
            _includeSynced = value;
            RaisePropertyChanged(() => IncludeSynced);
        }
    }

    public ObservableRangeCollection<QbJournalSyncStatus> SelectedStatuses
    {
        get => _selectedStatuses;
        set
        {
            _selectedStatuses = value;
            RaisePropertyChanged(() => SelectedStatuses);
        }
    }

    public long TotalCount
    {
        get => _totalCount;
        set
        {
            _totalCount = value;
            RaisePropertyChanged(() => TotalCount);
        }
    }

    public List<BusinessObjectType> DocumentTypes { get; set; }
    public ListFilterDateRangeRequiredViewModel ListFilterDateRange { get; set; }
    public ListFilterDateRangeRequiredViewModel ListFilterUpdateDateRange { get; set; }

    /// <summary>
    /// Called by row view models after their selection changes. Rows that are not selectable are
    /// ignored. Example: with rows A and B selectable and C not, checking A and B gives true
    /// whatever C is. With no selectable rows, the flag is false.
    /// </summary>
    public void SelectionChanged()
    {
        var selectableItems = Items.Where(x => x.IsSelectable).ToList();

        _selectAll = selectableItems.Any() && selectableItems.All(x => x.Selected);
        RaisePropertyChanged(() => SelectAll);
        this.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Returns a fresh Guid on every call, so no two calls ever yield the same id.
    /// </summary>
    public override object GetHashId(ViewParams viewParams) => Guid.NewGuid();
    protected override async Task<bool> InitializeInternal()
    {
        // Only journal types switched on in company settings are offered in `DocumentTypes`, and
        // they are always added in this fixed order.
        var companySettings = await _companySettingsProvider.Get();

        // Build Document Type list
        DocumentTypes = new List<BusinessObjectType>();
        if (companySettings.UseInvoiceJournalEntry)
            DocumentTypes.Add(BusinessObjectType.InvoiceJournal);
        if (companySettings.UseCustomerCreditJournalEntry)
            DocumentTypes.Add(BusinessObjectType.CustomerCreditJournal);
        if (companySettings.UseBillLandedCostJournalEntry)
            DocumentTypes.Add(BusinessObjectType.BillLandedCost);
        if (companySettings.UseVendorCreditLandedCostJournalEntry)
            DocumentTypes.Add(BusinessObjectType.VendorCreditLandedCost);
        if (companySettings.UseAdjustmentJournalEntry)
            DocumentTypes.Add(BusinessObjectType.InventoryAdjustmentJournal);

        // Both date filters are initialized before the base initialization runs.
        await ListFilterDateRange.Initialize();
        await ListFilterUpdateDateRange.Initialize();

        return await base.InitializeInternal();
    }

    protected override async Task<bool> InitColumnPicker()
    {
        var columns = new List<ColumnSelectorItemViewModel>();
        // Each tuple pairs a column header with a flag passed to `Map`; only Cost Check and Sync
        // Error get false. The whole set is registered under the key given to
        // `ColumnSelector.Init`.
        foreach (var col in new[]
        {
            ("Journal Type", true), ("Document #", true), ("Date", true), ("Sync Status", true),
            ("Cost Check", false), ("Inventory Asset", true), ("QB Id", true),
            ("Update Date", true), ("Last Sync", true), ("Reason", true), ("Sync Error", false)
        })
        {
            var vm = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
            vm.Map(col.Item1, col.Item2);
            columns.Add(vm);
        }
        return await ColumnSelector.Init(columns, "QbAssetJournalSyncReportColumns");
    }

    protected override Task ActionAfterLoad(bool concat, IEnumerable<QbAssetJournalSyncReportItemViewModel> concatItems)
    {
        // On a page append, the count is read from the first newly loaded row; on a fresh load,
        // from the first row of `Items`. An empty fresh load resets the count to 0, while an empty
        // append leaves it as it was.
        var first = concat ? concatItems?.FirstOrDefault() : Items.FirstOrDefault();
        if (first != null)
        {
            TotalCount = first.Model.RowsCount;
        }
        else if (!concat)
        {
            TotalCount = 0;
        }
        return base.ActionAfterLoad(concat, concatItems);
    }

    protected override async Task LoadMore()
    {
        if (!CanLoad)
            return;

        // Paging stops once the loaded rows reach the reported total. Example: with `TotalCount`
        // 120 and 100 rows loaded, another page is requested; at 120 nothing happens.
        if (GetItemsCount() >= TotalCount)
            return;

        await LoadInternal(concat: true);
    }

    /// <summary>
    /// Rows are built lazily by `Select`. `ParentViewModel` is set before `Model`, so each row
    /// already has its parent when its data arrives.
    /// </summary>
    protected override IEnumerable<QbAssetJournalSyncReportItemViewModel> MapSearchResultToItems(IEnumerable<QbAssetJournalSyncItemDto> items)
    {
        return items.Select(x =>
        {
            var vm = DependencyLocatorBase.DependencyContainer.Resolve<QbAssetJournalSyncReportItemViewModel>();
            vm.ParentViewModel = this;
            vm.Model = x;
            return vm;
        });
    }

    /// <summary>
    /// Copies the on-screen inputs into `Filter`. A missing date range yields null bounds, and the
    /// statuses are copied into a new list.
    /// </summary>
    protected override void ApplySearchParams()
    {
        Filter.DateFrom = ListFilterDateRange?.DateRange?.StartDate;
        Filter.DateTo = ListFilterDateRange?.DateRange?.EndDate;
        Filter.DocumentType = DocumentType;
        Filter.Number = Number;
        Filter.Statuses = SelectedStatuses?.ToList();
        Filter.IncludeSynced = IncludeSynced;

        Filter.UpdatedFrom = ListFilterUpdateDateRange?.DateRange?.StartDate;
        Filter.UpdatedTo = ListFilterUpdateDateRange?.DateRange?.EndDate;
    }

    /// <summary>
    /// Resets every input, including both date ranges. `SelectAll` is cleared without touching the
    /// selection state of any row.
    /// </summary>
    protected override Task ClearFilter()
    {
        Number = null;
        DocumentType = null;
        IncludeSynced = false;
        SelectedStatuses = new();
        ListFilterDateRange?.Clear();
        ListFilterUpdateDateRange?.Clear();
        _selectAll = false;
        RaisePropertyChanged(nameof(SelectAll));

        return Task.CompletedTask;
    }

    protected override void DestroyInternal()
    {
        base.DestroyInternal();
        ColumnSelector?.Destroy();
    }

    private bool CanSearch()
    {
        // The search is allowed or blocked only by the document-date range; the update-date range
        // plays no part.
        return ListFilterDateRange.CanSearch();
    }

    private void OpenSelectedItem()
    {
        // Does nothing when no row is selected or the row reports `CanOpenDocument` false;
        // otherwise it navigates using the row's `EntityType` and model `Id`.
        if (SelectedModel == null || !SelectedModel.CanOpenDocument)
            return;

        _transactionNavigationHelper.OpenTransaction(
            SelectedModel.EntityType,
            SelectedModel.Model.Id);
    }

    private async Task ResyncSelected()
    {
        // Only rows that are both checked and resyncable are taken. Rows with `Id` 0 are left out
        // of the request, and each remaining id is paired with its row's `ResyncEntityType`.
        var selecteds = Items.Where(x => x.Selected && x.IsResyncable).ToList();

        var ids = selecteds?.Where(x => x.Model.Id != 0).Select(x => new IdEntityTypeDto { Id = x.Model.Id, BusinessObjectType = x.Model.ResyncEntityType })
            .ToList();

        var result = await _syncEntityService.ResyncEntities(ids);

        // Rows are removed and the count lowered only when the service reports success; the
        // response dialog below is shown either way.
        if (result.Success)
        {
            foreach (var viewModel in selecteds)
            {
                Items.Remove(viewModel);
            }

            // The count drops by the number of ids sent, not by the number of rows removed.
            TotalCount -= ids.Count;
            RaisePropertyChanged(nameof(TotalCount));
        }

        await _dialogHelper.ShowResponseDialog(result);
    }

    private bool CanResyncSelected()
    {
        return Items.Any(x => x.Selected && x.IsResyncable);
    }

    private async Task CleanSelected()
    {
        // Only checked rows flagged removable are taken. Unlike resync, every one of their ids is
        // sent, including any that are 0.
        var selecteds = Items.Where(x => x.Selected && x.IsRemovable).ToList();

        var ids = selecteds?.Select(x => x.Model.Id).ToList();

        var result = await _syncEntityService.RemoveJournalsFromQueue(ids);

        if (result.Success)
        {
            foreach (var viewModel in selecteds)
            {
                Items.Remove(viewModel);
            }

            TotalCount -= ids.Count;
            RaisePropertyChanged(nameof(TotalCount));
        }

        // Shows the service response whether the removal succeeded or failed.
        await _dialogHelper.ShowResponseDialog(result);
    }

    private bool CanCleanSelected()
    {
        return Items.Any(x => x.Selected && x.IsRemovable);
    }

    private async Task ExportExcel()
    {
        const string fileName = "QbAssetJournalSync";
        var saveFileDialog = new SaveFileDialog
        {
            AddExtension = true,
            CheckFileExists = false,
            DefaultExt = "xlsx",
            ValidateNames = true,
            Filter = "Excel (*.xlsx)|*.xlsx",
            Title = "Export",
            FileName = fileName
        };

        // The report is built and written only when the user confirms a file name.
        if (saveFileDialog.ShowDialog() == true)
        {
            // The server-side report is built from the current `Filter` object.
            var memoryStream = await _reportService.BuildQbAssetJournalSyncExcelReport(Filter);
            // `File.Create` truncates any existing file with the chosen name.
            var fileStream = File.Create(saveFileDialog.FileName);
            // Rewinds the built stream so the copy starts at its first byte, wherever the builder
            // left the position.
            memoryStream.Seek(0, SeekOrigin.Begin);
            await memoryStream.CopyToAsync(fileStream);
            fileStream.Close();
        }
    }
}
