/*
 * Backs a replenishment or movement list of stock rows that are moved between inventory locations,
 * pallets and warehouses. Rows come from two places: an auto-suggest search, which replaces the
 * whole list, or the add-items panel through BulkAddItems and MergeItems, which append only rows
 * whose IdsString is not yet listed. Either way, each DTO is wrapped in a resolved
 * LocationMovementListItemViewModel that points back here. The raw collection _items sits behind
 * an ICollectionView whose ItemsFilter applies the current Filter, while bulk setters and move
 * checks work on selected rows of _items. A move sends the selected rows that have a destination
 * to MovementService, removes them, and can print a history report; replenishment reports use the
 * selected rows and the shown columns.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows.Data;
using OMS.Controls.Helpers;
using DevExpress.XtraReports.UI;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using MoreLinq;
using OMS.Core.Base.Security;
using OMS.Core.Helpers;
using OMS.Core.Providers;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Models.Shared.Filter.LocationMovement;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Item.Filters;
using OMS.Models.Shared.Item.Item.ItemLocationSearch;
using OMS.Models.Shared.LocationMovement;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Reports.Movement;
using OMS.Reports.DataSources.Movements;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Location;
using OMS.Shared.Common.Enums.Movement;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Settings;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.Managers.Reports;
using static OMS.ViewModels.Core.Locators.DependencyLocatorBase;

namespace OMS.ViewModels.Dictionary.LocationMovement
{
    public partial class LocationMovementListViewModel : BaseViewModel
    {
        #region Readonly fields

        /// <summary>
        /// Services and helpers injected through the constructor; each is assigned once there and
        /// used by the commands and methods below.
        /// </summary>
        private readonly MovementService _movementService;
        private readonly ItemService _itemService;
        private readonly SecurityManager _securityManager;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly MessageDialog _messageDialog;
        private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
        private readonly DialogHelper _dialogHelper;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly WarehouseService _warehouseService;
        private readonly ReportStreamManager _reportStreamManager;
        private readonly PrinterSettingManager _printerSettingManager;

        #endregion

        #region Fields

        /// <summary>
        /// Supplied through the constructor and filled by InitColumnPicker; its shown columns
        /// decide which columns the replenishment report prints.
        /// </summary>
        private ColumnSelectorViewModel _columnSelector;
        /// <summary>
        /// The parent tab is stored wrapped in WeakReferenceEx and read back through its Target;
        /// the ParentViewModel getter returns null until a parent has been set.
        /// </summary>
        private WeakReferenceEx<LocationMovementTabListViewModel> _parentViewModel;
        /// <summary>
        /// Backing collection for every row. Items is a filtered view over it and is rebuilt
        /// whenever this collection is replaced (Search, Clear, or the first ApplyAddItems).
        /// </summary>
        private ObservableRangeCollection<LocationMovementListItemViewModel> _items;
        /// <summary>
        /// Rows sent by the last MoveItemsInternal call; RefreshAfterMoveItems removes exactly
        /// these, and null means nothing was moved.
        /// </summary>
        private List<LocationMovementListItemViewModel> _selectedItems;
        /// <summary>
        /// View returned by CollectionViewSource.GetDefaultView for _items, with ItemsFilter
        /// attached to it.
        /// </summary>
        private ICollectionView _orderItemsView;
        private LocationMovementFilter _filter;
        private bool _showAutoSuggest;
        private bool _selectAll;
        private LocationMovementListItemViewModel _selectedItem;
        private bool _moveOnlyPallets;

        #endregion

        /// <summary>
        /// Only stores the dependencies; no data is loaded here, since settings arrive in
        /// InitializeInternal and rows through the add or search paths.
        /// </summary>
        public LocationMovementListViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams, MovementService movementService, SecurityManager securityManager, ITransactionNavigationHelper transactionNavigationHelper, MessageDialog messageDialog, IFormBuilderSettingsManager formBuilderSettingsManager, DialogHelper dialogHelper, ItemService itemService, CompanySettingsProvider companySettingsProvider, NavigationExplorer navigationExplorer, WarehouseService warehouseService, ColumnSelectorViewModel columnSelector, 
            ReportStreamManager reportStreamManager, PrinterSettingManager printerSettingManager)
            : base(navigationManager, messenger, viewParams)
        {
            _movementService = movementService;
            _securityManager = securityManager;
            _transactionNavigationHelper = transactionNavigationHelper;
            _messageDialog = messageDialog;
            _formBuilderSettingsManager = formBuilderSettingsManager;
            _dialogHelper = dialogHelper;
            _itemService = itemService;
            _companySettingsProvider = companySettingsProvider;
            _navigationExplorer = navigationExplorer;
            _warehouseService = warehouseService;
            _reportStreamManager = reportStreamManager;
            _printerSettingManager = printerSettingManager;
            ColumnSelector = columnSelector;
        }

        #region Commands

        /// <summary>
        /// Starts a server search without awaiting it; the search replaces the whole list with
        /// suggested rows.
        /// </summary>
        public DelegateCommand AutoSuggestCommand => GetCommand(() => AutoSuggestCommand, AutoSuggest);

        public DelegateCommand AddItemsCommand => GetCommand(() => AddItemsCommand, AddItems);

        public DelegateCommand GeneratePalletCommand => GetCommand(() => GeneratePalletCommand, GeneratePallet);

        /// <summary>
        /// Move and move-and-print share CanMoveItems, which is re-evaluated through
        /// RaiseCanExecuteChanged from SelectionChanged and the bulk setters.
        /// </summary>
        public SimpleAsyncDelegateCommand MoveItemsCommand => GetAsyncCommand(() => MoveItemsCommand, MoveItems, CanMoveItems);

        public SimpleAsyncDelegateCommand MoveAndPrintReportCommand => GetAsyncCommand(() => MoveAndPrintReportCommand, MoveAndPrintReport, CanMoveItems);

        public SimpleAsyncDelegateCommand PrintReplenishmentReportCommand => GetAsyncCommand(() => PrintReplenishmentReportCommand, PrintReplenishmentReport);

        public SimpleAsyncDelegateCommand PrintGroupedReplenishmentReportCommand => GetAsyncCommand(() => PrintGroupedReplenishmentReportCommand, PrintGroupedReplenishmentReport);

        /// <summary>
        /// Enabled only when the backing collection exists and holds at least one row.
        /// </summary>
        public DelegateCommand ClearCommand => GetCommand(() => ClearCommand, Clear, () => _items?.Count > 0);

        public DelegateCommand OpenItemCommand => GetCommand(() => OpenItemCommand, () =>
        {
            // The item id comes from the selected row; with no selection or no item id the command
            // does nothing.
            var id = SelectedItem?.Model.ItemId;

            if (id == null)
            {
                return;
            }

            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.Item, id, null, null);
        });

        public DelegateCommand LoadTotalUnitsCommand => GetCommand(() => LoadTotalUnitsCommand, LoadTotalUnits, CanLoadTotalUnits);

        public DelegateCommand BulkRoundUpCommand => GetCommand(() => BulkRoundUpCommand, BulkRoundUp, CanBulkRoundUp);

        /// <summary>
        /// Takes the row as command parameter and rounds it only when AutomaticallyRoundUpQty is
        /// on, whereas the selected-item variant below always rounds.
        /// </summary>
        public DelegateCommand RoundUpItemCommand => GetCommand<DelegateCommand, LocationMovementListItemViewModel>(() => RoundUpItemCommand, RoundUpItem);

        public DelegateCommand RoundUpSelectedItemCommand => GetCommand<DelegateCommand, LocationMovementListItemViewModel>(() => RoundUpSelectedItemCommand, RoundUpSelectedItem);

        #endregion

        public ColumnSelectorViewModel ColumnSelector
        {
            get => _columnSelector;
            private set => _columnSelector = value;
        }

        #region View properties

        public LocationMovementTabListViewModel ParentViewModel
        {
            get
            {
                return _parentViewModel?.Target;
            }
            set
            {
                _parentViewModel = new WeakReferenceEx<LocationMovementTabListViewModel>(value);
            }
        }

        /// <summary>
        /// Filtered view the grid binds to; the setter raises change notification so a rebuilt view
        /// replaces the old one in the UI.
        /// </summary>
        public ICollectionView Items
        {
            get => _orderItemsView;
            private set
            {
                _orderItemsView = value;
                RaisePropertyChanged(() => Items);
            }
        }

        public LocationMovementListItemViewModel SelectedItem { get => _selectedItem; set { _selectedItem = value; RaisePropertyChanged(() => SelectedItem); } }

        public LocationMovementFilter Filter
        {
            get => _filter;
            private set
            {
                _filter = value;
                RaisePropertyChanged(() => Filter);
            }
        }

        public bool MoveOnlyPallets => _moveOnlyPallets;

        public bool SelectAll => _selectAll;

        #endregion

        #region Props

        /// <summary>
        /// Set by the owner to pick the mode; it decides each row's MovementType and the
        /// IsReplanishment flag on filters, and in replenishment mode moves are checked against
        /// location quantity and clear the list afterwards.
        /// </summary>
        public bool IsReplenishment { get; set; }
        public bool IsMovement { get; set; }

        /// <summary>
        /// This flag and the two below are copied from company settings in InitializeInternal;
        /// OnlyAvailableForAutoSuggest also marks suggested rows as AvailableOnly.
        /// </summary>
        public bool AutomaticallyRoundUpQty { get; set; }

        public bool OnlyAvailableForAutoSuggest { get; set; }

        public bool DoNotRecalculateQtyAfterUnitPerCaseUpdated { get; set; }

        /// <summary>
        /// Turned on only for users with the AutomaticSuggestion role, at initialisation or Clear,
        /// and turned off once rows are added; while it is true CanMoveItems returns false.
        /// </summary>
        public bool ShowAutoSuggest
        {
            get => _showAutoSuggest;
            private set
            {
                _showAutoSuggest = value;
                RaisePropertyChanged(() => ShowAutoSuggest);
            }
        }

        /// <summary>
        /// Empty while auto-suggest is offered; otherwise it holds the resource text saying
        /// auto-suggest is disabled.
        /// </summary>
        public string AutoSuggestMessage
        {
            get
            {
                if (ShowAutoSuggest)
                {
                    return string.Empty;
                }

                return Resources.Dictionary.m_movementAutoSuggestDisabled;
            }
        }

        /// <summary>
        /// Both column flags are set in InitializeInternal from form builder settings, and are true
        /// only when the field is configured to display on list items.
        /// </summary>
        public bool ShowUnitPerCaseColumn { get; set; }

        public bool ShowNumberOfCasesColumn { get; set; }

        #endregion

        #region Public methods
        /// <summary>
        /// When pallet-only moves are on and the row comes from a pallet, the whole pallet moves
        /// together: this row and every other row from the same source pallet move their full
        /// quantity with no destination pallet, and the others get selected. Rows without a source
        /// pallet are left alone.
        /// </summary>
        public void CheckPallets(LocationMovementListItemViewModel current)
        {
            if (!MoveOnlyPallets || current.Model.PalletFrom?.Id == null)
                return;

            current.MoveQty = current.Qty;
            current.Pallet = null;
            var others = _items.Where(x => !x.Equals(current) && x.Model.PalletFrom?.Id == current.Model.PalletFrom?.Id);
            foreach (var o in others)
            {
                o.SetSelection(true);
                o.Pallet = null;
                o.MoveQty = o.Qty;
            }
        }

        public void SelectionChanged()
        {
            // Computed over the filtered view, so hidden rows do not count; an empty view gives
            // true because All is true on no elements.
            _selectAll = Items.OfType<LocationMovementListItemViewModel>().All(x => x.Selected);
            RaisePropertyChanged(() => SelectAll);
            // Move, round-up and other commands depend on selection, so their enabled state is
            // re-evaluated.
            RaiseCanExecuteChanged();
        }

        public void SetFilter(LocationMovementFilter filter)
        {
            // The filter object is kept by reference and stamped with the current mode.
            Filter = filter;
            Filter.IsReplanishment = IsReplenishment;
            // Refreshing reapplies ItemsFilter to every row with the new criteria.
            Items?.Refresh();
            // In neither mode, each row's new quantity is reset to its current quantity before
            // validation.
            if (!(IsReplenishment || IsMovement))
            {
                _items?.ForEach(x => x.SetNewQty(x.Qty));
            }
            
            // Every row is revalidated, hidden ones included, because CanMoveItems reads
            // HasErrors.
            _items?.ForEach(x => x.Validate());
        }

        public async Task BulkAddItems(IList<ItemLocationPairDto> itemLocations)
        {
            // Rows for the given item-location pairs are fetched using the company's
            // available-only setting and NotAutoSuggest; the parent's Wait indicator shows while
            // the search runs.
            var companySettings = await _companySettingsProvider.Get();
            var res = await _movementService.Search(new LocationMovementFilter
            {
                ItemLocations = itemLocations,
                OnlyAvailable = companySettings.ShowAvailableOnlyItemsOnMovement,
                IsReplanishment = IsReplenishment,
                NotAutoSuggest = true,
            }).ShowLoading(ParentViewModel.Wait);

            // Added without auto-suggest, so replenishment move quantities are not set on these
            // rows.
            ApplyAddItems(res.ToList(), false);
        }

        /// <summary>
        /// Merges the rows the add-items panel found into the list (rows already listed are kept
        /// as they are). With the preset location filter only the rows taken from that location
        /// are added; without suggest-to-location they come without the suggested destination.
        /// With auto-suggest, the rows just added get their replenishment move quantity.
        /// </summary>
        public void MergeItems(IList<LocationMovementListItemDto> items, bool autoSuggest, bool suggestToLocation, bool filterByPresetLocation, long? inventoryLocationId)
        {
            // A row is kept when the preset filter is off, when no location id was given, or when
            // it leaves from that location. Example: filterByPresetLocation true with
            // inventoryLocationId 7 keeps only rows whose LocationFromId is 7.
            items = items.Where(x => !filterByPresetLocation || inventoryLocationId == null || x.LocationFromId == inventoryLocationId).ToList();
            if (!suggestToLocation)
            {
                // Clearing both the object and its id makes the row arrive with no destination
                // location.
                items.ForEach(x => { x.LocationTo = null; x.LocationToId = null; });
            }

            ApplyAddItems(items.ToList(), autoSuggest);

            if (autoSuggest)
            {
                // Rows built by ApplyAddItems hold these same DTO instances, so Contains finds
                // them, and they get their replenishment move quantity.
                _items?.Where(x => items.Contains(x.Model)).ToList().ForEach(x => x.SetMoveQtyForReplenishment());
            }
        }

        public void ApplyAddItems(List<LocationMovementListItemDto> items, bool autoSuggest)
        {
            ParentViewModel.Wait(true);
            // The collection and its filtered view are created on the first add; later adds reuse
            // them.
            if (_items == null)
            {
                _items = new ObservableRangeCollection<LocationMovementListItemViewModel>();
                Items = CollectionViewSource.GetDefaultView(_items);
                Items.Filter = ItemsFilter;
            }

            // A DTO is skipped when a row with the same IdsString is already listed, so repeated
            // adds do not duplicate rows. The check runs against _items rather than the view, so
            // hidden rows count too.
            foreach (var item in items.Where(x => _items.FirstOrDefault(i => i.Model.IdsString.Equals(x.IdsString)) == null).ToList())
            {
                var itemViewModel = DependencyContainer.Resolve<LocationMovementListItemViewModel>();
                itemViewModel.Model = item;
                itemViewModel.ParentViewModel = this;
                // Carton count is derived from quantity when the per-carton size is known, e.g.
                // Qty 24 with QtyPerCarton 6 gives 4 cartons; a zero size keeps the incoming
                // carton count and avoids dividing by zero.
                if (itemViewModel.Model.QtyPerCarton != 0)
                {
                     itemViewModel.Model.NumberOfCartons = itemViewModel.Qty / itemViewModel.Model.QtyPerCarton;
                }
                itemViewModel.Model.Type = IsReplenishment ? MovementType.Replenish : MovementType.Movement;
                // Flags rows whose source quantity cannot cover the shortfall at the destination.
                // Example: Qty 4, ReplenishmentQty 10 and QtyOnToLocation 3 gives 4 < 7, so the
                // row is flagged, and CanMoveItems refuses while it is selected.
                itemViewModel.IsNotEnoughQtyFromLocation = itemViewModel.Qty < (itemViewModel.ReplenishmentQty - itemViewModel.QtyOnToLocation);
                
                // Row initialisation is started without awaiting, so the row is listed before it
                // finishes.
                itemViewModel.Initialize().Forget();
                _items.Add(itemViewModel);
            }

            // Once the list holds rows the auto-suggest option is hidden; Clear can show it again.
            if (ShowAutoSuggest && _items.Any())
            {
                ShowAutoSuggest = false;
            }

            ParentViewModel.Wait(false);
            // Refresh reapplies ItemsFilter so the new rows respect the current filter.
            Items.Refresh();
        }

        public void BulkSetPallet(LocationMovementListItemViewModel source, PalletListDto pallet)
        {
            // Every selected row other than the source gets the pallet through its own DeepClone
            // call.
            _items.Where(x => x.Selected && !x.Equals(source)).ToList().ForEach(x => x.SetPallet(pallet.DeepClone()));
            RaiseCanExecuteChanged();
        }

        public void BulkSetLocation(LocationMovementListItemViewModel source, InventoryLocationDto location)
        {
            // In pallet mode the destination goes to every row from the source row's pallet, the
            // source included, whether selected or not.
            if (source.MovePalletMode)
            {
                _items.Where(x => x.Model.PalletFrom?.Id == source.Model.PalletFrom?.Id).ForEach(x => x.SetLocationTo(location.DeepClone()));
            }
            // Selected rows not in pallet mode, other than the source, then get the location as
            // well.
            _items.Where(x => !x.MovePalletMode && x.Selected && !x.Equals(source)).ToList().ForEach(x => x.SetLocationTo(location.DeepClone()));
            RaiseCanExecuteChanged();
        }

        public void BulkSetWarehouseTo(LocationMovementListItemViewModel source, WarehouseDto warehouse)
        {
            _items.Where(x => x.Selected && !x.Equals(source)).ToList().ForEach(x => x.SetWarehouseTo(warehouse.DeepClone()));
            RaiseCanExecuteChanged();
        }

        #endregion

        #region Protected methods

        protected override async Task<bool> InitializeInternal()
        {
            // Company settings feed the available-only, recalculation and round-up flags that rows
            // and commands read.
            var companySettings = await _companySettingsProvider.Get();
            OnlyAvailableForAutoSuggest = companySettings.ShowAvailableOnlyItemsOnMovement;
            DoNotRecalculateQtyAfterUnitPerCaseUpdated = companySettings.DoNotRecalculateQtyAfterUnitPerCaseUpdated;
            AutomaticallyRoundUpQty = companySettings.AutomaticallyRoundUpQty;

            // A column shows only when the item's form builder field lists ListItem among its
            // display options; any missing level yields false.
            ShowUnitPerCaseColumn = _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.UnitsPerCase?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.ListItem) == true;
            ShowNumberOfCasesColumn = _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item?.NumOfCases?.DisplayOnUiSelectorSelectedOptions?.Any(x => x.Type == DisplaySelectorType.ListItem) == true;

            // Auto-suggest is offered only to users with the AutomaticSuggestion role.
            if (_securityManager.CurrentUser.Roles.Contains(UserRoles.AutomaticSuggestion))
            {
                ShowAutoSuggest = true;
            }

            await InitColumnPicker();
            
            var result = await base.InitializeInternal();

            // Registered after base initialisation; a CheckItemsPermissions message makes every
            // row recheck its permissions.
            Messenger.Register<bool>(EventMessageTypes.CheckItemsPermissions, PermissionsUpdated, this);

            return result;
        }

        #region Columns picker

        protected async Task<bool> InitColumnPicker()
        {
            // Local helper that resolves a new column view model from the container and maps it to
            // the given column name.
            ColumnSelectorItemViewModel Column(string name)
            {
                var column = DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                column.Map(name);
                return column;
            }

            var columns = new List<ColumnSelectorItemViewModel>()
            {
                Column("Source #"),
                Column("Date"),
                Column("Item Name"),
                Column("Item Description"),
                Column("Store From"),
                Column("Store To"),
                Column("From Location"),
                Column("Pallet From"),
                Column("Qty on From Location"),
                Column("UOM"),
                Column("To Location"),
                Column("Pallet To"),
                Column("Qty on To Location"),
                Column("Replenishment Qty"),
                Column("Move Qty"),
            };

            // The columns are registered under the "Replenishment List" key;
            // PrintReplenishmentReportInternal later sends the keys of the shown columns to the
            // report.
            return await ColumnSelector.Init(columns, "Replenishment List");
        }

        protected override void DestroyInternal()
        {
            // The column selector is destroyed before base teardown runs.
            ColumnSelector?.Destroy();
            base.DestroyInternal();
        }

        #endregion

        #endregion

        #region Private methods

        private async Task ResetWarehousesAsync()
        {
            if (_items == null)
            {
                return;
            }

            var items = _items.Where(x => !x.Model.WarehouseFromId.Equals(x.WarehouseTo?.Id)).ToList();
            if (items.Count == 0)
            {
                return;
            }

            var settings = await _companySettingsProvider.Get();
            var warehouses = await _warehouseService.GetAllByAllocationType(
                settings.ShowSalesTypeStoreInAllocationStoreDropdown
                    ? null
                    : WarehouseAllocationType.Allocation);

            foreach (var item in items)
            {
                item.WarehouseTo = warehouses.FirstOrDefault(x => x.Id == item.Model.WarehouseFromId);
            }
        }

        private void PermissionsUpdated(bool obj)
        {
            // Does nothing before any rows exist, because of the null-conditional on _items.
            _items?.ForEach(x => x.CheckPermission());
        }

        private void AutoSuggest()
        {
            // The search task is not awaited; its own finally block clears the wait indicator.
            Search().Forget();
        }

        private async Task Search()
        {
            // Auto-suggest sends no item-location pairs, only the mode and the available-only
            // setting.
            var filter = new LocationMovementFilter { IsReplanishment = IsReplenishment, OnlyAvailable = OnlyAvailableForAutoSuggest };
            try
            {
                ParentViewModel.Wait(true);
                var items = await _movementService.Search(filter);
                // With no suggestions the list is left unchanged. The error is shown only when no
                // item has a replenishment quantity at all; otherwise the method returns without a
                // message.
                if (items == null || items.Count == 0)
                {
                    var itemsWithReplenishment = await _itemService.CheckHaveReplenishmentQty();
                    if (itemsWithReplenishment == null || itemsWithReplenishment.Count == 0)
                    {
                        _messageDialog.Show(Resources.Dictionary.m_ItemQtyCannotBeSuggestedReplenishmentQtyIsNotSet, MessageType.Error);
                    }
                    return;
                }

                // Unlike ApplyAddItems, a search replaces the whole list, so rows already present
                // are dropped.
                _items = new ObservableRangeCollection<LocationMovementListItemViewModel>();

                foreach (var item in items.ToArray())
                {
                    // Suggested rows are marked AvailableOnly when that company setting is on, and
                    // start with no new quantity.
                    if (OnlyAvailableForAutoSuggest)
                    {
                        item.AvailableOnly = true;
                    }
                    item.NewQty = null;
                    var r = DependencyContainer.Resolve<LocationMovementListItemViewModel>();
                    r.Model = item;
                    r.ParentViewModel = this;
                    // Derives per-carton quantity from the server's carton count; a row with
                    // NumberOfCartons of zero keeps QtyPerCarton as the server supplied it.
                    if (r.NumberOfCartons != 0)
                    {
                        r.Model.QtyPerCarton = r.Qty / r.NumberOfCartons;
                    }
                    r.Model.Type = IsReplenishment ? MovementType.Replenish : MovementType.Movement;
                    // In replenishment mode a row is flagged when its source quantity is below its
                    // move quantity, e.g. Qty 3 and MoveQty 5; movement rows are not flagged here.
                    if (IsReplenishment)
                    {
                        r.IsNotEnoughQtyFromLocation = r.Qty < r.MoveQty;
                    }
                    r.Initialize();

                    _items.Add(r);
                }

                // A new view is needed because _items was replaced, and the filter must be
                // attached to it again.
                Items = CollectionViewSource.GetDefaultView(_items);
                Items.Filter = ItemsFilter;
                Items.Refresh();

                if (ShowAutoSuggest && _items.Any())
                {
                    ShowAutoSuggest = false;
                }
            }
            finally
            {
                // The wait indicator is cleared on every path, including the early return and a
                // failed search.
                ParentViewModel.Wait(false);
            }
        }

        /// <summary>
        /// Decides whether a row appears in Items; every active criterion must pass. Name and
        /// source number match as case-insensitive substrings, and a source number passes when any
        /// of the row's sources contains it.
        /// </summary>
        private bool ItemsFilter(object obj)
        {
            if (!(obj is LocationMovementListItemViewModel item))
            {
                return false;
            }

            if (!string.IsNullOrEmpty(Filter.Name) && !item.ItemName.ToUpperInvariant().Contains(Filter.Name.ToUpperInvariant()))
            {
                return false;
            }

            if (!string.IsNullOrEmpty(Filter.SourceNumber) && item.Model.Sources.All(x => !x.Name.ToUpperInvariant().Contains(Filter.SourceNumber.ToUpperInvariant())))
            {
                return false;
            }

            // When pallet ids are given, the result rests on the source pallet alone: a row
            // without one is hidden, any other row shows only if its pallet is listed, and the
            // checks after this block are not applied.
            if (Filter.PalletIds?.Count > 0)
            {
                if (item.Model.PalletFrom?.Id == null)
                {
                    return false;
                }

                return Filter.PalletIds.Contains(item.Model.PalletFrom.Id.Value);
            }

            // Show-available hides only rows whose available quantity is exactly zero.
            if (Filter.ShowAvailable)
            {
                if (item.AvailableQty == decimal.Zero)
                {
                    return false;
                }
            }

            // Date bounds are inclusive: a row dated exactly DateFrom or DateTo passes.
            if (Filter.DateFrom != null)
            {
                if (item.Date < Filter.DateFrom)
                {
                    return false;
                }
            }

            if (Filter.DateTo != null)
            {
                if (item.Date > Filter.DateTo)
                {
                    return false;
                }
            }

            // A warehouse matches either the row's source warehouse or its chosen destination
            // warehouse.
            if (Filter.WarehouseId != null)
            {
                if (!(item.Model.WarehouseFromId == Filter.WarehouseId || item.WarehouseTo?.Id == Filter.WarehouseId))
                {
                    return false;
                }
            }

            if (Filter.LocationId != null)
            {
                if (item.Model.LocationFromId != Filter.LocationId)
                {
                    return false;
                }
            }

            // HasLocationTo and EmptyLocationTo test opposite conditions, so with both set no row
            // passes.
            if (Filter.HasLocationTo)
            {
                if (item.Model.LocationTo == null)
                {
                    return false;
                }
            }

            if (Filter.EmptyLocationTo)
            {
                if (item.Model.LocationTo != null)
                {
                    return false;
                }
            }

            return true;
        }

        private void AddItems()
        {
            // The parent tab opens its add-items flow for the tab that matches this list's mode.
            ParentViewModel.AddItems(IsReplenishment ? LocationMovementTab.Replenishment : LocationMovementTab.Movement);
        }

        private void GeneratePallet()
        {
            // The dialog gets its inputs through the shared ViewParams: the parent's selected
            // warehouse, no id, and the InputParameter flag.
            ViewParams["Warehouse"] = ParentViewModel.SelectedWarehouse;
            ViewParams["Id"] = null;
            ViewParams["InputParameter"] = true;
            _navigationExplorer.ShowGeneratePalletDialog(null);
        }

        private bool CanMoveItems()
        {
            // Any selected row that its source quantity cannot cover blocks the move; this is
            // checked over all rows, hidden ones included.
            if (_items == null || _items.Any(x => x.Selected && x.IsNotEnoughQtyFromLocation))
            {
                return false;
            }

            // Only selected rows visible through the filter count toward enabling the move.
            var selected = Items.OfType<LocationMovementListItemViewModel>().Where(x => x.Selected).ToList();

            // Requires auto-suggest to be hidden, at least one selected visible row, and no
            // validation errors on any of those rows.
            if (!ShowAutoSuggest && selected?.Count > 0)
            {
                return selected.All(x => !x.HasErrors);
            }

            return false;
        }

        private async Task MoveItems()
        {
            await MoveItemsInternal();

            RefreshAfterMoveItems();
        }

        private async Task<IList<long>> MoveItemsInternal()
        {
            // Cleared first, so a refresh after a refused or empty move removes nothing.
            _selectedItems = null;

            // A replenishment move is refused when the selected quantities taken from one item at
            // one location exceed what that location holds.
            if (IsReplenishment && !CheckBeforeMove())
            {
                _messageDialog.Show(Resources.Dictionary.m_CannotMoveMoreThanLocationQty, MessageType.Error);
                return null;
            }

            // Selected rows without a destination location id are left out of the request and stay
            // in the list.
            var selectedItems = _items.Where(x => x.Selected && x.Location?.Id != null).ToList();
            if (selectedItems.Count > 0)
            {
                // Each model carries whether its row moves as a whole pallet.
                selectedItems.ForEach(x => x.Model.MovePallet = x.MovePalletMode);
                var res = await _movementService.MoveItems(selectedItems.Select(x => x.Model).ToList())
                    .ShowLoading(ParentViewModel.Wait);
                // Stored only after the server call returns, so an exception leaves it null; the
                // returned ids are what MoveAndPrintReport prints.
                _selectedItems = selectedItems;
                return res;
            }

            return null;
        }

        private void RefreshAfterMoveItems()
        {
            if (_selectedItems == null || _selectedItems.Count == 0)
            {
                return;
            }

            // Counted before removal: selected rows with no destination Location are reported to
            // the user in a message.
            var errorCount = _items.Count(x => x.Selected && x.Location == null);

            _items.RemoveRange(_selectedItems);

            Items.Refresh();

            // In replenishment mode the whole list is then reset, including any rows left behind.
            if (IsReplenishment)
            {
                Clear();
            }

            if (errorCount > 0)
            {
                var msg = string.Format(Resources.Dictionary.m_movementResult, errorCount);
                _messageDialog.Show(msg, MessageType.Info);
            }
        }

        private bool CheckBeforeMove()
        {
            // Rows are grouped by item, source location and on-hand Qty, and each group's limit is
            // that Qty. The sum counts every selected row with that item and location that has a
            // move quantity. Example: item 5 at location 7 with Qty 10 and selected rows moving 6
            // and 5 sums to 11, so the move is refused.
            foreach (var qtyModel in _items.Where(x => x.Selected).GroupBy(x => new { x.Model.ItemId, x.Model.LocationFromId, x.Qty }).ToList())
            {
                var sumQty = _items.Where(x => x.Selected && x.MoveQty != null && x.Model.ItemId == qtyModel.Key.ItemId && x.Model.LocationFromId == qtyModel.Key.LocationFromId).Sum(x => x.MoveQty.Value);
                if (sumQty > qtyModel.Key.Qty)
                {
                    return false;
                }
            }

            return true;
        }

        private void Clear()
        {
            // A new empty collection and view replace the old ones rather than emptying in place,
            // the filter is attached again, and auto-suggest is offered again to users with the
            // role.
            _items = new ObservableRangeCollection<LocationMovementListItemViewModel>();
            Items = CollectionViewSource.GetDefaultView(_items);
            Items.Filter = ItemsFilter;

            if (_securityManager.CurrentUser.Roles.Contains(UserRoles.AutomaticSuggestion))
            {
                ShowAutoSuggest = true;
            }
        }

        private void LoadTotalUnits()
        {
            // Acts on the selected rows, or on every row when none is selected.
            var itemsToUpdate = _items.Where(x => x.Selected).ToList();
            if (!itemsToUpdate.Any())
            {
                itemsToUpdate = _items.ToList();
            }

            itemsToUpdate.ForEach(x => x.LoadTotalUnits());
            RaiseCanExecuteChanged();
        }

        private bool CanLoadTotalUnits()
        {
            return _items != null && _items.Any();
        }

        private void BulkRoundUp()
        {
            foreach (var item in _items.Where(x => x.Selected).ToList())
            {
                item.Roundup();
            }
        }

        private bool CanBulkRoundUp()
        {
            // Enabled when at least one row is selected; false before any rows exist.
            return _items?.Where(x => x.Selected)?.ToList()?.Any() == true;
        }

        /// <summary>
        /// The "Round up item" button: rounds the chosen line as the bulk round up rounds each line.
        /// </summary>
        private void RoundUpSelectedItem(LocationMovementListItemViewModel item)
        {
            item?.Roundup();
        }

        private void RoundUpItem(LocationMovementListItemViewModel item)
        {
            // Skips rounding when LostFocusHelper reports that this focus change is not a proper
            // text-edit lost focus.
            if (LostFocusHelper.IsNotCorrectTextEditLostFocus())
            {
                return;
            }

            if (AutomaticallyRoundUpQty)
            {
                item.Roundup();
            }
        }

        private async Task MoveAndPrintReport()
        {
            // Prints only when the move reached the server, but refreshes the list in every case;
            // the refresh does nothing when no rows were moved.
            var ids = await MoveItemsInternal();
            if (ids != null)
            {
                await ExportHistoryReport(ids);
            }
            RefreshAfterMoveItems();
        }

        private async Task PrintReplenishmentReport()
        {
            await PrintReplenishmentReportInternal();
        }

        /// <summary>
        /// Prints the movement history report for the movements just made.
        /// </summary>
        private async Task ExportHistoryReport(IList<long> ids)
        {
            // The history report is limited to the movement ids returned by the move and exported
            // as PDF.
            var reportFilter = new ReportFilter<LocationMovementHistoryFilter>
            {
                ObjectFilter = new LocationMovementHistoryFilter { Ids = ids },
                ReportType = ReportExportType.PDF
            };

            // Shows the loading indicator through this view model's own Wait, whereas the move
            // uses the parent's.
            var dataSource = await _movementService.BuildMovementHistoryReportDataSource(reportFilter)
                .ShowLoading(Wait);

            // The data source is passed to FillStream before the report is built over it.
            await _reportStreamManager.FillStream(dataSource);

            var report = new MovementsHistoryReport()
            {
                DataSource = new MovementsHistoryDataSourceRow[] { dataSource }
            };

            // Printed with PrintHelperEx defaults, whereas replenishment reports pass the
            // configured printer name.
            await PrintHelperEx.PrintReportAsync(report);
        }

        private async Task PrintGroupedReplenishmentReport()
        {
            await PrintReplenishmentReportInternal(true);
        }

        private async Task PrintReplenishmentReportInternal(bool groupByItem = false)
        {
            // With no collection the report gets an empty list; otherwise it gets the models of
            // all selected rows, hidden ones included.
            var items = (_items == null)
                ? new List<LocationMovementListItemDto>()
                : _items.Where(x => x.Selected).Select(x => x.Model).ToList();

            // ObjectFilter is the same Filter instance the list view uses, so setting
            // LocationMovementList below also writes onto that filter.
            var reportFilter = new ReplenishmentReportFilter()
            {
                ObjectFilter = Filter,
                ReportType = ReportExportType.PDF,
                GroupByItem = groupByItem
            };
            reportFilter.ObjectFilter.LocationMovementList = items;
            // Only the columns shown in the column picker are sent, by key.
            reportFilter.VisibleColumns = ColumnSelector.Columns.Where(x => x.Show).Select(x => x.ColumnKey).ToList();

            var dataSource = await _movementService.BuildMovementReplenishmentDataSource(reportFilter)
                .ShowLoading(Wait);
            var printerSetting = _printerSettingManager.Settings;
            // The printer comes from the MovementReplenishmentPdfPrinter entry in the printer
            // settings.
            var printerName = printerSetting.MovementReplenishmentPdfPrinter;

            await _reportStreamManager.FillStream(dataSource);

            // groupByItem picks the grouped layout; both layouts take the same single data source
            // row and printer.
            if (groupByItem)
            {
                var reportGroupBy = new MovementsReplenishmentGroupReport()
                {
                    DataSource = new MovementsReplenishmentDataSourceRow[] { dataSource }
                };

                await PrintHelperEx.PrintReportAsync(reportGroupBy,
                    null,
                    printerName);

                return;
            }

            var report = new MovementsReplenishmentReport()
            {
                DataSource = new MovementsReplenishmentDataSourceRow[] { dataSource }
            };

            await PrintHelperEx.PrintReportAsync(report,
                null,
                printerName);
        }

        #endregion
    }
}
