/*
 * Edits one saved offer catalog in a tab. The catalog header and lines are loaded from the
 * offer-catalog service into two snapshots, active and removed. The inherited inventory grid is
 * then narrowed to those item ids, and the saved values are laid over each live row. Edits to the
 * tracked row columns add the row's item id to a dirty set. Save turns that set into line updates,
 * then writes MSRP and, when chosen, regular Price A to the item records; the outcome of those
 * writes decides which typed values stay pending after the reload. Line and status actions call
 * the service and pass its result through a conflict handler, which reloads on conflict. On
 * success they reload the catalog, or close the tab after a delete.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Newtonsoft.Json;
using OMS.Managers.Email;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Crm.Inventory;
using OMS.Models.Shared.Crm.OfferCatalog;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Filter.Crm;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.Pricing;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Crm;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Crm.Inventory;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.UserControls.CrmInventoryOverview.Dialogs;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Settings;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.CrmInventoryOverview.DetailedPanels;
using OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;
using OMS.ViewModels.CrmInventoryOverview.Enums;
using OMS.ViewModels.CrmInventoryOverview.Helpers;
using OMS.ViewModels.CrmInventoryOverview.Models;
using OMS.ViewModels.Item.DetailedPanels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows;

namespace OMS.ViewModels.CrmInventoryOverview
{
    /// <summary>
    /// A saved Catalog, presented as an Offer Catalog workspace:
    /// - top summary rail (name, status, totals);
    /// - toolbar (Save, Add Items, Refresh Pricing, Update Item Master, Show Removed and the
    ///   lifecycle actions Duplicate / Archive / Restore / Delete);
    /// - the editable Offer Catalog grid (host UserControl binds IsCatalogMode=True).
    ///
    /// Save writes the edited lines to the catalog, then pushes MSRP and, when chosen,
    /// regular Price A to the item records. Update Item Master compares the catalog against
    /// the live items and applies the confirmed Price A / MSRP changes through
    /// ItemService.BulkPriceUpdateItemList and ItemService.BulkItemUpdate.
    /// </summary>
    public partial class SavedCatalogItemsTabViewModel : CrmInventoryOverviewItemsTabViewModel
    {
        #region Fields

        private readonly NLog.Logger _log;
        private readonly OfferCatalogService _offerCatalogService;
        /// <summary>
        /// Used only to search the live items when comparisons for Refresh Pricing and Update Item
        /// Master are built.
        /// </summary>
        private readonly CRMInventoryService _crmInventoryServiceRef;
        private readonly ItemService _itemService;
        /// <summary>
        /// Shows the warnings, the discard prompt, the remove prompt and conflict messages for this
        /// tab.
        /// </summary>
        private readonly MessageDialog _messageDialogRef;
        private readonly NavigationExplorer _navigationExplorerRef;
        /// <summary>
        /// Used only to turn the catalog's brand id into a display name for the duplicate flow.
        /// </summary>
        private readonly BrandService _brandServiceRef;

        /// <summary>
        /// These names label the item-record write reports. SaveRecoveryPlan.Build receives the
        /// same two strings so it can tell which phase each report belongs to.
        /// </summary>
        internal const string MsrpPhaseName = "MSRP on the item record";
        internal const string PriceAPhaseName = "regular Price A";

        // Builds added lines and refresh comparisons from the catalog lines.
        private readonly SavedCatalogLineMapper _catalogLineMapper = new SavedCatalogLineMapper();

        // Snapshot of active OfferCatalogLine rows keyed by Item.Id, populated on load (and
        // refreshed after every Save). Together with the dirty set it lets Save build its
        // line updates without an extra round trip.
        private readonly Dictionary<long, OfferCatalogLineDto> _activeSnapshot
            = new Dictionary<long, OfferCatalogLineDto>();

        // Removed rows aren't shown in the grid by default — kept here so the toolbar "Show
        // Removed" toggle can re-include them without re-querying every time.
        private readonly Dictionary<long, OfferCatalogLineDto> _removedSnapshot
            = new Dictionary<long, OfferCatalogLineDto>();

        // Item.Ids of rows the user has touched since the last Save. SaveOfferCatalogLinesModel
        // only carries the dirty rows so the round trip stays small for big catalogs.
        private readonly HashSet<long> _dirtyItemIds = new HashSet<long>();

        /// <summary>
        /// Zero means no catalog is open, and the lifecycle actions return at once in that case.
        /// The value is set from the "Id" view parameter at init and again by each LoadCatalog
        /// call.
        /// </summary>
        private long _offerCatalogId;
        /// <summary>
        /// Comma-separated incoming-PO ids read from the header; InitializeInternal parses them to
        /// restore the PO selection.
        /// </summary>
        private string _savedIncomingPoIds;
        /// <summary>
        /// Brand id from the header; it is resolved to a name only when the catalog is duplicated.
        /// </summary>
        private long? _catalogBrandId;

        private string _catalogName;
        private OfferCatalogStatus _catalogStatus;
        private string _catalogNotes;
        private DateTime? _catalogLastRefreshedDate;
        private int _catalogItemCount;
        /// <summary>
        /// When true, the search id filter also includes the item ids of removed lines. It changes
        /// only through CatalogToggleShowRemoved.
        /// </summary>
        private bool _showRemoved;

        // Detail panels injected for this tab and handed to the base panel accessors.
        private readonly BulkPricingDetailedPanelViewModel _bulkPricingPanel;
        private readonly ItemQuickViewDetailedPanelViewModel _itemQuickViewPanel;
        private readonly ItemVendorPriceHistoryDetailedViewModel _priceHistoryPanel;

        #endregion

        /// <summary>
        /// Passes the shared dependencies to the base tab and keeps its own references to the ones
        /// this class calls directly.
        /// </summary>
        public SavedCatalogItemsTabViewModel(ViewParams viewParams,
            Remote.Services.Crm.CRMInventoryService service,
            NavigationManager navigationManager, Messenger messenger,
            NavigationExplorer navigationExplorer,
            CrmInventoryReportService crmInventoryReportService,
            ColumnSelectorViewModel columnSelector,
            BrandService brandService, CategoryService categoryService,
            PurchaseOrderService purchaseOrderService, SaleOrderService saleOrderService,
            CustomerService customerService, IFormBuilderSettingsManager formBuilderSettingsManager,
            ColorSelectorService colorSelectorService, Utils.Helpers.UniqueFileNameChecker uniqueFileNameChecker,
            FileStorageService fileStorageService, MessageDialog messageDialog,
            OMS.Managers.Email.EmailManager sendEmailManager, Shared.Common.Helpers.LoggerFactory loggerFactory,
            CRMInventoryService crmInventoryService, OMS.Core.Providers.CompanySettingsProvider companySettingsProvider,
            OfferCatalogService offerCatalogService, ItemService itemService,
            UserSettings userSettings,
            BulkPricingDetailedPanelViewModel bulkPricingPanel,
            ItemQuickViewDetailedPanelViewModel itemQuickViewPanel,
            ItemVendorPriceHistoryDetailedViewModel priceHistoryPanel)
            : base(viewParams, service, navigationManager, messenger, navigationExplorer,
                crmInventoryReportService, columnSelector, brandService, categoryService,
                purchaseOrderService, saleOrderService, customerService, formBuilderSettingsManager,
                colorSelectorService, uniqueFileNameChecker, fileStorageService, messageDialog,
                sendEmailManager, loggerFactory, crmInventoryService, companySettingsProvider,
                offerCatalogService, itemService, userSettings)
        {
            _log = loggerFactory.Logger;
            _offerCatalogService = offerCatalogService;
            _crmInventoryServiceRef = crmInventoryService;
            _itemService = itemService;
            _messageDialogRef = messageDialog;
            _navigationExplorerRef = navigationExplorer;
            _brandServiceRef = brandService;
            _bulkPricingPanel = bulkPricingPanel;
            _itemQuickViewPanel = itemQuickViewPanel;
            _priceHistoryPanel = priceHistoryPanel;
        }

        #region Commands

        /// <summary>
        /// Saves the dirty rows to the catalog, then writes MSRP (and, when chosen, regular
        /// Price A) to the item records. Values whose item-record write did not go through
        /// stay pending after the reload.
        /// </summary>
        public SimpleAsyncDelegateCommand CatalogSaveCommand => GetAsyncCommand(() => CatalogSaveCommand,
            CatalogSave,
            () => HasUnsavedEdits && !IsCatalogReadOnly);

        /// <summary>
        /// Disabled on an archived catalog, as are the next two commands.
        /// </summary>
        public SimpleAsyncDelegateCommand CatalogAddItemsCommand => GetAsyncCommand(() => CatalogAddItemsCommand,
            CatalogAddItems,
            () => !IsCatalogReadOnly);

        public SimpleAsyncDelegateCommand CatalogRefreshPricingCommand => GetAsyncCommand(() => CatalogRefreshPricingCommand,
            CatalogRefreshPricing,
            () => !IsCatalogReadOnly);

        public SimpleAsyncDelegateCommand CatalogUpdateItemMasterCommand => GetAsyncCommand(() => CatalogUpdateItemMasterCommand,
            CatalogUpdateItemMaster,
            () => !IsCatalogReadOnly);

        /// <summary>
        /// Has no CanExecute predicate, so removed rows can be shown or hidden on an archived
        /// catalog as well.
        /// </summary>
        public SimpleAsyncDelegateCommand CatalogShowRemovedCommand => GetAsyncCommand(() => CatalogShowRemovedCommand,
            CatalogToggleShowRemoved);

        /// <summary>
        /// Enabled only while at least one selected row is still active in the catalog.
        /// OnPropertyChanged re-raises CanExecute whenever Selected changes, so the button follows
        /// checkbox clicks.
        /// </summary>
        public DelegateCommand CatalogRemoveSelectedCommand => GetCommand(() => CatalogRemoveSelectedCommand,
            CatalogRemoveSelected,
            () => !IsCatalogReadOnly && Items.Any(x => x.Selected && !x.IsCatalogRemoved));

        /// <summary>
        /// Has no read-only guard, so an archived catalog can still be copied.
        /// </summary>
        public SimpleAsyncDelegateCommand CatalogDuplicateCommand => GetAsyncCommand(() => CatalogDuplicateCommand,
            CatalogDuplicate);

        // Archives the catalog; an archived catalog is read-only.
        public SimpleAsyncDelegateCommand CatalogArchiveCommand => GetAsyncCommand(() => CatalogArchiveCommand,
            CatalogArchive,
            () => !IsCatalogReadOnly);

        // Reverses the archive — re-enables grid editing.
        public SimpleAsyncDelegateCommand CatalogRestoreCommand => GetAsyncCommand(() => CatalogRestoreCommand,
            CatalogRestore,
            () => IsCatalogReadOnly);

        // Deletes the catalog and closes this tab.
        public SimpleAsyncDelegateCommand CatalogDeleteCommand => GetAsyncCommand(() => CatalogDeleteCommand,
            CatalogDelete);

        // Opens the Offer Sheet workspace.
        public DelegateCommand OpenOfferSheetCommand => GetCommand(() => OpenOfferSheetCommand,
            OpenOfferSheet);

        #endregion

        #region Properties

        /// <summary>
        /// Overridden to true so that behaviour in the base keyed on catalog mode applies to this
        /// tab.
        /// </summary>
        public override bool IsCatalogMode => true;

        /// <summary>
        /// Public accessors that let the view bind the panels injected into this tab.
        /// </summary>
        public BulkPricingDetailedPanelViewModel BulkPricingDetailedPanelViewModel => _bulkPricingPanel;

        public ItemQuickViewDetailedPanelViewModel ItemQuickViewDetailedPanel => _itemQuickViewPanel;

        public ItemVendorPriceHistoryDetailedViewModel PriceHistoryDetailedPanelViewModel => _priceHistoryPanel;

        /// <summary>
        /// The header properties have private setters and are written from the loaded header in
        /// LoadSnapshotAsync.
        /// </summary>
        public string CatalogName
        {
            get => _catalogName;
            private set
            {
                _catalogName = value;
                RaisePropertyChanged(() => CatalogName);
            }
        }

        public OfferCatalogStatus CatalogStatus
        {
            get => _catalogStatus;
            private set
            {
                _catalogStatus = value;
                RaisePropertyChanged(() => CatalogStatus);
            }
        }

        /// <summary>
        /// Archived is the only status that locks the catalog. Save, Add Items, Refresh Pricing,
        /// Update Item Master, Remove Selected and Archive require it to be false, while Restore
        /// requires it to be true.
        /// </summary>
        public override bool IsCatalogReadOnly => CatalogStatus == OfferCatalogStatus.Archived;

        public bool IsCatalogArchived => IsCatalogReadOnly; // buyer-facing alias

        public string CatalogNotes
        {
            get => _catalogNotes;
            private set
            {
                _catalogNotes = value;
                RaisePropertyChanged(() => CatalogNotes);
            }
        }

        public DateTime? CatalogLastRefreshedDate
        {
            get => _catalogLastRefreshedDate;
            private set
            {
                _catalogLastRefreshedDate = value;
                RaisePropertyChanged(() => CatalogLastRefreshedDate);
            }
        }

        public int CatalogItemCount
        {
            get => _catalogItemCount;
            private set
            {
                _catalogItemCount = value;
                RaisePropertyChanged(() => CatalogItemCount);
            }
        }

        public bool ShowRemoved
        {
            get => _showRemoved;
            private set
            {
                _showRemoved = value;
                RaisePropertyChanged(() => ShowRemoved);
            }
        }

        /// <summary>
        /// Button label that switches between the hide and show texts depending on the current
        /// toggle state.
        /// </summary>
        public string ShowRemovedActionText => _showRemoved
            ? OMS.Resources.Dictionary.l_CrmCatalogHideRemoved
            : OMS.Resources.Dictionary.l_CrmCatalogShowRemoved;

        public long OfferCatalogId => _offerCatalogId;

        /// <summary>
        /// True once any row with an id has had a tracked column changed since the last grid
        /// rebuild. LoadCatalog can also set it again for carried-over values.
        /// </summary>
        public bool HasUnsavedEdits => _dirtyItemIds.Count > 0;

        // The base panel accessors resolve to the panels injected into this tab.
        protected override BulkPricingDetailedPanelViewModel BulkPricingPanel => _bulkPricingPanel;

        protected override ItemQuickViewDetailedPanelViewModel ItemQuickViewPanel => _itemQuickViewPanel;

        protected override ItemVendorPriceHistoryDetailedViewModel PriceHistoryPanel => _priceHistoryPanel;

        #endregion

        #region Catalog load

        /// <summary>
        /// Loads the saved catalog and its lines into the grid.
        /// </summary>
        public async Task LoadCatalog(long offerCatalogId)
        {
            // Plain load: no pending values are carried over.
            await LoadCatalog(offerCatalogId, null);
        }

        /// <summary>
        /// Loads a catalog and re-applies the typed Case Price / MSRP of the given rows, keeping
        /// them dirty so they are written again by the next Save.
        /// </summary>
        private async Task LoadCatalog(long offerCatalogId,
            IList<CrmInventoryOverviewItemsTabItemViewModel> preservePendingPriceRows,
            IList<CrmInventoryOverviewItemsTabItemViewModel> preservePendingMsrpRows = null)
        {
            // Set first because LoadSnapshotAsync reads the id to fetch the header and lines.
            _offerCatalogId = offerCatalogId;

            // The snapshots are filled before the grid refresh because this class's search filter
            // and row mapping both read them.
            await LoadSnapshotAsync();
            await RefreshData();

            // Indexes the carried-over rows by item id. Example: after a conflict, item 42 typed
            // at Case Price 10.50 gives {42: 10.50}, and that value is re-applied to the reloaded
            // row for item 42.
            var pendingByItem = IndexPending(preservePendingPriceRows, r => r.CasePrice);
            var pendingMsrpByItem = IndexPending(preservePendingMsrpRows, r => r.MSRP);

            // When nothing is carried over, the reloaded grid is left as it is.
            if (pendingByItem.Count > 0 || pendingMsrpByItem.Count > 0)
            {
                foreach (var item in Items ?? Enumerable.Empty<CrmInventoryOverviewItemsTabItemViewModel>())
                {
                    // A row without an id cannot be matched to a pending value.
                    if (item?.Id == null)
                    {
                        continue;
                    }

                    bool kept = false;
                    if (pendingByItem.TryGetValue(item.Id.Value, out var pendingPrice))
                    {
                        // The load reset Case Price to the saved value; re-apply the typed value so it is
                        // still pending.
                        item.CasePrice = pendingPrice;
                        kept = true;
                    }

                    // MSRP is re-applied the same way, and one row may carry both values.
                    if (pendingMsrpByItem.TryGetValue(item.Id.Value, out var pendingMsrp))
                    {
                        item.MSRP = pendingMsrp;
                        kept = true;
                    }

                    // The id is added explicitly rather than left to the property-change handler,
                    // so the row counts as pending whether or not re-applying the value raised a
                    // change.
                    if (kept)
                    {
                        _dirtyItemIds.Add(item.Id.Value);
                    }
                }

                // Save's CanExecute depends on HasUnsavedEdits, so both the commands and the
                // property are refreshed after the set grows.
                RaiseCanExecuteChanged();
                RaisePropertyChanged(() => HasUnsavedEdits);
            }
        }

        // One pending value per catalog-item id; repeated rows collapse to the first one.
        private Dictionary<long, decimal?> IndexPending(
            IList<CrmInventoryOverviewItemsTabItemViewModel> rows,
            Func<CrmInventoryOverviewItemsTabItemViewModel, decimal?> value)
        {
            // A null or empty row list gives an empty map, which LoadCatalog treats as nothing to
            // carry.
            if (rows == null || rows.Count == 0) return new Dictionary<long, decimal?>();

            // Rows without an id are dropped, and the value comes from the first row of each id
            // group. A null value is still kept as an entry, so a null is re-applied for that
            // item.
            return rows.Where(r => r.Id != null)
                .GroupBy(r => r.Id.Value)
                .ToDictionary(g => g.Key, g => value(g.First()));
        }

        protected override void InitViewParamsInternal()
        {
            base.InitViewParamsInternal();

            // A missing "Id" parameter leaves the id at 0, and InitializeInternal then skips the
            // snapshot load.
            _offerCatalogId = ViewParams.Get<long?>("Id") ?? 0;
        }

        /// <summary>
        /// Each catalog opens in a tab of its own.
        /// </summary>
        public override object GetHashId(ViewParams viewParams) => viewParams.Get<long?>("Id");

        /// <summary>
        /// Returns the current catalog id, the same key the view-params overload derives from "Id".
        /// </summary>
        public override object GetHashId() => _offerCatalogId;

        /// <summary>
        /// Uses the base's ids when it returns any. Otherwise it falls back to the item id of each
        /// active line, so removed lines are left out of the fallback.
        /// </summary>
        protected override IList<long> GetExportItemIds()
        {
            var exportItemIds = base.GetExportItemIds();
            if (exportItemIds != null && exportItemIds.Count > 0)
                return exportItemIds;

            return _activeSnapshot.Keys.ToList();
        }

        /// <summary>
        /// Builds per-item lot overrides by deserializing each active line's saved manual lots JSON
        /// into LotLineDto lists. Lines with blank JSON get no overlay.
        /// </summary>
        protected override IList<CRMInventoryItemDto> GetExportLotOverlays()
        {
            return _activeSnapshot.Values
                .Where(l => l != null && !string.IsNullOrWhiteSpace(l.ManualLotsJson))
                .Select(l => new CRMInventoryItemDto
                {
                    Id = l.ItemId,
                    Lots = JsonConvert.DeserializeObject<List<LotLineDto>>(l.ManualLotsJson)
                })
                .ToList();
        }

        /// <summary>
        /// Only active lines with a saved Case Price produce a price overlay; the other lines get
        /// none.
        /// </summary>
        protected override IList<CRMInventoryItemDto> GetExportPriceOverlays()
        {
            return _activeSnapshot.Values
                .Where(l => l != null && l.SavedPrice.HasValue)
                .Select(l => new CRMInventoryItemDto
                {
                    Id = l.ItemId,
                    CasePrice = l.SavedPrice
                })
                .ToList();
        }

        protected override async Task<bool> InitializeInternal()
        {
            // Load the saved header and lines before the base initialization.
            if (_offerCatalogId > 0)
                await LoadSnapshotAsync();

            // The base initialization runs after the snapshots are already filled.
            bool result = await base.InitializeInternal();

            // The three injected panels are initialized one after another, each awaited before the
            // next.
            await _bulkPricingPanel.Initialize();
            await _itemQuickViewPanel.Initialize();
            await _priceHistoryPanel.Initialize();

            // Restore the incoming-PO selection saved with the catalog.
            if (!string.IsNullOrWhiteSpace(_savedIncomingPoIds) && IncomingPos != null && IncomingPos.Count > 0)
            {
                // Parses the saved list leniently: empty entries, blanks and non-numeric parts are
                // skipped. Example: " 12, ,x,7" splits into " 12", " ", "x" and "7", which yields
                // {12, 7}.
                var ids = _savedIncomingPoIds
                    .Split(',', StringSplitOptions.RemoveEmptyEntries)
                    .Select(s => s.Trim())
                    .Select(s => long.TryParse(s, out var v) ? (long?)v : null)
                    .Where(v => v.HasValue)
                    .Select(v => v.Value)
                    .ToHashSet();

                // Only POs still present in the current option list can be restored. If none
                // match, the selection and the grid stay as the base left them.
                var matches = IncomingPos.Where(p => p != null && ids.Contains(p.PoId)).ToList();
                if (matches.Count > 0)
                {
                    SelectedIncomingPos = new System.Collections.ObjectModel.ObservableCollection<IncomingPoOptionDto>(matches);
                    // A second refresh applies the restored PO selection to the grid.
                    await RefreshData();
                }
            }

            return result;
        }

        // A catalog shows exactly its saved lines, plus the removed ones when they are toggled on.
        protected override void ApplySearchParams()
        {
            // The base parameters are applied first and then overridden: selection-only filtering
            // is turned off and the id list is replaced. Example: 3 active and 2 removed lines
            // give 3 ids, or 5 ids when ShowRemoved is on.
            base.ApplySearchParams();
            Filter.OnlySelected = false;
            var ids = _activeSnapshot.Keys.ToList();
            if (ShowRemoved) ids.AddRange(_removedSnapshot.Keys);
            Filter.Ids = ids;
        }

        // Overlays the saved catalog values onto the live rows, flags removed lines, keeps the
        // current selection and subscribes to edits so Save can collect the dirty rows.
        protected override IEnumerable<CrmInventoryOverviewItemsTabItemViewModel> MapSearchResultToItems(
            IEnumerable<CRMInventoryItemDto> items)
        {
            // Each rebuild starts with no pending edits; LoadCatalog adds carried-over values back
            // after the refresh.
            _dirtyItemIds.Clear();
            RaisePropertyChanged(() => HasUnsavedEdits);

            // The ids of the currently selected items are taken before the rows are rebuilt, so
            // the selection survives the reload.
            var selectedIds = new HashSet<long>(
                (SelectedItems ?? Enumerable.Empty<CrmInventoryOverviewItemsTabItemViewModel>())
                    .Where(IsSelectedRowWithId)
                    .Select(x => x.Id.Value));

            foreach (var data in items)
            {
                OfferCatalogLineDto snap = null;
                var isRemoved = false;

                // A row found in either snapshot gets the saved values; a row found in neither
                // keeps its live values.
                if (data.Id.HasValue
                    && (_activeSnapshot.TryGetValue(data.Id.Value, out snap)
                        || _removedSnapshot.TryGetValue(data.Id.Value, out snap)))
                {
                    // The row is flagged as removed only when its match came from the removed
                    // snapshot.
                    isRemoved = !_activeSnapshot.ContainsKey(data.Id.Value);

                    // The values saved with the catalog win over the live item values.
                    data.Cost = snap.SavedCost;
                    data.LandedCost = snap.SavedLandedCost;
                    data.MSRP = snap.SavedMSRP;
                    data.SuggestedPrice = snap.SavedRate;
                    // Case Price is replaced only when a price was saved. The other four fields
                    // take the saved value even when it is null.
                    if (snap.SavedPrice != null) data.CasePrice = snap.SavedPrice.Value;
                }

                // Each row is resolved through the dependency locator and wired to this tab as its
                // parent.
                var vm = DependencyLocatorBase.Resolve<CrmInventoryOverviewItemsTabItemViewModel>();
                vm.Model = data;
                vm.ParentViewModel = this;
                // Called after the saved-price overlay has been written into the model and before
                // the change handler is attached.
                vm.CaptureOriginalPrice();
                vm.IsCatalogRemoved = isRemoved;
                vm.ManualLotsJson = snap?.ManualLotsJson;
                // The offered-quantity override is null for a row that has no snapshot line.
                vm.SetOfferedQuantityOverrideInternal(snap?.SavedOfferedQuantity);
                vm.Selected = vm.Id.HasValue && selectedIds.Contains(vm.Id.Value);

                // Attached last, after all initial values are set, so building a row does not mark
                // it dirty. The empty property name subscribes to every property, and the weak
                // event manager keeps the tab from holding rows alive through the handler.
                PropertyChangedEventManager.AddHandler(vm, OnPropertyChanged, string.Empty);
                // The method is an iterator, so this setup runs only as the caller enumerates the
                // results.
                yield return vm;
            }
        }

        protected override void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(sender, e);

            // Only track edits to the columns we'll write back. Other properties (e.g.
            // Selected, MarkColor) mutate constantly and would inflate the dirty set.
            if (e.PropertyName == "Selected")
                RaiseCanExecuteChanged();

            // Example: typing a new MSRP on item 42 adds 42 to the set and enables Save. Further
            // edits on the same item add nothing more, because the ids are held in a set.
            if (e.PropertyName == nameof(CrmInventoryOverviewItemsTabItemViewModel.SuggestedPrice) ||
                e.PropertyName == nameof(CrmInventoryOverviewItemsTabItemViewModel.CasePrice) ||
                e.PropertyName == nameof(CrmInventoryOverviewItemsTabItemViewModel.MSRP) ||
                e.PropertyName == nameof(CrmInventoryOverviewItemsTabItemViewModel.Cost) ||
                e.PropertyName == nameof(CrmInventoryOverviewItemsTabItemViewModel.OfferedQuantity) ||
                e.PropertyName == nameof(CrmInventoryOverviewItemsTabItemViewModel.ManualLotsJson))
            {
                // Rows without an id are ignored, since Save keys everything by item id.
                if (sender is CrmInventoryOverviewItemsTabItemViewModel vm && vm.Id.HasValue)
                {
                    _dirtyItemIds.Add(vm.Id.Value);
                    RaiseCanExecuteChanged();
                    RaisePropertyChanged(() => HasUnsavedEdits);
                }
            }
        }

        #endregion

        #region Item master phases

        /// <summary>
        /// A selected row that stands for an item (has its id).
        /// </summary>
        private static bool IsSelectedRowWithId(CrmInventoryOverviewItemsTabItemViewModel row) => row?.Id != null;

        /// <summary>
        /// A row whose edits wait for the next Save (its item is in the dirty set).
        /// </summary>
        private bool IsPendingRow(CrmInventoryOverviewItemsTabItemViewModel row) => row?.Id is { } id && _dirtyItemIds.Contains(id);

        /// <summary>
        /// Used to key the grid rows by item id when Save starts.
        /// </summary>
        private static bool HasItemId(CrmInventoryOverviewItemsTabItemViewModel row) => row?.Id != null;

        /// <summary>
        /// Runs one item-record write and returns a report instead of letting the exception escape,
        /// so Save can run the next phase and then decide what stays pending. Example: a socket
        /// error anywhere in the chain gives Unconfirmed, while an HttpRequestException that
        /// carries a status code gives Failed.
        /// </summary>
        private async Task<ItemMasterPhaseReport> RunItemMasterPhase(string phaseName, Func<Task> phase)
        {
            try
            {
                await phase();
                return new ItemMasterPhaseReport { Name = phaseName, Outcome = ItemMasterPhaseOutcome.Written };
            }
            catch (Exception ex)
            {
                var outcome = IsAnswerLost(ex) ? ItemMasterPhaseOutcome.Unconfirmed : ItemMasterPhaseOutcome.Failed;
                _log.Error(ex, "Saved Catalog: the '{0}' item-record update for catalog {1} ended as {2}.",
                    phaseName, _offerCatalogId, outcome);
                return new ItemMasterPhaseReport { Name = phaseName, Outcome = outcome };
            }
        }

        // True when the request may have reached the server but no answer came back.
        private bool IsAnswerLost(Exception ex)
        {
            // Walks the exception and its inner exceptions, so a timeout wrapped in another
            // exception still counts.
            for (var current = ex; current != null; current = current.InnerException)
            {
                // Cancellation, timeout and transport errors leave it unknown whether the server
                // applied the write.
                if (current is TaskCanceledException || current is OperationCanceledException
                    || current is TimeoutException || current is SocketException || current is IOException)
                {
                    return true;
                }

                // The first HTTP exception in the chain decides the result, and the inner
                // exceptions below it are not examined. A status code means the server answered,
                // so the write is known to have failed; no status code means no answer arrived.
                if (current is HttpRequestException httpException)
                {
                    return !httpException.StatusCode.HasValue;
                }
            }

            // No exception in the chain indicated a lost answer, so the failure is treated as
            // definite.
            return false;
        }

        #endregion

        #region Catalog actions

        /// <summary>
        /// Reads the header and the lines in two service calls. A null header leaves the previous
        /// header properties unchanged, while both line snapshots are cleared and rebuilt each
        /// time.
        /// </summary>
        private async Task LoadSnapshotAsync()
        {
            var header = await _offerCatalogService.LoadHeader(_offerCatalogId);
            if (header != null)
            {
                CatalogName = header.Name;
                CatalogStatus = header.Status;
                CatalogNotes = header.Notes;
                CatalogLastRefreshedDate = header.LastRefreshedDate;
                _savedIncomingPoIds = header.SelectedIncomingPoIds;
                _catalogBrandId = header.BrandId;
            }

            var lines = await _offerCatalogService.LoadLines(_offerCatalogId);
            _activeSnapshot.Clear();
            _removedSnapshot.Clear();
            // Lines are split by IsActive. If two lines share an item id in the same group, the
            // later one wins.
            foreach (var line in lines)
            {
                if (line.IsActive)
                    _activeSnapshot[line.ItemId] = line;
                else
                    _removedSnapshot[line.ItemId] = line;
            }

            // The count covers active lines only, so removed lines do not add to it.
            CatalogItemCount = _activeSnapshot.Count;
        }

        /// <summary>
        /// Navigates to the overview workspace; nothing about this catalog is passed to it.
        /// </summary>
        private void OpenOfferSheet()
        {
            _navigationExplorerRef.ShowCrmInventoryOverview();
        }

        /// <summary>
        /// The duplicate flow receives the current header values and the brand display name, which
        /// is looked up only here.
        /// </summary>
        private async Task CatalogDuplicate()
        {
            if (_offerCatalogId == 0)
                return;

            await CatalogDuplicateFlow.Run(NavigationManager, _navigationExplorerRef, ViewParams, _offerCatalogId,
                CatalogName, CatalogItemCount, await ResolveBrandDisplayAsync(), CatalogNotes);
            // The flow sends no message, so the saved catalogs list is told here.
            Messenger.Send<long>(EventMessageTypes.OfferCatalogChanged, _offerCatalogId);
        }

        /// <summary>
        /// Asks for confirmation, then archives. On success it reloads, so the loaded status turns
        /// the catalog read-only, and then tells other views that the catalog changed. On a
        /// conflict it stops after the conflict handler's own reload.
        /// </summary>
        private async Task CatalogArchive()
        {
            if (_offerCatalogId == 0)
                return;

            if (!await ConfirmLifecycle(OMS.Resources.Dictionary.t_CrmCatalogArchiveTitle, OMS.Resources.Dictionary.m_CrmCatalogArchiveQuestion,
                    string.Format(OMS.Resources.Dictionary.m_CrmCatalogArchiveDetail, CatalogName),
                    OMS.Resources.Dictionary.l_CrmCatalogArchiveAction, false))
                return;

            var result = await _offerCatalogService.Archive(_offerCatalogId);
            if (!await HandleConflict(result))
                return;

            await LoadCatalog(_offerCatalogId);
            Messenger.Send<long>(EventMessageTypes.OfferCatalogChanged, _offerCatalogId);
        }

        /// <summary>
        /// Same sequence as archive: confirm, call the service, check for a conflict, reload,
        /// notify.
        /// </summary>
        private async Task CatalogRestore()
        {
            if (_offerCatalogId == 0)
                return;

            if (!await ConfirmLifecycle(OMS.Resources.Dictionary.t_CrmCatalogRestoreTitle, OMS.Resources.Dictionary.m_CrmCatalogRestoreQuestion,
                    string.Format(OMS.Resources.Dictionary.m_CrmCatalogRestoreDetail, CatalogName),
                    OMS.Resources.Dictionary.l_CrmCatalogRestoreAction, false))
                return;

            var result = await _offerCatalogService.Restore(_offerCatalogId);
            if (!await HandleConflict(result))
                return;

            await LoadCatalog(_offerCatalogId);
            Messenger.Send<long>(EventMessageTypes.OfferCatalogChanged, _offerCatalogId);
        }

        /// <summary>
        /// Confirms with the destructive flag and shows both the name and the line count. On
        /// success it notifies and closes the tab without reloading. The id is copied first, so the
        /// message carries the deleted catalog's id.
        /// </summary>
        private async Task CatalogDelete()
        {
            if (_offerCatalogId == 0)
                return;

            if (!await ConfirmLifecycle(OMS.Resources.Dictionary.t_CrmCatalogDeleteTitle, OMS.Resources.Dictionary.m_CrmCatalogDeleteQuestion,
                    string.Format(OMS.Resources.Dictionary.m_CrmCatalogDeleteDetail, CatalogName, CatalogItemCount),
                    OMS.Resources.Dictionary.l_CrmCatalogDeleteAction, true))
                return;

            long deletedId = _offerCatalogId;
            var result = await _offerCatalogService.Delete(deletedId);
            if (!await HandleConflict(result))
                return;

            Messenger.Send<long>(EventMessageTypes.OfferCatalogChanged, deletedId);
            NavigationManager.CloseOwnerByViewModel(this, null);
        }

        /// <summary>
        /// Returns null when the catalog has no brand, or when the brand is not found in the list.
        /// </summary>
        private async Task<string> ResolveBrandDisplayAsync()
        {
            if (!_catalogBrandId.HasValue)
                return null;

            var brands = await _brandServiceRef.GetAll();
            return brands?.FirstOrDefault(b => b.Id == _catalogBrandId)?.Name;
        }

        /// <summary>
        /// Hands the dialog input over through ViewParams["InputModel"] and returns the dialog's
        /// boolean result as it is.
        /// </summary>
        private async Task<bool> ConfirmLifecycle(string title, string headline, string message, string confirmText, bool destructive)
        {
            ViewParams["InputModel"] = new ConfirmCatalogActionInput
            {
                Title = title,
                Headline = headline,
                Message = message,
                ConfirmText = confirmText,
                Destructive = destructive
            };

            return await new DialogControl<bool>(typeof(ConfirmCatalogActionWindow))
                .ShowDialog<object>(null, null, null, false, false, null);
        }

        /// <summary>
        /// Toggling rebuilds the grid, which clears the dirty set, so the user must agree to
        /// discard any pending edits first.
        /// </summary>
        private async Task CatalogToggleShowRemoved()
        {
            if (!ConfirmDiscardUnsavedEdits())
                return;

            ShowRemoved = !ShowRemoved;
            await RefreshData();
        }

        /// <summary>
        /// Returns true without asking when nothing is pending; otherwise only a Yes answer
        /// continues.
        /// </summary>
        private bool ConfirmDiscardUnsavedEdits()
        {
            if (!HasUnsavedEdits)
                return true;

            return _messageDialogRef.Show(OMS.Resources.Dictionary.m_CrmCatalogDiscardUnsavedEdits, MessageType.Question,
                MessageBoxButton.YesNo) == MessageBoxResult.Yes;
        }

        // Another user changed the catalog: tell the user, reload, and keep the typed prices / MSRPs pending.
        private async Task<bool> HandleConflict(OfferCatalogMutationResult result)
        {
            // A null result counts as success. On a conflict the method returns false so the
            // caller stops, after it has done its own reload.
            if (result == null || !result.Conflict)
                return true;

            _messageDialogRef.Show(result.Message, MessageType.Warning, MessageBoxButton.OK);

            // The pending rows are collected before the reload, because the reload replaces the
            // row objects.
            var pendingRows = (Items ?? Enumerable.Empty<CrmInventoryOverviewItemsTabItemViewModel>())
                .Where(IsPendingRow)
                .ToList();
            // Only rows that hold a value are carried, so a cleared price or MSRP is not
            // re-applied.
            var pendingPriceRows = pendingRows.Where(r => r.CasePrice.HasValue).ToList();
            var pendingMsrpRows = pendingRows.Where(r => r.MSRP.HasValue).ToList();

            // Cleared before the reload; LoadCatalog adds the carried items back.
            _dirtyItemIds.Clear();
            await LoadCatalog(_offerCatalogId, pendingPriceRows, pendingMsrpRows);
            Messenger.Send<long>(EventMessageTypes.OfferCatalogChanged, _offerCatalogId);
            return false;
        }

        private async Task CatalogSave()
        {
            // With nothing dirty there is nothing to write, and no dialog is shown.
            if (_dirtyItemIds.Count == 0)
                return;

            // Grid rows keyed by item id; if an item appears twice, the first row is used.
            var rowsByItemId = (Items ?? Enumerable.Empty<CrmInventoryOverviewItemsTabItemViewModel>())
                .Where(HasItemId)
                .GroupBy(x => x.Id.Value)
                .ToDictionary(g => g.Key, g => g.First());

            CrmInventoryOverviewItemsTabItemViewModel RowFor(long itemId)
                => rowsByItemId.TryGetValue(itemId, out var row) ? row : null;

            // A None answer cancels the whole save before any call is made. SheetAndRegularPriceA
            // adds the Price A phase after the catalog write.
            var pendingPriceRows = GetPendingPriceRows(_dirtyItemIds.Select(RowFor));
            var priceChoice = await AskWherePriceChangesGo(pendingPriceRows, OMS.Resources.Dictionary.l_CrmSavePriceCatalogTarget);
            if (priceChoice == SavePriceChangesChoice.None)
                return;

            var lines = new List<UpdateOfferCatalogLineModel>();
            // A dirty item is skipped when it has no active line with a line id, such as a removed
            // line that is shown, or when it has no row in the grid.
            foreach (var itemId in _dirtyItemIds)
            {
                if (!_activeSnapshot.TryGetValue(itemId, out var snap) || !snap.Id.HasValue)
                    continue;

                var row = RowFor(itemId);
                if (row == null)
                    continue;

                // Each line sends every saved field, not only the edited one. Case Price comes
                // from the row only when the row reports a price change; otherwise the saved price
                // is sent back.
                lines.Add(new UpdateOfferCatalogLineModel
                {
                    Id = snap.Id.Value,
                    SavedCost = row.Cost,
                    SavedLandedCost = row.LandedCost,
                    SavedMSRP = row.MSRP,
                    SavedRate = row.ResolveSavedOfferRate(),
                    SavedPrice = row.PriceChanged ? row.CasePrice : snap.SavedPrice,
                    SavedOfferedQuantity = row.OfferedQuantityOverride,
                    ManualLotsJson = row.ManualLotsJson
                });
            }

            // If every dirty item was skipped, nothing is sent and the dirty set stays as it is.
            if (lines.Count == 0)
                return;

            // Input for the MSRP phase: dirty rows whose MSRP has a value that differs from the
            // saved one, read before the save replaces the snapshot. Example: saved 19.99 and
            // typed 24.99 is written; typing 19.99 again or clearing the MSRP is not.
            var msrpChangedRows = _dirtyItemIds.Select(RowFor)
                .Where(row => row?.Id != null && row.MSRP.HasValue
                    && _activeSnapshot.TryGetValue(row.Id.Value, out var saved)
                    && saved.SavedMSRP != row.MSRP)
                .ToList();

            // The busy state covers the save and both phases and is released in finally, even on
            // an early return.
            this.Wait(true);
            try
            {
                var saveResult = await _offerCatalogService.SaveLines(new SaveOfferCatalogLinesModel
                {
                    OfferCatalogId = _offerCatalogId,
                    Lines = lines
                });
                // A conflict stops the save before any item-record write.
                if (!await HandleConflict(saveResult))
                    return;

                // The MSRP phase always runs, even with no changed rows, and Price A runs only
                // when it was chosen. Failures come back as reports, so Price A still runs after a
                // failed MSRP write.
                var outcomes = new List<ItemMasterPhaseReport>();
                outcomes.Add(await RunItemMasterPhase(MsrpPhaseName, () => UpdateItemMasterMsrp(msrpChangedRows)));
                if (priceChoice == SavePriceChangesChoice.SheetAndRegularPriceA)
                    outcomes.Add(await RunItemMasterPhase(PriceAPhaseName, () => UpdateItemMasterPriceA(pendingPriceRows)));

                // The plan reads the reports to decide whether work is outstanding and which
                // values to keep pending.
                var plan = SaveRecoveryPlan.Build(outcomes, MsrpPhaseName, PriceAPhaseName);
                if (plan.HasOutstandingWork)
                {
                    _messageDialogRef.Show(plan.Message, MessageType.Warning, MessageBoxButton.OK);
                    _dirtyItemIds.Clear();
                    // The catalog lines are already saved at this point. Only the values whose
                    // item-record write should be retried are re-applied and left dirty.
                    await LoadCatalog(_offerCatalogId,
                        plan.RetryPriceA ? pendingPriceRows : null,
                        plan.RetryMsrp ? msrpChangedRows : null);
                    return;
                }

                // Full success: nothing is carried, and the reload shows the saved state.
                _dirtyItemIds.Clear();
                await LoadCatalog(_offerCatalogId);
            }
            finally
            {
                this.Wait(false);
            }
        }

        private async Task CatalogAddItems()
        {
            if (!ConfirmDiscardUnsavedEdits())
                return;

            // Items that are already active are excluded from the picker. Removed lines are not
            // excluded, so those items can be picked again.
            var excludeItemIds = _activeSnapshot.Keys.ToList();
            ViewParams["InputModel"] = new AddCatalogItemsInput { ExcludeItemIds = excludeItemIds };
            var picked = await new DialogControl<IList<CRMInventoryItemDto>>(typeof(AddCatalogItemsWindow))
                .ShowDialog<object>(null, null, null, false, false, null);
            // A cancelled dialog or an empty pick ends the action without a service call.
            if (picked == null || picked.Count == 0)
                return;

            this.Wait(true);
            try
            {
                // Each picked item is turned into a new catalog line by the mapper.
                var result = await _offerCatalogService.AddLines(new AddOfferCatalogLinesModel
                {
                    OfferCatalogId = _offerCatalogId,
                    Lines = picked.Select(_catalogLineMapper.BuildAddedLine).ToList()
                });
                if (!await HandleConflict(result))
                    return;

                await LoadCatalog(_offerCatalogId);
            }
            finally
            {
                this.Wait(false);
            }
        }

        private async void CatalogRemoveSelected()
        {
            // Only rows that are still active count, so removed rows that are shown and selected
            // are ignored.
            var selectedRows = Items.Where(x => x.Selected && !x.IsCatalogRemoved).ToList();
            if (selectedRows.Count == 0)
                return;

            if (!ConfirmDiscardUnsavedEdits())
                return;

            if (_messageDialogRef.Show(
                    $"Remove {selectedRows.Count} item(s) from this catalog? They can be re-added later via Add Items.",
                    MessageType.Question, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                return;

            // Maps each selected row to its catalog line id through the active snapshot; rows
            // without a saved line id are dropped.
            var lineIds = selectedRows
                .Where(r => r.Id.HasValue && _activeSnapshot.TryGetValue(r.Id.Value, out var line) && line.Id.HasValue)
                .Select(r => _activeSnapshot[r.Id.Value].Id.Value)
                .ToList();
            // Nothing is sent when none of the selected rows has a saved line.
            if (lineIds.Count == 0)
                return;

            this.Wait(true);
            try
            {
                var result = await _offerCatalogService.RemoveLines(new RemoveOfferCatalogLinesModel
                {
                    OfferCatalogId = _offerCatalogId,
                    LineIds = lineIds
                });
                if (!await HandleConflict(result))
                    return;

                await LoadCatalog(_offerCatalogId);
            }
            finally
            {
                this.Wait(false);
            }
        }

        private async Task CatalogRefreshPricing()
        {
            if (!ConfirmDiscardUnsavedEdits())
                return;

            if (_activeSnapshot.Count == 0)
                return;

            // Each active line is paired with its live item so the dialog can show the
            // differences.
            var comparisons = await BuildComparisonsAsync();
            ViewParams["InputModel"] = new RefreshCatalogPricingInput { Comparisons = comparisons };
            // The dialog returns the confirmed line updates; null means the user cancelled.
            var lines = await new DialogControl<IList<UpdateOfferCatalogLineModel>>(typeof(RefreshCatalogPricingConfirmationWindow))
                .ShowDialog<object>(null, "Refresh Pricing / Cost from Item Master", null, false, false, null);
            if (lines == null)
                return;

            this.Wait(true);
            try
            {
                var result = await _offerCatalogService.RefreshPricing(new RefreshOfferCatalogPricingModel
                {
                    OfferCatalogId = _offerCatalogId,
                    Lines = lines
                });
                if (!await HandleConflict(result))
                    return;

                await LoadCatalog(_offerCatalogId);
            }
            finally
            {
                this.Wait(false);
            }
        }

        private async Task CatalogUpdateItemMaster()
        {
            // The comparisons are built from the saved snapshot, so unsaved grid edits would not
            // be part of them. The user is told to save first.
            if (HasUnsavedEdits)
            {
                _messageDialogRef.Show("Save your catalog changes before updating the Item Master.",
                    MessageType.Warning, MessageBoxButton.OK);
                return;
            }

            // An empty catalog has nothing to compare.
            if (_activeSnapshot.Count == 0)
                return;

            var comparisons = await BuildComparisonsAsync();
            ViewParams["InputModel"] = new UpdateItemMasterInput { Comparisons = comparisons };
            var result = await new DialogControl<UpdateItemMasterResult>(typeof(UpdateItemMasterConfirmationWindow))
                .ShowDialog<object>(null, null, null, false, false, null);
            if (result == null)
                return;

            this.Wait(true);
            try
            {
                // Price A goes through bulk pricing. The current pricing records are loaded, each
                // confirmed value is set as SellingPriceA, and the list is sent with this catalog
                // as the source.
                if (result.RateUpdates.Count > 0)
                {
                    var itemIds = result.RateUpdates.Select(u => u.ItemId).ToList();
                    var pricingItems = await LoadBulkPricingDtos(itemIds);
                    // One update per item; if an item appears twice, the first update is used.
                    var updatesByItem = result.RateUpdates
                        .GroupBy(u => u.ItemId)
                        .ToDictionary(g => g.Key, g => g.First());

                    foreach (var pricingItem in pricingItems)
                    {
                        ItemMasterFieldUpdate update;
                        // Matches an update by the record's Id first and falls back to its ItemId.
                        // A record that matches neither keeps its loaded price and is still
                        // included in the list sent.
                        if (!(pricingItem.Id.HasValue && updatesByItem.TryGetValue(pricingItem.Id.Value, out update))
                            && !updatesByItem.TryGetValue(pricingItem.ItemId, out update))
                            continue;

                        pricingItem.SellingPriceA = update.Value;
                    }

                    await _itemService.BulkPriceUpdateItemList(new BulkPriceUpdateItemListModel
                    {
                        Items = pricingItems.ToList(),
                        IsItemListSave = false,
                        SourceType = ItemSellingPriceHistorySourceType.FromOfferCatalog,
                        SourceId = _offerCatalogId
                    });
                }

                // MSRP goes through the general bulk item update with ApplyMSRP set, one value per
                // confirmed item.
                if (result.MsrpUpdates.Count > 0)
                {
                    await _itemService.BulkItemUpdate(new BulkItemUpdateModel
                    {
                        ApplyMSRP = true,
                        ItemValues = result.MsrpUpdates
                            .Select(u => new BulkItemUpdateValueModel { ItemId = u.ItemId, MSRP = u.Value })
                            .ToList()
                    });
                }
            }
            finally
            {
                this.Wait(false);
            }
        }

        private async Task<List<RefreshLineComparison>> BuildComparisonsAsync()
        {
            List<CRMInventoryItemDto> liveItems;
            // The busy state covers only the live search, not the comparison building.
            this.Wait(true);
            try
            {
                var itemIds = _activeSnapshot.Keys.ToList();
                // Take is set to the id count, so a single result set can hold every active line's
                // item.
                liveItems = (await _crmInventoryServiceRef.Search(new CRMInventoryFilter
                {
                    Ids = itemIds,
                    Take = itemIds.Count
                })).ToList();
            }
            finally
            {
                this.Wait(false);
            }

            // Results without an id are dropped, and duplicate ids keep the first result.
            var liveById = liveItems
                .Where(x => x?.Id != null)
                .GroupBy(x => x.Id.Value)
                .ToDictionary(g => g.Key, g => g.First());

            // Builds one comparison per active line. An item missing from the search gets a null
            // live value, and the stock-quantity limit is passed on to the mapper.
            return _activeSnapshot.Values
                .Select(snap => _catalogLineMapper.BuildComparison(snap,
                    liveById.TryGetValue(snap.ItemId, out var live) ? live : null, LimitInStockQty))
                .ToList();
        }

        #endregion
    }
}
