/*
 * Shows one item's stock in a detail panel: quantity totals plus per-tab lists for in-stock,
 * allocated, available, received, incoming purchase orders, not reserved, sales-order drafts, in
 * transit, shipment load tracking, sold, cost and transaction history. InitializeInternal reads
 * the view parameters, loads the item and passes a StockPanelInfoInputModel to InitData. InitData
 * resets state, loads the unit-of-measure set, warehouse, lot flag and re-create permission in
 * parallel, then calls RefreshAsync. RefreshAsync always loads the totals; the lists are loaded
 * all at once in Select mode, or only for the selected tab in View mode. While a stock re-creation
 * runs, refreshes are blocked and a two-second timer polls its status until it finishes.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using Microsoft.Win32;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.ShipOrders;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ContainerLoadOrder;
using OMS.Models.Shared.Enums.Item;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.Item.ConsignmentReport;
using OMS.Models.Shared.ShipmentLoadTracking;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services;
using OMS.Remote.Services.Admin;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders;
using OMS.Remote.Services.Orders.ContainerLoadOrder;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.ContainerLoadOrder;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Item.DetailedPanels;
using OMS.ViewModels.Item.InventoryTransactionHistory;
using OMS.ViewModels.Item.InventoryTransactionHistory.Cost;
using OMS.ViewModels.Item.ItemStockPackingPanel;
using OMS.ViewModels.Item.Models;
using OMS.ViewModels.Item.SoldItems;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using OMS.ViewModels.Item.DetailedPanels.Models;
using OMS.Domain.Models;
using OMS.Shared.Common.Enums;
using OMS.Models.Shared.Enums;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Remote;
using OMS.Server.ApiResponse.Shared;
using System.Timers;
using Timer = System.Timers.Timer;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.View.Core;

namespace OMS.ViewModels.Item
{
    /// <summary>
    /// Detail panel for a single item whose Model is a StockPanelInfoInputModel. The bound
    /// collections and totals below are replaced as whole objects, so the view is notified through
    /// SetProperty rather than through collection change events.
    /// </summary>
    public class ItemStockPackingPanelViewModel : DetailedPanelViewModel<StockPanelInfoInputModel>
    {
        private readonly ItemService _itemService;
        private readonly ContainerLoadOrderService _containerLoadOrderService;
        private readonly UnitOfMeasureService _unitOfMeasureService;
        private readonly ItemConsignmentReportService _itemConsignmentReportService;
        private readonly WarehouseService _warehouseService;
        private readonly AdminInventoryService _adminInventoryService;
        private readonly OrderBulkActionStatusService _orderBulkActionStatusService;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly DialogHelper _dialogHelper;
        private readonly ISendNotificationManager _sendNotificationManager;

        private ItemOverviewTabMenu _selectedTabMenu;
        private ObservableCollection<ItemIncomingPoInfoListItemViewModel> _itemIncomingPurchaseOrders;
        private ObservableCollection<ItemStockPackingListItemViewModel> _inStockItems;
        private ObservableCollection<ItemStockPackingListItemViewModel> _receivedItems;
        private ObservableCollection<ItemStockPackingDto> _allocatedItems;
        private ObservableCollection<ItemStockPackingDto> _availableItems;
        private ObservableCollection<ContainerLoadTrackingListItemModel> _sltItems;
        private ObservableCollection<ItemLocationsInfoDto> _itemsLocationInfo;
        private ObservableCollection<ItemInTransitInfoDto> _itemInTransitInfo;
        private ObservableCollection<ItemSoldQtyInfoByWarehouseDto> _soldQtyByWarehouses;
        private ObservableCollection<ItemSoldQtyInfoDto> _soldQtys;
        private bool _showStoresSoldQtyInfoDataGrid;
        private ObservableCollection<ItemNotReservedDto> _notReservedItems;
        private ObservableCollection<SoDraftQtyItemDto> _soDraftQtyItems;
        /// <summary>
        /// Polls the re-creation status every two seconds. StartTimer attaches the Elapsed handler
        /// only while the timer is enabled, and StopTimer detaches it. System.Timers.Timer raises
        /// Elapsed on a thread-pool thread, so CheckState does not start on the UI thread.
        /// </summary>
        private readonly Timer _stockRecreationTimer;
        private string _name;
        private string _title;
        private string _description;
        /// <summary>
        /// InitData and ClearDataInternal write this field directly and then raise SelectedUom by
        /// hand, because the property has no public setter.
        /// </summary>
        private UnitOfMeasureSetMeasureDto _selectedUom;
        private long? _uomSetId;
        private IList<UnitOfMeasureSetMeasureDto> _measures;
        private decimal _received;
        private decimal _adjustment;
        private decimal _sold;
        private decimal _consignment;
        private decimal _qtyOnHand;
        private decimal _negativeStockQty;
        private decimal _allocatedQty;
        private decimal _availableQty;
        private decimal _damagedQty;
        private decimal _inTransit;
        /// <summary>
        /// This flag and _groupByPallet are written directly by InitData and ClearDataInternal.
        /// Going through the property setters would start a RefreshAsync before the model is ready.
        /// </summary>
        private bool _groupByExpirationDate;
        private bool _groupByPallet;
        /// <summary>
        /// Backs IsStockIsRecreating. While it is true, RefreshAsync does nothing and the re-create
        /// command is disabled.
        /// </summary>
        private bool _isStockIsRecreating;
        private bool _canReCreateInventories;

        /// <summary>
        /// Only stores the dependencies. The three injected list view models live for the whole
        /// panel and are re-parameterised on each refresh. ViewMode starts as Select until
        /// InitializeInternal reads the parameters. The timer is created disabled; its default
        /// AutoReset makes it repeat once StartTimer enables it.
        /// </summary>
        public ItemStockPackingPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager,
            Messenger messenger, ItemService itemService, ContainerLoadOrderService containerLoadOrderService,
            UnitOfMeasureService unitOfMeasureService, ITransactionNavigationHelper transactionNavigationHelper,
            DialogHelper dialogHelper, InventoryTransactionHistoryListViewModel inventoryTransactionHistoryListView,
            SoldItemsListViewModel soldItemsListViewModel, ItemTransactionCostHistoryListViewModel transactionCostHistory, 
            ItemConsignmentReportService itemConsignmentReportService, WarehouseService warehouseService, AdminInventoryService adminInventoryService, 
            OrderBulkActionStatusService orderBulkActionStatusService, ISendNotificationManager sendNotificationManager)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _itemService = itemService;
            _containerLoadOrderService = containerLoadOrderService;
            _unitOfMeasureService = unitOfMeasureService;
            _transactionNavigationHelper = transactionNavigationHelper;
            _dialogHelper = dialogHelper;
            _itemConsignmentReportService = itemConsignmentReportService;
            _warehouseService = warehouseService;
            _adminInventoryService = adminInventoryService;
            SoldItemsList = soldItemsListViewModel;
            InventoryTransactionHistoryList = inventoryTransactionHistoryListView;
            ItemTransactionCostHistory = transactionCostHistory;
            _orderBulkActionStatusService = orderBulkActionStatusService;
            _sendNotificationManager = sendNotificationManager;
            // Select is the default until InitializeInternal reads a ViewMode parameter. In Select
            // mode RefreshAsync loads every tab at once.
            ViewMode = ViewMode.Select;
            _stockRecreationTimer = new Timer { Interval = TimeSpan.FromSeconds(2).TotalMilliseconds };
        }

        /// <summary>
        /// Receives the clicked INameModel and opens the transaction behind it through
        /// OpenLinkedDocument.
        /// </summary>
        public DelegateCommand OpenLinkedDocumentCommand => GetCommand(() => OpenLinkedDocumentCommand,
            OpenLinkedDocument);

        /// <summary>
        /// Receives a shipment load tracking id and opens that container load order.
        /// </summary>
        public DelegateCommand OpenSltDocumentCommand => GetCommand(() => OpenSltDocumentCommand,
            OpenSltDocument);
        /// <summary>
        /// Created lazily by InitializeInternal, and only in View mode. DestroyInternal destroys it
        /// and sets it back to null, so ShowHistory does nothing until the panel is initialized
        /// again.
        /// </summary>
        public ItemVendorPriceHistoryDetailedViewModel PriceHistoryDetailedPanel { get; private set; }

        public SimpleAsyncDelegateCommand ExportTransactionHistoryCommand =>
            GetAsyncCommand(() => ExportTransactionHistoryCommand, ExportTransactionHistory);

        public SimpleAsyncDelegateCommand ExportSoldListToExcelCommand =>
            GetAsyncCommand(() => ExportSoldListToExcelCommand, ExportSoldListToExcel);

        /// <summary>
        /// Loads the per-store sold quantities on demand and then makes their grid visible.
        /// </summary>
        public SimpleAsyncDelegateCommand ShowStoresSoldQtyInfoCommand =>
            GetAsyncCommand(() => ShowStoresSoldQtyInfoCommand, ShowStoresSoldQtyInfo);

        /// <summary>
        /// This setter does not go through SetProperty and raises no PropertyChanged. It only
        /// refreshes the re-create command's can-execute state, so the button's enabled state
        /// follows this flag.
        /// </summary>
        public bool IsStockIsRecreating
        {
            get => _isStockIsRecreating;
            private set
            {
                _isStockIsRecreating = value;
                ReCreateStockCommand.RaiseCanExecuteChanged();
            }
        }

        public string Name
        {
            get => _name;
            private set => SetProperty(ref _name, value);
        }

        public string Title
        {
            get => _title;
            private set => SetProperty(ref _title, value);
        }

        public string Description
        {
            get => _description;
            private set => SetProperty(ref _description, value);
        }

        /// <summary>
        /// Set from the item's unit-of-measure set id in InitData. When it is null, no measures
        /// load and every request below is sent with a null UOM id.
        /// </summary>
        public long? UomSetId
        {
            get => _uomSetId;
            private set => SetProperty(ref _uomSetId, value);
        }

        /// <summary>
        /// Measures of the item's unit-of-measure set, filtered in InitData to the shared ones and
        /// the ones for this item.
        /// </summary>
        public IList<UnitOfMeasureSetMeasureDto> Measures
        {
            get => _measures;
            private set => SetProperty(ref _measures, value);
        }

        /// <summary>
        /// InitData picks the measure matching the set's purchase-order measure. Its Id is sent as
        /// the UOM for every load and export.
        /// </summary>
        public UnitOfMeasureSetMeasureDto SelectedUom
        {
            get => _selectedUom;
            private set => SetProperty(ref _selectedUom, value);
        }

        public ObservableCollection<ItemIncomingPoInfoListItemViewModel> ItemIncomingPurchaseOrders
        {
            get => _itemIncomingPurchaseOrders;
            private set => SetProperty(ref _itemIncomingPurchaseOrders, value);
        }

        /// <summary>
        /// This and SoDraftQtyItems have public setters. RefreshAsync only replaces them when their
        /// data was loaded, so they keep their old rows otherwise.
        /// </summary>
        public ObservableCollection<ItemNotReservedDto> NotReservedItems
        {
            get => _notReservedItems;
            set => SetProperty(ref _notReservedItems, value);
        }

        public ObservableCollection<SoDraftQtyItemDto> SoDraftQtyItems
        {
            get => _soDraftQtyItems;
            set => SetProperty(ref _soDraftQtyItems, value);
        }

        public ObservableCollection<ItemStockPackingListItemViewModel> InStockItems
        {
            get => _inStockItems;
            private set => SetProperty(ref _inStockItems, value);
        }

        public ObservableCollection<ItemStockPackingListItemViewModel> ReceivedItems
        {
            get => _receivedItems;
            private set => SetProperty(ref _receivedItems, value);
        }

        public ObservableCollection<ItemStockPackingDto> AllocatedItems
        {
            get => _allocatedItems;
            private set => SetProperty(ref _allocatedItems, value);
        }

        public ObservableCollection<ItemStockPackingDto> AvailableItems
        {
            get => _availableItems;
            private set => SetProperty(ref _availableItems, value);
        }

        /// <summary>
        /// Container load orders for the item in the Open, Closed and InTransit statuses.
        /// RefreshAsync sets this to null when the Slt data was not requested.
        /// </summary>
        public ObservableCollection<ContainerLoadTrackingListItemModel> SltItems
        {
            get => _sltItems;
            private set => SetProperty(ref _sltItems, value);
        }

        public ObservableCollection<ItemInTransitInfoDto> ItemInTransitInfo
        {
            get => _itemInTransitInfo;
            private set => SetProperty(ref _itemInTransitInfo, value);
        }

        /// <summary>
        /// Loaded only in View mode on the Sold tab, and null otherwise.
        /// </summary>
        public ObservableCollection<ItemSoldQtyInfoByWarehouseDto> SoldQtyByWarehouses
        {
            get => _soldQtyByWarehouses;
            private set => SetProperty(ref _soldQtyByWarehouses, value);
        }

        public ObservableCollection<ItemSoldQtyInfoDto> SoldQtys
        {
            get => _soldQtys;
            private set => SetProperty(ref _soldQtys, value);
        }

        /// <summary>
        /// Turned on by ShowStoresSoldQtyInfo after it loads SoldQtys. Nothing shown here turns it
        /// off.
        /// </summary>
        public bool ShowStoresSoldQtyInfoDataGrid
        {
            get => _showStoresSoldQtyInfoDataGrid;
            set => SetProperty(ref _showStoresSoldQtyInfoDataGrid, value);
        }

        public ObservableCollection<ItemLocationsInfoDto> ItemsLocationsInfo
        {
            get => _itemsLocationInfo;
            private set => SetProperty(ref _itemsLocationInfo, value);
        }

        /// <summary>
        /// Child list whose ItemId, WarehouseId and UnitOfMeasureId RefreshAsync sets before
        /// initializing or refreshing it.
        /// </summary>
        public InventoryTransactionHistoryListViewModel InventoryTransactionHistoryList { get; }

        public SoldItemsListViewModel SoldItemsList { get; }

        /// <summary>
        /// Like IsStockIsRecreating, this setter raises no PropertyChanged and only refreshes the
        /// command. InitData uses the value to decide whether to query a running re-creation.
        /// </summary>
        public bool CanReCreateInventories
        {
            get => _canReCreateInventories;
            private set
            {
                _canReCreateInventories = value;
                ReCreateStockCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// These totals come from LoadItemTransactionsInfoAsync on every refresh, whatever the tab.
        /// ClearCollectionsInternal resets them to zero.
        /// </summary>
        public decimal Received
        {
            get => _received;
            private set => SetProperty(ref _received, value);
        }

        public decimal Adjustment
        {
            get => _adjustment;
            private set => SetProperty(ref _adjustment, value);
        }

        public decimal Sold
        {
            get => _sold;
            private set => SetProperty(ref _sold, value);
        }

        public decimal Consignment
        {
            get => _consignment;
            private set => SetProperty(ref _consignment, value);
        }

        public decimal QtyOnHand
        {
            get => _qtyOnHand;
            private set => SetProperty(ref _qtyOnHand, value);
        }

        public decimal NegativeStockQty
        {
            get => _negativeStockQty;
            private set => SetProperty(ref _negativeStockQty, value);
        }

        public decimal AllocatedQty
        {
            get => _allocatedQty;
            private set => SetProperty(ref _allocatedQty, value);
        }

        public decimal AvailableQty
        {
            get => _availableQty;
            private set => SetProperty(ref _availableQty, value);
        }

        public decimal DamagedQty
        {
            get => _damagedQty;
            private set => SetProperty(ref _damagedQty, value);
        }

        public decimal InTransit
        {
            get => _inTransit;
            private set => SetProperty(ref _inTransit, value);
        }
        /// <summary>
        /// In View mode, switching tabs reloads through RefreshAsync, and Forget drops the returned
        /// task without awaiting it. Select mode does not reload here because its refresh already
        /// covers every tab.
        /// </summary>
        public ItemOverviewTabMenu SelectedTabMenu
        {
            get => _selectedTabMenu;
            set => SetProperty(ref _selectedTabMenu, value, () => { if (ViewMode == ViewMode.View) RefreshAsync().Forget(); });
        }

        /// <summary>
        /// Any change reloads through RefreshAsync. The flag is part of every stock request and of
        /// the location grouping key.
        /// </summary>
        public bool GroupByExpirationDate
        {
            get => _groupByExpirationDate;
            private set => SetProperty(ref _groupByExpirationDate, value, () => RefreshAsync().Forget());
        }

        /// <summary>
        /// InitData sets this to true for lot-numbered items, which adds the lot to the location
        /// grouping and to the stock requests.
        /// </summary>
        public bool GroupByPallet
        {
            get => _groupByPallet;
            private set => SetProperty(ref _groupByPallet, value, () => RefreshAsync().Forget());
        }

        public ItemTransactionCostHistoryListViewModel ItemTransactionCostHistory { get; set; }
        /// <summary>
        /// Holds the resolved warehouse, or an "All" placeholder when no warehouse was given and
        /// EmptyWarehouseIsAll is set.
        /// </summary>
        public WarehouseDto Warehouse { get; set; }
        /// <summary>
        /// Comes only from the ItemId view parameter. ShowHistory needs it; GetSlnInfosAsync and
        /// the CSV export fall back to Model.Item.Id when it is null.
        /// </summary>
        public long? ItemId { get; set; }

        /// <summary>
        /// Disabled through CanReCreateStock while a re-creation is in progress.
        /// </summary>
        public DelegateCommand ReCreateStockCommand => GetCommand(() => ReCreateStockCommand,
            ReCreateStock, CanReCreateStock);

        public DelegateCommand ShowHistoryCommand => GetCommand(() => ShowHistoryCommand,
            ShowHistory);

        /// <summary>
        /// Reads ViewMode, SelectedTab, ItemId and WarehouseId from the view parameters. Outside
        /// View mode it returns before loading anything. For example, with ViewMode View, ItemId 42
        /// and no WarehouseId, it loads item 42 and passes the model on with a null WarehouseId and
        /// EmptyWarehouseIsAll set, so the panel shows the "All" warehouse.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            if (ViewParams.HasValue<ViewMode>("ViewMode"))
            {
                ViewMode = ViewParams.Get<ViewMode>("ViewMode");
            }
            else
            {
                ViewMode = ViewMode.Select;
            }

            ItemDto itemParam = null;
            // Reset first so an id from a previous opening does not survive when the new
            // parameters carry none.
            ItemId = null;

            if (ViewMode != ViewMode.View)
                return await base.InitializeInternal();

            //Price History
            if (PriceHistoryDetailedPanel == null)
            {
                PriceHistoryDetailedPanel = DependencyLocatorBase.DependencyContainer.Resolve<ItemVendorPriceHistoryDetailedViewModel>();
                await PriceHistoryDetailedPanel.Initialize();
            }
            PriceHistoryDetailedPanel.IsVisiblePanel = false;

            // InStock is used when no SelectedTab parameter is given.
            var selectedTab = ItemOverviewTabMenu.InStock;

            if (ViewParams.HasValue<ItemOverviewTabMenu>("SelectedTab"))
            {
                selectedTab = ViewParams.Get<ItemOverviewTabMenu>("SelectedTab");
            }

            if (ViewParams.HasValue<long?>("ItemId"))
            {
                ItemId = ViewParams.Get<long?>("ItemId");
            }

            long? warehouseId = null;
            if (ViewParams.HasValue<long?>("WarehouseId"))
            {
                warehouseId = ViewParams.Get<long?>("WarehouseId");
            }

            // Without an ItemId the item stays null, and InitData then only clears the panel.
            itemParam = ItemId.HasValue
                ? await _itemService.GetItemById(ItemId.Value, OrderLoadType.Default)
                : null;

            // Maps the loaded item into the list model InitData expects. Both Name and DisplayName
            // take the item's Name, and the header shows DisplayName.
            InitData(new StockPanelInfoInputModel
            {
                SelectedTab = selectedTab,
                Item = itemParam == null
                    ? null
                    : new ItemListModel
                    {
                        Id = itemParam.Id,
                        Name = itemParam.Name,
                        DisplayName = itemParam.Name,
                        UnitOfMeasureSetId = itemParam.UnitOfMeasureSet?.Id,
                        Description = itemParam.Description
                    },
                WarehouseId = warehouseId,
                EmptyWarehouseIsAll = true
            });

            return await base.InitializeInternal();
        }
        
        /// <summary>
        /// Being async void, this returns to its caller at the first await, so InitializeInternal
        /// goes on to base.InitializeInternal while loading is still running. Its order is: clear
        /// the panel, start the parallel lookups, apply the UOM and header, set the grouping and
        /// re-create state, and finally refresh.
        /// </summary>
        protected override async void InitData(StockPanelInfoInputModel param)
        {
            // The clear runs first, so a null parameter or item leaves an empty panel rather than
            // the previous item's data.
            ClearDataInternal();

            if (param?.Item == null)
                return;

            Model = param;
            UomSetId = Model.Item.UnitOfMeasureSetId;

            // The warehouse, lot check and permission requests all start before any await so they
            // run concurrently. A missing item id is sent to the lot check as 0.
            var warehouseTask = Model.WarehouseId == null
                ? Task.FromResult<WarehouseDto>(null)
                : _warehouseService.Get(Model.WarehouseId.Value);
            var hasLotsTask = _itemService.IsLotNumberedItem(Model.Item.Id ?? 0);
            var reCreateInventoryTask = _adminInventoryService.CanReCreateInventories();

            // Without a unit-of-measure set, only the three lookups are awaited, and SelectedUom
            // stays null from the clear.
            if (UomSetId == null)
            {
                await Task.WhenAll(warehouseTask, hasLotsTask, reCreateInventoryTask);
            }
            else
            {
                var selectedUomTask = _unitOfMeasureService.LoadSetById(UomSetId.Value);
                await Task.WhenAll(warehouseTask, selectedUomTask, hasLotsTask, reCreateInventoryTask);

                var setResult = selectedUomTask.Result;
                // Takes the unit of measure of the first order measure typed PurchaseOrder. For
                // example, with order measures SalesOrder→5 and PurchaseOrder→7, poMeasureId is 7
                // and SelectedUom becomes the filtered measure whose Id is 7, or null if none
                // matches.
                var poMeasureId = setResult.OrderMeasures?.FirstOrDefault(x => x.Type == UnitOfMeasureBusinessObjectType.PurchaseOrder)
                    ?.UnitOfMeasureId;
                // Keeps measures that are shared (no ItemId) or belong to this item, and drops
                // those created by a custom setting.
                Measures = setResult.Measures.Where(x => (x.ItemId == null || x.ItemId == Model.Item.Id) && !x.CreatedByCustomSetting).ToList();
                _selectedUom = Measures.FirstOrDefault(x => x.Id == poMeasureId);
                RaisePropertyChanged(() => SelectedUom);
            }

            var warehouse = warehouseTask.Result;
            // When no warehouse was given, the header shows an unsaved "All" placeholder.
            // Model.WarehouseId stays null, so the loads in RefreshAsync cover every warehouse.
            if (warehouse == null && param.EmptyWarehouseIsAll)
            {
                warehouse = new WarehouseDto { Name = "All" };
            }
            // The child lists get their warehouse here, while the transaction history list gets it
            // from Model.WarehouseId inside RefreshAsync.
            ItemTransactionCostHistory.WarehouseId = warehouse?.Id;
            SoldItemsList.WarehouseId = warehouse?.Id;
            Warehouse = warehouse;
            // The field is set directly, so the tab's setter does not load before the refresh below.
            _selectedTabMenu = Model.SelectedTab;
            RaisePropertyChanged(() => SelectedTabMenu);
            Name = Model.Item.DisplayName;
            Title = $"Item: {Model.Item.DisplayName}";
            Description = Model.Item.Description;

            // Lot-numbered items group by pallet. The field is written directly so the setter does
            // not start an extra refresh.
            _groupByPallet = await hasLotsTask;
            RaisePropertyChanged(() => GroupByPallet);

            CanReCreateInventories = await reCreateInventoryTask;

            if (CanReCreateInventories)
            {
                // Here the request is sent to check the status of stock recreation process for a specific item.
                // If the item is in the process of stock recreation, the result would be different from zero. 
                // This allows the ViewModel to disable the "Re-Create Stock" button and ensure proper state display upon opening the item.

                var resultProgress = await _orderBulkActionStatusService.GetBulkActionStatusByModel(
                    new BulkActionStatusKeyModel
                    {
                        OrderType = BusinessObjectType.CreateInventories,
                        OrderId = Model.Item.Id
                    });

                // Any InProgress entry counts as a running re-creation. Zero entries, or entries
                // with other statuses only, leave the panel free to load.
                IsStockIsRecreating = resultProgress.Count(x => x.Status == BulkBackgroundActionStatus.InProgress) > 0;

                if (IsStockIsRecreating)
                {
                    // With the flag set, the RefreshAsync call below returns at once. The panel
                    // stays empty until CheckState sees the run finish and refreshes.
                    StartTimer();
                }
            }

            await RefreshAsync();
            // Raised after the refresh so bindings pick up the state set without notifications,
            // such as Warehouse and the re-create flags.
            RaisePropertiesChanged();
        }

        /// <summary>
        /// Wraps each incoming purchase order in a resolved row view model and replaces the
        /// collection. It then attaches shipment load tracking numbers to the rows whose type is
        /// PurchaseOrder.
        /// </summary>
        private async Task UpdateIncomingPurchaseOrderInfoAsync(IList<ItemIncomingPoInfoDto> newOrders)
        {
            var itemsList = newOrders.Select(dto =>
            {
                var item = DependencyLocatorBase.Resolve<ItemIncomingPoInfoListItemViewModel>();
                item.Model = dto;
                return item;
            }).ToList();

            ItemIncomingPurchaseOrders = new ObservableCollection<ItemIncomingPoInfoListItemViewModel>(itemsList);

            await UpdateOrderSltsAsync(ItemIncomingPurchaseOrders, itemsList, BusinessObjectType.PurchaseOrder);
        }
        
        /// <summary>
        /// Same pattern for in-stock rows, except the load tracking lookup covers only rows of type
        /// Sln.
        /// </summary>
        private async Task UpdateInStockItemInfosAsync(IList<ItemStockPackingDto> newOrders)
        {
            var itemsList = newOrders.Select(dto =>
            {
                var item = DependencyLocatorBase.Resolve<ItemStockPackingListItemViewModel>();
                item.Model = dto;
                return item;
            }).ToList();

            InStockItems = new ObservableCollection<ItemStockPackingListItemViewModel>(itemsList);

            await UpdateOrderSltsAsync(InStockItems, itemsList, BusinessObjectType.Sln);
        }

        /// <summary>
        /// Same as the in-stock update, but fills ReceivedItems.
        /// </summary>
        private async Task UpdateReceivedItemInfosAsync(IList<ItemStockPackingDto> newOrders)
        {
            var itemsList = newOrders.Select(dto =>
            {
                var item = DependencyLocatorBase.Resolve<ItemStockPackingListItemViewModel>();
                item.Model = dto;
                return item;
            }).ToList();

            ReceivedItems = new ObservableCollection<ItemStockPackingListItemViewModel>(itemsList);

            await UpdateOrderSltsAsync(ReceivedItems, itemsList, BusinessObjectType.Sln);
        }

        /// <summary>
        /// Every caller passes the same row list as both arguments. Each (orderId, slts) pair is
        /// assigned to every row with that OrderId, so rows sharing an order share one list. For
        /// example, if SLT A and SLT B are returned for order 10, all rows of order 10 get [A, B].
        /// Rows with no match keep the SltOrders they already had.
        /// </summary>
        private async Task UpdateOrderSltsAsync(IEnumerable<IShipmentLoadTrackingOrder> baseCollection,
                                                IEnumerable<IShipmentLoadTrackingOrder> newOrders,
                                                BusinessObjectType requestedBusinessObjectType)
        {
            var sltInfos = await GetSlnInfosAsync(newOrders, requestedBusinessObjectType);
            var sltPairs = sltInfos.MakePairs(x => x.RequestOrderId, x => (NameDto)x);
            var vmOrders = baseCollection.ToList();

            foreach (var (orderId, slts) in sltPairs)
            {
                foreach (var currentOrder in vmOrders.Where(x => x.OrderId == orderId))
                {
                    currentOrder.SltOrders = slts;
                }
            }
        }
        
        /// <summary>
        /// Sends one bulk request covering only rows of the requested type, deduplicated on order,
        /// item and type. For example, three Sln rows from order 10 plus one row of another type
        /// produce a single request {Id 10, ItemId, Sln}. ItemId uses the ItemId property first,
        /// then Model's item id.
        /// </summary>
        private async Task<IList<ShipmentLoadTrackingInfo>> GetSlnInfosAsync(IEnumerable<IShipmentLoadTrackingOrder> pos, BusinessObjectType requestedBusinessObjectType)
        {
            var orders = pos
                .Where(x => x.BusinessObjectType.Equals(requestedBusinessObjectType))
                .Select(x => new ItemOrderTypeModel
                {
                    Id = x.OrderId,
                    ItemId = ItemId ?? Model?.Item?.Id,
                    Type = x.BusinessObjectType
                })
                .DistinctBy(m => new { m.Id, m.ItemId, m.Type })
                .ToList();

            var orderSltInfo = await _containerLoadOrderService.LoadSLTNumbersByOrderBulk(orders);
            return orderSltInfo;
        }
        
        /// <summary>
        /// Does nothing unless View-mode initialization set both ItemId and the panel. It opens
        /// vendor price history for the currently selected unit of measure.
        /// </summary>
        private void ShowHistory()
        {
            if (ItemId == null || PriceHistoryDetailedPanel == null)
                return;

            PriceHistoryDetailedPanel.ShowTabMode(new VendorPriceHistoryPanelInputParams
            {
                ItemId = ItemId,
                UnitOfMeasureId = SelectedUom?.Id,
                IsCustomerFlow = true
            }, false);
        }

        /// <summary>
        /// The timer is stopped first, so no status poll or refresh runs against a panel that is
        /// being destroyed.
        /// </summary>
        protected override void DestroyInternal()
        {
            StopTimer();
            PriceHistoryDetailedPanel?.Destroy();
            PriceHistoryDetailedPanel = null;

            base.DestroyInternal();
        }

        /// <summary>
        /// Header fields go through their setters, but the UOM and grouping flags are written to
        /// their fields and raised by hand, because the grouping setters would start RefreshAsync.
        /// Model is cleared before the collections so any refresh started meanwhile returns at its
        /// guard.
        /// </summary>
        protected override void ClearDataInternal()
        {
            Name = null;
            Title = null;
            Description = null;
            _selectedUom = null;
            RaisePropertyChanged(() => SelectedUom);
            _groupByExpirationDate = false;
            RaisePropertyChanged(() => GroupByExpirationDate);
            _groupByPallet = false;
            RaisePropertyChanged(() => GroupByPallet);
            Model = null;
            ClearCollectionsInternal();
        }
        
        /// <summary>
        /// Replaces every bound collection with an empty one, where RefreshAsync can leave some of
        /// them null. The child list view models are emptied in place. ReCreateStock also calls
        /// this to remove figures that the re-creation makes stale.
        /// </summary>
        private void ClearCollectionsInternal()
        {
            InStockItems = new ObservableCollection<ItemStockPackingListItemViewModel>();
            ReceivedItems = new ObservableCollection<ItemStockPackingListItemViewModel>();
            AllocatedItems = new ObservableCollection<ItemStockPackingDto>();
            AvailableItems = new ObservableCollection<ItemStockPackingDto>();
            SltItems = new ObservableCollection<ContainerLoadTrackingListItemModel>();
            ItemIncomingPurchaseOrders = new ObservableCollection<ItemIncomingPoInfoListItemViewModel>();
            NotReservedItems = new ObservableCollection<ItemNotReservedDto>();
            SoDraftQtyItems = new ObservableCollection<SoDraftQtyItemDto>();
            ItemsLocationsInfo = new ObservableCollection<ItemLocationsInfoDto>();
            ItemInTransitInfo = new ObservableCollection<ItemInTransitInfoDto>();
            SoldQtyByWarehouses = new ObservableCollection<ItemSoldQtyInfoByWarehouseDto>();
            SoldQtys = new ObservableCollection<ItemSoldQtyInfoDto>();
            // The child list view models are reused across items, so their rows are cleared in
            // place rather than replaced.
            SoldItemsList?.Items.Clear();
            InventoryTransactionHistoryList?.Items.Clear();
            ItemTransactionCostHistory?.Items.Clear();

            Received = decimal.Zero;
            Adjustment = decimal.Zero;
            Sold = decimal.Zero;
            Consignment = decimal.Zero;
            QtyOnHand = decimal.Zero;
            NegativeStockQty = decimal.Zero;
            AllocatedQty = decimal.Zero;
            AvailableQty = decimal.Zero;
            DamagedQty = decimal.Zero;
            InTransit = decimal.Zero;
        }

        /// <summary>
        /// Ignores a null model or one without an id. Opening is started without awaiting it.
        /// </summary>
        private void OpenLinkedDocument(INameModel model)
        {
            if (model?.Id == null)
                return;

            _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id).Forget();
        }

        private void OpenSltDocument(long? id)
        {
            if (id == null)
                return;

            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.ContainerLoadOrder, id).Forget();
        }

        /// <summary>
        /// Returns early while a re-creation runs or when no item id is loaded. Otherwise it starts
        /// every needed request in parallel, waits for all of them, and then applies the results in
        /// order.
        /// </summary>
        private async Task RefreshAsync()
        {
            if (IsStockIsRecreating || Model == null || Model.Item == null || Model.Item.Id == null)
            {
                return;
            }
            var itemId = Model.Item.Id.Value;
            var warehouseId = Model.WarehouseId;
            var uomId = SelectedUom?.Id;

            // Select mode loads every tab in one pass, while View mode loads only the data for
            // SelectedTabMenu.
            var create = ViewMode == ViewMode.Select;

            // The in-stock data serves three tabs: InStock, ItemDraftPo and LocationsInfo.
            // LocationsInfo is built from these rows by InitLocationsInfo.
            var inStockInfoTask = create || SelectedTabMenu == ItemOverviewTabMenu.InStock || SelectedTabMenu == ItemOverviewTabMenu.ItemDraftPo
                || SelectedTabMenu == ItemOverviewTabMenu.LocationsInfo
                ? _itemService.LoadStockPackingInfo(new[] { itemId }, warehouseId, ItemStockInfoType.InStock, uomId,
                    groupByExpirationDate: GroupByExpirationDate, groupByPallet: GroupByPallet)
                : Task.FromResult<IList<ItemStockPackingDto>>(null);

            var allocatedInfoTask = create || SelectedTabMenu == ItemOverviewTabMenu.Allocated
                ? _itemService.LoadStockPackingInfo(new[] { itemId }, warehouseId, ItemStockInfoType.Allocated, uomId,
                    groupByExpirationDate: GroupByExpirationDate, groupByPallet: GroupByPallet)
                : Task.FromResult<IList<ItemStockPackingDto>>(null);

            var availableInfoTask = create || SelectedTabMenu == ItemOverviewTabMenu.Available
                ? _itemService.LoadStockPackingInfo(new[] { itemId }, warehouseId, ItemStockInfoType.Available, uomId,
                    groupByExpirationDate: GroupByExpirationDate, groupByPallet: GroupByPallet)
                : Task.FromResult<IList<ItemStockPackingDto>>(null);

            var receivedInfoTask = create || SelectedTabMenu == ItemOverviewTabMenu.Received
                ? _itemService.LoadReceivedInfo(itemId, warehouseId, uomId,
                    groupByExpirationDate: GroupByExpirationDate, groupByPallet: GroupByPallet)
                : Task.FromResult<IList<ItemStockPackingDto>>(null);

            var itemIncomingPosTask = create || SelectedTabMenu == ItemOverviewTabMenu.IncomingPo
                ? _itemService.LoadItemIncomingPurchaseOrdersInfo(itemId, uomId, warehouseId)
                : Task.FromResult<IList<ItemIncomingPoInfoDto>>(null);

            var notReservedInfoTask = create || SelectedTabMenu == ItemOverviewTabMenu.NotReserved
                ? _itemService.LoadItemNotReservedInfo(itemId, uomId, warehouseId)
                : Task.FromResult<IList<ItemNotReservedDto>>(null);

            var soDraftQtyTask = create || SelectedTabMenu == ItemOverviewTabMenu.SoDraftQty
                ? _itemService.LoadSoDraftQtyItems(itemId, uomId, warehouseId)
                : Task.FromResult<IList<SoDraftQtyItemDto>>(null);

            var itemInTransitInfoTask = create || SelectedTabMenu == ItemOverviewTabMenu.InTransit
                ? _itemService.LoadItemInTransitInfo(itemId, uomId)
                : Task.FromResult<IList<ItemInTransitInfoDto>>(null);

            var sltTask = create || SelectedTabMenu == ItemOverviewTabMenu.Slt
                ? _containerLoadOrderService.Search(new ContainerLoadOrderFilterModel
                {
                    ItemId = itemId,
                    Statuses = new[]
                    {
                        ContainerLoadOrderStatus.Open,
                        ContainerLoadOrderStatus.Closed,
                        ContainerLoadOrderStatus.InTransit
                    },
                    LoadQty = true
                })
                : Task.FromResult<IList<ContainerLoadTrackingListItemModel>>(null);

            // Unlike the other loads, this one does not run in Select mode. It runs only in View
            // mode on the Sold tab.
            var warehouseSoldQtyTask = ViewMode == ViewMode.View && SelectedTabMenu == ItemOverviewTabMenu.Sold
                ? _itemService.LoadItemSoldQtyByWarehouseInfo(itemId, uomId, warehouseId, true)
                : Task.FromResult<IList<ItemSoldQtyInfoByWarehouseDto>>(null);

            // The totals load on every refresh, whatever tab is selected.
            var infoTask = _itemService.LoadItemTransactionsInfoAsync(itemId, warehouseId, uomId);

            var transactionCostTask = Task.CompletedTask;
            // Each child list gets its parameters before the call. Its first use initializes it,
            // and later uses refresh it.
            if (create || SelectedTabMenu == ItemOverviewTabMenu.Cost)
            {
                ItemTransactionCostHistory.UnitOfMeasureId = uomId;
                ItemTransactionCostHistory.ItemId = itemId;
                transactionCostTask = ItemTransactionCostHistory.IsInitialized ? ItemTransactionCostHistory.RefreshData()
                                                                                                               : ItemTransactionCostHistory.Initialize();
            }

            var soldItemsTask = Task.CompletedTask;
            if (create || SelectedTabMenu == ItemOverviewTabMenu.Sold)
            {
                SoldItemsList.ItemId = itemId;
                SoldItemsList.UnitOfMeasureId = uomId;
                soldItemsTask = SoldItemsList.IsInitialized ? SoldItemsList.Search(true)
                                                                        : SoldItemsList.Initialize();
            }

            var inventoryTransactionTask = Task.CompletedTask;
            if (create || SelectedTabMenu == ItemOverviewTabMenu.TransactionHistory)
            {
                InventoryTransactionHistoryList.ItemId = itemId;
                InventoryTransactionHistoryList.WarehouseId = warehouseId;
                InventoryTransactionHistoryList.UnitOfMeasureId = uomId;
                inventoryTransactionTask = InventoryTransactionHistoryList.IsInitialized ? InventoryTransactionHistoryList.RefreshData()
                                                                                                                         : InventoryTransactionHistoryList.Initialize();
            }

            // If any request fails, the await rethrows and none of the results below are applied.
            await Task.WhenAll(inStockInfoTask, allocatedInfoTask, availableInfoTask, receivedInfoTask, itemIncomingPosTask,
                notReservedInfoTask, soDraftQtyTask, itemInTransitInfoTask, sltTask, warehouseSoldQtyTask, infoTask, 
                transactionCostTask, soldItemsTask, inventoryTransactionTask);
            
            // Tabs that were not loaded get a null result. Allocated, available, in-transit, SLT
            // and per-warehouse sold collections are then set to null, while in-stock, received,
            // incoming, not-reserved and draft collections keep their previous rows.
            var inStockResult = inStockInfoTask.Result;
            if (inStockResult != null)
            {
                await UpdateInStockItemInfosAsync(inStockResult);
                InitLocationsInfo(inStockResult);
            }

            var allocatedResult = allocatedInfoTask.Result;
            AllocatedItems = allocatedResult != null
                ? new ObservableCollection<ItemStockPackingDto>(allocatedResult)
                : null;

            var availableResult = availableInfoTask.Result;
            AvailableItems = availableResult != null
                ? new ObservableCollection<ItemStockPackingDto>(availableResult)
                : null;

            var receivedResult = receivedInfoTask.Result;
            if (receivedResult != null)
                await UpdateReceivedItemInfosAsync(receivedResult);

            var itemIncomingPosResult = itemIncomingPosTask.Result;
            if (itemIncomingPosResult != null)
            {
                // Stores the incoming quantity on the model as the sum of ToStockQty. For example,
                // two purchase orders of 5 and 3 give 8.
                Model.Item.IncomingPo = itemIncomingPosResult.Sum(x => x.ToStockQty);
                await UpdateIncomingPurchaseOrderInfoAsync(itemIncomingPosResult);
            }

            var notReservedItemsResult = notReservedInfoTask.Result;
            if (notReservedItemsResult != null)
            {
                NotReservedItems = new ObservableCollection<ItemNotReservedDto>(notReservedItemsResult);
            }

            var soDraftQtyResult = soDraftQtyTask.Result;
            if (soDraftQtyResult != null)
            {
                SoDraftQtyItems = new ObservableCollection<SoDraftQtyItemDto>(soDraftQtyResult);
            }

            var itemInTransitInfoResult = itemInTransitInfoTask.Result;
            ItemInTransitInfo = itemInTransitInfoResult != null
                ? new ObservableCollection<ItemInTransitInfoDto>(itemInTransitInfoResult)
                : null;


            var sltResult = sltTask.Result;
            SltItems = sltResult != null
                ? new ObservableCollection<ContainerLoadTrackingListItemModel>(sltResult)
                : null;

            var warehouseSoldResult = warehouseSoldQtyTask.Result;
            SoldQtyByWarehouses = warehouseSoldResult != null
                ? new ObservableCollection<ItemSoldQtyInfoByWarehouseDto>(warehouseSoldResult)
                : null;
            
            var infoResult = infoTask.Result;
            if (infoResult != null)
            {
                Received = infoResult.Received;
                Adjustment = infoResult.Adjustment;
                Sold = infoResult.Sold;
                Consignment = infoResult.Consignment;
                QtyOnHand = infoResult.QtyOnHand;
                NegativeStockQty = infoResult.NegativeStockQty;
                AllocatedQty = infoResult.Allocated;
                AvailableQty = infoResult.Available;
                DamagedQty = infoResult.DamagedQty;
                InTransit = infoResult.InTransit;
            }
            // Re-evaluates command states once the new data is in place.
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Groups in-stock rows by warehouse and location. The lot is added to the key when
        /// GroupByPallet is set, and the expiration date only when GroupByExpirationDate is set;
        /// otherwise it is null, so dates do not split groups. Groups are ordered by warehouse,
        /// then location, and each becomes one ItemLocationsInfoDto.
        /// </summary>
        private void InitLocationsInfo(IList<ItemStockPackingDto> items)
        {
            var res = new List<ItemLocationsInfoDto>();

            var data = GroupByPallet
                ? items.GroupBy(x => new LocationsInfoGroupKey
                                    {
                                        Warehouse = x.Warehouse,
                                        Location = x.Location,
                                        Lot = x.Lot,
                                        ExpirationDate = GroupByExpirationDate
                                            ? x.ExpirationDate
                                            : null
                                    })
                            .OrderBy(x => x.Key.Warehouse)
                            .ThenBy(x => x.Key.Location)
                            .ToList()
                : items.GroupBy(x => new LocationsInfoGroupKey
                                    {
                                        Warehouse = x.Warehouse,
                                        Location = x.Location,
                                        ExpirationDate = GroupByExpirationDate
                                            ? x.ExpirationDate
                                            : null
                                    })
                            .OrderBy(x => x.Key.Warehouse)
                            .ThenBy(x => x.Key.Location)
                            .ToList();
            foreach (var itemPackings in data)
            {
                var orders = new List<NameDto>();
                var lots = new List<NameDto>();
                var cases = new List<NameDto>();
                var grades = new List<string>();

                // Gathers each row's source document, non-empty lot and case, and damage grades.
                // Duplicates are removed when the DTO is built.
                foreach (var packing in itemPackings.ToList())
                {
                    var order = new NameDto
                    {
                        Id = packing.Id,
                        Name = packing.Name,
                        BusinessObjectType = packing.BusinessObjectType
                    };
                    orders.Add(order);

                    if (!string.IsNullOrEmpty(packing.Lot))
                    {
                        lots.Add(new NameDto
                        {
                            Name = packing.Lot
                        });
                    }

                    if (!string.IsNullOrEmpty(packing.Case))
                    {
                        cases.Add(new NameDto
                        {
                            Name = packing.Case
                        });
                    }

                    if (packing.GradeOfDamage != null)
                    {
                        grades.AddRange(packing.GradeOfDamage);
                    }
                }

                // The divisor is forced to 1 when the quantities sum to zero, which avoids a
                // division by zero in AvgCost. For example, rows Qty 2 at cost 10 and Qty 3 at
                // cost 20 give (20 + 60) / 5 = 16.
                var qtyPerStock = itemPackings.Sum(x => x.Qty);
                var allocatedQty = itemPackings.Sum(x => x.Allocated);
                var availableQty = itemPackings.Sum(x => x.Available);
                if (qtyPerStock == decimal.Zero)
                    qtyPerStock = decimal.One;

                // Zero allocated and available quantities are shown as null. Qty uses the raw sum,
                // not the adjusted divisor. Orders are made distinct by Id, lots and cases by
                // Name, and the distinct grades are joined with commas.
                var itemDto = new ItemLocationsInfoDto
                {
                    Orders = orders.DistinctBy(x => x.Id).ToList(),
                    Warehouse = itemPackings.Key.Warehouse,
                    Location = itemPackings.Key.Location,
                    AllocatedQty = allocatedQty == decimal.Zero ? null : allocatedQty,
                    AvailableQty = availableQty == decimal.Zero ? null : availableQty,
                    ExpirationDate = itemPackings.Key.ExpirationDate,
                    Qty = itemPackings.Sum(x => x.Qty),
                    Lots = lots.DistinctBy(x => x.Name).ToList(),
                    Cases = cases.DistinctBy(x => x.Name).ToList(),
                    AvgCost = itemPackings.Sum(x => x.Qty * x.ItemCost) / qtyPerStock,
                    HasDamaged = itemPackings.Any(x => x.HasDamaged),
                    DamagedQty = itemPackings.Sum(x => x.DamagedQty),
                    GradeOfDamageStr = string.Join(",", (grades.Distinct().ToArray()))
                };

                // Landed cost sums only the rows that have one, and the per-quantity figure
                // averages the rows that have one. For example, landed costs 4 and 6 give 10, and
                // per-quantity values 1.0 and 2.0 give 1.5.
                if (itemPackings.Count(x => x.LandedCost.HasValue) > 0)
                {
                    itemDto.LandedCost = itemPackings.Where(x => x.LandedCost.HasValue).Sum(x => x.LandedCost.Value);
                    itemDto.SetLandedCostPerQty(itemPackings.Where(x => x.LandedCostPerQty.HasValue)
                        .Average(x => x.LandedCostPerQty.Value));
                }
                
                res.Add(itemDto);
            }

            ItemsLocationsInfo = new ObservableCollection<ItemLocationsInfoDto>(res);
        }

        #region History Panel

        /// <summary>
        /// The Excel choice is offered only when GlobalSetting.OpenReport is set. A file name
        /// containing the CSV format downloads the transaction history and writes it, but only when
        /// a UOM is selected; otherwise nothing is written. Any other name opens the report
        /// designer, and load errors show as notifications.
        /// </summary>
        private async Task ExportTransactionHistory()
        {
            // Show File Dialog
            var filterStr = EModelFileTypeFormatConst.CsvFileFormatStr;
            if (GlobalSetting.OpenReport != null)
                filterStr = string.Concat(filterStr, EModelFileTypeFormatConst.ExcelFileFormatStr);
            var dlg = new SaveFileDialog() { Filter = filterStr };

            var result = dlg.ShowDialog();
            if (!result.HasValue || !result.Value)
                return;
            if (dlg.FileName.Contains(EModelFileTypeFormatConst.CsvFileFormat))
            {
                if (SelectedUom != null)
                {
                    // Falls back to the loaded item's id when ItemId is not set.
                    using var dataStream = await _itemService.GetCsvTransactionHistory(new FileModelInfo((long)(ItemId ?? Model?.Item?.Id)));
                    // FileMode.Create overwrites an existing file of the same name.
                    await using var fileStream = new FileStream(dlg.FileName, FileMode.Create, FileAccess.Write);
                    await dataStream.CopyToAsync(fileStream);
                }
            }
            else
            {
                try
                {
                    // The item id is passed only in View mode, and null otherwise.
                    GlobalSetting.OpenReport(ViewMode == ViewMode.View ? Model.Item.Id : null, ReportProcessType.Design);
                }
                catch (Exception ex)
                {
                    _sendNotificationManager.Error($"Report cannot be loaded: {ex.Message}");
                }
            }
        }

        /// <summary>
        /// Writes the sold list for the current item, UOM and warehouse to the chosen file,
        /// overwriting it, then reports success. Cancelling the dialog returns before any request
        /// is made. The item id is sent as a string.
        /// </summary>
        private async Task ExportSoldListToExcel()
        {
            var fileDialog = new SaveFileDialog();
            fileDialog.DefaultExt = EModelFileTypeFormatConst.ExcelFileFormat;
            fileDialog.Filter = EModelFileTypeFormatConst.ExcelFileFormatStr;

            var result = fileDialog.ShowDialog();
            if (!result.HasValue || !result.Value)
                return;

            using var stream =
                await _itemService.GetItemSoldListExcelReport(new ItemSoldListViewByOrderLineRequestModel
                {
                    ItemId = Model.Item.Id.ToString(),
                    UnitOfMeasureId = SelectedUom?.Id,
                    WarehouseId = Model.WarehouseId
                });

            await using var fileStream = new FileStream(fileDialog.FileName, FileMode.Create, FileAccess.Write);
            await stream.CopyToAsync(fileStream);

            _sendNotificationManager.Success("Excel file is saved");
        }

        #endregion History Panel

        #region Sold Qty Panel

        /// <summary>
        /// Requires a loaded model with an item id. It requests sold quantities for this single
        /// item and shows the grid even when the result is null.
        /// </summary>
        private async Task ShowStoresSoldQtyInfo()
        {
            var itemId = Model.Item.Id.Value;

            var infoResult = await _itemConsignmentReportService.GetItemSoldQty(new OMS.Models.Shared.Filter.ConsignmentReport.ConsignmentReportFilterModel
            {
                Ids = new[] { itemId }.ToList()
            });

            SoldQtys = infoResult != null
                ? new ObservableCollection<ItemSoldQtyInfoDto>(infoResult)
                : null;
            ShowStoresSoldQtyInfoDataGrid = true;
        }

        #endregion Sold Qty Panel

        /// <summary>
        /// Enabled only while no re-creation is in progress for this item.
        /// </summary>
        public bool CanReCreateStock()
        {
            return !IsStockIsRecreating;
        }
        
        /// <summary>
        /// The re-creation request is started without awaiting it. The flag is set at once to
        /// disable the button and block refreshes. The 250 ms wait comes before StartTimer, whose
        /// immediate CheckState queries the status. The collections are then cleared so outdated
        /// figures do not stay on screen.
        /// </summary>
        private async void ReCreateStock()
        {
            _adminInventoryService.ReCreateInventories(Model.Item.Id.Value).Forget();

            IsStockIsRecreating = true;
            await Task.Delay(250);
            StartTimer();
            ClearCollectionsInternal();
        }
        
        /// <summary>
        /// Does nothing if the timer is already running, so the handler is never attached twice. It
        /// checks the status right away instead of waiting for the first two-second tick.
        /// </summary>
        private void StartTimer()
        {
            if (_stockRecreationTimer.Enabled)
                return;

            _stockRecreationTimer.Enabled = true;
            _stockRecreationTimer.Elapsed += OnTimerElapsed;
            CheckState();
        }

        /// <summary>
        /// Does nothing when the timer is already off. Otherwise it detaches the handler before
        /// disabling, matching StartTimer.
        /// </summary>
        private void StopTimer()
        {
            if (!_stockRecreationTimer.Enabled)
                return;

            _stockRecreationTimer.Elapsed -= OnTimerElapsed;
            _stockRecreationTimer.Enabled = false;
        }

        /// <summary>
        /// Runs on a thread-pool thread on every two-second tick.
        /// </summary>
        private void OnTimerElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            CheckState();
        }
        
        /// <summary>
        /// Async void. It stops polling if the flag is already cleared, or if the item is gone, in
        /// which case it also clears the flag. It then queries the status, and keeps polling while
        /// any entry is InProgress. Once none is, it stops the timer and, on the UI thread, reports
        /// success and reloads the panel.
        /// </summary>
        private async void CheckState()
        {
            if (!IsStockIsRecreating)
            {
                StopTimer();
                return;
            }

            var itemId = Model?.Item?.Id;
            if (itemId == null)
            {
                StopTimer();
                IsStockIsRecreating = false;
                return;
            }
            
            var result = await _orderBulkActionStatusService.GetBulkActionStatusByModel(
                new BulkActionStatusKeyModel
                {
                    OrderType = BusinessObjectType.CreateInventories,
                    OrderId = itemId
                });

            IsStockIsRecreating = result.Count(x => x.Status == BulkBackgroundActionStatus.InProgress) > 0;

            if (IsStockIsRecreating)
                return;

            StopTimer();

            // Dispatcher.Invoke is used because this continuation can run on the timer's pool
            // thread, while the notification and the bound collection updates belong on the UI
            // thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                _sendNotificationManager.Success(
                    $"Stock recreation for item {Name} completed successfully.");
                RefreshAsync().Forget();
            });
        }
    }
}
