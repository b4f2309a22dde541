/*
 * Backs the edit screen of an inventory count sheet. The order DTO is Model, and its rows are view
 * models in OrderItems, shown through a filterable collection view. Filled rows come first and
 * blank entry rows (IsEmptyItem) follow; the blank rows are left out of every save, count, report
 * and export. InventoryCountOrderInitManager receives this view model to load or reload the sheet
 * after opening and after each save. A save can first hand off to the merge or move panel, which
 * resumes it through ApplyMergeResultWithSave or ApplyMoveResultWithSave with skip flags. Scans
 * from the scan panel or the ItemScanned message add quantities to rows and are persisted.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Commands;
using Microsoft.VisualStudio.Threading;
using OMS.Core.Base.Events;
using OMS.Core.Providers;
using OMS.Domain.Models;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.InventoryAdjustment;
using OMS.Domain.Models.InventoryCount;
using OMS.Domain.Models.Item;
using OMS.ViewModels.AllocatedOrdersPanel;
using OMS.ViewModels.Core.ColumnPicker;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.InventoryCount.Edit.Panels;
using OMS.ViewModels.InventoryCount.Managers;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Report;
using OMS.ViewModels.Item.ScanLogHistory.DetailedPanels;
using OMS.ViewModels.Item.ScanLogHistory.DetailedPanels.Models;
using OMS.Models.Shared.Item.Item.InventoryCountRequest;
using OMS.Helpers.Report;
using OMS.Models.Shared.Dictionaries.FreightPacking;
using OMS.Models.Shared.Filter.FreightPacking;
using OMS.Models.Shared.Filter.InventoryLocation;
using OMS.Models.Shared.InventoryCount.Edit;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.ScanLogHistory;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.User;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Item.ScanItems;
using OMS.Remote.Services.User;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.Navigation;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.FreightPacking;
using OMS.Shared.Common.Enums.InventoryCount;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.ScanLog;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.Order;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Exceptions;
using OMS.UserControls.CrmInventoryOverview.Dialogs;
using OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;

namespace OMS.ViewModels.InventoryCount.Edit
{
    public partial class InventoryCountOrderEditViewModel : EditViewModel<InventoryCountOrderDto>
    {
        /// <summary>
        /// Total row count that AddEmptyItems tops OrderItems up to, filled rows included. For
        /// example, 12 filled rows get 23 blank ones, and 40 rows get none.
        /// </summary>
        private const int EmptyItemsCount = 35;

        private readonly InventoryCountConfirmationBuilder _confirmationBuilder;
        private readonly InventoryCountGeneratedOrderRules _generatedOrderRules;
        private readonly Remote.Services.Orders.InventoryCount.InventoryCountService _inventoryCountService;
        private readonly UserService _userService;
        private readonly InventoryCountPrintService _inventoryCountPrintService;
        private readonly WarehouseService _warehouseService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly InventoryLocationService _inventoryLocationService;
        private readonly FreightPackingService _freightPackingService;
        private readonly MessageDialog _messageDialog;
        private readonly NavigationExplorer _navigationExplorer;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly ItemService _itemService;
        private readonly InventoryCountOrderInitManager _inventoryCountOrderInitManager;
        private readonly DialogHelper _dialogHelper;
        private readonly Remote.Services.Orders.InventoryCount.InventoryCountItemService _inventoryCountItemService;
        private readonly ScanLogService _scanLogService;
        private readonly IUpdateOrderItemRowNumberHelper _updateOrderItemRowNumberHelper;

        /// <summary>
        /// Default collection view over OrderItems, created in InitializeItems. Its Filter is
        /// FilterItems. Code that changes rows or filter fields calls Refresh on it so the grid
        /// re-evaluates.
        /// </summary>
        private ICollectionView _orderItemsView;
        private WarehouseWithLocationDto _savedWarehouse;
        /// <summary>
        /// Order id read from view params and replaced with the server's id after each save. It is
        /// the id handed to the init manager on the next Init.
        /// </summary>
        private long? _inputId;
        private InventoryCountOrderItemViewModel _selectedItem;
        private ObservableRangeCollection<WarehouseWithLocationDto> _warehouses;
        private ObservableRangeCollection<InventoryLocationListDto> _locations;
        private ObservableRangeCollection<FreightPackingDto> _pallets;
        private ObservableRangeCollection<UserListItemDto> _users;
        private ObservableRangeCollection<UserListItemDto> _selectedUsers;
        private bool _selectAll;
        /// <summary>
        /// Filter criteria that FilterItems checks for each row; ClearFilter resets all of them
        /// together.
        /// </summary>
        private string _upc;
        private string _itemName;
        private string _description;
        private InventoryLocationListDto _location;
        private FreightPackingDto _pallet;
        private DateRange _adjustmentDateRange;
        private bool _counted;
        private bool _notCounted;
        private bool _adjusted;
        private bool _notAdjusted;
        private bool _canShowChannels;
        /// <summary>
        /// Set on the first InitializeInternal. RefreshDataInternal re-runs that method, and
        /// without this flag each refresh would add another Saved/Deleted handler and messenger
        /// registration, so one scan would be applied several times.
        /// </summary>
        private bool _scanHandlersRegistered;
        private bool _isGeneratingAvailable;
        private int _prefillTypeRowCount;
        private bool _countingFinished;
        private bool _searchSessionAllowed;

        /// <summary>
        /// Resolves which visible rows a not-found mark applies to, and whether that set may be
        /// marked.
        /// </summary>
        private readonly InventoryCountNotFoundTargets _notFoundTargets = new InventoryCountNotFoundTargets();
        /// <summary>
        /// Compares a row's current counting state, location and count against the values captured
        /// when the row was loaded, to decide whether the row needs a move decision on save.
        /// </summary>
        private readonly InventoryCountMovePrompt _movePrompt = new InventoryCountMovePrompt();

        public InventoryCountOrderEditViewModel(IValidationManager validationManager,
            MireDex.Client.Utils.ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            Remote.Services.Orders.InventoryCount.InventoryCountService inventoryCountService,
            UserService userService,
            WarehouseService warehouseService,
            ITransactionNavigationHelper transactionNavigationHelper,
            InventoryLocationService inventoryLocationService,
            InventoryCountPrintService inventoryCountPrintService,
            MessageDialog messageDialog,
            NavigationExplorer navigationExplorer,
            InventoryCountOrderAddItemsPanelViewModel addItemsPanel,
            AllocatedOrdersPanelViewModel allocatedOrdersPanelViewModel,
            InventoryCountOrderMergeItemsPanelViewModel inventoryCountOrderMergeItemsPanelViewModel,
            InventoryCountOrderMoveItemsPanelViewModel inventoryCountOrderMoveItemsPanelViewModel,
            CompanySettingsProvider companySettingsProvider,
            ScanItemsDetailedPanelViewModel scanItemsDetailedPanelViewModel,
            ItemService itemService,
            InventoryCountOrderInitManager inventoryCountOrderInitManager,
            Remote.Services.Orders.InventoryCount.InventoryCountItemService inventoryCountItemService,
            ScanLogService scanLogService,
            DialogHelper dialogHelper,
            IUpdateOrderItemRowNumberHelper updateOrderItemRowNumberHelper,
            ItemQuickViewDetailedPanelViewModel itemQuickViewDetailedPanelViewModel,
            FreightPackingService freightPackingService,
            ColumnSelectorViewModel columnSelector,
            InventoryCountConfirmationBuilder confirmationBuilder,
            InventoryCountGeneratedOrderRules generatedOrderRules)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            // The add-items, merge and move panels receive this view model as their
            // ParentViewModel. The allocated-orders, scan and quick-view panels are only stored.
            _confirmationBuilder = confirmationBuilder;
            _generatedOrderRules = generatedOrderRules;
            AddItemsPanel = addItemsPanel;
            AddItemsPanel.ParentViewModel = this;
            AllocatedOrdersPanelViewModel = allocatedOrdersPanelViewModel;
            InventoryCountOrderMergeItemsPanelViewModel = inventoryCountOrderMergeItemsPanelViewModel;
            InventoryCountOrderMergeItemsPanelViewModel.ParentViewModel = this;
            InventoryCountOrderMoveItemsPanelViewModel = inventoryCountOrderMoveItemsPanelViewModel;
            InventoryCountOrderMoveItemsPanelViewModel.ParentViewModel = this;
            _inventoryCountService = inventoryCountService;
            _userService = userService;
            _warehouseService = warehouseService;
            _transactionNavigationHelper = transactionNavigationHelper;
            _inventoryLocationService = inventoryLocationService;
            _inventoryCountPrintService = inventoryCountPrintService;
            _messageDialog = messageDialog;
            _navigationExplorer = navigationExplorer;
            _companySettingsProvider = companySettingsProvider;
            _itemService = itemService;
            _inventoryCountOrderInitManager = inventoryCountOrderInitManager;
            _inventoryCountItemService = inventoryCountItemService;
            _scanLogService = scanLogService;
            ScanItemsDetailedPanelViewModel = scanItemsDetailedPanelViewModel;
            _dialogHelper = dialogHelper;
            _updateOrderItemRowNumberHelper = updateOrderItemRowNumberHelper;
            ItemQuickViewDetailedPanel = itemQuickViewDetailedPanelViewModel;
            _freightPackingService = freightPackingService;
            ColumnSelector = columnSelector;
        }

        #region ViewModel's & Commands

        public ColumnSelectorViewModel ColumnSelector { get; }

        public InventoryCountOrderAddItemsPanelViewModel AddItemsPanel { get; private set; }
        public AllocatedOrdersPanelViewModel AllocatedOrdersPanelViewModel { get; private set; }
        public InventoryCountOrderMergeItemsPanelViewModel InventoryCountOrderMergeItemsPanelViewModel { get; }
        public InventoryCountOrderMoveItemsPanelViewModel InventoryCountOrderMoveItemsPanelViewModel { get; }

        public DelegateCommand ClearFilterCommand => GetCommand(() => ClearFilterCommand,
            ClearFilter);

        public DelegateCommand DeleteItemCommand => GetCommand(
            () => DeleteItemCommand,
            DeleteItem,
            CanDeleteItem);

        public DelegateCommand DeleteOrderCommand => GetCommand(
            () => DeleteOrderCommand,
            DeleteOrder,
            CanDeleteOrder);

        /// <summary>
        /// Its enabled state depends on the checked rows, so RaiseRowSelectionChanged re-queries it
        /// together with DeleteItemCommand.
        /// </summary>
        public SimpleAsyncDelegateCommand MarkNotFoundCommand => GetAsyncCommand(
            () => MarkNotFoundCommand,
            MarkNotFound,
            CanMarkNotFound);

        /// <summary>
        /// Enabled once a warehouse is chosen; SaveAndContinue always reports true to the command,
        /// whatever the save did.
        /// </summary>
        public AsyncDelegateCommand<BaseChildControl> SaveAndContinueCommand => GetAsyncCommand<AsyncDelegateCommand<BaseChildControl>, BaseChildControl>(
            () => SaveAndContinueCommand,
            SaveAndContinue,
            CanSaveAndContinue);

        public DelegateCommand SaveAndApproveCommand => GetCommand<DelegateCommand, BaseChildControl>(
            () => SaveAndApproveCommand,
            SaveAndApprove,
            CanSaveAndApprove);

        public DelegateCommand OpenAdjustmentCommand => GetCommand<DelegateCommand, INameModel>(
            () => OpenAdjustmentCommand,
            OpenAdjustment);

        public DelegateCommand PrintReportCommand => GetCommand<DelegateCommand, BaseChildControl>(
            () => PrintReportCommand,
            PrintReport);

        public DelegateCommand QuickPrintReportCommand => GetCommand<DelegateCommand, BaseChildControl>(
            () => QuickPrintReportCommand,
            QuickPrintReport);

        public DelegateCommand SaveReportCommand => GetCommand<DelegateCommand, BaseChildControl>(
            () => SaveReportCommand,
            SaveReport);

        public DelegateCommand QuickSaveReportCommand => GetCommand<DelegateCommand, BaseChildControl>(
            () => QuickSaveReportCommand,
            QuickSaveReport);

        /// <summary>
        /// This and the other warehouse-gated commands read Warehouse in their can-execute checks,
        /// so SetWarehouse raises CanExecuteChanged on them.
        /// </summary>
        public DelegateCommand AddItemsCommand => GetCommand(
            () => AddItemsCommand,
            AddItems,
            () => Warehouse != null);

        public DelegateCommand OpenItemQuickViewCommand => GetCommand<DelegateCommand, long?>(
            () => OpenItemQuickViewCommand,
            OpenItemQuickView);

        public AsyncDelegateCommand<SearchFilterModel> SearchWarehousesCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(
            () => SearchWarehousesCommand,
            SearchWarehouses);

        public AsyncDelegateCommand<SearchFilterModel> SearchUsersByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(
            () => SearchUsersByNameCommand,
            SearchUsersByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchLocationsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(
            () => SearchLocationsByNameCommand,
            SearchLocationsByName);

        public AsyncDelegateCommand<SearchFilterModel> SearchPalletsByNameCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(
            () => SearchPalletsByNameCommand,
            SearchPalletsByName);

        public DelegateCommand ScanItemsHistoryCommand => GetCommand(
            () => ScanItemsHistoryCommand,
            ScanItemsHistory,
            () => Warehouse != null);

        public DelegateCommand OpenScanItemsCommand => GetCommand(
            () => OpenScanItemsCommand,
            OpenScanItems,
            CanOpenScanItems);

        public DelegateCommand ShowAllocatedOrdersPanelCommand => GetCommand<DelegateCommand, InventoryCountOrderItemViewModel>(
            () => ShowAllocatedOrdersPanelCommand,
            ShowAllocatedOrdersPanel);

        public DelegateCommand MergeItemsCommand => GetCommand(() => MergeItemsCommand,
            MergeItems, CanMergeItems);

        public SimpleAsyncDelegateCommand MoveItemsCommand => GetAsyncCommand(() => MoveItemsCommand,
            MoveItems, CanMoveItems);

        public SimpleAsyncDelegateCommand ExportToExcelCommand => GetAsyncCommand(
            () => ExportToExcelCommand,
            ExportToExcel);

        public ItemQuickViewDetailedPanelViewModel ItemQuickViewDetailedPanel { get; set; }

        #endregion ViewModel's & Commands

        #region Properties

        public long? Id
        {
            get => Model.Id;
            set => Model.Id = value;
        }

        /// <summary>
        /// Rows of the grid: the loaded or added rows, then blank entry rows. InitializeItems
        /// replaces the whole list; other code edits it in place.
        /// </summary>
        public List<InventoryCountOrderItemViewModel> OrderItems { get; set; }

        public IList<UserListItemDto> User => Model.Users;

        public InventoryLocationListDto ScanLocation => Model.ScanLocation;

        public ICollectionView OrderItemsView => _orderItemsView;

        public ScanItemsDetailedPanelViewModel ScanItemsDetailedPanelViewModel { get; private set; }

        public bool SelectAll => _selectAll;

        public InventoryCountOrderItemViewModel SelectedItem => _selectedItem;

        public InventoryCountBucket Bucket => Model.Bucket;

        /// <summary>
        /// Required before a save can pass validation; the value is stored directly on Model.
        /// </summary>
        [RequiredRule]
        public DateTime? Date { get => Model.Date; set => SetProperty(() => Date, () => Model.Date, Model, value); }

        /// <summary>
        /// Null-safe, because Model may not be set yet when bindings first read it.
        /// </summary>
        public DateTime? TargetCountDate => Model?.TargetCountDate;

        public bool HasTargetCountDate => TargetCountDate.HasValue;

        /// <summary>
        /// Required. The setter goes through SetWarehouse, which ignores the value while Model is
        /// null.
        /// </summary>
        [RequiredRule]
        public WarehouseWithLocationDto Warehouse
        {
            get => Model.Warehouse;
            set => SetWarehouse(value);
        }

        public string Number => Model.Number;

        public UserDto CreatedBy => Model.CreatedBy;

        public string Memo => Model.Memo;

        public bool SaveLocationsToItemsAsDefault => Model.SaveLocationsToItemsAsDefault;

        public ObservableRangeCollection<WarehouseWithLocationDto> Warehouses
        {
            get => _warehouses;
            set => _warehouses = value;
        }

        public InventoryLocationListDto Location => _location;

        /// <summary>
        /// Pallet is one of the criteria in FilterItems, so the setter refreshes the view at once
        /// and the grid narrows as soon as a pallet is picked.
        /// </summary>
        public FreightPackingDto Pallet { get => _pallet; set { _pallet = value; RaisePropertyChanged(() => Pallet); OrderItemsView?.Refresh(); } }

        public ObservableRangeCollection<InventoryLocationListDto> Locations
        {
            get => _locations;
            private set => _locations = value;
        }
        public ObservableRangeCollection<FreightPackingDto> Pallets
        {
            get => _pallets;
            private set => _pallets = value;
        }

        public string Upc => _upc;

        public string ItemName => _itemName;

        public string Description => _description;

        public DateRange AdjustmentDateRange => _adjustmentDateRange;

        public bool Counted => _counted;

        public bool NotCounted => _notCounted;

        public bool Adjusted => _adjusted;

        public bool NotAdjusted => _notAdjusted;

        public ObservableRangeCollection<UserListItemDto> Users
        {
            get => _users;
            set => _users = value;
        }

        public ObservableRangeCollection<UserListItemDto> SelectedUsers => _selectedUsers;

        public bool CanShowChannels => _canShowChannels;

        /// <summary>
        /// These four hold counts of rows, not quantities; RefreshCounters fills them and raises
        /// their change notifications.
        /// </summary>
        public int CountedQty { get; set; }

        public int NotCountedQty { get; set; }

        public int AdjustedQty { get; set; }

        public int NotAdjustedQty { get; set; }

        /// <summary>
        /// Set by the init manager: a new sheet opened with a prefill type can be generated from it.
        /// </summary>
        public bool IsGeneratingAvailable
        {
            get => _isGeneratingAvailable;
            set => SetProperty(() => IsGeneratingAvailable, ref _isGeneratingAvailable, value);
        }

        /// <summary>
        /// When set, the init manager loads the rows of an existing order with its header, for the
        /// labels printed when counting starts. Nothing in this version sets it.
        /// </summary>
        public bool PrintLabelOnCountStart { get; set; }

        /// <summary>
        /// The rows of the loaded order.
        /// </summary>
        public IList<InventoryCountOrderItemDto> InventoryCountItems => Model?.Items ?? new List<InventoryCountOrderItemDto>();

        /// <summary>
        /// The settings the sheet's barcode recognition reads (GetFormSettings).
        /// </summary>
        public CompanySettingsDto BarcodeRecognitionSettings { get; set; }

        /// <summary>
        /// Unknown barcodes the user has accepted during this session.
        /// </summary>
        public HashSet<string> AcceptedUnknownBarcodes { get; set; }

        /// <summary>
        /// Row ids grouped by counting status; each of the five properties below reads one status
        /// list from it.
        /// </summary>
        public InventoryCountStatusRowIds CountingStatusToRowIds { get; } = new InventoryCountStatusRowIds();

        public IList<long> ItemRowIdsForPending => CountingStatusToRowIds.For(InventoryCountItemStatus.Pending);

        public IList<long> ItemRowIdsForCountGiven => CountingStatusToRowIds.For(InventoryCountItemStatus.CountGiven);

        public IList<long> ItemRowIdsForFindMore => CountingStatusToRowIds.For(InventoryCountItemStatus.FindMore);

        public IList<long> ItemRowIdsForError => CountingStatusToRowIds.For(InventoryCountItemStatus.Error);

        public IList<long> ItemRowIdsForDone => CountingStatusToRowIds.For(InventoryCountItemStatus.Done);

        /// <summary>
        /// How many rows the sheet was prefilled with for its prefill type (InitPrefillTypeRowCountAsync).
        /// </summary>
        public int PrefillTypeRowCount
        {
            get => _prefillTypeRowCount;
            private set => SetProperty(() => PrefillTypeRowCount, ref _prefillTypeRowCount, value);
        }

        /// <summary>
        /// Set by the init manager from the user's rights: whether rows need a location.
        /// </summary>
        public bool LocationsRequiredBySecurity { get; set; }

        /// <summary>
        /// The order's scan location.
        /// </summary>
        public long? LocationId
        {
            get => Model?.ScanLocationId;
            set
            {
                if (Model != null)
                    Model.ScanLocationId = value;
            }
        }

        /// <summary>
        /// Set by the init manager: counting of the whole sheet is finished.
        /// </summary>
        public bool CountingFinished
        {
            get => _countingFinished;
            set => SetProperty(() => CountingFinished, ref _countingFinished, value);
        }

        /// <summary>
        /// Set by the init manager: a search session for missing items may be started.
        /// </summary>
        public bool SearchSessionAllowed
        {
            get => _searchSessionAllowed;
            set => SetProperty(() => SearchSessionAllowed, ref _searchSessionAllowed, value);
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Renumbers every row, blank rows included, through the row-number helper; it does nothing
        /// before the grid exists.
        /// </summary>
        public void UpdateRowNumbers()
        {
            if (OrderItems == null) return;

            this._updateOrderItemRowNumberHelper.Recalculate(OrderItems.Cast<IOrderItemRowNumber>().ToList());
        }

        /// <summary>
        /// Scan item models need saved ids for the order and for every filled row, so an unsaved
        /// order or row triggers SaveAndReload first. The dialog result, if any, is applied like a
        /// messenger scan.
        /// </summary>
        private async void OpenScanItems()
        {
            // Save record first if it's a new one
            if (OrderItems.Any(x => !x.IsEmptyItem && !x.Model.Id.HasValue) || !Model.Id.HasValue)
                await SaveAndReload();

            // The order's scan location becomes the default location of every scanned row. With no
            // scan location, every row is sent without one.
            InventoryLocationDto? location = null;
            if (ScanLocation?.Id != null)
            {
                var response = await _inventoryLocationService.LoadByIds(new List<long> { ScanLocation.Id.Value }, null);
                location = response.FirstOrDefault();
            }

            // OrderQty falls back to 0 for rows with no expected quantity, so the scan dialog
            // always gets a number.
            var result = OrderItems
                .Where(x => !x.IsEmptyItem)
                .Select(x => new ScanItemModel
                {
                    BusinessObjectType = BusinessObjectType.InventoryCountOrder,
                    ItemId = x.Model.Item.Id!.Value,
                    Name = x.Model.Item.Name,
                    OrderQty = x.ExpectedQty ?? 0,
                    EntityId = x.Model.Id!.Value,
                    EntityType = BusinessObjectType.InventoryCountOrderItem,
                    Location = location,
                })
                .ToList();
            var input = new ScanItemsInputModel
            {
                Items = result,
                EntityType = BusinessObjectType.InventoryCountOrderItem,
                WarehouseId = Warehouse?.Id,
                OrderId = Model.Id!.Value,
                InventoryCountMode = true,
                LocationRequired = true,
                OrderType = BusinessObjectType.InventoryCountOrder,
                IsVendorMode = false,
                DefaultLocation = location
            };

            // The scan dialog input goes through ViewParams under "InputModel", so it must be set
            // before ShowScanItems is called.
            ViewParams["InputModel"] = input;
            var scanItem = _navigationExplorer
                .ShowScanItems()
                .GetOutputResult<ScanItemModel>();
            if (scanItem != null)
                await ApplyScannedItems(scanItem);
        }

        /// <summary>
        /// Persists the filled rows, adopts the server's copy of the order and re-runs the init
        /// manager to rebuild the sheet. It returns true whenever it finishes; a failing save or
        /// init propagates after the wait state is cleared.
        /// </summary>
        private async Task<bool> SaveAndReload()
        {
            Wait(true);
            try
            {
                Model.Items = OrderItems
                    .Where(x => !x.IsEmptyItem)
                    .Select(x => x.Model)
                    .ToList();

                // The second argument is the approve flag that SaveBase passes in the same
                // position; here the order is saved without approval.
                Model = await _inventoryCountService.Save(Model, false, true);

                // We assume, that Model.Id came from server
                _inputId = Model.Id!.Value;

                await _inventoryCountOrderInitManager.Init(this, _inputId);
            }
            finally
            {
                Wait(false);
            }

            return true;
        }

        /// <summary>
        /// Opens the scan history panel. It saves first, like OpenScanItems, so every row has an
        /// id. Unlike OpenScanItems, each row keeps its own location, which is loaded by id and
        /// matched back to the row.
        /// </summary>
        private async void ScanItemsHistory()
        {
            // Save record first if it's a new one
            if (OrderItems.Any(x => !x.IsEmptyItem && !x.Model.Id.HasValue) || !Model.Id.HasValue)
                await SaveAndReload();

            // Get the inventory locations for all items issued in this order
            var inventoryLocationIds = OrderItems
                .Where(x => x.Location != null && x.Location.Id.HasValue)
                .Select(x => x.Location.Id.Value)
                .ToList();
            var inventoryLocations = await _inventoryLocationService.LoadByIds(inventoryLocationIds, null);
            var items = OrderItems
                .Where(x => !x.IsEmptyItem)
                .Select(x => new ScanItemModel
                {
                    BusinessObjectType = BusinessObjectType.InventoryCountOrder,
                    ItemId = x.Model.Item.Id!.Value,
                    Name = x.Model.Item.Name,
                    OrderQty = x.ExpectedQty,
                    EntityId = x.Model.Id!.Value,
                    EntityType = BusinessObjectType.InventoryCountOrderItem,
                    Location = inventoryLocations.FirstOrDefault(l => l.Id == x.Location?.Id)
                })
                .ToList();

            // Scans can be applied from the history panel only when the sheet is not in the
            // InventoryAdjust bucket.
            var input = new ScanItemsInputModel
            {
                Items = items,
                InventoryCountMode = true,
                EntityType = BusinessObjectType.InventoryCountOrderItem,
                WarehouseId = Warehouse?.Id,
                OrderId = Model.Id!.Value,
                CanApply = Bucket != InventoryCountBucket.InventoryAdjust,
                OrderType = BusinessObjectType.InventoryCountOrder,
                IsVendorMode = false
            };

            ScanItemsDetailedPanelViewModel.Show(input);
        }

        /// <summary>
        /// Handler for the scan panel's Deleted event. For each removed scan exception, the first
        /// row with the same item loses that scanned quantity and takes the result as its count.
        /// For example, 10 scanned minus an exception of 3 leaves scanned and counted at 7. The
        /// sheet is then saved and reloaded.
        /// </summary>
        private async void ScanItemsDetailedPanelViewModelOnDeleted(object sender, GenericEventArgs<IList<ScanExceptionDto>> args)
        {
            // Update counts
            foreach (var scanExceptionDto in args.EventData)
            {
                var item = OrderItems.FirstOrDefault(x => x.SelectedItem != null
                    && x.SelectedItem.Id == scanExceptionDto.ItemId);
                if (item != null)
                {
                    item.ScannedQty = item.ScannedQty - scanExceptionDto.ScannedQty;

                    item.CountedQty = item.ScannedQty;
                    item.CountingFinished = true;
                }
            }

            await SaveAndReload();
        }

        /// <summary>
        /// Handler for the scan panel's Saved event. Each output log is applied to the filled row
        /// with the same item and location, or else to the first blank row. The order is then saved
        /// and each log is linked to its saved row. Finally the scan logs are updated and the sheet
        /// is re-initialized.
        /// </summary>
        private async void ScanItemsDetailedPanelViewModelOnAddedItems(object sender, EventArgs e)
        {
            var logs = ScanItemsDetailedPanelViewModel.OutputItems;
            if (logs.Count == 0) return;

            Wait(true);
            try
            {
                // Item ids are made distinct, so several logs for one item load its selling item
                // only once.
                var itemIds = logs.Where(x => x.ItemId.HasValue)
                    .Select(x => x.ItemId!.Value)
                    .Distinct()
                    .ToList();
                var items = await _itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel { Ids = itemIds, WarehouseId = Warehouse?.Id });

                var overrideDescription = false;
                // Built in the same order as logs: logRows[i] is the row that log i was applied
                // to. The linking loop after the save depends on this.
                var logRows = new List<InventoryCountOrderItemViewModel>();

                foreach (var log in logs)
                {
                    log.EntityType = BusinessObjectType.InventoryCountOrderItem;

                    var orderItem = OrderItems.FirstOrDefault(x => !x.IsEmptyItem
                        && x.SelectedItem != null
                        && x.SelectedItem.Id == log.ItemId
                        && x.Location?.Id == log.LocationId);
                    // A log with no matching row fills the first blank row. This needs a blank row
                    // and a loaded selling item for the log's item; First throws otherwise.
                    if (orderItem == null)
                    {
                        var item = items.First(x => x.Id == log.ItemId);
                        var firstEmptyItem = OrderItems.First(x => x.IsEmptyItem);
                        logRows.Add(firstEmptyItem);
                        await firstEmptyItem.SetItemByLog(item, log, overrideDescription);
                        firstEmptyItem.CountedQty = log.ScannedQty;
                        firstEmptyItem.ScannedQty = log.ScannedQty;
                        firstEmptyItem.CountingFinished = true;
                    }
                    else
                    {
                        // A null ScannedQty is set to 0 first, because null plus a number stays
                        // null. For example, null then a log of 5 gives 5, and 4 then 5 gives 9.
                        orderItem.ScannedQty ??= 0.0M;
                        orderItem.ScannedQty = orderItem.ScannedQty + log.ScannedQty;
                        logRows.Add(orderItem);

                        orderItem.CountedQty = orderItem.ScannedQty;
                        orderItem.CountingFinished = true;
                    }
                }

                Model.Items = OrderItems
                    .Where(x => !x.IsEmptyItem)
                    .Select(x => x.Model)
                    .ToList();

                // The save returns a new order object. The row view models keep their own DTOs, so
                // saved ids have to be looked up in Model.Items.
                Model = await _inventoryCountService.Save(Model, false, true);

                // We assume, that Model.Id came from server
                _inputId = Model.Id!.Value;

                // Each log is linked to the saved row it was applied to, found by UniqueIdentifier.
                var logIndex = 0;
                // logIndex walks logRows in step with logs. Each row is found in the saved items
                // by UniqueIdentifier, which the lookup assumes survives the save, and the log
                // gets that saved row's id as EntityId.
                foreach (var log in logs)
                {
                    var row = logRows[logIndex++];
                    var model = Model.Items.FirstOrDefault(x => x.UniqueIdentifier == row.Model.UniqueIdentifier);
                    log.EntityId = model!.Id.Value;
                }

                // The logs are written back only after every log carries the id of its saved row.
                await _scanLogService.Update(logs, overrideDescription, false);

                // Items the scan panel could not add are reported by count in one warning, after
                // the added ones are saved.
                if (ScanItemsDetailedPanelViewModel.NotAddedItems.Count > 0)
                {
                    _messageDialog.Show(
                        string.Format(OMS.Resources.Dictionary.m_InventoryCountOrderNotAddedItems,
                            ScanItemsDetailedPanelViewModel.NotAddedItems.Count), MessageType.Warning);
                }

                await _inventoryCountOrderInitManager.Init(this, _inputId);
            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// Applies one scan to every filled row with the scanned item, whatever the row's location.
        /// Each such row gets the full scanned plus loose quantity, the looked-up location and a
        /// save, along with its own scan log. It returns false only when the scan is for another
        /// entity type, and true even when no row matched.
        /// </summary>
        private async Task<bool> ApplyScannedItems(ScanItemModel result)
        {
            if (result.EntityType != BusinessObjectType.InventoryCountOrderItem) return false;

            var items = OrderItems.Where(x => !x.IsEmptyItem
                               && x.SelectedItem?.Id == result.ItemId)
                .ToList();

            InventoryLocationQtyDto? location = null;
            if (result.Location?.Id != null)
            {
                // Take = 1 with the single location id fetches that location's entry for this item
                // in the chosen warehouse, which SetLocation then puts on the row.
                var models = await _inventoryLocationService.SearchByItem(new InventoryLocationItemFilter
                {
                    Ids = new List<long> { result.Location.Id.Value },
                    ItemId = result.ItemId,
                    WarehouseId = Warehouse?.Id,
                    Skip = 0,
                    Take = 1
                });
                location = models.FirstOrDefault();
            }

            if (items.Count > 0)
            {
                foreach (var item in items)
                {
                    item.ScannedQty ??= 0.0M;
                    item.AddUpc(result.SearchTerm);
                    // Loose quantity is added to scanned quantity, with nulls as 0. For example, a
                    // row at null with scanned 3 and loose 2 ends at 5, and CountedQty follows it.
                    item.ScannedQty += (result.ScannedQty ?? 0) + (result.LooseQty ?? 0);
                    item.CountedQty = item.ScannedQty;
                    item.CountingFinished = true;
                    item.SetLocation(location);
                    item.Model.InventoryCountOrderId = Model.Id!.Value;
                    item.CheckScannedQty();

                    var orderItemId = await _inventoryCountItemService.Save(item.Model);
                    // EntityId is overwritten for each row, so each scan log saved in this loop
                    // points at the row just saved.
                    result.EntityId = orderItemId;
                    await _scanLogService.Save(result, ScanLogExceptionStatus.Added);
                }

                OrderItemsView?.Refresh();
            }

            return true;
        }

        /// <summary>
        /// Messenger handler for EventMessageTypes.ItemScanned, registered once in
        /// InitializeInternal. It is async void, so a failure in ApplyScannedItems is not returned
        /// to the sender.
        /// </summary>
        private async void HandleItemScanned(ScanItemModel model)
        {
            await ApplyScannedItems(model);
        }

        /// <summary>
        /// Rows still without move-from locations whose counting state, location or count differs,
        /// according to _movePrompt, from what CaptureLoadedMoveState recorded when InitItem built
        /// them.
        /// </summary>
        private IList<InventoryCountOrderItemViewModel> RowsNeedingMoveDecision()
        {
            return OrderItems.Where(x => !x.IsEmptyItem
                    && x.SelectedItem != null
                    && (x.MoveFromLocations == null || x.MoveFromLocations.Count == 0)
                    && _movePrompt.NeedsDecision(
                        x.CountingFinished,
                        x.Location?.Id,
                        x.CountedQty,
                        x.LoadedCountingFinished,
                        x.LoadedLocationId,
                        x.LoadedCountedQty))
                .ToList();
        }

        private bool CanOpenScanItems() =>
            Bucket != InventoryCountBucket.InventoryAdjust && Warehouse != null;

        /// <summary>
        /// Adds a batch of ten blank rows only when no blank row is left. With one blank row
        /// remaining, nothing is added.
        /// </summary>
        public void CheckAddNewEmptyOrderItem()
        {
            if (!OrderItems.Any(x => x.IsEmptyItem))
            {
                for (int i = 0; i < 10; i++)
                    OrderItems.Add(InitItem(null));
            }

            OrderItemsView?.Refresh();
        }

        /// <summary>
        /// Rows with a zero difference are counted in neither adjusted figure. For example, a row
        /// with difference -2 and an adjustment adds to AdjustedQty; without one it adds to
        /// NotAdjustedQty; at 0 it adds to neither.
        /// </summary>
        public void RefreshCounters()
        {
            CountedQty = OrderItems.Count(x => !x.IsEmptyItem && x.CountingFinished);
            RaisePropertyChanged(() => CountedQty);

            NotCountedQty = OrderItems.Count(x => !x.IsEmptyItem && !x.CountingFinished);
            RaisePropertyChanged(() => NotCountedQty);

            AdjustedQty = OrderItems.Count(x => !x.IsEmptyItem && x.InventoryAdjustment != null &&
                                                x.DifferenceQty != 0);
            RaisePropertyChanged(() => AdjustedQty);

            NotAdjustedQty = OrderItems.Count(x => !x.IsEmptyItem && x.InventoryAdjustment == null &&
                                                   x.DifferenceQty != 0);
            RaisePropertyChanged(() => NotAdjustedQty);
        }

        /// <summary>
        /// The order's Id, which is null until the first save.
        /// </summary>
        public override object GetHashId()
        {
            return Id;
        }

        /// <summary>
        /// Builds filled rows for the found items and inserts them before the first blank row, so
        /// the blank rows stay at the end. With no blank row left, they are appended. Counters are
        /// refreshed afterwards.
        /// </summary>
        public void AddItemsFromSearch(IList<InventoryCountOrderItemDto> items, List<InventoryCountRequestShortDto> inventoryCountRequests = null)
        {
            var models = new List<InventoryCountOrderItemViewModel>();

            foreach (var item in items)
            {
                var vm = OMS.ViewModels.Core.Locators.DependencyLocatorBase.Resolve<InventoryCountOrderItemViewModel>();
                vm.ParentViewModel = this;
                vm.Model = item;
                vm.SetNotEmptyItem(true);

                if (inventoryCountRequests != null)
                {
                    // A row is linked to the distinct ids of the count requests for its item;
                    // requests with no id are skipped.
                    vm.InventoryCountRequestIds = inventoryCountRequests
                        .Where(x => x.ItemId == vm.SelectedItem?.Id && x.Id != null)
                        .Select(x => x.Id.Value)
                        .Distinct()
                        .ToList();
                }

                models.Add(vm);
            }

            var emptyItem = OrderItems.FirstOrDefault(x => x.IsEmptyItem);
            if (emptyItem != null)
            {
                var index = OrderItems.IndexOf(emptyItem);
                OrderItems.InsertRange(index, models);
            }
            else
            {
                OrderItems.AddRange(models);
            }

            OrderItemsView.Refresh();
            RefreshCounters();
        }

        /// <summary>
        /// Keeps the first row of each item/location group, gives it the merged count, removes the
        /// others and carries their counters over without duplicates. Rows are matched the same
        /// way the merge groups are built: by item, location and pallet.
        /// </summary>
        public void ApplyMergeResult(IList<InventoryCountOrderMergeItemsPanelResultModel> items)
        {
            if (items == null) return;

            foreach (var item in items)
            {
                // Same filter as the grouping in MergeItemsBase: located, counted, not yet
                // adjusted rows with the same item, location and pallet.
                var mergedItems = OrderItems.Where(x => !x.IsEmptyItem && x.Location != null
                    && x.SelectedItem.Id == item.Item.Id && x.Location.Id == item.LocationId
                    && x.Pallet?.Id == item.PalletId && x.InventoryAdjustment == null && x.CountedQty.HasValue)
                    .ToList();

                var mergedItem = mergedItems.First();
                // The merged count replaces the first row's count; it is not added to it.
                mergedItem.CountedQty = item.Counted;

                foreach (var currentItem in mergedItems.Skip(1))
                {
                    // Removal runs over the separate mergedItems list, so OrderItems can be
                    // changed inside the loop.
                    OrderItems.Remove(currentItem);
                    if (currentItem.SelectedUsers?.Count > 0)
                    {
                        if (mergedItem.SelectedUsers == null)
                            mergedItem.SelectedUsers = new ObservableRangeCollection<UserListItemDto>();

                        foreach (var user in currentItem.SelectedUsers)
                        {
                            // Counters are matched by Id. For example, a kept row with {A} and a
                            // removed row with {A, B} ends with {A, B}.
                            if (mergedItem.SelectedUsers.All(x => x.Id != user.Id))
                                mergedItem.SelectedUsers.Add(user);
                        }
                    }
                }
            }

            OrderItemsView.Refresh();
        }

        /// <summary>
        /// The merge is applied, then the save resumes. The save-and-continue path skips the merge
        /// check and still allows the move panel. SaveBase(false) repeats the merge check, but
        /// groups merged above now have a single row, so they no longer make it show the panel.
        /// </summary>
        public async Task ApplyMergeResultWithSave(IList<InventoryCountOrderMergeItemsPanelResultModel> items, bool isSaveAndContinue, bool approve)
        {
            ApplyMergeResult(items);
            if (isSaveAndContinue)
                await SaveAndContinueBase(null, true, false, approve);
            else
                await SaveBase(false);
        }

        /// <summary>
        /// Each result is matched to its row by UniqueIdentifier, and First requires every result
        /// to find one. A null list changes nothing.
        /// </summary>
        public void ApplyMoveResult(IList<InventoryCountOrderMoveItemsPanelResultModel> items)
        {
            if (items != null)
            {
                foreach (var item in items)
                {
                    var orderItem = OrderItems.First(x => x.Model?.UniqueIdentifier == item.UniqueIdentifier);
                    orderItem.Model.IncludeMovingQtyToCounted = item.IncludeMovingQtyToCounted;
                    orderItem.CountedQty = item.Counted;
                    orderItem.MoveFromLocations = item.MoveFromLocations;
                }
            }
        }

        /// <summary>
        /// A null list means the move panel was declined. The sheet is still saved with the move
        /// step skipped, and a warning then says it was saved without moving. skipClose comes back
        /// from the panel and is passed on unchanged.
        /// </summary>
        public async Task ApplyMoveResultWithSave(IList<InventoryCountOrderMoveItemsPanelResultModel> items, bool isSaveAndContinue, bool approve, bool skipClose = false)
        {
            bool declined = items == null;
            ApplyMoveResult(items);
            if (isSaveAndContinue)
                await SaveAndContinueBase(null, true, true, approve, skipClose);
            else
                await SaveBase(true);
            if (declined)
            {
                _messageDialog.Show(OMS.Resources.Dictionary.m_inventoryCountSavedWithoutMoving, MessageType.Warning);
            }
        }

        /// <summary>
        /// Only an Id present in the view params replaces _inputId, so a reused instance keeps the
        /// id it last saved under.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            if (ViewParams.HasValue<long?>("Id"))
                _inputId = ViewParams.Get<long?>("Id");
        }

        /// <summary>
        /// Steps run in this order: quick view and base initialization, reading the inputs, the
        /// init manager, then the row filter. The filter comes after Init because OrderItemsView is
        /// only created in InitializeItems.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await ItemQuickViewDetailedPanel.Initialize();
            var result = await base.InitializeInternal();

            var inventoryCountRequests = ViewParams.Get<List<InventoryCountRequestShortDto>>("InputParameter");
            // The requests a count request list hands are read once, so a new count opened later starts empty.
            ViewParams.Remove("InputParameter");
            // The prefill type is read without removing it, so a refresh that re-runs this method
            // sees it again.
            var prefillType = ViewParams.Get<InventoryCountPrefillType>("InventoryCountPrefillType");
            await _inventoryCountOrderInitManager.Init(this, _inputId, inventoryCountRequests, prefillType);

            OrderItemsView.Filter = FilterItems;

            await AddItemsPanel.Initialize();
            await ScanItemsDetailedPanelViewModel.Initialize();
            // Guarded by _scanHandlersRegistered, because RefreshDataInternal calls this whole
            // method again.
            if (!_scanHandlersRegistered)
            {
                _scanHandlersRegistered = true;
                ScanItemsDetailedPanelViewModel.Saved.Add(new EventHandler<EventArgs>(ScanItemsDetailedPanelViewModelOnAddedItems));
                ScanItemsDetailedPanelViewModel.Deleted.Add(new EventHandler<GenericEventArgs<IList<ScanExceptionDto>>>(ScanItemsDetailedPanelViewModelOnDeleted));

                Messenger.Register<ScanItemModel>(EventMessageTypes.ItemScanned, HandleItemScanned, this);
            }

            await InitColumnPicker();
            return result;
        }

        /// <summary>
        /// Registers 17 column keys with the column selector under the grid name "Inventory Count
        /// Sheet", and returns the selector's Init result.
        /// </summary>
        private async Task<bool> InitColumnPicker()
        {
            var columns = new List<ColumnSelectorItemViewModel>();

            void AddColumn(string columnKey)
            {
                // Each column is a new instance resolved from the container before it is mapped to
                // its key.
                var column = DependencyLocatorBase.DependencyContainer.Resolve<ColumnSelectorItemViewModel>();
                column.Map(columnKey, true, null, null);
                columns.Add(column);
            }

            AddColumn("UPC");
            AddColumn("Description");
            AddColumn("Pallet");
            AddColumn("Expected When Created");
            AddColumn("Current Expected");
            AddColumn("Scanned Qty");
            AddColumn("Damaged");
            AddColumn("Move From Location");
            AddColumn("Move From Pallet");
            AddColumn("Difference");
            AddColumn("Counter");
            AddColumn("Brand");
            AddColumn("Category");
            AddColumn("Last Count date");
            AddColumn("Counted At");
            AddColumn("Why");
            AddColumn("Generated By");

            return await ColumnSelector.Init(columns, "Inventory Count Sheet", true);
        }

        /// <summary>
        /// A sheet with no filled row cannot be saved. Otherwise the base check and row validation
        /// must both pass; All stops at the first row that does not return Successful.
        /// </summary>
        protected override bool CanSave(BaseChildControl window)
        {
            if (OrderItems == null) return false;

            var items = OrderItems.Where(x => !x.IsEmptyItem).ToList();
            if (items.Count == 0) return false;

            var canSave = base.CanSave(window);
            var allValid = items.All(x => x.Validate() == ValidationResult.Successful);
            return canSave & allValid;
        }

        /// <summary>
        /// The wait state is set here and again inside SaveBase. The plain save passes skipMove
        /// false, so the merge and move panels may still take over.
        /// </summary>
        protected override async Task<bool> Save(BaseChildControl window)
        {
            try
            {
                Wait(true);
                return await SaveBase(false);
            }
            finally
            {
                Wait(false);
            }
        }

        private async Task<bool> QuickSave(BaseChildControl window)
        {
            try
            {
                Wait(true);
                return await SaveAndContinueBase(window, false, false, false, true);
            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// Full save pipeline. It can hand off to the merge or move panel, and then returns true
        /// without saving. Otherwise it saves the filled rows, rebuilds the grid and finalizes the
        /// selected counted rows. Adjustments may follow, then the sheet reloads and others are
        /// notified. It returns false when there is nothing to save or finalizing is refused.
        /// </summary>
        private async Task<bool> SaveBase(bool skipMove, bool approve = false, bool skipMerge = false)
        {
            var companySettings = await _companySettingsProvider.Get();

            if (!skipMerge && MergeItemsBase(true, false))
                return true;

            // The move panel is offered only when the company setting asks for it on save and the
            // caller has not already handled moves.
            if (!skipMove && companySettings.ShowMoveItemsPanelOnSave)
            {
                if (await MoveItemsBase(true, false))
                    return true;
            }

            Model.Items = OrderItems
                .Where(x => !x.IsEmptyItem)
                .Select(x => x.Model)
                .ToList();

            if (Model.Items.Count == 0)
            {
                _messageDialog.Show("At list one Item must be added", MessageBoxButton.OK);
                return false;
            }

            Wait(true);
            try
            {
                // The current-row fallback is skipped. With nothing checked, every visible filled
                // row is used, so the active grid filter decides which rows get finalized.
                var selectedItems = GetSelectedItems(true);
                if (selectedItems.Count == 0)
                {
                    selectedItems = OrderItemsView
                        .Cast<InventoryCountOrderItemViewModel>()
                        .Where(x => !x.IsEmptyItem)
                        .ToList();
                }

                // A counted row with no difference is marked Completed before the save. For
                // example, expected 10 and counted 10 is Completed, while counted 9 is left as it
                // is.
                foreach (var item in selectedItems.Where(x => x.CountedQty.HasValue && x.DifferenceQty == 0))
                    item.Status = InventoryCountItemStatus.Completed;

                Model = await _inventoryCountService.Save(Model, approve, true);
                _inputId = Model.Id!.Value;

                // Row view models are rebuilt below, so selected rows are remembered by
                // UniqueIdentifier and found again afterwards.
                var identifiers = selectedItems.Select(x => x.Model.UniqueIdentifier).ToList();
                var users = await _userService.SearchDtoByName(string.Empty, true, true, null);

                // OrderItems keeps the same list instance, so the default view created in
                // InitializeItems still tracks it after InitExistItems refills it.
                OrderItems.Clear();
                InitExistItems(users);

                selectedItems = new List<InventoryCountOrderItemViewModel>();
                foreach (var guid in identifiers)
                {
                    var item = OrderItems.FirstOrDefault(x => x.Model.UniqueIdentifier == guid);
                    // Rows that already carry an inventory adjustment are not finalized again.
                    if (item != null && item.InventoryAdjustment == null)
                        selectedItems.Add(item);
                }

                FinalizeInventoryCountItemsResult finalizeResult;
                try
                {
                    // A refused finalize shows its message and ends the save with false. The
                    // finally still clears the wait state, and RefreshData and the saved message
                    // are skipped.
                    finalizeResult = await FinalizeCountedItems(selectedItems);
                }
                catch (InventoryCountFinalizeRefusedException ex)
                {
                    _messageDialog.Show(ex.Message, MessageType.Error);
                    return false;
                }

                // Adjustment lines are dropped entirely when inventory changed during the count
                // and the user answers No.
                var adjustmentItems = MapItemsRequiringAdjustment(finalizeResult, selectedItems);
                if (adjustmentItems.Count > 0 && !ConfirmInventoryChangedDuringCount(finalizeResult))
                    adjustmentItems = new List<InitInventoryAdjustmentItemModel>();

                // Inventory changes that need no adjustment, or adjustments that were declined,
                // are still reported as a warning.
                if (adjustmentItems.Count == 0 && finalizeResult.AnyInventoryChangedWithoutAdjustment)
                    _messageDialog.Show(OMS.Resources.Dictionary.m_inventoryCountExpectedQtyChangedNoAdjustment, MessageType.Warning);

                if (adjustmentItems.Count > 0)
                {
                    // The adjustment dialog's input goes through ViewParams: Id is cleared, and
                    // the warehouse and adjustment lines are set under InputParameter.
                    ViewParams["Id"] = null;
                    ViewParams["InputParameter"] = new InitInventoryAdjustmentModel
                    {
                        WarehouseId = Warehouse.Id.Value,
                        Items = adjustmentItems
                    };

                    var dialogResult = _navigationExplorer.ShowInventoryAdjustmentDialog();
                    // The order is marked damaged only when the adjustment dialog returns true; a
                    // cancelled dialog leaves the order as saved.
                    if (dialogResult.Result == true)
                        await _inventoryCountService.MarkDamaged(Model.Id.Value);
                }
            }
            finally
            {
                Wait(false);
            }

            // Runs after the wait state ends, and only when the save and finalize got this far.
            await RefreshData();
            Messenger.Send(EventMessageTypes.InventoryCountOrderSaved, Model.Id.Value);
            return true;
        }

        /// <summary>
        /// Only saved rows with a count are sent. With none, an empty result is returned without
        /// calling the server. The returned values are applied back to rows matched by id, and
        /// results with no matching row are ignored.
        /// </summary>
        private async Task<FinalizeInventoryCountItemsResult> FinalizeCountedItems(IList<InventoryCountOrderItemViewModel> items)
        {
            var itemIds = items
                .Where(x => x.Model.Id.HasValue && x.CountedQty.HasValue)
                .Select(x => x.Model.Id.Value)
                .ToList();
            if (itemIds.Count == 0)
                return new FinalizeInventoryCountItemsResult();

            var result = await _inventoryCountService.Finalize(Model.Id.Value, itemIds, true);
            foreach (var finalized in result.Items)
            {
                items.FirstOrDefault(x => x.Model.Id == finalized.InventoryCountOrderItemId)
                    ?.ApplyFinalizedValues(finalized);
            }

            return result;
        }

        /// <summary>
        /// True when inventory did not change during the count; otherwise the user's Yes or No
        /// decides.
        /// </summary>
        private bool ConfirmInventoryChangedDuringCount(FinalizeInventoryCountItemsResult result)
        {
            if (!result.AnyInventoryChangedDuringCount)
                return true;

            return _messageDialog.Show(OMS.Resources.Dictionary.m_inventoryCountExpectedQtyChangedDuringCount,
                MessageType.Info, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
        }

        /// <summary>
        /// Builds one adjustment line per finalized row that still needs one. Rows without an item
        /// or a location, and rows already adjusted, are skipped. The line takes the row's final
        /// difference, location, pallet and row id.
        /// </summary>
        private IList<InitInventoryAdjustmentItemModel> MapItemsRequiringAdjustment(FinalizeInventoryCountItemsResult result, IList<InventoryCountOrderItemViewModel> items)
        {
            var models = new List<InitInventoryAdjustmentItemModel>();
            foreach (var finalized in result.ItemsRequiringAdjustment)
            {
                var item = items.FirstOrDefault(x => x.Model.Id == finalized.InventoryCountOrderItemId);
                if (item?.SelectedItem?.Id == null)
                    continue;

                if (item.Location?.Id == null || item.InventoryAdjustment != null)
                    continue;

                models.Add(new InitInventoryAdjustmentItemModel
                {
                    ItemId = item.SelectedItem.Id.Value,
                    Difference = finalized.FinalDifference.Value,
                    LocationId = item.Location.Id.Value,
                    PalletId = item.Pallet?.Id,
                    InventoryCountOrderItemId = item.Model.Id
                });
            }

            return models;
        }

        /// <summary>
        /// The scan panel's event handlers are removed before the panel is destroyed. Delegate
        /// equality compares target and method, so the new delegate instances match the registered
        /// ones. Every panel reference is then cleared.
        /// </summary>
        protected override void DestroyInternal()
        {
            if (AddItemsPanel != null)
            {
                AddItemsPanel.Destroy();
                AddItemsPanel = null;
            }

            if (AllocatedOrdersPanelViewModel != null)
            {
                AllocatedOrdersPanelViewModel.Destroy();
                AllocatedOrdersPanelViewModel = null;
            }

            if (ScanItemsDetailedPanelViewModel != null)
            {
                ScanItemsDetailedPanelViewModel.Saved.Remove(new EventHandler<EventArgs>(ScanItemsDetailedPanelViewModelOnAddedItems));
                ScanItemsDetailedPanelViewModel.Deleted.Remove(new EventHandler<GenericEventArgs<IList<ScanExceptionDto>>>(ScanItemsDetailedPanelViewModelOnDeleted));
                ScanItemsDetailedPanelViewModel.Destroy();
                ScanItemsDetailedPanelViewModel = null;
            }

            if (ItemQuickViewDetailedPanel != null)
            {
                ItemQuickViewDetailedPanel.Destroy();
                ItemQuickViewDetailedPanel = null;
            }

            base.DestroyInternal();
        }

        /// <summary>
        /// The backing fields are reset directly, then one change notification round and one view
        /// refresh follow, instead of one per criterion.
        /// </summary>
        private void ClearFilter()
        {
            _upc = null;
            _itemName = null;
            _description = null;
            _location = null;
            _pallet = null;
            _adjustmentDateRange = null;
            _counted = false;
            _notCounted = false;
            _adjusted = false;
            _notAdjusted = false;
            RaisePropertiesChanged();
            OrderItemsView.Refresh();
        }

        /// <summary>
        /// Refreshing re-runs full initialization; the scan panel handlers and the messenger
        /// subscription are registered only once.
        /// </summary>
        protected override async Task RefreshDataInternal(bool externalRefresh = false)
        {
            await InitializeInternal();
        }

        /// <summary>
        /// Only checked rows that pass the current filter are collected. Unless
        /// skipDefaultSelection is set, an empty result falls back to the current row when it is
        /// filled and Open.
        /// </summary>
        private IList<InventoryCountOrderItemViewModel> GetSelectedItems(bool skipDefaultSelection = false)
        {
            var items = new List<InventoryCountOrderItemViewModel>();
            if (OrderItemsView != null)
            {
                foreach (var obj in OrderItemsView)
                {
                    if (obj is InventoryCountOrderItemViewModel item && item.Selected)
                        items.Add(item);
                }
            }

            if (!skipDefaultSelection && items.Count == 0 && SelectedItem != null && !SelectedItem.IsEmptyItem
                && SelectedItem.Status == InventoryCountItemStatus.Open)
            {
                items.Add(SelectedItem);
            }

            return items;
        }

        /// <summary>
        /// Rows are removed only from the grid. The next save rebuilds Model.Items from OrderItems,
        /// so they are not sent with it.
        /// </summary>
        private void DeleteItem()
        {
            foreach (var item in GetSelectedItems())
                OrderItems.Remove(item);

            UpdateRowNumbers();
            OrderItemsView.Refresh();
        }

        /// <summary>
        /// Deleting is blocked when any target row is already Adjusted, or when there is no target
        /// at all.
        /// </summary>
        private bool CanDeleteItem()
        {
            var items = GetSelectedItems();
            return items.Count > 0 && items.All(x => x.Status != InventoryCountItemStatus.Adjusted);
        }

        private bool CanMarkNotFound()
        {
            return _notFoundTargets.CanMark(NotFoundTargets());
        }

        /// <summary>
        /// Re-queries the two commands whose enabled state depends on which rows are checked.
        /// </summary>
        public void RaiseRowSelectionChanged()
        {
            MarkNotFoundCommand.RaiseCanExecuteChanged();
            DeleteItemCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Only rows in the filtered view are candidates; before the view exists, an empty sequence
        /// is resolved.
        /// </summary>
        private IList<InventoryCountOrderItemViewModel> NotFoundTargets()
        {
            var rows = OrderItemsView?.OfType<InventoryCountOrderItemViewModel>()
                       ?? Enumerable.Empty<InventoryCountOrderItemViewModel>();
            return _notFoundTargets.Resolve(rows);
        }

        /// <summary>
        /// The confirmation text is built from the target items' names and shown as a destructive
        /// confirmation; the user's answer is returned.
        /// </summary>
        private async Task<bool> ConfirmMarkNotFound(IList<InventoryCountOrderItemViewModel> targets)
        {
            var confirmation = _confirmationBuilder.NotFound(targets.Select(x => x.Model?.Item?.Name));
            ViewParams["InputModel"] = new ConfirmCatalogActionInput
            {
                Title = confirmation.Title,
                Headline = confirmation.Headline,
                Message = confirmation.Message,
                ConfirmText = confirmation.ConfirmText,
                Destructive = true
            };
            return await new DialogControl<bool>(typeof(ConfirmCatalogActionWindow))
                .ShowDialog<object>(null, null, null, false, false, null);
        }

        /// <summary>
        /// Static, taking the view params and builder as arguments, so it needs no instance of this
        /// view model; the plan decides the text shown.
        /// </summary>
        internal static async Task<bool> ConfirmDeleteOrder(MireDex.Client.Utils.ViewParams viewParams, InventoryCountConfirmationBuilder confirmationBuilder, InventoryCountOrderDeletePlanDto plan)
        {
            var confirmation = confirmationBuilder.Delete(plan);
            viewParams["InputModel"] = new ConfirmCatalogActionInput
            {
                Title = confirmation.Title,
                Headline = confirmation.Headline,
                Message = confirmation.Message,
                ConfirmText = confirmation.ConfirmText,
                Destructive = true
            };
            return await new DialogControl<bool>(typeof(ConfirmCatalogActionWindow))
                .ShowDialog<object>(null, null, null, false, false, null);
        }

        /// <summary>
        /// Blank rows always pass, so the entry rows stay visible under any filter. UPC must match
        /// one of the row's UPCs exactly, ignoring case, while name and description match as
        /// substrings. For example, filter "ab" keeps "Cable" but not UPC "AB1".
        /// </summary>
        private bool FilterItems(object obj)
        {
            if (!(obj is InventoryCountOrderItemViewModel item))
                return false;

            if (item.IsEmptyItem)
                return true;

            var upcList = item.UPCList.Select(x => x.Name?.ToUpperInvariant()).ToList();
            if (!string.IsNullOrEmpty(Upc)
                && (upcList.Count == 0 || !upcList.Contains(Upc.ToUpperInvariant())))
                return false;

            if (!string.IsNullOrEmpty(ItemName)
                && (string.IsNullOrEmpty(item.SelectedItem.Name)
                    || !item.SelectedItem.Name.ToUpperInvariant().Contains(ItemName.ToUpperInvariant())))
                return false;

            if (!string.IsNullOrEmpty(Description)
                && (string.IsNullOrEmpty(item.SelectedItem.Description)
                    || !item.SelectedItem.Description.ToUpperInvariant().Contains(Description.ToUpperInvariant())))
                return false;

            if (Location != null && (item.Location == null || item.Location.Id != Location.Id))
                return false;

            if (Pallet != null && (item.Pallet == null || item.Pallet.Id != Pallet.Id))
                return false;

            // With a non-empty range set, rows whose location has no last adjustment date are
            // hidden. Both ends are inclusive; a range starting on the 5th hides a location last
            // adjusted on the 4th.
            if (AdjustmentDateRange != null && !AdjustmentDateRange.IsEmpty)
            {
                var lastAdjustmentDate = item.Location?.LastCountAdjustmentDate;
                if (!lastAdjustmentDate.HasValue)
                    return false;

                if (AdjustmentDateRange.StartDate.HasValue && lastAdjustmentDate < AdjustmentDateRange.StartDate)
                    return false;

                if (AdjustmentDateRange.EndDate.HasValue && lastAdjustmentDate > AdjustmentDateRange.EndDate)
                    return false;
            }

            // Counted and NotCounted act only when exactly one of them is on; with both or neither
            // on, rows are not filtered on counting.
            if (Counted && !NotCounted && !item.CountedQty.HasValue)
                return false;

            if (NotCounted && !Counted && item.CountedQty.HasValue)
                return false;

            if (Adjusted && !NotAdjusted && item.InventoryAdjustment == null)
                return false;

            // NotAdjusted also hides rows with no difference, since they need no adjustment.
            if (NotAdjusted && !Adjusted && (item.InventoryAdjustment != null || item.DifferenceQty == 0))
                return false;

            return true;
        }

        /// <summary>
        /// Calls the save-and-continue pipeline with no skips and no approval, and reports true
        /// whatever it returned.
        /// </summary>
        private async Task<bool> SaveAndContinue(BaseChildControl window)
        {
            try
            {
                Wait(true);
                await SaveAndContinueBase(window, false, false, false);
            }
            finally
            {
                Wait(false);
            }

            return true;
        }

        /// <summary>
        /// Paged lookup: a Skip above 0 appends to the current list, and the first page replaces it
        /// and raises the change. The result tells whether this page returned anything.
        /// </summary>
        public async Task<bool> SearchWarehouses(SearchFilterModel filter)
        {
            var warehouses = await _warehouseService.SearchByNameWithLocation(filter.GetNameFilter());
            if (filter.Skip > 0)
                Warehouses.AddRange(warehouses);
            else
            {
                Warehouses = new ObservableRangeCollection<WarehouseWithLocationDto>(warehouses);
                RaisePropertyChanged(() => Warehouses);
            }

            return warehouses.Any();
        }

        /// <summary>
        /// Only the first page is loaded; a call with a nonzero Skip returns true and leaves the
        /// list alone.
        /// </summary>
        private async Task<bool> SearchUsersByName(SearchFilterModel filter)
        {
            if (filter.Skip != 0)
                return true;

            var users = await _userService.SearchDtoByName(filter.Search, true, false, null);
            Users = new ObservableRangeCollection<UserListItemDto>(users);
            RaisePropertyChanged(() => Users);
            return Users.Any();
        }

        private void OpenAdjustment(INameModel model)
        {
            _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id, null, null);
        }

        /// <summary>
        /// Locations are searched only within the chosen warehouse, or without a warehouse filter
        /// while none is set.
        /// </summary>
        private async Task<bool> SearchLocationsByName(SearchFilterModel obj)
        {
            var filter = new InventoryLocationFilter
            {
                Name = obj.Search,
                OrderBy = obj.OrderBy,
                OrderDirection = obj.OrderDirection,
                Skip = obj.Skip,
                Take = obj.Take,
                WarehouseId = Warehouse?.Id
            };

            var locations = await _inventoryLocationService.Search(filter);
            if (filter.Skip > 0)
                Locations.AddRange(locations);
            else
            {
                Locations = new ObservableRangeCollection<InventoryLocationListDto>(locations);
                RaisePropertyChanged(() => Locations);
            }

            return locations.Any();
        }

        /// <summary>
        /// Only freight packings of type Pallet are searched. The first page replaces the list and
        /// later pages append.
        /// </summary>
        private async Task<bool> SearchPalletsByName(SearchFilterModel obj)
        {
            var filter = new FreightPackingFilter
            {
                Types = new[] { FreightPackingType.Pallet },
                LoadQty = true,
                LoadBySpecifiedLocation = true,
                Name = obj.Search,
                OrderBy = obj.OrderBy,
                OrderDirection = obj.OrderDirection,
                Skip = obj.Skip,
                Take = obj.Take
            };

            var pallets = await _freightPackingService.Search(filter);
            if (filter.Skip == 0)
            {
                Pallets = new ObservableRangeCollection<FreightPackingDto>(pallets);
                RaisePropertyChanged(() => Pallets);
            }
            else
                Pallets.AddRange(pallets);

            return pallets.Any();
        }

        /// <summary>
        /// Saves the report without the quick-save option; QuickSaveReport differs only in passing
        /// quickSave true.
        /// </summary>
        private void SaveReport(BaseChildControl window)
        {
            _inventoryCountPrintService.SaveReport(GetReportParamModel(false, false), false);
        }

        private void QuickSaveReport(BaseChildControl window)
        {
            _inventoryCountPrintService.SaveReport(GetReportParamModel(false, true), false);
        }

        /// <summary>
        /// Report input holding the order and its filled rows only.
        /// </summary>
        private BaseOrderReportParam<InventoryCountOrderDto, InventoryCountOrderItemDto> GetReportParamModel(bool printCurrency, bool quickSave)
        {
            var items = OrderItems
                .Where(x => !x.IsEmptyItem)
                .Select(x => x.Model)
                .ToList();

            return new BaseOrderReportParam<InventoryCountOrderDto, InventoryCountOrderItemDto>
            {
                Model = Model,
                Items = items,
                PrintCurrency = printCurrency,
                QuickSave = quickSave
            };
        }

        /// <summary>
        /// The quick view panel is hidden when the add-items panel opens.
        /// </summary>
        private void AddItems()
        {
            AddItemsPanel.Show(null);
            ItemQuickViewDetailedPanel.IsVisiblePanel = false;
        }

        private bool CanSaveAndContinue(BaseChildControl arg)
        {
            return Warehouse != null;
        }

        /// <summary>
        /// Item and unit of measure come from the row's selected item; the warehouse may be null.
        /// </summary>
        private void ShowAllocatedOrdersPanel(InventoryCountOrderItemViewModel item)
        {
            AllocatedOrdersPanelViewModel.Show(new AllocatedOrdersPanelInitModel
            {
                ItemId = item.SelectedItem.Id.Value,
                UnitOfMeasureId = item.SelectedItem?.UnitOfMeasureId,
                WarehouseId = Warehouse?.Id
            });
        }

        /// <summary>
        /// A manual merge that finds no duplicate group tells the user so.
        /// </summary>
        private void MergeItems()
        {
            if (!MergeItemsBase(false, false))
                _messageDialog.Show("You have no items to merge.", MessageType.Warning);
        }

        /// <summary>
        /// Groups counted, located, not yet adjusted rows by item, location and pallet, and keeps
        /// groups of two or more. For example, two rows for item 5 at location 3 with no pallet
        /// form one group, and the same item at location 4 stays apart. It returns true when the
        /// panel is shown.
        /// </summary>
        private bool MergeItemsBase(bool needSave, bool isSaveAndContinue, bool approve = false)
        {
            var groups = OrderItems
                .Where(x => !x.IsEmptyItem
                            && x.Model?.Item != null
                            && x.Location?.Id != null
                            && x.InventoryAdjustment == null
                            && x.CountedQty.HasValue)
                .GroupBy(item => new
                    {
                        ItemId = item.Model.Item.Id,
                        LocationId = item.Location.Id.Value,
                        PalletId = item.Pallet?.Id
                    },
                    x => x.Model)
                .Select(group => new KeyValuePair<InventoryCountOrderMergeItemsPanelResultModel, IList<InventoryCountOrderItemDto>>(
                    new InventoryCountOrderMergeItemsPanelResultModel
                    {
                        Item = group.First().Item,
                        LocationId = group.Key.LocationId,
                        PalletId = group.Key.PalletId
                    },
                    group.ToList()))
                .Where(x => x.Value.Count > 1)
                .ToList();

            if (!groups.Any())
                return false;

            InventoryCountOrderMergeItemsPanelViewModel.Show(new InventoryCountOrderMergeItemsPanelModel
            {
                Items = groups,
                NeedSave = needSave,
                Approve = approve,
                IsSaveAndContinue = isSaveAndContinue
            });
            OrderItemsView.Refresh();
            return true;
        }

        private bool CanMergeItems()
        {
            return Warehouse != null;
        }

        /// <summary>
        /// Checked rows narrow the candidates. With none checked, any filled, located, finished row
        /// with an item counts. A warehouse is also required.
        /// </summary>
        private bool CanMoveItems()
        {
            if (OrderItems == null)
                return false;

            var items = OrderItems.Where(x => x.Selected).ToList();
            if (items.Count > 0)
            {
                items = items.Where(x => !x.IsEmptyItem
                                         && x.Model?.Item != null
                                         && x.Location?.Id != null
                                         && x.CountingFinished)
                    .ToList();
            }
            else
            {
                items = OrderItems.Where(x => !x.IsEmptyItem
                                              && x.Model?.Item != null
                                              && x.Location?.Id != null
                                              && x.CountingFinished)
                    .ToList();
            }

            return Warehouse != null && items.Any();
        }

        private Task MoveItems()
        {
            return MoveItemsBase(false, false);
        }

        /// <summary>
        /// With needSave false, it shows the panel for the eligible rows and returns false. On a
        /// save, it offers moves only for rows needing a decision, each from the warehouse's other
        /// locations holding its item. It returns true only when one of those rows has such a
        /// location and the panel is shown.
        /// </summary>
        private async Task<bool> MoveItemsBase(bool needSave, bool isSaveAndContinue, bool skipClose = false, bool approve = false)
        {
            IList<InventoryCountOrderItemViewModel> items;
            if (!needSave)
            {
                var selectedItems = OrderItems.Where(x => x.Selected).ToList();
                if (selectedItems.Count > 0)
                {
                    items = selectedItems.Where(x => !x.IsEmptyItem
                                                     && x.Model?.Item != null
                                                     && x.Location?.Id != null
                                                     && x.CountingFinished)
                        .ToList();
                }
                else
                {
                    items = OrderItems.Where(x => !x.IsEmptyItem
                                                  && x.Model?.Item != null
                                                  && x.Location?.Id != null
                                                  && x.CountingFinished
                                                  && (x.MoveFromLocations == null || x.MoveFromLocations.Count == 0))
                        .ToList();
                }

                InventoryCountOrderMoveItemsPanelViewModel.Show(new InventoryCountOrderMoveItemsPanelModel
                {
                    Items = items.Select(x => x.Model).ToList()
                });
                return false;
            }

            items = RowsNeedingMoveDecision();
            // The deferred selection is run once, by ToList, in the call below.
            var itemIds = items.Select(x => x.SelectedItem.Id.Value);
            var warehouseItems = await _inventoryCountService.GetByItemIds(itemIds.ToList(), Warehouse.Id.Value);

            foreach (var item in items)
            {
                // Each candidate location is a place the item is held other than the row's own
                // location, with Qty left null for the panel to fill.
                item.Model.InitLocations = warehouseItems
                    .Where(x => x.Item.Id == item.SelectedItem.Id && item.Location.Id != x.Location.Id)
                    .Select(x => new MoveFromLocationModel
                    {
                        Item = x.Item,
                        Location = x.Location,
                        Qty = null
                    })
                    .ToList();
            }

            if (items.Any(x => x.Model.InitLocations?.Count > 0))
            {
                InventoryCountOrderMoveItemsPanelViewModel.Show(new InventoryCountOrderMoveItemsPanelModel
                {
                    NeedSave = true,
                    IsSaveAndContinue = isSaveAndContinue,
                    Approve = approve,
                    SkipClose = skipClose,
                    Items = items.Select(x => x.Model).ToList()
                });
                return true;
            }

            return false;
        }

        /// <summary>
        /// Puts the chosen warehouse on the order and refreshes the commands that need one.
        /// </summary>
        private void SetWarehouse(WarehouseWithLocationDto value)
        {
            // With no order loaded yet, the chosen warehouse is dropped.
            if (Model == null)
                return;

            SetProperty(() => Warehouse, () => Model.Warehouse, Model, value);
            AddItemsCommand.RaiseCanExecuteChanged();
            ScanItemsHistoryCommand.RaiseCanExecuteChanged();
            OpenScanItemsCommand.RaiseCanExecuteChanged();
            MergeItemsCommand.RaiseCanExecuteChanged();
            MoveItemsCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// The save that keeps the sheet open. skipMerge and skipMove are set when the merge or
        /// move panel has already been answered and calls back here; skipClose is handed to the
        /// move panel, which hands it back with its result.
        /// </summary>
        private async Task<bool> SaveAndContinueBase(BaseChildControl window, bool skipMerge, bool skipMove, bool approve, bool skipClose = false)
        {
            // A true result of either panel means it took over; the save resumes from its apply.
            if (!skipMerge && MergeItemsBase(true, true, approve))
                return true;

            // Company settings are read only when the move step is not skipped.
            if (!skipMove)
            {
                var companySettings = await _companySettingsProvider.Get();
                if (companySettings.ShowMoveItemsPanelOnSave && await MoveItemsBase(true, true, skipClose, approve))
                    return true;
            }

            // Both the merge and move checks have been handled here, so SaveBase skips them.
            return await SaveBase(true, approve, true);
        }

        /// <summary>
        /// Marks the selected saved rows as not found on the server, after the user confirms, and
        /// reloads the sheet.
        /// </summary>
        private async Task MarkNotFound()
        {
            var targets = NotFoundTargets();
            // The resolved targets are checked again before asking, so a change since the command
            // was enabled ends here silently.
            if (!_notFoundTargets.CanMark(targets))
                return;

            if (!await ConfirmMarkNotFound(targets))
                return;

            Wait(true);
            try
            {
                // PersistedId!.Value assumes every target row has been saved.
                await _inventoryCountService.MarkNotFound(targets.Select(x => x.PersistedId!.Value).ToList());
            }
            finally
            {
                Wait(false);
            }

            await RefreshData();
            // Runs after the reload, with the order id as the message payload.
            Messenger.Send(EventMessageTypes.InventoryCountOrderUpdated, Model.Id!.Value);
        }

        /// <summary>
        /// Loads what the delete would remove (a generated order takes its whole batch), asks, deletes
        /// and closes the sheet; the order list reloads.
        /// </summary>
        private async void DeleteOrder()
        {
            // An unsaved order has nothing to delete.
            if (Model?.Id == null)
                return;

            var id = Model.Id.Value;
            var plan = await _inventoryCountService.LoadDeletePlan(id);
            if (!await ConfirmDeleteOrder(ViewParams, _confirmationBuilder, plan))
                return;

            InventoryCountOrderBatchDeleteResult result;
            Wait(true);
            try
            {
                result = await _inventoryCountService.Delete(id);
            }
            finally
            {
                Wait(false);
            }

            // When the server does not delete, the sheet stays open with no message and no
            // notification.
            if (!result.Deleted)
                return;

            Messenger.Send(EventMessageTypes.InventoryCountOrderUpdated, id);
            NavigationManager.CloseOwnerByViewModel(this);
        }

        private async void PrintReport(BaseChildControl window)
        {
            // Prints the filled rows with a preview; QuickPrintReport passes true as the last
            // argument.
            await _inventoryCountPrintService.PrintReport(window, Model, GetReportParamModel(false, false).Items);
        }

        /// <summary>
        /// Sends the sheet straight to the printer set for inventory count PDFs, without a preview.
        /// </summary>
        private async void QuickPrintReport(BaseChildControl window)
        {
            await _inventoryCountPrintService.PrintReport(window, Model, GetReportParamModel(false, false).Items, true);
        }

        /// <summary>
        /// Exports the sheet's rows to an Excel file the user names.
        /// </summary>
        private async Task ExportToExcel()
        {
            var saveFileDialog = new Microsoft.Win32.SaveFileDialog
            {
                FileName = $"InventoryCount_{Model.Number}.xlsx",
                Filter = "Excel files (*.xlsx)|*.xlsx|All files (*.*)|*.*",
            };
            // Cancelling the file dialog ends the export before any report is built.
            if (saveFileDialog.ShowDialog() != true) return;

            var items = OrderItems
                .Where(x => !x.IsEmptyItem)
                .Select(x => x.Model)
                .ToList();

            await using var excelStream = await _inventoryCountPrintService.CreateExcelReport(Model, items);
            // No report stream means no file is created.
            if (excelStream == null) return;

            // FileMode.Create replaces a file that already exists at the chosen path.
            await using var fileStream = new System.IO.FileStream(saveFileDialog.FileName, System.IO.FileMode.Create);
            await excelStream.CopyToAsync(fileStream);
        }

        private bool CanDeleteOrder()
        {
            // A saved order can be deleted only while no row, blank rows included, has an
            // inventory adjustment.
            return Model?.Id != null && OrderItems.All(x => x.InventoryAdjustment == null);
        }

        private async void SaveAndApprove(BaseChildControl window)
        {
            // Runs the save-and-continue pipeline with approval; unlike SaveAndContinue, it does
            // not set the wait state itself.
            await SaveAndContinueBase(window, false, false, true);
        }

        private bool CanSaveAndApprove(BaseChildControl window)
        {
            // Approval needs a warehouse and a finished, not yet adjusted filled row with a
            // difference. For example, expected 10 and counted 8 enables it, while all rows at 0
            // difference do not.
            if (Warehouse == null)
                return false;

            return OrderItems
                .Where(x => !x.IsEmptyItem && x.Status != InventoryCountItemStatus.Adjusted && x.CountingFinished)
                .Any(x => x.DifferenceQty != 0);
        }

        /// <summary>
        /// Decided by the generated-order rules from the order's items, so it is false or true
        /// before any row view models exist.
        /// </summary>
        public bool IsProgramGenerated => _generatedOrderRules.IsProgramGenerated(Model?.Items);

        public void AddEmptyItems(IList<UserListItemDto> users)
        {
            // Program-generated sheets get no blank entry rows.
            if (IsProgramGenerated)
                return;

            for (int i = OrderItems.Count; i < EmptyItemsCount; i++)
                OrderItems.Add(InitItem(null));

            OrderItemsView.Refresh();
        }

        /// <summary>
        /// Builds the grid: the rows of the loaded order first, then the given rows (prefilled
        /// rows and the blank entry row), numbered and counted.
        /// </summary>
        public Task InitializeItems(IList<InventoryCountOrderItemViewModel> rows)
        {
            OrderItems = new List<InventoryCountOrderItemViewModel>();
            // A new list needs its own default view, so any earlier view and its Filter stop
            // tracking the grid. InitializeInternal sets Filter again after Init.
            _orderItemsView = System.Windows.Data.CollectionViewSource.GetDefaultView(OrderItems);

            if (Model?.Items != null)
                OrderItems.AddRange(Model.Items.Select(InitItem));

            OrderItems.AddRange(rows);

            UpdateRowNumbers();
            RefreshCounters();
            RaisePropertyChanged(() => OrderItems);
            RaisePropertyChanged(() => OrderItemsView);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Counts the non-empty rows the sheet holds for the prefill type it was opened with; a
        /// sheet opened without one counts none.
        /// </summary>
        public Task InitPrefillTypeRowCountAsync(InventoryCountPrefillType prefillType)
        {
            // For example, opened with a prefill type and holding 8 filled rows plus blank rows,
            // the count is 8.
            PrefillTypeRowCount = prefillType == InventoryCountPrefillType.None || OrderItems == null
                ? 0
                : OrderItems.Count(x => !x.IsEmptyItem);
            return Task.CompletedTask;
        }

        /// <summary>
        /// The settings of the given screen. This version keeps no per-screen form settings on the
        /// server, so every screen reads the company settings.
        /// </summary>
        public async Task<CompanySettingsDto> GetFormSettings(ViewModelType viewModelType)
        {
            return await _companySettingsProvider.Get();
        }

        public void InitEmptyModel()
        {
            // Delegates to the base InitModel.
            InitModel();
        }

        public void InitExistItems(IList<UserListItemDto> users)
        {
            // Appends to the current list without clearing it. SaveBase clears OrderItems first,
            // so it does not duplicate rows.
            OrderItems.AddRange(Model.Items.Select(InitItem));

            if (!IsProgramGenerated)
            {
                CheckAddNewEmptyOrderItem();
            }

            UpdateRowNumbers();

            OrderItemsView?.Refresh();
        }

        public InventoryCountOrderItemViewModel InitItem(InventoryCountOrderItemDto? model)
        {
            // Setup order matters: CaptureLoadedMoveState records the loaded state that
            // RowsNeedingMoveDecision later compares against, so it runs right after the model is
            // set.
            var vm = OMS.ViewModels.Core.Locators.DependencyLocatorBase.Resolve<InventoryCountOrderItemViewModel>();
            if (model != null)
                vm.Model = model;

            vm.ParentViewModel = this;
            vm.CaptureLoadedMoveState();

            // Initialize is not awaited (Forget), so the row may still be initializing when it is
            // returned.
            vm.Initialize().Forget();

            if (model != null)
            {
                vm.SetNotEmptyItem(true);

                vm.InitUsers();
                vm.InitUpcByItem(model.Item);
            }

            vm.CheckScannedQty();
            // Each row gets its own copy of the current Users list, so later searches that replace
            // Users do not change existing rows.
            vm.Users = new ObservableRangeCollection<UserListItemDto>(Users);
            return vm;
        }

        private void OpenItemQuickView(long? itemId)
        {
            // A row with no item has no quick view to open.
            if (itemId == null)
                return;

            ItemQuickViewDetailedPanel.Show(itemId);

            // The scan and add-items panels are hidden so only the quick view panel is shown.
            ScanItemsDetailedPanelViewModel.IsVisiblePanel = false;

            AddItemsPanel.IsVisiblePanel = false;
        }

        #endregion Methods
    }
}
