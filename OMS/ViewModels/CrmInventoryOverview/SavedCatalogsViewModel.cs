/*
 * Backs the saved-catalogs screen. It wraps a list tab view model, watches that list's selection,
 * and after a short debounce loads a quick-view preview of the chosen catalog: its active lines
 * joined with live inventory data, plus summary totals. The open, duplicate, archive, restore and
 * delete commands act on the previewed catalog. Archive, restore and delete first ask for
 * confirmation through a dialog and then call the catalog service. After a change,
 * RefreshAndFocusAsync reloads the list and reselects the affected row, and messenger
 * notifications about catalog changes take the same path. Export commands run through a temporary
 * items-tab view model, and the catalog id reaches it through the shared ViewParams.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using MireDex.Client;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Crm.OfferCatalog;
using OMS.Remote.Services.Crm;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Crm.Inventory;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.Navigation;

namespace OMS.ViewModels.CrmInventoryOverview;

public partial class SavedCatalogsViewModel : BaseViewModel
{
    private readonly OfferCatalogService _offerCatalogService;
    private readonly CRMInventoryService _crmInventoryService;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly MessageDialog _messageDialog;

    // Focus this id once the list has loaded (set by the Id view-param).
    private long? _pendingFocusCatalogId;

    public SavedCatalogsViewModel(ViewParams viewParams, NavigationManager navigationManager,
        OMS.Utils.Helpers.Messenger.Messenger messenger, SavedCatalogsTabViewModel list,
        OfferCatalogService offerCatalogService, CRMInventoryService crmInventoryService,
        NavigationExplorer navigationExplorer, MessageDialog messageDialog)
        : base(navigationManager, messenger, viewParams)
    {
        List = list;
        _offerCatalogService = offerCatalogService;
        _crmInventoryService = crmInventoryService;
        _navigationExplorer = navigationExplorer;
        _messageDialog = messageDialog;
    }

    #region Properties

    /// <summary>
    /// Owns the rows and the user's selection. SelectedCatalog copies its SelectedModel only when a
    /// quick-view load runs, so it can lag behind the list during the debounce.
    /// </summary>
    public SavedCatalogsTabViewModel List { get; }

    private SavedCatalogListItemViewModel _selectedCatalog;
    /// <summary>
    /// Only LoadQuickViewAsync assigns this, and every command's can-execute check reads it.
    /// </summary>
    public SavedCatalogListItemViewModel SelectedCatalog
    {
        get => _selectedCatalog;
        private set
        {
            if (SetProperty(ref _selectedCatalog, value))
            {
                // The quick view's lines are read from the selected catalog.
                RaisePropertyChanged(nameof(BrandDisplay));
                RaisePropertyChanged(nameof(CreatedDisplay));
                RaisePropertyChanged(nameof(LastModifiedDisplay));
                RaisePropertyChanged(nameof(LastRefreshedDisplay));
            }
        }
    }

    /// <summary>
    /// Shows a dash both when nothing is selected and when the brand name is blank or whitespace.
    /// </summary>
    public string BrandDisplay => string.IsNullOrWhiteSpace(SelectedCatalog?.BrandName) ? "—" : SelectedCatalog.BrandName;

    /// <summary>
    /// Formats as month/day/year followed by "by" and the creator's name. It is null rather than a
    /// placeholder when nothing is selected.
    /// </summary>
    public string CreatedDisplay => SelectedCatalog is null
        ? null
        : $"{SelectedCatalog.CreateDate:MM/dd/yyyy} by {SelectedCatalog.CreatedByName}";

    public string LastModifiedDisplay
    {
        get
        {
            // Also covers the case where nothing is selected, so "Never" shows without a
            // selection.
            if (SelectedCatalog?.UpdateDate == null)
            {
                return "Never";
            }

            var who = SelectedCatalog.LastModifiedByName;
            // The separator and name are added only when a modifier name is present; otherwise the
            // date stands alone.
            return string.IsNullOrWhiteSpace(who)
                ? $"{SelectedCatalog.UpdateDate:MM/dd/yyyy}"
                : $"{SelectedCatalog.UpdateDate:MM/dd/yyyy} · {who}";
        }
    }

    public string LastRefreshedDisplay => SelectedCatalog?.LastRefreshedDate == null
        ? "Never"
        : $"{SelectedCatalog.LastRefreshedDate:MM/dd/yyyy}";

    private bool _isQuickViewVisible;
    public bool IsQuickViewVisible
    {
        get => _isQuickViewVisible;
        private set => SetProperty(ref _isQuickViewVisible, value);
    }

    private bool _isQuickViewLoading;
    public bool IsQuickViewLoading
    {
        get => _isQuickViewLoading;
        private set => SetProperty(ref _isQuickViewLoading, value);
    }

    private IList<SavedCatalogQuickViewLineViewModel> _previewLines = new List<SavedCatalogQuickViewLineViewModel>();
    public IList<SavedCatalogQuickViewLineViewModel> PreviewLines
    {
        get => _previewLines;
        private set => SetProperty(ref _previewLines, value);
    }

    private int _summaryItemCount;
    public int SummaryItemCount
    {
        get => _summaryItemCount;
        private set => SetProperty(ref _summaryItemCount, value);
    }

    private decimal _summaryTotalQuantity;
    public decimal SummaryTotalQuantity
    {
        get => _summaryTotalQuantity;
        private set => SetProperty(ref _summaryTotalQuantity, value);
    }

    private decimal _summaryTotalOfferValue;
    public decimal SummaryTotalOfferValue
    {
        get => _summaryTotalOfferValue;
        private set => SetProperty(ref _summaryTotalOfferValue, value);
    }

    private decimal? _summaryAverageMargin;
    public decimal? SummaryAverageMargin
    {
        get => _summaryAverageMargin;
        private set => SetProperty(ref _summaryAverageMargin, value);
    }

    /// <summary>
    /// False when nothing is selected, so CanRestore is false then too.
    /// </summary>
    public bool IsSelectedArchived => SelectedCatalog?.Status == OfferCatalogStatus.Archived;

    #endregion

    #region Commands

    public DelegateCommand OpenCatalogCommand => GetCommand(() => OpenCatalogCommand, OpenCatalog, () => CanOpenCatalog());

    public DelegateCommand CloseQuickViewCommand => GetCommand(() => CloseQuickViewCommand, CloseQuickView);

    public SimpleAsyncDelegateCommand DuplicateCommand => GetAsyncCommand(() => DuplicateCommand, ShowDuplicateDialog, () => CanDuplicate());

    public SimpleAsyncDelegateCommand ArchiveCommand => GetAsyncCommand(() => ArchiveCommand, ArchiveAsync, () => CanArchive());

    public SimpleAsyncDelegateCommand RestoreCommand => GetAsyncCommand(() => RestoreCommand, RestoreAsync, () => CanRestore());

    public SimpleAsyncDelegateCommand DeleteCommand => GetAsyncCommand(() => DeleteCommand, DeleteAsync, () => CanDelete());

    // ----- Export actions -----

    public SimpleAsyncDelegateCommand ExportExcelCommand => GetAsyncCommand(() => ExportExcelCommand,
        () => RunCatalogExportAsync(vm => vm.ExportExcelAsync()), CanExport);

    /// <summary>
    /// Every export command funnels through RunCatalogExportAsync and differs only in which
    /// items-tab export method it calls; all share CanExport.
    /// </summary>
    public SimpleAsyncDelegateCommand ExportExcelWithImagesCommand => GetAsyncCommand(() => ExportExcelWithImagesCommand,
        () => RunCatalogExportAsync(vm => vm.ExportExcelWithImagesAsync()), CanExport);

    public SimpleAsyncDelegateCommand ExportByBrandCommand => GetAsyncCommand(() => ExportByBrandCommand,
        () => RunCatalogExportAsync(vm => vm.ExportByBrandAsync()), CanExport);

    public SimpleAsyncDelegateCommand ExportByBrandWithImagesCommand => GetAsyncCommand(() => ExportByBrandWithImagesCommand,
        () => RunCatalogExportAsync(vm => vm.ExportByBrandWithImagesAsync()), CanExport);

    public SimpleAsyncDelegateCommand ExportPdfCommand => GetAsyncCommand(() => ExportPdfCommand,
        () => RunCatalogExportAsync(vm => vm.ExportPdfAsync()), CanExport);

    public SimpleAsyncDelegateCommand EmailCommand => GetAsyncCommand(() => EmailCommand,
        () => RunCatalogExportAsync(vm => vm.ExportEmailAsync()), CanExport);

    #endregion

    #region Overrides

    /// <summary>
    /// Both overloads return the same empty string whatever the view params are.
    /// </summary>
    public override object GetHashId(ViewParams viewParams) => string.Empty;

    public override object GetHashId() => string.Empty;

    protected override void InitViewParamsInternal()
    {
        base.InitViewParamsInternal();

        // Kept until InitializeInternal, because the row can only be found after the list has
        // loaded.
        _pendingFocusCatalogId = ViewParams.Get<long?>("Id");
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();

        // Awaited before the focus lookup below so that List.Items is filled when it is searched.
        await List.Initialize();
        List.PropertyChanged += OnListPropertyChanged;

        // Each selection change restarts this 250 ms timer, so quickly moving through several rows
        // loads the preview only for the last one.
        _quickViewDebounce = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(250) };
        _quickViewDebounce.Tick += OnQuickViewDebounceTick;

        // The message carries the affected catalog id, which the handler passes on to
        // RefreshAndFocusAsync.
        Messenger.Register<long>(EventMessageTypes.OfferCatalogChanged,
            OnCatalogLifecycleChangedAsync, this);

        // When opened with a catalog id, select that catalog and open its preview.
        var focusId = _pendingFocusCatalogId;
        if (focusId.HasValue)
        {
            var target = List.Items?.FirstOrDefault(x => x.Id == focusId.Value);
            if (target is not null)
            {
                List.SelectedModel = target;
                // Not awaited, so initialization returns while the preview loads. Setting
                // SelectedModel above also starts the debounce. When it fires, LoadQuickViewAsync
                // sees the same id already visible and only reassigns SelectedCatalog.
                LoadQuickViewAsync(target);
            }
        }

        return true;
    }

    protected override void DestroyInternal()
    {
        // Detaches the handlers and stops the timer so that a late tick or selection change does
        // not load a preview after teardown.
        if (List != null)
        {
            List.PropertyChanged -= OnListPropertyChanged;
        }

        if (_quickViewDebounce != null)
        {
            _quickViewDebounce.Stop();
            _quickViewDebounce.Tick -= OnQuickViewDebounceTick;
            _quickViewDebounce = null;
        }

        base.DestroyInternal();
    }

	private void CloseQuickView() => IsQuickViewVisible = false;

    private bool CanOpenCatalog() => SelectedCatalog?.Id != null;

    /// <summary>
    /// Opens the selected catalog in its detail window.
    /// </summary>
    private void OpenCatalog()
    {
        // The property pattern binds the Id only when it is non-null, and it also rules out a null
        // SelectedCatalog.
        if (SelectedCatalog?.Id is not { } id)
            return;

        // The id is written into the shared ViewParams before ShowMdi. The window title falls back
        // to generic text when the name is blank.
        ViewParams["Id"] = id;
        NavigationManager.ShowMdi<OMS.UserControls.CrmInventoryOverview.SavedCatalogDetailWindow>(
            string.IsNullOrWhiteSpace(SelectedCatalog.Name) ? "Saved Catalog" : $"Catalog: {SelectedCatalog.Name}");
    }

    private bool CanDuplicate() => SelectedCatalog?.Id != null;

    /// <summary>
    /// Duplicates the selected catalog as a new one through the shared duplicate flow.
    /// </summary>
    private async Task ShowDuplicateDialog()
    {
        if (SelectedCatalog?.Id is not { } id)
            return;

        // Passes BrandDisplay rather than the raw brand, so a blank brand goes in as the dash.
        await CatalogDuplicateFlow.Run(NavigationManager, _navigationExplorer, ViewParams, id, SelectedCatalog.Name,
            SelectedCatalog.ItemCount, BrandDisplay, SelectedCatalog.Notes);
        // The flow sends no message, so the list reloads here to show the new catalog.
        await RefreshAndFocusAsync(id);
    }

    /// <summary>
    /// Only a catalog that is not archived can be archived, and only an archived one restored.
    /// </summary>
    private bool CanArchive() => SelectedCatalog?.Id != null && !IsSelectedArchived;

    private bool CanRestore() => SelectedCatalog?.Id != null && IsSelectedArchived;

    private bool CanDelete() => SelectedCatalog?.Id != null;

    private bool CanExport() => SelectedCatalog?.Id != null;

	private async Task ArchiveAsync()
    {
        if (SelectedCatalog?.Id is not { } id)
            return;

        var confirmed = await Confirm("Archive Catalog", "Archive this catalog?",
            $"“{SelectedCatalog.Name}” will be moved to Archived. Archived catalogs are hidden from the default list " +
            $"(turn on “Include Archived” to see them) and become read-only. You can Restore it later.",
            "Archive", destructive: false);
        if (!confirmed)
            return;

        // On a conflict, HandleConflict has already shown the warning and refreshed, so the method
        // returns without refreshing a second time.
        var mutation = await _offerCatalogService.Archive(id);
        if (await HandleConflict(mutation, id))
            return;

        await RefreshAndFocusAsync(id);
    }

    private async Task RestoreAsync()
    {
        if (SelectedCatalog?.Id is not { } id)
            return;

        var confirmed = await Confirm("Restore Catalog", "Restore this catalog?",
            $"“{SelectedCatalog.Name}” will be restored to Draft and become editable again.",
            "Restore", destructive: false);
        if (!confirmed)
            return;

        var mutation = await _offerCatalogService.Restore(id);
        if (await HandleConflict(mutation, id))
            return;

        await RefreshAndFocusAsync(id);
    }

    private async Task DeleteAsync()
    {
        if (SelectedCatalog?.Id is not { } id)
            return;

        var confirmed = await Confirm("Delete Catalog", "Delete this catalog?",
            $"“{SelectedCatalog.Name}” and its {SelectedCatalog.ItemCount} item(s) will be deleted. This removes it from " +
            "Saved Catalogs. This cannot be undone from here.",
            "Delete", destructive: true);
        if (!confirmed)
            return;

        // Only ItemCount from the selection feeds the confirmation text; the deletion itself goes
        // by id.
        var mutation = await _offerCatalogService.Delete(id);
        if (await HandleConflict(mutation, id))
            return;

        // On success the row is gone from the list; this clears the selection/preview.
        await RefreshAndFocusAsync(id);
    }

    /// <summary>
    /// Returns true only for a non-null result whose Conflict is true. A null result counts as no
    /// conflict, so the caller goes on to its normal refresh.
    /// </summary>
    private async Task<bool> HandleConflict(OfferCatalogMutationResult result, long affectedId)
    {
        if (result is not { Conflict: true })
            return false;

        _messageDialog.Show(result.Message, MessageType.Warning);
        // The catalog may have been changed/deleted by another user; re-sync and focus
        // the row (still present, hopefully) rather than leaving a stale selection.
        await RefreshAndFocusAsync(affectedId);
        return true;
    }

    private async Task<bool> Confirm(string title, string headline, string message, string confirmText, bool destructive)
    {
        // The dialog's input is handed over through the shared ViewParams under "InputModel", so
        // it must be set before the dialog is created.
        ViewParams["InputModel"] = new ConfirmCatalogActionInput
        {
            Title = title,
            Headline = headline,
            Message = message,
            ConfirmText = confirmText,
            Destructive = destructive
        };

        // Resolves to the bool the confirmation dialog returns; callers proceed only on true.
        return await new DialogControl<bool>(typeof(OMS.UserControls.CrmInventoryOverview.Dialogs.ConfirmCatalogActionWindow)).ShowDialog();
    }

    private async Task RefreshAndFocusAsync(long affectedId)
    {
        // Reloads first so the lookup below sees current rows. After a delete, the id is no longer
        // found and row is null.
        await List.RefreshData();

        var row = List.Items?.FirstOrDefault(x => x.Id == affectedId);
        // A null row clears the list selection, and LoadQuickViewAsync(null) then hides the
        // preview. Setting SelectedModel also restarts the debounce, but the awaited call below
        // loads without waiting for it.
        List.SelectedModel = row;
        await LoadQuickViewAsync(row);
    }

    /// <summary>
    /// Adapts the messenger callback signature onto the same refresh-and-reselect path that the
    /// commands use.
    /// </summary>
    private Task OnCatalogLifecycleChangedAsync(long affectedId) => RefreshAndFocusAsync(affectedId);

    #endregion

    /// <summary>
    /// Runs one of the catalog's export handlers against the selected catalog,
    /// through a <see cref="SavedCatalogItemsTabViewModel"/> initialized for it.
    /// </summary>
    private async Task RunCatalogExportAsync(Func<SavedCatalogItemsTabViewModel, Task> export)
    {
        if (SelectedCatalog?.Id is not { } id)
            return;

        // Set before the items view model is resolved and initialized, which overwrites any
        // earlier "Id" in the shared ViewParams.
        ViewParams["Id"] = id;

        var catalogVm = DependencyLocatorBase.Resolve<SavedCatalogItemsTabViewModel>();
        try
        {
            await catalogVm.Initialize();
            await export(catalogVm);
        }
        finally
        {
            // Runs even when initialization or the export throws, so the temporary view model is
            // always destroyed.
            catalogVm.Destroy();
        }
    }

    // --- quick-view lazy load (debounced) ---

    private DispatcherTimer _quickViewDebounce;
    /// <summary>
    /// Id of the catalog whose lines the preview currently shows. LoadQuickViewAsync compares
    /// against it to skip a refetch, and it is cleared when a load fails.
    /// </summary>
    private long? _shownCatalogId;

    /// <summary>
    /// An async void event handler cannot pass exceptions to a caller, so load failures are shown
    /// as a warning here. Stopping the timer first makes each restart fire only once.
    /// </summary>
    private async void OnQuickViewDebounceTick(object sender, EventArgs e)
    {
        _quickViewDebounce.Stop();
        try
        {
            await LoadQuickViewAsync(List.SelectedModel);
        }
        catch (Exception ex)
        {
            _messageDialog.Show(ex.Message, MessageType.Warning);
        }
    }

    private void OnListPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(SavedCatalogsTabViewModel.SelectedModel))
        {
            // Stop followed by Start restarts the full interval instead of keeping the time
            // already elapsed.
            _quickViewDebounce?.Stop();
            _quickViewDebounce?.Start();
        }
    }

    private async Task LoadQuickViewAsync(SavedCatalogListItemViewModel row)
    {
        // No row, or a row without an id: the selection is mirrored, the shown id is forgotten and
        // the preview is hidden.
        if (row?.Id == null)
        {
            SelectedCatalog = row;
            _shownCatalogId = null;
            IsQuickViewVisible = false;
            return;
        }

        // The same catalog is already visible, so only the row reference is updated and the lines
        // are not fetched again.
        if (IsQuickViewVisible && _shownCatalogId == row.Id)
        {
            SelectedCatalog = row;
            return;
        }

        // Recorded before the first await, so a repeat call for the same id made while this load
        // is running takes the early return above.
        _shownCatalogId = row.Id;
        SelectedCatalog = row;
        IsQuickViewVisible = true;
        IsQuickViewLoading = true;

        try
        {
            var lines = await _offerCatalogService.LoadLines(row.Id.Value);
            // Inactive lines are dropped and the rest are shown in SortOrder.
            var activeLines = lines.Where(x => x.IsActive).OrderBy(x => x.SortOrder).ToList();

            // Lines persist only ItemId + saved prices — Number/Description (and live stock)
            // must be loaded from inventory, not the line DTO.
            var itemIds = activeLines.Select(x => x.ItemId).Distinct().ToList();
            IList<OMS.Models.Shared.Crm.Inventory.CRMInventoryItemDto> liveItems;
            // The inventory search is skipped when no lines remain. Take equals the id count so
            // all requested items come back in one call.
            if (itemIds.Count > 0)
            {
                liveItems = await _crmInventoryService.Search(new OMS.Models.Shared.Filter.Crm.CRMInventoryFilter
                {
                    Ids = itemIds,
                    Take = itemIds.Count
                });
            }
            else
            {
                liveItems = new List<OMS.Models.Shared.Crm.Inventory.CRMInventoryItemDto>();
            }

            var previewLines = activeLines.Select(line =>
            {
                // An item missing from the inventory result leaves Number, Description and Margin
                // null. OfferedQuantity is then 0, since both addends fall back to 0; for example,
                // Available 5 and QuantityOnPo 3 give 8.
                var live = liveItems.FirstOrDefault(x => x.Id == line.ItemId);

                return new SavedCatalogQuickViewLineViewModel
                {
                    Number = live?.Name,
                    Description = live?.Description,
                    OfferedQuantity = (live?.Available ?? 0) + (live?.QuantityOnPo ?? 0),
                    Rate = line.SavedRate,
                    MSRP = line.SavedMSRP,
                    Cost = line.SavedCost,
                    Margin = live?.Margin
                };
            }).ToList();

            // The selection may have moved to another catalog during the awaits. In that case
            // these results are discarded so they do not overwrite the newer preview.
            if (SelectedCatalog?.Id == row.Id)
            {
                PreviewLines = previewLines;

                SummaryItemCount = activeLines.Count;
                // For two lines with quantity 8 at rate 2.5 and quantity 4 with no rate, the total
                // quantity is 12 and the offer value is 20, because a missing rate counts as 0.
                SummaryTotalQuantity = previewLines.Sum(x => x.OfferedQuantity ?? 0m);
                SummaryTotalOfferValue = previewLines.Sum(x => (x.OfferedQuantity ?? 0m) * (x.Rate ?? 0m));

                var margins = previewLines.Where(x => x.Margin != null).Select(x => x.Margin.Value).ToList();
                // Averages only the lines with a known margin and is null when there are none,
                // instead of treating a missing margin as 0.
                SummaryAverageMargin = margins.Count > 0 ? margins.Average() : (decimal?)null;
            }
        }
        catch
        {
            // Forgets the shown id so that the next request for this catalog fetches again rather
            // than stopping at the already-visible check. The exception is then rethrown to the
            // caller.
            if (_shownCatalogId == row.Id)
            {
                _shownCatalogId = null;
            }

            throw;
        }
        finally
        {
            // Cleared on success, on failure and when stale results are discarded.
            IsQuickViewLoading = false;
        }
    }
}
