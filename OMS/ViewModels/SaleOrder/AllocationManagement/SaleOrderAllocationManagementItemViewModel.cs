/*
 * Backs one sale-order line in the allocation manager. It holds that line's in-stock, damaged,
 * purchase order, other-warehouse and production-request rows as child view models, decides which
 * allocation actions the user may pick, and keeps the reserved and remaining quantities up to
 * date. InitializeInternal builds the child rows from Model, puts the line's saved reservations
 * back onto them and then calls UpdateCounters. InitStatus reads those rows together with
 * quantities, item type and parent settings to set the Can... flags, and ends in CheckAllocation
 * so that the stored AllocationType stays selectable. Validate combines the flags from the last
 * UpdateCounters call with warehouse checks, and CreateInStockReservationInfo turns reserved
 * grouped rows back into per-record reservations. The parent view model supplies order input,
 * company settings and refresh calls, and it is notified after every recount.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using MoreLinq;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Item.InventoryAdjustment;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.InventoryAdjustment;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.SaleOrder.AllocationLifecycle;
using OMS.Models.Shared.SaleOrder.AllocationManagement;
using OMS.Models.Shared.Settings;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.InventoryAdjustment;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Shared.Common;
using OMS.Shared.Common.DateRange;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.SaleOrder.AllocationManagement.Interfaces;
using OMS.Core.Providers;


namespace OMS.ViewModels.SaleOrder.AllocationManagement
{
    public partial class SaleOrderAllocationManagementItemViewModel : EditViewModel<SaleOrderItemAllocationModel>,
        IAllocationManagementItemViewModel
    {
        #region Private Members

        /// <summary>
        /// Services and helpers come in through the constructor and are kept for the life of the
        /// row. The popups use the allocation service, SearchLocations uses the location service,
        /// CreateAdjustment uses the sale order, adjustment and item services, and
        /// InitializeInternal uses the company settings provider.
        /// </summary>
        private readonly NavigationExplorer _navigationExplorer;
        private readonly AllocationManagerService _allocationManagerService;
        private readonly InventoryLocationService _inventoryLocationService;
        private readonly InventoryAdjustmentService _inventoryAdjustmentService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly SaleOrderService _saleOrderService;
        private readonly ItemService _itemService;
        private readonly ViewParams _viewParams;
        private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;
        /// <summary>
        /// Backs both incoming purchase order popups. ShowAvailIncomingPOList and
        /// ShowAvailIncomingPOListStatistic load it only while it is empty, so whichever runs first
        /// fills it and the other reuses those rows.
        /// </summary>
        private ObservableRangeCollection<AllocationManagerPONumberModel> _availIncomingPOList;
        private bool _canAllocateAvailableAndCreateNewPO;
        private bool _canAllocateAvailableAndReservePO;
        /// <summary>
        /// Permission flags behind the allocation action choices. InitStatus and
        /// UpdateForNonInventoryAndService compute them from item type, quantities and parent
        /// settings. CheckAllocation then raises the flag that matches the stored AllocationType,
        /// and AvaliableOnlyCreateNewPO reads a subset of them.
        /// </summary>
        private bool _canAutoAllocate;
        private bool _canChooseAction;

        private bool _canCreateNewPO;
        private bool _canReservePO;
        private bool _canNewWorkorder; //Allow create workorder
        private bool _canAllocateAvailableAndCreateNewWorkOrder;

        //Allow change selected item type
        private bool _canSetDropShip;
        private bool _canSetCreatePoRequest;
        private bool _canSetNotReserved;
        private bool _canSetBackOrder;
        private bool _canSetOutOfStock;
        private bool _canSetCheckStock;
        private bool _canSetUseInStockAndNotReserved;
        private bool _canSetUseInStockAndCheckStock;
        private bool _canSetUseInStockAndBackOrder;
        private bool _canReserveFromExistingProductionLineRequest;
        private bool _canUseInStockAndReserveFromExistingProductionLineRequest;
        private bool _consignment;
        private bool _isDropShip;
        private bool _createPoRequest;
        private bool _canSetConsignment;

        /// <summary>
        /// Open state of the popups. ShowPOList, ShowReservedPOList and ShowAvailIncomingPOList
        /// close the plain list popups before they open one, so those three toggles never leave two
        /// of their popups open together.
        /// </summary>
        private bool _isOpenAvailIncomingPOListPopup;
        private bool _isOpenAvailIncomingPOListStatisticPopup;
        private bool _isOpenPOListPopup;
        private bool _isOpenReservedPOListPopup;
        /// <summary>
        /// Cached rows for the purchase order and reserved purchase order popups. The constructor
        /// creates them empty, and each is filled once by its Show... method.
        /// </summary>
        private ObservableRangeCollection<AllocationManagerPONumberModel> _poList;
        private ObservableRangeCollection<AllocationManagerPONumberModel> _reservedPOList;

        private bool _showErrorMessage;
        private string _warningMessage;
        /// <summary>
        /// Child rows that InitializeInternal builds from the matching Model lists, each pointing
        /// back to this row. A list stays null when its Model source is null, except the production
        /// request list, which becomes empty instead. UpdateCounters and Validate treat a null list
        /// as nothing reserved.
        /// </summary>
        private ObservableRangeCollection<SaleOrderAllocationManagementInStockItemViewModel> _inStockItems;
        private ObservableRangeCollection<SaleOrderAllocationManagementInStockItemViewModel> _inStockDamagedItems;
        private ObservableRangeCollection<SaleOrderAllocationManagementPurchaseOrderItemViewModel> _purchaseOrderItems;
        private ObservableRangeCollection<SaleOrderAllocationManagementOtherWarehouseStockItemViewModel> _otherWarehouseStockItems;
        private ObservableRangeCollection<SaleOrderAllocationManagementAddToExistingPurchaseOrderViewModel> _addToExistingPurchaseOrders;
        private ObservableRangeCollection<SaleOrderAllocationManagementProductionLineRequestItemViewModel> _productionLineRequestItems;

        private bool _canChange;
        private bool _canCreateAdjustment;
        /// <summary>
        /// Inputs of the inline inventory adjustment form. InitStatus seeds the cost and location
        /// from Model and CreateAdjustment posts them. A successful post clears quantity, location
        /// and sync type but leaves the cost as it was.
        /// </summary>
        private decimal? _adjustmentQty;
        private decimal? _adjustmentCost;
        private InventoryLocationDto _selectedAdjustmentLocation;
        private SyncAdjustmentQBType? _selectedSyncAdjustmentQBType;
        private ObservableRangeCollection<InventoryLocationDto> _locations;
        /// <summary>
        /// Holds the other warehouses that can each cover the whole line quantity on their own, as
        /// filtered in InitializeInternal.
        /// </summary>
        private ObservableCollection<OMS.Models.Shared.Warehouse.WarehouseDto> _warehouses;
        private ObservableCollection<NameDto> _vendors;
        /// <summary>
        /// Filter values that RefreshExistingPo sends to the parent for the existing purchase order
        /// tab. A null vendor or date range leaves that part of the filter null.
        /// </summary>
        private NameDto _selectedVendor;
        private bool _isAdjustmentAvgCost;
        private string _poNumber;
        private DateRange _dateRange;
        /// <summary>
        /// Members that dereference ParentViewModel without a null-conditional, such as InitStatus,
        /// the popup loaders, Validate and the last step of UpdateCounters, expect the parent to
        /// still be alive when they run.
        /// </summary>
        private WeakReferenceEx<SaleOrderAllocationManagementViewModel> _parentViewModel;
        private bool _isPickUpItem;
        private bool _canSetPickUpItem;
        private bool _canCreateTransferRequest;
        private bool _canAddInfoExistingPO;
        private bool _canSetNotCreateCreateNewPO;
        private bool _canSetWaitingPoFromQuoting;
        #endregion

        #region Constructor

        /// <summary>
        /// Stores the injected services and creates the three popup lists and the location list
        /// empty. The Count == 0 checks in the Show... methods and the Clear in SearchLocations
        /// therefore always have a collection to work on. The child row collections stay null until
        /// InitializeInternal builds them.
        /// </summary>
        public SaleOrderAllocationManagementItemViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationExplorer navigationExplorer, OMS.Utils.Helpers.Messenger.Messenger messenger, NavigationManager navigationManager,
            AllocationManagerService allocationManagerService, InventoryLocationService inventoryLocationService, InventoryAdjustmentService adjustmentService, SaleOrderService saleOrderService, ITransactionNavigationHelper transactionNavigationHelper, CompanySettingsProvider companySettingsProvider, ItemService itemService, IFormBuilderSettingsManager formBuilderSettingsManager)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _allocationManagerService = allocationManagerService;
            _navigationExplorer = navigationExplorer;
            _inventoryLocationService = inventoryLocationService;
            _inventoryAdjustmentService = adjustmentService;
            _transactionNavigationHelper = transactionNavigationHelper;
            _saleOrderService = saleOrderService;

            POList = new ObservableRangeCollection<AllocationManagerPONumberModel>();
            ReservedPOList = new ObservableRangeCollection<AllocationManagerPONumberModel>();
            AvailIncomingPOList = new ObservableRangeCollection<AllocationManagerPONumberModel>();
            _locations = new ObservableRangeCollection<InventoryLocationDto>();

            _companySettingsProvider = companySettingsProvider;
            _itemService = itemService;
            _formBuilderSettingsManager = formBuilderSettingsManager;
            _viewParams = viewParams;
        }

        #endregion

        #region Commands

        /// <summary>
        /// Each Show... command toggles its popup, so calling it again while the popup is open only
        /// closes it.
        /// </summary>
        public DelegateCommand ShowPOListCommand => GetCommand(() => ShowPOListCommand, ShowPOList);

        public DelegateCommand ShowReservedPOListCommand => GetCommand(() => ShowReservedPOListCommand, ShowReservedPOList);

        public DelegateCommand ShowAvailIncomingPOListCommand => GetCommand(() => ShowAvailIncomingPOListCommand, ShowAvailIncomingPOList);
        
        public DelegateCommand ShowAvailIncomingPOListStatisticCommand => GetCommand(() => ShowAvailIncomingPOListStatisticCommand, ShowAvailIncomingPOListStatistic);

        /// <summary>
        /// Takes the clicked popup row and opens its purchase order.
        /// </summary>
        public DelegateCommand OpenDocumentCommand => GetCommand<AllocationManagerPONumberModel>(() => OpenDocumentCommand, OpenDocument);

        /// <summary>
        /// Enabled only while HasVariations holds, that is, while the item has variations and the
        /// line is not processed.
        /// </summary>
        public DelegateCommand CheckVariationsCommand => GetCommand(() => CheckVariationsCommand, CheckVariations, () => HasVariations);

        /// <summary>
        /// Feeds the adjustment location lookup. The filter comes from the caller, and the results
        /// replace Locations.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchLocationsCommand => GetAsyncCommand(() => SearchLocationsCommand, SearchLocations);

        /// <summary>
        /// Enabled only when CanCreateOrderAdjustment sees both a quantity and a location. The cost
        /// and sync type are checked by the validation rules instead.
        /// </summary>
        public DelegateCommand CreateAdjustmentCommand => GetCommand(() => CreateAdjustmentCommand, CreateAdjustment, CanCreateOrderAdjustment);

        public DelegateCommand OpenLinkedDocumentCommand => GetCommand<INameModel>(() => OpenLinkedDocumentCommand, OpenLinkedDocument);
        public DelegateCommand ShowLotsHistoryCommand => GetCommand(() => ShowLotsHistoryCommand, ShowLotsHistory);

        /// <summary>
        /// OpenWorkOrderCommand takes a nullable id and ignores null. CreateWorkOrderCommand hands
        /// this row to the parent.
        /// </summary>
        public DelegateCommand OpenWorkOrderCommand => GetCommand<long?>(() => OpenWorkOrderCommand, OpenWorkOrder);
        public SimpleAsyncDelegateCommand CreateWorkOrderCommand => GetAsyncCommand(() => CreateWorkOrderCommand, CreateWorkOrder);
        #endregion

        #region Props

        /// <summary>
        /// The parent is held weakly; the getter returns null once it has been collected.
        /// </summary>
        public SaleOrderAllocationManagementViewModel ParentViewModel { get => _parentViewModel?.Target; set => _parentViewModel = new WeakReferenceEx<SaleOrderAllocationManagementViewModel>(value); }

        /// <summary>
        /// The sale-order line this allocation row edits. InitStatus, InitializeInternal and
        /// CreateAdjustment dereference it without a null check, so it must be set before they run.
        /// </summary>
        public SaleOrderItemModel ItemViewModel { get; set; }

        /// <summary>
        /// False when any link in the chain is null, so only an explicit true counts as orderable.
        /// </summary>
        public bool Orderable => ItemViewModel?.Item?.AdditionalInfo?.Orderable == true;

        private decimal _alreadyAllocatedQty;

        /// <summary>
        /// Subtracted from the order quantity in UpdateCounters, both for RemainingOrderQty and for
        /// the production-line overrun check. InitializeInternal sets it to zero before the first
        /// recount.
        /// </summary>
        public decimal AlreadyAllocatedQty { get => _alreadyAllocatedQty; set { _alreadyAllocatedQty = value; RaisePropertyChanged(() => AlreadyAllocatedQty); } }

        private decimal _reserveFromProductionRequest;

        public decimal ReserveFromProductionRequest { get => _reserveFromProductionRequest; set { _reserveFromProductionRequest = value; RaisePropertyChanged(() => ReserveFromProductionRequest); } }

        /// <summary>
        /// Remaining quantity as seen by the production-line allocation types. UpdateCounters
        /// writes it clamped at zero, so it never goes negative.
        /// </summary>
        private decimal _remainingOrderQty;

        public decimal RemainingOrderQty { get => _remainingOrderQty; set { _remainingOrderQty = value; RaisePropertyChanged(() => RemainingOrderQty); } }

        private decimal _reservedInStockQty;

        public decimal ReservedInStockQty { get => _reservedInStockQty; set { _reservedInStockQty = value; RaisePropertyChanged(() => ReservedInStockQty); } }

        private decimal _reservedInStockDamagedQty;

        public decimal ReservedInStockDamagedQty { get => _reservedInStockDamagedQty; set { _reservedInStockDamagedQty = value; RaisePropertyChanged(() => ReservedInStockDamagedQty); } }

        private decimal _reservedInPurchaseOrdersQty;

        public decimal ReservedInPurchaseOrdersQty { get => _reservedInPurchaseOrdersQty; set { _reservedInPurchaseOrdersQty = value; RaisePropertyChanged(() => ReservedInPurchaseOrdersQty); } }

        private decimal _reservedInOtherStoresQty;

        public decimal ReservedInOtherStoresQty { get => _reservedInOtherStoresQty; set { _reservedInOtherStoresQty = value; RaisePropertyChanged(() => ReservedInOtherStoresQty); } }

        private decimal _reservedTotal;

        /// <summary>
        /// Sum of in-stock, purchase order and damaged reservations. Other-warehouse reservations
        /// are counted separately in ReservedInOtherStoresQty.
        /// </summary>
        public decimal ReservedTotal { get => _reservedTotal; set { _reservedTotal = value; RaisePropertyChanged(() => ReservedTotal); } }

        /// <summary>
        /// Only UpdateCounters writes this, and unlike the properties around it, it raises no
        /// change notification.
        /// </summary>
        public decimal RemainingQty { get; set; }

        private bool _showReserveError;

        /// <summary>
        /// The warning flags below are written by UpdateCounters. Validate reads ShowReserveError,
        /// ShowUseDamagedWarning and ShowReserveFromOtherStoresWarning, but does not recompute
        /// them.
        /// </summary>
        public bool ShowReserveError { get => _showReserveError; set { _showReserveError = value; RaisePropertyChanged(() => ShowReserveError); } }

        private bool _showAllocationLotWarning;

        public bool ShowAllocationLotWarning { get => _showAllocationLotWarning; set { _showAllocationLotWarning = value; RaisePropertyChanged(() => ShowAllocationLotWarning); } }

        private bool _showUseDamagedWarning;

        public bool ShowUseDamagedWarning { get => _showUseDamagedWarning; set { _showUseDamagedWarning = value; RaisePropertyChanged(() => ShowUseDamagedWarning); } }

        private bool _showReserveFromOtherStoresWarning;

        public bool ShowReserveFromOtherStoresWarning { get => _showReserveFromOtherStoresWarning; set { _showReserveFromOtherStoresWarning = value; RaisePropertyChanged(() => ShowReserveFromOtherStoresWarning); } }

        private bool _showProductionLineReserveExceedsOrderedQty;

        public bool ShowProductionLineReserveExceedsOrderedQty { get => _showProductionLineReserveExceedsOrderedQty; set { _showProductionLineReserveExceedsOrderedQty = value; RaisePropertyChanged(() => ShowProductionLineReserveExceedsOrderedQty); } }

        private bool _canShowFifoWarning;

        /// <summary>
        /// Written by Validate: false when the warehouse stock check fails, and true once that
        /// check passes.
        /// </summary>
        public bool CanShowFifoWarning { get => _canShowFifoWarning; set { _canShowFifoWarning = value; RaisePropertyChanged(() => CanShowFifoWarning); } }

        private bool _showProductionLineFifoWarning;

        public bool ShowProductionLineFifoWarning { get => _showProductionLineFifoWarning; set { _showProductionLineFifoWarning = value; RaisePropertyChanged(() => ShowProductionLineFifoWarning); } }

        /// <summary>
        /// Read from Model on every access. InitStatus and CheckAllocation branch on it.
        /// </summary>
        public ItemType ItemType => Model.ItemType;

        public string WarningMessage { get => _warningMessage; set { _warningMessage = value; RaisePropertyChanged(() => WarningMessage); } }

        private bool _requestDelivery;

        public bool IsOpenPOListPopup { get => _isOpenPOListPopup; set { _isOpenPOListPopup = value; RaisePropertyChanged(() => IsOpenPOListPopup); } }

        public bool IsOpenReservedPOListPopup { get => _isOpenReservedPOListPopup; set { _isOpenReservedPOListPopup = value; RaisePropertyChanged(() => IsOpenReservedPOListPopup); } }

        public bool IsOpenAvailIncomingPOListPopup { get => _isOpenAvailIncomingPOListPopup; set { _isOpenAvailIncomingPOListPopup = value; RaisePropertyChanged(() => IsOpenAvailIncomingPOListPopup); } }

        public bool IsOpenAvailIncomingPOListStatisticPopup { get => _isOpenAvailIncomingPOListStatisticPopup; set { _isOpenAvailIncomingPOListStatisticPopup = value; RaisePropertyChanged(() => IsOpenAvailIncomingPOListStatisticPopup); } }
        public ObservableRangeCollection<AllocationManagerPONumberModel> POList { get => _poList; set { _poList = value; RaisePropertyChanged(() => POList); } }

        public ObservableRangeCollection<AllocationManagerPONumberModel> ReservedPOList { get => _reservedPOList; set { _reservedPOList = value; RaisePropertyChanged(() => ReservedPOList); } }

        public ObservableRangeCollection<SaleOrderAllocationManagementInStockItemViewModel> InStockItems { get => _inStockItems; set { _inStockItems = value; RaisePropertyChanged(() => InStockItems); } }

        public ObservableRangeCollection<SaleOrderAllocationManagementAddToExistingPurchaseOrderViewModel> AddToExistingPurchaseOrders { get => _addToExistingPurchaseOrders; set { _addToExistingPurchaseOrders = value; RaisePropertyChanged(() => AddToExistingPurchaseOrders); } }

        public ObservableRangeCollection<SaleOrderAllocationManagementInStockItemViewModel> InStockDamagedItems { get => _inStockDamagedItems; set { _inStockDamagedItems = value; RaisePropertyChanged(() => InStockDamagedItems); } }
        public ObservableRangeCollection<SaleOrderAllocationManagementPurchaseOrderItemViewModel> PurchaseOrderItems { get => _purchaseOrderItems; set { _purchaseOrderItems = value; RaisePropertyChanged(() => PurchaseOrderItems); } }

        public ObservableRangeCollection<SaleOrderAllocationManagementOtherWarehouseStockItemViewModel> OtherWarehouseStockItems { get => _otherWarehouseStockItems; set { _otherWarehouseStockItems = value; RaisePropertyChanged(() => OtherWarehouseStockItems); } }

        public ObservableRangeCollection<SaleOrderAllocationManagementProductionLineRequestItemViewModel> ProductionLineRequestItems { get => _productionLineRequestItems; set { _productionLineRequestItems = value; RaisePropertyChanged(() => ProductionLineRequestItems); } }

        public ObservableRangeCollection<AllocationManagerPONumberModel> AvailIncomingPOList { get => _availIncomingPOList; set { _availIncomingPOList = value; RaisePropertyChanged(() => AvailIncomingPOList); } }

        /// <summary>
        /// CreatePoRequest decides, in UpdateForNonInventoryAndService, whether service and
        /// non-inventory lines may create a purchase order request, reserve a purchase order or add
        /// to an existing one.
        /// </summary>
        public bool Consignment { get => _consignment; set { _consignment = value; RaisePropertyChanged(() => Consignment); } }

        public bool CreatePoRequest { get => _createPoRequest; set { _createPoRequest = value; RaisePropertyChanged(() => CreatePoRequest); } }
        public bool CanSetCreatePoRequest { get => _canSetCreatePoRequest; set { _canSetCreatePoRequest = value; RaisePropertyChanged(() => CanSetCreatePoRequest); } }

        /// <summary>
        /// IsDropShip selects which existing purchase orders apply, both for CanAddInfoExistingPO
        /// and for the AddToExistingPurchaseOrders rows. InitStatus switches off every stock-based
        /// option for drop-ship lines, and UpdateForNonInventoryAndService can clear it when
        /// CreatePoRequest is false.
        /// </summary>
        public bool IsDropShip { get => _isDropShip; set { _isDropShip = value; RaisePropertyChanged(() => IsDropShip); } }
        public bool RequestDelivery { get => _requestDelivery; set { _requestDelivery = value; RaisePropertyChanged(() => RequestDelivery); } }

        public bool IsPickUpItem { get => _isPickUpItem; set { _isPickUpItem = value; RaisePropertyChanged(() => IsPickUpItem); } }

        public bool SupportPickUpFlow { get; set; }

        /// <summary>
        /// Sent inverted as ExcludeStorageLocations when CreateAdjustment reloads the item.
        /// </summary>
        public bool CanReserveFromStorageLocations { get; set; }

        /// <summary>
        /// Where IncreasedQty is set, it replaces QuantityOnSaleOrder as the quantity to allocate
        /// everywhere the code uses IncreasedQty ?? QuantityOnSaleOrder.
        /// </summary>
        public long? SaleOrderItemId => Model.SaleOrderItemId;

        public decimal? IncreasedQty => Model.IncreasedQty;

        public decimal PickedQty => Model.PickedQty;

        /// <summary>
        /// False when there is no ItemViewModel, so CheckAllocation treats a missing line as
        /// unprocessed.
        /// </summary>
        public bool IsProcessed => ItemViewModel?.IsProcessed ?? false;

        public string ItemName => Model.ItemName;

        public bool LineProduction => Model.LineProduction;

        /// <summary>
        /// Writes straight into Model. InitStatus and UpdateForNonInventoryAndService assign it
        /// when they default the type, so those calls change the choice that gets stored.
        /// </summary>
        public SaleOrderAllocationManagementAllocationType AllocationType { get => Model.AllocationType; set { Model.AllocationType = value; RaisePropertyChanged(() => AllocationType); } }

        /// <summary>
        /// The tab is hidden whenever no non-negative on-hand stock exists, whatever the type.
        /// </summary>
        public bool ShowUseInStockTab =>
            QuantityOnHandWithoutNegative > 0?
            AllocationType == SaleOrderAllocationManagementAllocationType.AutoAllocate ||
            AllocationType.IsPartialAllocation() ||
            AllocationType == SaleOrderAllocationManagementAllocationType.AllocateAvailableAndReservePO ||
            AllocationType == SaleOrderAllocationManagementAllocationType.AllocateAvailableAndCreateNewPO ||
            AllocationType == SaleOrderAllocationManagementAllocationType.ReserveAndReserveFromExistingProductionLineRequest
            :
            false;
        /// <summary>
        /// Shown for the two production-line types whatever the stock levels are.
        /// </summary>
        public bool ShowExistingProductionLineRequestsTab =>
            AllocationType == SaleOrderAllocationManagementAllocationType.ReserveFromExistingProductionLineRequest ||
            AllocationType == SaleOrderAllocationManagementAllocationType.ReserveAndReserveFromExistingProductionLineRequest;

        /// <summary>
        /// Unlike the in-stock tab, this one needs damaged stock and is not shown for
        /// ReserveAndReserveFromExistingProductionLineRequest.
        /// </summary>
        public bool ShowInStockDamagedTab =>
            DamagedQty > 0
            && (AllocationType == SaleOrderAllocationManagementAllocationType.AutoAllocate ||
                AllocationType.IsPartialAllocation() ||
                AllocationType == SaleOrderAllocationManagementAllocationType.AllocateAvailableAndReservePO ||
                AllocationType == SaleOrderAllocationManagementAllocationType.AllocateAvailableAndCreateNewPO);
        public string UnitOfMeasureName => Model.UnitOfMeasureName;

        public bool CanSetDropShip { get => _canSetDropShip; set { _canSetDropShip = value; RaisePropertyChanged(() => CanSetDropShip); } }
        public bool CanSetConsignment { get => _canSetConsignment; set { _canSetConsignment = value; RaisePropertyChanged(() => CanSetConsignment); } }
        public bool CanSetPickUpItem { get => _canSetPickUpItem; set { _canSetPickUpItem = value; RaisePropertyChanged(() => CanSetPickUpItem); } }

        public bool CanChooseAction { get => _canChooseAction; set { _canChooseAction = value; RaisePropertyChanged(() => CanChooseAction); } }

        public bool CanAutoAllocate { get => _canAutoAllocate; set { _canAutoAllocate = value; RaisePropertyChanged(() => CanAutoAllocate); } }

        public bool CanCreateTransferRequest { get => _canCreateTransferRequest; set { _canCreateTransferRequest = value; RaisePropertyChanged(() => CanCreateTransferRequest); } }

        public bool CanReserveFromExistingProductionLineRequest { get => _canReserveFromExistingProductionLineRequest; set { _canReserveFromExistingProductionLineRequest = value; RaisePropertyChanged(() => CanReserveFromExistingProductionLineRequest); } }

        public bool CanUseInStockAndReserveFromExistingProductionLineRequest { get => _canUseInStockAndReserveFromExistingProductionLineRequest; set { _canUseInStockAndReserveFromExistingProductionLineRequest = value; RaisePropertyChanged(() => CanUseInStockAndReserveFromExistingProductionLineRequest); } }

        public bool CanSetNotReserved { get => _canSetNotReserved; set { _canSetNotReserved = value; RaisePropertyChanged(() => CanSetNotReserved); } }

        public bool CanSetUseInStockAndNotReserved { get => _canSetUseInStockAndNotReserved; set { _canSetUseInStockAndNotReserved = value; RaisePropertyChanged(() => CanSetUseInStockAndNotReserved); } }

        public bool CanSetUseInStockAndCheckStock { get => _canSetUseInStockAndCheckStock; set { _canSetUseInStockAndCheckStock = value; RaisePropertyChanged(() => CanSetUseInStockAndCheckStock); } }

        public bool CanSetUseInStockAndBackOrder { get => _canSetUseInStockAndBackOrder; set { _canSetUseInStockAndBackOrder = value; RaisePropertyChanged(() => CanSetUseInStockAndBackOrder); } }

        public bool CanSetBackOrder { get => _canSetBackOrder; set { _canSetBackOrder = value; RaisePropertyChanged(() => CanSetBackOrder); } }

        public bool CanSetOutOfStock { get => _canSetOutOfStock; set { _canSetOutOfStock = value; RaisePropertyChanged(() => CanSetOutOfStock); } }

        public bool CanSetCheckStock { get => _canSetCheckStock; set { _canSetCheckStock = value; RaisePropertyChanged(() => CanSetCheckStock); } }

        public bool CanAllocateAvailableAndReservePO { get => _canAllocateAvailableAndReservePO; set { _canAllocateAvailableAndReservePO = value; RaisePropertyChanged(() => CanAllocateAvailableAndReservePO); } }
        public bool CanAddInfoExistingPO { get => _canAddInfoExistingPO; set { _canAddInfoExistingPO = value; RaisePropertyChanged(() => CanAddInfoExistingPO); } }

        public bool CanAllocateAvailableAndCreateNewPO { get => _canAllocateAvailableAndCreateNewPO; set { _canAllocateAvailableAndCreateNewPO = value; RaisePropertyChanged(() => CanAllocateAvailableAndCreateNewPO); } }

        public bool CanCreateAdjustment { get => _canCreateAdjustment; set { _canCreateAdjustment = value; RaisePropertyChanged(() => CanCreateAdjustment); } }

        public bool CanCreateNewPO { get => _canCreateNewPO; set { _canCreateNewPO = value; RaisePropertyChanged(() => CanCreateNewPO); } }
        public bool CanSetNotCreateCreateNewPO { get => _canSetNotCreateCreateNewPO; set { _canSetNotCreateCreateNewPO = value; RaisePropertyChanged(() => CanSetNotCreateCreateNewPO); } }

        public bool CanSetWaitingPoFromQuoting { get => _canSetWaitingPoFromQuoting; set { _canSetWaitingPoFromQuoting = value; RaisePropertyChanged(() => CanSetWaitingPoFromQuoting); } }

        public bool CanReservePO { get => _canReservePO; set { _canReservePO = value; RaisePropertyChanged(() => CanReservePO); } }

        public bool CanNewWorkorder { get => _canNewWorkorder; set { _canNewWorkorder = value; RaisePropertyChanged(() => CanNewWorkorder); } }

        public bool CanAllocateAvailableAndCreateNewWorkOrder { get => _canAllocateAvailableAndCreateNewWorkOrder; set { _canAllocateAvailableAndCreateNewWorkOrder = value; RaisePropertyChanged(() => CanAllocateAvailableAndCreateNewWorkOrder); } }

        public string Description { get; set; }

        public string ItemDefaultDescription { get; set; }

        public decimal? Rate { get; set; }
        public bool RateUpdatedByAdditionalCharges { get; set; }

        public bool HasVariations => ItemViewModel?.Item?.AdditionalInfo.HasVariations == true && !ItemViewModel.IsProcessed;

        /// <summary>
        /// Falls back to Order when the parent is gone.
        /// </summary>
        public SaleOrderType SaleOrderType => ParentViewModel?.InputModel.SaleOrderType ?? SaleOrderType.Order;

        public bool ShowErrorMessage => _showErrorMessage;

        public bool CanChange { get => _canChange; set { _canChange = value; RaisePropertyChanged(() => CanChange); } }

        /// <summary>
        /// Absolute value of the model's average cost, set by InitStatus for inventory and assembly
        /// paths.
        /// </summary>
        public decimal? ItemAvgCost;

        /// <summary>
        /// The on-hand and available quantities write through to Model, so a value set here is the
        /// one Model carries onward.
        /// </summary>
        public decimal QuantityOnHand { get => Model.QuantityOnHand; set => Model.QuantityOnHand = value; }

        public decimal QuantityOnHandWithoutNegative { get => Model.QuantityOnHandWithoutNegative; set => Model.QuantityOnHandWithoutNegative = value; }

        public decimal DamagedQty => Model.DamagedQty;

        public decimal QuantityOnSaleOrder => Model.QuantityOnSaleOrder;

        public decimal QuantityAvailable { get => Model.QuantityAvailable; set => Model.QuantityAvailable = value; }

        public decimal QuantityOnPurchaseOrders => Model.QuantityOnPurchaseOrders;

        public decimal QuantityReserved => Model.QuantityReserved;
        public decimal QuantityIncoming => Model.QuantityIncoming;

        public decimal QuantityOnShipOrders => Model.QuantityOnShipOrders;

        public decimal QuantityOnShipped => Model.QuantityOnShipped;

        public decimal QuantityOnBackOrder => Model.QuantityOnBackOrder;

        public decimal SummaryOrdered => Model.SummaryOrdered;

        public decimal SummaryAllocated => Model.SummaryAllocated;

        public decimal SummaryExistingPO => Model.SummaryExistingPO;

        public decimal SummaryNewPO => Model.SummaryNewPO;

        /// <summary>
        /// Adjustment fields are validated only when adjustment is allowed and a quantity has been
        /// entered.
        /// </summary>
        public bool DisableAdjustmentValidation => CanCreateAdjustment ? AdjustmentQty == null : true;

        /// <summary>
        /// Unlike the three required fields below, this rule has no disable property attached to
        /// it.
        /// </summary>
        [NumericMinValueRule(Order = 3, MinValue = 0.001, ErrorMessage = "Value should be more than 0.")]
        public decimal? AdjustmentQty { get => _adjustmentQty; set => SetProperty(() => AdjustmentQty, ref _adjustmentQty, value); }

        [RequiredRule(IsDisableValidationProperty = "DisableAdjustmentValidation")]
        public decimal? AdjustmentCost { get => _adjustmentCost; set => SetProperty(() => AdjustmentCost, ref _adjustmentCost, value); }

        public bool IsAdjustmentAvgCost => _isAdjustmentAvgCost;

        [RequiredRule(IsDisableValidationProperty = "DisableAdjustmentValidation")]
        public InventoryLocationDto SelectedAdjustmentLocation { get => _selectedAdjustmentLocation; set => SetProperty(() => SelectedAdjustmentLocation, ref _selectedAdjustmentLocation, value); }

        [RequiredRule(IsDisableValidationProperty = "DisableAdjustmentValidation")]
        public SyncAdjustmentQBType? SelectedSyncAdjustmentQBType { get => _selectedSyncAdjustmentQBType; set => SetProperty(() => SelectedSyncAdjustmentQBType, ref _selectedSyncAdjustmentQBType, value); }

        /// <summary>
        /// Filled in place by SearchLocations. The constructor creates it, so it is never null.
        /// </summary>
        public ObservableRangeCollection<InventoryLocationDto> Locations => _locations;

        private OMS.Models.Shared.Warehouse.WarehouseDto _warehouseDto;
        /// <summary>
        /// Other warehouse picked for stock. InitializeInternal preselects the line's allocation
        /// warehouse when it is in Warehouses. Validate treats null as meaning no alternative was
        /// chosen.
        /// </summary>
        public OMS.Models.Shared.Warehouse.WarehouseDto Warehouse { get => _warehouseDto; set { _warehouseDto = value; RaisePropertyChanged(() => Warehouse); } }

        private bool _groupByPallet;
        /// <summary>
        /// Set from Model.LotNumberedItem in InitializeInternal and passed, together with
        /// GroupByExpirationDate, to the parent's GroupInStockItems.
        /// </summary>
        public bool GroupByPallet => _groupByPallet;

        private bool _canShowLotsHistory;
        public bool CanShowLotsHistory { get => _canShowLotsHistory; set { _canShowLotsHistory = value; RaisePropertyChanged(() => CanShowLotsHistory); } }
        private bool _groupByExpirationDate;
        public bool GroupByExpirationDate => _groupByExpirationDate;

        public ObservableCollection<OMS.Models.Shared.Warehouse.WarehouseDto> Warehouses { get => _warehouses; set { _warehouses = value; RaisePropertyChanged(() => Warehouses); } }

        public ObservableCollection<NameDto> Vendors { get => _vendors; set { _vendors = value; RaisePropertyChanged(() => Vendors); } }

        public NameDto SelectedVendor => _selectedVendor;

        public string PoNumber => _poNumber;

        public DateRange DateRange => _dateRange;

        private bool _availableStockInSaleOrderWarehouse;

        /// <summary>
        /// Both flags are set in InitializeInternal by comparing warehouse quantities with the line
        /// quantity, and Validate reads them.
        /// </summary>
        public bool AvailableStockInSaleOrderWarehouse { get => _availableStockInSaleOrderWarehouse; set { _availableStockInSaleOrderWarehouse = value; RaisePropertyChanged(() => AvailableStockInSaleOrderWarehouse); } }

        private bool _availableIncomingPoInSaleOrderWarehouse;

        public bool AvailableIncomingPoInSaleOrderWarehouse { get => _availableIncomingPoInSaleOrderWarehouse; set { _availableIncomingPoInSaleOrderWarehouse = value; RaisePropertyChanged(() => AvailableIncomingPoInSaleOrderWarehouse); } }

        private bool _preventPurchaseOrderRequests;

        /// <summary>
        /// When true, InitStatus never raises CanCreateNewPO, and CheckAllocation keeps it off for
        /// the skip-allocation types.
        /// </summary>
        public bool PreventPurchaseOrderRequests { get => _preventPurchaseOrderRequests; set { _preventPurchaseOrderRequests = value; RaisePropertyChanged(() => PreventPurchaseOrderRequests); } }

        private SaleOrderAllocationLifecycleDto _allocationLifecycle;
        public SaleOrderAllocationLifecycleDto AllocationLifecycle { get => _allocationLifecycle; set { _allocationLifecycle = value; RaisePropertyChanged(() => AllocationLifecycle); } }



        #endregion


        #region Public Methods

        /// <summary>
        /// Reads flags that InitStatus sets, so its result depends on InitStatus having run first.
        /// Example: a changeable inventory line with no stock, no reserve options and no work order
        /// ends with CanCreateNewPO alone, so a type of None becomes CreateNewPO.
        /// </summary>
        public void CheckAvaliableOnlyCreateNewPO()
        {
            // Expense items are left out of automatic defaulting.
            if (AvaliableOnlyCreateNewPO() && AllocationType == SaleOrderAllocationManagementAllocationType.None && ItemType != ItemType.Expense)
            {
                AllocationType = SaleOrderAllocationManagementAllocationType.CreateNewPO;
            }
        }

        
        /// <summary>
        /// Sets the permission flags in stages. Service types and expense items are finished first
        /// and return early. Zero-quantity lines get a reduced set. The remaining lines go through
        /// production, assembly, purchase order, transfer and stock checks. Every exit sets
        /// IsInitialized back to true.
        /// </summary>
        public void InitStatus()
        {
            IsInitialized = false;

            // CheckAllocation does not handle this type, so its flag is raised here before any
            // early return.
            if (AllocationType == SaleOrderAllocationManagementAllocationType.WaitingTransaferPO)
            {
                CanSetWaitingPoFromQuoting = true;
            }
            // Service lines share the drop-ship, consignment and pick-up rules used for other
            // lines below. Processed lines, assembly children and expense items may not change
            // these settings. The rest is left to UpdateForNonInventoryAndService.
            if (Model.ItemType.IsServiceType())
            {
                CanSetCreatePoRequest = !ItemViewModel.IsProcessed;
                CanSetDropShip = ParentViewModel.CanSetDropShip && !ItemViewModel.IsProcessed && !ItemViewModel.IsAssemblyItemChild && !ItemViewModel.IsExpenseItem;
                CanSetConsignment = ParentViewModel.CanSetConsignment && !ItemViewModel.IsProcessed && !ItemViewModel.IsAssemblyItemChild && !ItemViewModel.IsExpenseItem;
                CanSetPickUpItem =  !ItemViewModel.IsProcessed && !ItemViewModel.IsAssemblyItemChild && !ItemViewModel.IsExpenseItem;
                UpdateForNonInventoryAndService();


                IsInitialized = true;
                return;
            }


            // A processed expense line only gets the flag for its current type back. An
            // unprocessed one may create a request, skip reservation, choose an action and change.
            if (Model.ItemType == ItemType.Expense)
            {
                if (ItemViewModel.IsProcessed)
                {
                    CheckAllocation();
                }
                else
                {
                    CanCreateNewPO = true;
                    CanSetNotReserved = true;
                    CanChooseAction = true;
                    CanChange = true;
                }

                IsInitialized = true;
                return;
            }


            // An increase on an already saved line is allocated on its own; otherwise the whole
            // order quantity is.
            decimal orderItemQty = IncreasedQty ?? QuantityOnSaleOrder;
            // Damaged stock counts toward availability, so AutoAllocate can be offered even when
            // undamaged stock is short.
            decimal availQty = QuantityOnHandWithoutNegative + DamagedQty;



            // Default location for the adjustment form, which SearchLocations can replace.
            SelectedAdjustmentLocation = Model.DefaultLocation;




            // Example: a stored average cost of -12.5 becomes 12.5 here and as the default
            // adjustment cost.
            ItemAvgCost = Math.Abs(Model.ItemAvgCost);
            AdjustmentCost = Math.Abs(Model.ItemAvgCost);
            // Operator precedence makes this (quote, continue, or new line, with CanChangeQty) OR
            // not processed OR (back order, not drop-ship, not pick-up).
            CanChange = (ParentViewModel.IsQuote ||
                         ParentViewModel.InputModel.ContinueToActionsManager ||
                         !ItemViewModel.Id.HasValue) &&
                        ItemViewModel.CanChangeQty ||
                        !ItemViewModel.IsProcessed ||
                        ItemViewModel.Status == SaleOrderItemStatus.BackOrder && !IsDropShip && !IsPickUpItem;
            // These are the same three permissions as in the service branch, evaluated here
            // because non-service lines skip that branch.
            CanSetDropShip = ParentViewModel.CanSetDropShip && !ItemViewModel.IsProcessed && !ItemViewModel.IsAssemblyItemChild && !ItemViewModel.IsExpenseItem;
            CanSetConsignment = ParentViewModel.CanSetConsignment && !ItemViewModel.IsProcessed && !ItemViewModel.IsAssemblyItemChild && !ItemViewModel.IsExpenseItem;
            CanSetPickUpItem =  !ItemViewModel.IsProcessed && !ItemViewModel.IsAssemblyItemChild && !ItemViewModel.IsExpenseItem;
            // Example: a processed line with an increase of 2 and an existing purchase order of
            // the same drop-ship kind qualifies. The same processed line without an increase does
            // not, because a null increase counts as 0.
            CanAddInfoExistingPO = Model.AddIntoExistingPurchaseOrders.Any(x => x.IsDropShip == IsDropShip) &&
                                   !ItemViewModel.IsAssemblyItemChild &&
                                   (!ItemViewModel.IsProcessed ||
                                    (Model.IncreasedQty ?? 0) > 0);

            // With a zero quantity nothing can be reserved. The type is reset unless it is a
            // skip-allocation type, and drop-ship lines are pushed to a purchase order request.
            if (QuantityOnSaleOrder == 0 && CanChange)
            {
                if (
                    AllocationType != SaleOrderAllocationManagementAllocationType.NotReserved &&
                    AllocationType != SaleOrderAllocationManagementAllocationType.OutOfStock &&
                    AllocationType != SaleOrderAllocationManagementAllocationType.CheckStock &&
                    AllocationType != SaleOrderAllocationManagementAllocationType.BackOrder)
                {
                    if (IsDropShip)
                    {
                        if (AllocationType != SaleOrderAllocationManagementAllocationType.UseInStockAndAddInfoExistingPO)
                        {
                            AllocationType = SaleOrderAllocationManagementAllocationType.CreateNewPO;
                        }
                    }
                    else
                    {
                        AllocationType = SaleOrderAllocationManagementAllocationType.None;
                    }
                }

                // Even with a zero quantity a new purchase order request is offered, unless
                // requests are prevented. The flags below are then cleared.
                if (!PreventPurchaseOrderRequests)
                {
                    CanCreateNewPO = true;
                }
                CanAutoAllocate = false;
                CanSetUseInStockAndBackOrder = false;
                CanSetUseInStockAndCheckStock = false;
                CanSetUseInStockAndNotReserved = false;
                CanCreateTransferRequest = false;
                CanAllocateAvailableAndReservePO = false;
                CanAllocateAvailableAndCreateNewPO = false;
                CanReservePO = false;
                CanNewWorkorder = false;
                CanReserveFromExistingProductionLineRequest = false;
                CanUseInStockAndReserveFromExistingProductionLineRequest = false;
                CanAllocateAvailableAndCreateNewWorkOrder = false;
                CanCreateAdjustment = false;

                // This is always true inside this branch; the unprocessed check below can turn the
                // action back on.
                if (QuantityOnSaleOrder == 0)
                {
                    CanChooseAction = false;
                }

                if (!ItemViewModel.IsProcessed)
                {
                    CanChooseAction = true;

                    if (ParentViewModel.CompanySettingsSupportSkipAllocation)
                    {
                        CanSetNotReserved = true;
                        if (ItemType.IsInventoryOrAssembly())
                        {
                            CanSetOutOfStock = true;
                            CanSetCheckStock = true;
                            if (ParentViewModel.CompanySettingsSupportBackOrder)
                            {
                                CanSetBackOrder = true;
                            }
                        }

                    }

                }

                // CheckAllocation re-enables the flag that matches the current type, so a saved
                // choice stays selectable even after being disabled above.
                CheckAllocation();
                IsInitialized = true;
                return;
            }

            // Check-in, check-out and closed lines cannot pick an action, although CheckAllocation
            // can re-enable it for the skip-allocation types.
            CanChooseAction = ItemViewModel.Status != SaleOrderItemStatus.CheckIn &&
                              ItemViewModel.Status != SaleOrderItemStatus.CheckOut &&
                              !(ItemViewModel.Status == SaleOrderItemStatus.Closed);
            // Lines that cannot change skip every availability check. They lose the
            // add-to-existing and transfer options, and only CheckAllocation runs for them.
            if (CanChange)
            {
                // Non-inventory lines take the same route as services, after the request
                // permission is set from the processed state.
                if (Model.ItemType == ItemType.NonInventoryItem)
                {
                    CanSetCreatePoRequest = !ItemViewModel.IsProcessed;
                    UpdateForNonInventoryAndService();
                    IsInitialized = true;
                    return;
                }

                // A new work order needs a line that is not drop-ship and an item type listed by
                // the parent. A missing list counts as not listed.
                CanNewWorkorder = !IsDropShip &&
                                  (ParentViewModel.AvailableToProductionRequestItemTypes?.Contains(Model.ItemType) ?? false);
                // Example: production rows with 4 and 3 available give 7, so an order of 6 allows
                // pure production reservation. With 2 on hand, the combined option is allowed too.
                if (CanNewWorkorder && LineProduction && ProductionLineRequestItems?.Count > 0)
                {
                    decimal availableToReserveTotal =
                        ProductionLineRequestItems.Sum(x => x.AvailableToReserveQty);
                    // Pure production reservation needs enough available quantity across the
                    // production requests to cover the whole order quantity.
                    CanReserveFromExistingProductionLineRequest = availableToReserveTotal >= orderItemQty;
                    // The combined option needs both sources to contribute something and together
                    // cover the quantity.
                    CanUseInStockAndReserveFromExistingProductionLineRequest = QuantityOnHandWithoutNegative + availableToReserveTotal >= orderItemQty
                                                                &&
                                                                QuantityOnHandWithoutNegative > 0
                                                                &&
                                                                availableToReserveTotal > 0;
                }
                else
                {
                    CanReserveFromExistingProductionLineRequest = false;
                    CanUseInStockAndReserveFromExistingProductionLineRequest = false;
                }

                // A top-level assembly with no type defaults to
                // ReserveFromStorageLocationsOrCreatePurchaseOrder, which is the type
                // ShowCreateWorkOrder looks for.
                if (Model.ItemType == ItemType.AssemblyItem && !ItemViewModel.IsAssemblyItemChild)
                {
                    if (AllocationType == SaleOrderAllocationManagementAllocationType.None)
                    {
                        AllocationType =
                            SaleOrderAllocationManagementAllocationType.ReserveFromStorageLocationsOrCreatePurchaseOrder;
                    }

                    // Kits take the skip-allocation choices from the company settings, whatever
                    // the increase state.
                    CanSetNotReserved = ParentViewModel.CompanySettingsSupportSkipAllocation;
                    CanSetOutOfStock = ParentViewModel.CompanySettingsSupportSkipAllocation;
                    CanSetCheckStock = ParentViewModel.CompanySettingsSupportSkipAllocation;
                    CanSetBackOrder = ParentViewModel.CompanySettingsSupportSkipAllocation &&
                                      ParentViewModel.CompanySettingsSupportBackOrder;

                    // The kit is auto-allocated when on-hand stock covers either the increase or
                    // the full order quantity.
                    if (
                        (IncreasedQty != null && QuantityOnHandWithoutNegative >= IncreasedQty) ||
                        QuantityOnHandWithoutNegative >= QuantityOnSaleOrder
                    )
                    {
                        CanAutoAllocate = true;
                    }

                    // The partial option with a new work order is offered when some stock exists
                    // or an adjustment could add it, but never alongside auto-allocation.
                    if ((QuantityOnHandWithoutNegative > 0 || ParentViewModel.CanCreateAdjustment) && !CanAutoAllocate)
                    {
                        CanAllocateAvailableAndCreateNewWorkOrder = true;
                    }

                    // Kits that cannot be purchased stop here, before the purchase order options
                    // are enabled.
                    if (Model.DontAllowPurchases)
                    {
                        CheckAllocation();
                        IsInitialized = true;
                        return;
                    }
                }


                // This is reached by every changeable inventory and assembly line not stopped
                // above.
                if (!PreventPurchaseOrderRequests)
                {
                    CanCreateNewPO = true;
                }

                if (Model.ItemType.IsInventoryOrAssembly())
                {
                    // Skip-allocation choices on an increase depend on the line's own permission,
                    // not on the company settings.
                    if (IncreasedQty != null)
                    {
                        CanSetNotReserved = Model.CanUnreserveOnIncrease;
                        CanSetOutOfStock = Model.CanUnreserveOnIncrease;
                        CanSetCheckStock = Model.CanUnreserveOnIncrease;
                        CanSetBackOrder = Model.CanUnreserveOnIncrease;
                    }
                    else
                    {
                        CanSetNotReserved = ParentViewModel.CompanySettingsSupportSkipAllocation;
                        CanSetOutOfStock = ParentViewModel.CompanySettingsSupportSkipAllocation;
                        CanSetCheckStock = ParentViewModel.CompanySettingsSupportSkipAllocation;
                        CanSetBackOrder = ParentViewModel.CompanySettingsSupportSkipAllocation &&
                                      ParentViewModel.CompanySettingsSupportBackOrder;
                    }

                    // Reserving from purchase orders depends on flags the model supplies and is
                    // never offered to assembly children.
                    if (!IsDropShip)
                    {
                        if (Model.CanReserved && !ItemViewModel.IsAssemblyItemChild)
                        {
                            CanReservePO = true;
                        }

                        if (Model.CanAllocateAndReserved && !ItemViewModel.IsAssemblyItemChild)
                        {
                            CanAllocateAvailableAndReservePO = true;
                        }

                        // A null other-stores list counts as 0. Example: stores with 3 and 5 give
                        // 8, so an order of 8 allows a transfer and an order of 9 does not.
                        decimal otherStoreQty = Model.OtherStoresStockItems?.Sum(x => x.Qty) ?? 0;
                        if (otherStoreQty > 0)
                        {
                            // A transfer is offered only when other stores hold enough for the
                            // increase or for the full order quantity.
                            if (
                                (IncreasedQty != null && otherStoreQty >= IncreasedQty) ||
                                otherStoreQty >= QuantityOnSaleOrder
                            )
                            {
                                CanCreateTransferRequest = true;
                            }
                        }

                        // Full coverage defaults the type to AutoAllocate and returns early, so
                        // partial options stay off.
                        if (availQty >= orderItemQty)
                        {
                            // Assembly children keep their current type even when fully covered.
                            if (AllocationType == SaleOrderAllocationManagementAllocationType.None && !ItemViewModel.IsAssemblyItemChild)
                            {
                                AllocationType = SaleOrderAllocationManagementAllocationType.AutoAllocate;
                            }

                            // Allowed here so the adjustment form stays usable even when stock
                            // already covers the line.
                            if (ParentViewModel.CanCreateAdjustment)
                            {
                                CanCreateAdjustment = true;
                            }

                            CanAutoAllocate = true;
                            CheckAllocation();
                            IsInitialized = true;
                            return;
                        }

                        

                        // Partial options are kept on for an increase that was already
                        // stock-allocated, even when there is no stock now.
                        if (availQty > 0 || (IncreasedQty != null && (AllocationType == SaleOrderAllocationManagementAllocationType.AutoAllocate || AllocationType.IsPartialAllocation())))
                        {
                            // Even under the increase exception, this option still needs stock
                            // that is actually available.
                            if (CanCreateNewPO && availQty > 0)
                            {
                                CanAllocateAvailableAndCreateNewPO = true;
                            }

                            if (ParentViewModel.CompanySettingsSupportSkipAllocation)
                            {
                                // Both branches set the same flags.
                                if (IncreasedQty != null && Model.CanUnreserveOnIncrease)
                                {
                                    CanSetUseInStockAndNotReserved = true;
                                    CanSetUseInStockAndCheckStock = true;
                                    if (ParentViewModel.CompanySettingsSupportBackOrder)
                                    {
                                        CanSetUseInStockAndBackOrder = true;
                                    }
                                }
                                else
                                {
                                    CanSetUseInStockAndNotReserved = true;
                                    CanSetUseInStockAndCheckStock = true;
                                    if (ParentViewModel.CompanySettingsSupportBackOrder)
                                    {
                                        CanSetUseInStockAndBackOrder = true;
                                    }
                                }
                            }
                        }

                        // When stock is short, an adjustment is still allowed so the user can add
                        // the missing quantity.
                        if (ParentViewModel.CanCreateAdjustment)
                        {
                            CanCreateAdjustment = true;
                        }
                    }
                    else
                    {
                        // Drop-ship lines get no stock-based options: every in-stock, adjustment
                        // and purchase order reserve flag is turned off.
                        CanAllocateAvailableAndReservePO = false;
                        CanAutoAllocate = false;
                        CanSetUseInStockAndNotReserved = false;
                        CanSetUseInStockAndCheckStock = false;
                        CanSetUseInStockAndBackOrder = false;
                        CanAllocateAvailableAndCreateNewPO = false;
                        CanCreateAdjustment = false;
                        CanReservePO = false;
                    }
                }
            }
            else
            {
                // Lines that cannot change never offer adding to an existing purchase order or a
                // transfer request.
                CanAddInfoExistingPO = false;
                CanCreateTransferRequest = false;
            }

            // Runs on the normal paths that have no earlier return, after all flags are set.
            CheckAllocation();
            IsInitialized = true;
        }

        /// <summary>
        /// A null id is ignored. The navigation task is discarded, so the method returns without
        /// waiting for it.
        /// </summary>
        public void OpenWorkOrder(long? workOrderId)
        {
            if (workOrderId == null)
            {
                return;
            }

            _ = _transactionNavigationHelper.OpenTransaction(BusinessObjectType.WorkOrder, workOrderId, null, null);
        }

        #endregion

        #region Private Members
        
        /// <summary>
        /// True only for the storage-location-or-purchase-order type on lines that are not
        /// production-line items.
        /// </summary>
        public bool ShowCreateWorkOrder => AllocationType == SaleOrderAllocationManagementAllocationType.ReserveFromStorageLocationsOrCreatePurchaseOrder && !LineProduction;
        /// <summary>
        /// Returns without doing anything unless the button should show and both the line and the
        /// parent exist. The parent then does the creation for this row.
        /// </summary>
        private async Task CreateWorkOrder()
        {
            if (!ShowCreateWorkOrder || ItemViewModel == null || ParentViewModel == null)
            {
                return;
            }

            await ParentViewModel.CreateWorkOrderForLine(this);
        }
        /// <summary>
        /// Turns on the permission flag for the current type so a stored choice stays valid even
        /// when the availability checks turned it off.
        /// </summary>
        private void CheckAllocation()
        {
            if (AllocationType == SaleOrderAllocationManagementAllocationType.AutoAllocate)
            {
                CanAutoAllocate = true;
            }
            else if (AllocationType == SaleOrderAllocationManagementAllocationType.AllocateAvailableAndReservePO)
            {
                CanAllocateAvailableAndReservePO = true;
            }
            else if (AllocationType == SaleOrderAllocationManagementAllocationType.UseInStockAndAddInfoExistingPO)
            {
                CanAddInfoExistingPO = true;
            }
            else if (AllocationType == SaleOrderAllocationManagementAllocationType.AddInfoExistingPONoInStock)
            {
                CanAddInfoExistingPO = true;
            }
            else if (AllocationType == SaleOrderAllocationManagementAllocationType.AllocateAvailableAndCreateNewPO)
            {
                CanAllocateAvailableAndCreateNewPO = true;
            }
            else if (AllocationType == SaleOrderAllocationManagementAllocationType.CreateNewPO)
            {
                CanCreateNewPO = true;
            }
            else if (AllocationType == SaleOrderAllocationManagementAllocationType.NotCreatePORequest)
            {
                CanSetNotCreateCreateNewPO = true;
            }
            else if (AllocationType == SaleOrderAllocationManagementAllocationType.ReservePO)
            {
                CanReservePO = true;
            }
            else if (AllocationType == SaleOrderAllocationManagementAllocationType.ReserveFromStorageLocationsOrCreatePurchaseOrder)
            {
                CanNewWorkorder = true;
            }
            else if (AllocationType == SaleOrderAllocationManagementAllocationType.UseInStockAndCreateNewWorkOrder)
            {
                CanAllocateAvailableAndCreateNewWorkOrder = true;
            }
            else if (AllocationType == SaleOrderAllocationManagementAllocationType.ReserveFromExistingProductionLineRequest)
            {
                CanReserveFromExistingProductionLineRequest = true;
            }
            else if (AllocationType == SaleOrderAllocationManagementAllocationType.ReserveAndReserveFromExistingProductionLineRequest)
            {
                CanUseInStockAndReserveFromExistingProductionLineRequest = true;
            }
            else if (AllocationType == SaleOrderAllocationManagementAllocationType.ReserveFromTransferRequest)
            {
                CanCreateTransferRequest = true;
            }
            else if (AllocationType == SaleOrderAllocationManagementAllocationType.PartialAllocatePartialInStockPartialBackOrder)
            {
                CanSetUseInStockAndBackOrder = true;
            }
            else if (AllocationType == SaleOrderAllocationManagementAllocationType.PartialAllocatePartialInStockPartialReserveStorage)
            {
                CanSetUseInStockAndNotReserved = true;
            }
            else if (AllocationType == SaleOrderAllocationManagementAllocationType.PartialAllocatePartialInStockPartialCheckStock)
            {
                CanSetUseInStockAndCheckStock = true;
            }
            else if (AllocationType == SaleOrderAllocationManagementAllocationType.NotReserved)
            {
                // For the four skip-allocation types, the branches below also recompute
                // CanChooseAction and CanChange from the closed status and tie CanCreateNewPO to
                // them. Example: a Closed NotReserved line ends with all three false.
                CanSetNotReserved = true;
                // Given the operator, this runs unless the line is both processed and an expense
                // item.
                if (!IsProcessed || ItemType != ItemType.Expense)
                {
                    CanChooseAction = CanChange = ItemViewModel.Status != SaleOrderItemStatus.Closed;
                    CanCreateNewPO = CanChooseAction && !PreventPurchaseOrderRequests;
                }
            }
            else if (AllocationType == SaleOrderAllocationManagementAllocationType.BackOrder)
            {
                CanSetBackOrder = true;
                if (!IsProcessed || ItemType != ItemType.Expense)
                {
                    CanChooseAction = CanChange = ItemViewModel.Status != SaleOrderItemStatus.Closed;
                    CanCreateNewPO = CanChooseAction && !PreventPurchaseOrderRequests;
                }
            }
            else if (AllocationType == SaleOrderAllocationManagementAllocationType.OutOfStock)
            {
                // OutOfStock and CheckStock each enable both flags, so the user can switch between
                // the two.
                CanSetOutOfStock = true;
                CanSetCheckStock = true;
                if (!IsProcessed || ItemType != ItemType.Expense)
                {
                    CanChooseAction = CanChange = ItemViewModel.Status != SaleOrderItemStatus.Closed;
                    CanCreateNewPO = CanChooseAction && !PreventPurchaseOrderRequests;
                }
            }
            else if (AllocationType == SaleOrderAllocationManagementAllocationType.CheckStock)
            {
                CanSetOutOfStock = true;
                CanSetCheckStock = true;
                if (!IsProcessed || ItemType != ItemType.Expense)
                {
                    CanChooseAction = CanChange = ItemViewModel.Status != SaleOrderItemStatus.Closed;
                    CanCreateNewPO = CanChooseAction && !PreventPurchaseOrderRequests;
                }
            }
        }

        #region Variations
        /// <summary>
        /// Passes the item, description and suggestion state to the variations dialog through
        /// ViewParams. On cancel, the current description is stored under another key. Otherwise
        /// the dialog's description replaces Description, and any non-zero additional charge is
        /// added to Rate. Example: Rate 10 with a charge of 2.5 gives 12.5 and sets
        /// RateUpdatedByAdditionalCharges.
        /// </summary>
        private void CheckVariations()
        {
            ViewParams["ItemId"] = Model.Id;
            ViewParams["SoItemDescription"] = Description;
            ViewParams["VariationsAlreadySet"] = ItemViewModel.IsItemVariationSuggested;
            var results = _navigationExplorer.ShowSaleOrderItemVariationsDialog();
            if (results.Result == false)
            {
                ViewParams["ItemVariationDescription"] = Description;
                return;
            }
            var model = results.GetOutputResult<SaleOrderItemVariationResultModel>();
            Description = model.ItemVariationDescription;
            if (model.AdditionalChargesAmount != 0)
            {
                // A null Rate counts as 0, so a charge of 3 on an empty rate gives 3.
                Rate = (Rate ?? 0) + model.AdditionalChargesAmount;
                RateUpdatedByAdditionalCharges = true;
            }
        }
        #endregion

        /// <summary>
        /// Toggles the purchase order list popup. Opening first closes all three list popups, then
        /// loads the list once through the allocation service and shows it. Later openings reuse
        /// the cached rows.
        /// </summary>
        private async void ShowPOList()
        {
            if (IsOpenPOListPopup)
            {
                IsOpenPOListPopup = false;
            }
            else
            {
                IsOpenPOListPopup = false;
                IsOpenReservedPOListPopup = false;
                IsOpenAvailIncomingPOListPopup = false;

                // POList is loaded once and cached; later toggles reuse it.
                if (POList.Count == 0)
                {
                    // Example: with CheckOtherStores off, a default allocation warehouse and an
                    // order warehouse send two ids; if neither is set, the list stays empty.
                    var storeIds = new List<long>();
                    // Without CheckOtherStores the lookup is limited to the default allocation and
                    // order warehouses. With it, an empty list goes to the service.
                    if (!ParentViewModel.InputModel.CheckOtherStores)
                    {
                        if (ParentViewModel.InputModel.DefaultAllocationWarehouseId != null)
                        {
                            storeIds.Add(ParentViewModel.InputModel.DefaultAllocationWarehouseId.Value);
                        }

                        if (ParentViewModel.InputModel.WarehouseId != null)
                        {
                            storeIds.Add(ParentViewModel.InputModel.WarehouseId.Value);
                        }
                    }

                    // A null item id is sent as 0. Draft purchase orders are included in this list
                    // only.
                    var poList = await _allocationManagerService.LoadPOList(new LoadAllocationPoListFilter()
                        {
                            ItemId = Model.Id ?? 0L,
                            UnitOfMeasureId = ItemViewModel.UnitOfMeasure?.Id,
                            WarehouseIds = storeIds,
                            IncludePoDraft = true
                        });

                    // Cleared before AddRange so the list holds just this result.
                    POList.Clear();
                    POList.AddRange(poList);

                    IsOpenPOListPopup = true;
                }
                else
                {
                    IsOpenPOListPopup = true;
                }
            }
        }
        /// <summary>
        /// Same toggle, store scoping and load-once caching as ShowPOList, but for reserved
        /// purchase orders and without drafts.
        /// </summary>
        private async void ShowReservedPOList()
        {
            if (IsOpenReservedPOListPopup)
            {
                IsOpenReservedPOListPopup = false;
            }
            else
            {
                IsOpenPOListPopup = false;
                IsOpenReservedPOListPopup = false;
                IsOpenAvailIncomingPOListPopup = false;
                if (ReservedPOList.Count == 0)
                {
                   
                    var storeIds = new List<long>();
                    if (!ParentViewModel.InputModel.CheckOtherStores)
                    {
                        if (ParentViewModel.InputModel.DefaultAllocationWarehouseId != null)
                        {
                            storeIds.Add(ParentViewModel.InputModel.DefaultAllocationWarehouseId.Value);
                        }

                        if (ParentViewModel.InputModel.WarehouseId != null)
                        {
                            storeIds.Add(ParentViewModel.InputModel.WarehouseId.Value);
                        }
                    }

                    var poReserved = await _allocationManagerService.LoadReservedPOList(new LoadAllocationReservedPoListFilter()
                        {
                            ItemId = Model.Id ?? 0L,
                            UnitOfMeasureId = ItemViewModel.UnitOfMeasure?.Id,
                            WarehouseIds = storeIds
                        });

                    ReservedPOList.Clear();
                    ReservedPOList.AddRange(poReserved);

                    IsOpenReservedPOListPopup = true;
                }
                else
                {
                    IsOpenReservedPOListPopup = true;
                }
            }
        }
        /// <summary>
        /// Loads incoming purchase orders for the line's quantity, using the same warehouse scoping
        /// as the other popups. The result is cached in the list it shares with the statistic
        /// popup.
        /// </summary>
        private async void ShowAvailIncomingPOList()
        {
            if (IsOpenAvailIncomingPOListPopup)
            {
                IsOpenAvailIncomingPOListPopup = false;
            }
            else
            {

                IsOpenPOListPopup = false;
                IsOpenReservedPOListPopup = false;
                IsOpenAvailIncomingPOListPopup = false;

                // If the statistic popup filled the list first, this opens at once with those
                // rows.
                if (AvailIncomingPOList.Count == 0)
                {
                    // This repeats the loading in ShowAvailIncomingPOList but opens the statistic
                    // popup instead.
                    int qty;
                    if (Model.IncreasedQty != null)
                    {
                        // The quantity is cut down to an integer for the service filter;
                        // fractional parts are dropped.
                        qty = (int)(Model.IncreasedQty.Value);
                    }
                    else
                    {
                        // Example: an order quantity of 7.9 is sent as 7.
                        qty = (int)(Model.QuantityOnSaleOrder);
                    }

                    var storeIds = new List<long>();
                    if (!ParentViewModel.InputModel.CheckOtherStores)
                    {
                        if (ParentViewModel.InputModel.DefaultAllocationWarehouseId != null)
                        {
                            storeIds.Add(ParentViewModel.InputModel.DefaultAllocationWarehouseId.Value);
                        }

                        if (ParentViewModel.InputModel.WarehouseId != null)
                        {
                            storeIds.Add(ParentViewModel.InputModel.WarehouseId.Value);
                        }
                    }

                    // The filter carries the truncated quantity along with item, unit and
                    // warehouses.
                    var poReserved = await _allocationManagerService.LoadAvailIncomingPOList(new LoadAllocationAvailIncomingPoListFilter()
                        {
                            ItemId = Model.Id ?? 0L,
                            UnitOfMeasureId = ItemViewModel.UnitOfMeasure?.Id,
                            WarehouseIds = storeIds,
                            Qty = qty
                        });

                    AvailIncomingPOList.Clear();
                    AvailIncomingPOList.AddRange(poReserved);

                    IsOpenAvailIncomingPOListPopup = true;
                }
                else
                {
                    IsOpenAvailIncomingPOListPopup = true;
                }
            }
        }

        /// <summary>
        /// Opens the statistic view of incoming purchase orders. It closes the purchase order and
        /// reserved popups and itself, but leaves the plain incoming popup flag as it is. It loads
        /// the same list on the same terms when the list is still empty.
        /// </summary>
        private async void ShowAvailIncomingPOListStatistic()
        {
            if (IsOpenAvailIncomingPOListStatisticPopup)
            {
                IsOpenAvailIncomingPOListStatisticPopup = false;
            }
            else
            {

                IsOpenPOListPopup = false;
                IsOpenReservedPOListPopup = false;
                IsOpenAvailIncomingPOListStatisticPopup = false;

                if (AvailIncomingPOList.Count == 0)
                {
                    int qty;
                    if (Model.IncreasedQty != null)
                    {
                        // Example: an increase of 2.75 is sent as 2.
                        qty = (int)(Model.IncreasedQty.Value);
                    }
                    else
                    {
                        qty = (int)(Model.QuantityOnSaleOrder);
                    }

                    var storeIds = new List<long>();
                    if (!ParentViewModel.InputModel.CheckOtherStores)
                    {
                        if (ParentViewModel.InputModel.DefaultAllocationWarehouseId != null)
                        {
                            storeIds.Add(ParentViewModel.InputModel.DefaultAllocationWarehouseId.Value);
                        }

                        if (ParentViewModel.InputModel.WarehouseId != null)
                        {
                            storeIds.Add(ParentViewModel.InputModel.WarehouseId.Value);
                        }
                    }

                    var poReserved = await _allocationManagerService.LoadAvailIncomingPOList(new LoadAllocationAvailIncomingPoListFilter()
                        {
                            ItemId = Model.Id ?? 0L,
                            UnitOfMeasureId = ItemViewModel.UnitOfMeasure?.Id,
                            WarehouseIds = storeIds,
                            Qty = qty
                        });

                    AvailIncomingPOList.Clear();
                    AvailIncomingPOList.AddRange(poReserved);

                    IsOpenAvailIncomingPOListStatisticPopup = true;
                }
                else
                {
                    IsOpenAvailIncomingPOListStatisticPopup = true;
                }
            }
        }
        /// <summary>
        /// A null row is ignored. The busy indicator is shown around the navigation call, and
        /// Wait(false) follows as soon as OpenTransaction returns.
        /// </summary>
        private void OpenDocument(AllocationManagerPONumberModel model)
        {
            if (model == null)
            {
                return;
            }

            ParentViewModel.Wait(true);
            _transactionNavigationHelper.OpenTransaction(BusinessObjectType.PurchaseOrder, model.Id);
            ParentViewModel.Wait(false);
        }

        /// <summary>
        /// Example: with stock short, no reserve options and no work orders, but CanCreateNewPO and
        /// CanChange set, this returns true. Any stock option raised by InitStatus makes it false.
        /// </summary>
        private bool AvaliableOnlyCreateNewPO()
        {
            // True when only a new purchase order request is left among the actions and the line
            // can change.
            return !CanAutoAllocate && !CanAllocateAvailableAndReservePO && !CanAllocateAvailableAndCreateNewPO &&
                   CanCreateNewPO && !CanReservePO && !CanNewWorkorder && !CanAllocateAvailableAndCreateNewWorkOrder &&
                   CanChange;
        }

        /// <summary>
        /// A null result leaves the current locations in place. The method always reports true.
        /// </summary>
        private async Task<bool> SearchLocations(SearchFilterModel filter)
        {
            var locations = await _inventoryLocationService.LoadAll(filter);
            if (locations != null)
            {
                Locations.Clear();
                Locations.AddRange(locations);
            }
            
            return true;
        }

        /// <summary>
        /// Posts an inventory adjustment tied to the parent sale order. On success it clears the
        /// form, reloads the item, asks the parent to refresh allocation info, and then recomputes
        /// the line's available and non-available quantities. Nothing happens without parent input.
        /// </summary>
        private async void CreateAdjustment()
        {
            if (ParentViewModel?.InputModel == null)
            {
                return;
            }
            try
            {
                // Wait(false) is in the finally block, so the busy indicator clears even if the
                // post throws.
                ParentViewModel.Wait(true);
                // OrderId.Value and AdjustmentQty.Value throw if unset; the command's CanExecute
                // guards only the quantity and location.
                var order = await _saleOrderService.GetShortSaleOrderById(ParentViewModel.InputModel.OrderId.Value);
                // The default allocation warehouse wins. The order warehouse is used only when no
                // default allocation warehouse is set.
                var warehouseId = ParentViewModel.InputModel?.DefaultAllocationWarehouseId ?? ParentViewModel.InputModel?.WarehouseId;
                // The adjustment records the order as its source by id, name and type, with a
                // fixed panel label. The sync type is read with Value, so it must be chosen before
                // posting.
                var model = new CreateItemAdjustmentShortModel
                {
                    ItemId = ItemViewModel.Item.Id.Value,
                    Qty = AdjustmentQty.Value,
                    Cost = AdjustmentCost,
                    Location = SelectedAdjustmentLocation,
                    UnitOfMeasureId = ItemViewModel.UnitOfMeasure?.Id,
                    WarehouseId = warehouseId,
                    SyncAdjustmentQBType = SelectedSyncAdjustmentQBType.Value,
                    AddedById = ParentViewModel.InputModel.OrderId,
                    OrderName = order.Name,
                    AddedByType = BusinessObjectType.SaleOrder,
                    AddedByPanel = "Current Availability"
                };

                // On failure the form keeps its values and the line figures are not touched.
                var success = await _inventoryAdjustmentService.CreateFromOrder(model);
                if (success)
                {
                    // The inputs are cleared only after a successful post so that a retry keeps
                    // the user's values.
                    AdjustmentQty = null;
                    SelectedAdjustmentLocation = null;
                    SelectedSyncAdjustmentQBType = null;

                    // Reloads the item for the same warehouses, customer, unit and other-store
                    // setting as the order, so the new stock is reflected. A null item id is sent
                    // as 0.
                    ItemViewModel.Item = await _itemService.LoadSingleSellingItemById(new LoadSellingItemsByIdsModel
                    {
                        Ids = new List<long> { ItemViewModel.Item.Id ?? 0 },
                        WarehouseId = ParentViewModel.InputModel?.WarehouseId,
                        AllocationWarehouseId = ParentViewModel.InputModel?.DefaultAllocationWarehouseId,
                        CustomerId = ParentViewModel.InputModel?.CustomerId,
                        UnitOfMeasureId = ItemViewModel.UnitOfMeasure?.Id,
                        CheckOtherStock = ParentViewModel.InputModel?.CheckOtherStores ?? false,
                        ExcludeStorageLocations = !CanReserveFromStorageLocations
                    });

                    // The recalculation below runs only after the parent's refresh finishes.
                    await ParentViewModel.RefreshAllocationInfoInternal();

                    // Uses the sum of the refreshed in-stock rows when they exist, and on-hand
                    // quantity otherwise.
                    ItemViewModel.RealAvailableQty = InStockItems?.Sum(x => x.Qty) ?? QuantityOnHand;

                    // Example: a line quantity of 10 with 6 available gives AvailableQty 6 and
                    // NonAvailableQty 4. A quantity of 5 gives 5 and 0.
                    if (ItemViewModel.Qty > ItemViewModel.RealAvailableQty)
                    {
                        ItemViewModel.AvailableQty = ItemViewModel.RealAvailableQty;
                        // The shortfall is the part of the line quantity that is not available
                        // now.
                        ItemViewModel.NonAvailableQty = Math.Abs(ItemViewModel.AvailableQty - ItemViewModel.Qty.Value);
                    }
                    else
                    {
                        ItemViewModel.AvailableQty = ItemViewModel.Qty.Value;
                        ItemViewModel.NonAvailableQty = 0;
                    }
                }
            }
            finally
            {
                ParentViewModel.Wait(false);
            }
        }

        /// <summary>
        /// Cost and sync type are left to validation, so the command can be enabled before they are
        /// filled.
        /// </summary>
        private bool CanCreateOrderAdjustment()
        {
            return AdjustmentQty != null && SelectedAdjustmentLocation != null;
        }

        /// <summary>
        /// Sets the flags for service and non-inventory lines. Processed lines either lock or, when
        /// they carry an increase, reopen a small set of options. Unprocessed lines get options
        /// driven by CreatePoRequest, auto-add rules and production rows, and a type of None is
        /// defaulted. Other item types are left untouched.
        /// </summary>
        private void UpdateForNonInventoryAndService()
        {
            if (Model.ItemType.IsServiceType() || Model.ItemType == ItemType.NonInventoryItem)
            {
                // The flag for the current type is restored before anything else, and the action
                // stays choosable.
                if (ItemViewModel.IsProcessed)
                {
                    CheckAllocation();
                    CanChooseAction = true;

                    if (IncreasedQty != null)
                    {
                        CanChange = true;
                        // On an increase, skipping reservation follows the line's own permission,
                        // not the company setting.
                        CanSetNotReserved = Model.CanUnreserveOnIncrease;
                        // For processed service and non-inventory lines, creating a purchase order
                        // request is allowed only when CreatePoRequest is set.
                        CanCreateNewPO = CreatePoRequest;
                        // Drop-ship lines may not choose to skip the purchase order request.
                        if (IsDropShip)
                        {
                            CanSetNotCreateCreateNewPO = false;
                        }
                        else
                        {
                            CanSetNotCreateCreateNewPO = true;
                        }


                        // Inside this branch the line is processed, so this needs a positive
                        // increase, an existing purchase order of the same drop-ship kind, no
                        // assembly child, and CreatePoRequest.
                        CanAddInfoExistingPO = Model.AddIntoExistingPurchaseOrders.Any(x => x.IsDropShip == IsDropShip) &&
                                               !ItemViewModel.IsAssemblyItemChild &&
                                               (!ItemViewModel.IsProcessed ||
                                                Model.IncreasedQty > 0) && CreatePoRequest;

                        // Auto-adding to an existing purchase order does not override an explicit
                        // choice of no request or not reserved.
                        if ((ParentViewModel.CompanySettingsAutoAddToExistingItem ||
                            ParentViewModel.CompanySettingsAutoAddItemToExistingPOAndMergeQty)
                            && CanAddInfoExistingPO
                            && AllocationType != SaleOrderAllocationManagementAllocationType.NotCreatePORequest && AllocationType != SaleOrderAllocationManagementAllocationType.NotReserved)
                        {
                            if (ParentViewModel.CompanySettingsAutoAddToExistingItem)
                            {
                                AllocationType = SaleOrderAllocationManagementAllocationType.UseInStockAndAddInfoExistingPO;
                            }
                            else
                            {
                                AllocationType =
                                    SaleOrderAllocationManagementAllocationType.AddInfoExistingPONoInStock;
                            }
                        }
                    }
                    else
                    {
                        // A processed line without an increase cannot be changed.
                        CanChange = false;
                    }
                    return;
                }

                // Work order and add-to-existing permissions follow the same rules as in
                // InitStatus, with CreatePoRequest also needed for the second.
                CanNewWorkorder = !IsDropShip &&
                                  (ParentViewModel.AvailableToProductionRequestItemTypes?.Contains(Model.ItemType) ?? false);
                CanAddInfoExistingPO = Model.AddIntoExistingPurchaseOrders.Any(x => x.IsDropShip == IsDropShip) &&
                                       !ItemViewModel.IsAssemblyItemChild &&
                                       (!ItemViewModel.IsProcessed ||
                                        Model.IncreasedQty > 0) && CreatePoRequest;
                if (ParentViewModel.CompanySettingsAutoAddToExistingItem ||
                    ParentViewModel.CompanySettingsAutoAddItemToExistingPOAndMergeQty)
                {
                    if (CanAddInfoExistingPO
                        && AllocationType != SaleOrderAllocationManagementAllocationType.NotCreatePORequest &&
                        AllocationType != SaleOrderAllocationManagementAllocationType.NotReserved)
                    {
                        if (ParentViewModel.CompanySettingsAutoAddToExistingItem)
                        {
                            AllocationType = SaleOrderAllocationManagementAllocationType.UseInStockAndAddInfoExistingPO;
                        }
                        else
                        {
                            AllocationType =
                                SaleOrderAllocationManagementAllocationType.AddInfoExistingPONoInStock;
                        }
                    }
                }

                // The chained assignment sets all three to true. Drop-ship then takes the
                // skip-request option back.
                CanChooseAction = CanChange = CanSetNotCreateCreateNewPO = true;
                if (IsDropShip)
                {
                    CanSetNotCreateCreateNewPO = false;
                }

                // CanCreateNewPO is set here before the early return, so the three no-purchase
                // types keep this value.
                CanSetNotReserved = ParentViewModel.CompanySettingsSupportSkipAllocation;
                CanCreateNewPO = CreatePoRequest;

                // An explicit no-purchase choice keeps the flags above and skips the defaulting
                // below.
                if (AllocationType == SaleOrderAllocationManagementAllocationType.NoNeedPurchaseOrders ||
                    AllocationType == SaleOrderAllocationManagementAllocationType.NotReserved ||
                    AllocationType == SaleOrderAllocationManagementAllocationType.NotCreatePORequest)
                {
                    return;
                }

                if (!CreatePoRequest)
                {
                    // Without a purchase order request the line cannot stay drop-ship.
                    IsDropShip = false;
                }

                // Purchase order requests are allowed with CreatePoRequest, or for a drop-ship
                // Service. Since IsDropShip was just cleared when CreatePoRequest is false, this
                // ends up equal to CreatePoRequest.
                CanCreateNewPO = CreatePoRequest ||
                                 (Model.ItemType == ItemType.Service && IsDropShip)
                                        ? true
                                        :
                                         false;

                // Reserving from a purchase order also needs CreatePoRequest for these item types.
                if (Model.CanReserved && !ItemViewModel.IsAssemblyItemChild
                    && CreatePoRequest)
                {
                    CanReservePO = true;
                }
                // Example: with CreatePoRequest set, a type of None becomes CreateNewPO; without
                // it, None becomes NotCreatePORequest.
                if (AllocationType == SaleOrderAllocationManagementAllocationType.None)
                {
                    // Defaults the type to match whether a purchase order request is possible.
                    AllocationType = CanCreateNewPO ? SaleOrderAllocationManagementAllocationType.CreateNewPO : SaleOrderAllocationManagementAllocationType.NotCreatePORequest;
                }
                // Unlike InitStatus, there is no quantity comparison here; any production rows are
                // enough.
                if (CanNewWorkorder && LineProduction &&
                    ProductionLineRequestItems?.Count > 0)
                {
                    CanReserveFromExistingProductionLineRequest = true;
                }
                else
                {
                    CanReserveFromExistingProductionLineRequest = false;
                }

            }
        }

        /// <summary>
        /// Clears the reservation on every row in all five child lists. Null or empty lists are
        /// skipped.
        /// </summary>
        void ClearReservation()
        {
            if (InStockItems?.Count > 0)
            {
                InStockItems.ForEach(x => x.ClearReservation());
            }

            if (PurchaseOrderItems?.Count > 0)
            {
                PurchaseOrderItems.ForEach(x => x.ClearReservation());
            }

            if (InStockDamagedItems?.Count > 0)
            {
                foreach (var inStockItem in InStockDamagedItems)
                {
                    inStockItem.ClearReservation();
                }
            }

            if (OtherWarehouseStockItems?.Count > 0)
            {
                foreach (var inStockItem in OtherWarehouseStockItems)
                {
                    inStockItem.ClearReservation();
                }
            }

            if (ProductionLineRequestItems?.Count > 0)
            {
                foreach (var productionLineRequestItem in ProductionLineRequestItems)
                {
                    productionLineRequestItem.ClearReservation();
                }
            }
        }

        public IList<InStockReservationModel> CreateInStockReservationInfo()
        {
            // Damaged rows are appended after the regular in-stock rows, so both kinds go back
            // through one reservation list. Rows without a ReservedQty are skipped entirely.
            var inStockItems = InStockItems?.Where(x => x.ReservedQty.HasValue).ToList(); ;
            if (InStockDamagedItems?.Count(x => x.ReservedQty.HasValue) > 0)
            {
                inStockItems = inStockItems ?? new List<SaleOrderAllocationManagementInStockItemViewModel>();
                inStockItems.AddRange(InStockDamagedItems.Where(x => x.ReservedQty.HasValue));
            }

            var reservationInfo = new List<InStockReservationModel>();

            if (inStockItems?.Count > 0)
            {

                // Spreads each grouped row's reserved quantity over its inventory records in the
                // order InventoryInfos yields them. Each record is taken whole until the remainder
                // is no larger than the record, which gets only the remainder, and then the row
                // stops. Example: reserved 7 over records of 5 and 4 gives (5) then (2). If the
                // reserved quantity exceeds the sum of the records, the surplus is not recorded
                // anywhere.
                foreach (var inStockItem in inStockItems)
                {
                    // Rows were filtered on ReservedQty.HasValue, so inStockQty starts with a
                    // value. Every split part carries the grouped row's lot number.
                    var inStockQty = inStockItem.ReservedQty;
                    foreach (var item in inStockItem.Model.InventoryInfos)
                    {
                        // The comparison includes equality, so a record exactly equal to the
                        // remainder gets the remainder and the loop stops there, adding no
                        // rows with a quantity of zero.
                        if (item.Value >= inStockQty)
                        {
                            reservationInfo.Add(new InStockReservationModel()
                            {
                                Id = item.Key,
                                Qty = inStockQty,
                                LotNumber = inStockItem.LotNumber
                            });
                            break;
                        }
                        else
                        {
                            reservationInfo.Add(new InStockReservationModel()
                            {
                                Id = item.Key,
                                Qty = item.Value,
                                LotNumber = inStockItem.LotNumber
                            });
                            inStockQty -= item.Value;
                        }
                    }
                }
            }

            return reservationInfo;
        }

        /// <summary>
        /// Sends the current number, vendor and expected date range to the parent. The returned
        /// task is discarded, so the refresh runs on without being awaited.
        /// </summary>
        private void RefreshExistingPo()
        {
            var filter = new SaleOrderAllocationInfoExistingPoFilter
            {
                PoNumber = PoNumber,
                VendorId = SelectedVendor?.Id,
                ExpectedDateFrom = DateRange?.StartDate,
                ExpectedDateTo = DateRange?.EndDate
            };

            _ = ParentViewModel.RefreshExistingPoTab(this, filter);
        }

        /// <summary>
        /// Asks the parent to reload this row's in-stock tab, without awaiting the result.
        /// </summary>
        private void RefreshInStock()
        {
            _ = ParentViewModel.RefreshExistingInStockTab(this);
        }
        #endregion

        /// <summary>
        /// Opens the lots history of this line's item for the order's customer and stores; the
        /// history view reads its input from ViewParams under "InputModel".
        /// </summary>
        private void ShowLotsHistory()
        {
            // Allowed only for lot-numbered inventory or assembly items, as decided in
            // InitializeInternal.
            if (!CanShowLotsHistory)
            {
                return;
            }

            var inputModel = new OMS.ViewModels.SaleOrder.Lots.Models.LotsHistoryInputModel
            {
                CustomerId = ParentViewModel?.InputModel?.CustomerId,
                WarehouseId = ParentViewModel?.InputModel?.WarehouseId,
                AllocationWarehouseId = ParentViewModel?.InputModel?.DefaultAllocationWarehouseId,
                CheckOtherStores = ParentViewModel?.InputModel?.CheckOtherStores ?? false,
                CurrentItemId = Model.Id,
                UnitOfMeasureId = ItemViewModel?.UnitOfMeasure?.Id
            };

            // The order filter is added only when the parent has an OrderId.
            if (ParentViewModel?.InputModel?.OrderId != null)
            {
                inputModel.SaleOrderIds.Add(ParentViewModel.InputModel.OrderId.Value);
            }

            ViewParams["InputModel"] = inputModel;

            _navigationExplorer.ShowLotHistory();
        }

        /// <summary>
        /// Runs the base initialization first, then reads company settings for grouping. It builds
        /// each child row list from Model and puts the line's saved reservations back onto the
        /// rows. It then works out the transfer warehouses and the two warehouse coverage flags,
        /// and finishes with UpdateCounters, so the counters start from the restored reservations.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            var result = await base.InitializeInternal();
            var companySettings = await _companySettingsProvider.Get();
            // The backing field is written directly, so the change is raised by hand below.
            _groupByPallet = Model.LotNumberedItem;
            CanShowLotsHistory = Model.LotNumberedItem && ItemType.IsInventoryOrAssembly();
            RaisePropertyChanged(() => GroupByPallet);

            if (Model.InStockItems != null)
            {
                // The parent groups the raw rows. Each group's InventoryInfos maps an inventory
                // record id to its quantity, and both reservation matching and
                // CreateInStockReservationInfo rely on that.
                var groupedItems = ParentViewModel.GroupInStockItems(Model.InStockItems, GroupByPallet, GroupByExpirationDate, companySettings);
                InStockItems = new ObservableRangeCollection<SaleOrderAllocationManagementInStockItemViewModel>(groupedItems.Select(x =>
                {
                    var inStockItemViewModel = DependencyLocatorBase.Initialize<SaleOrderAllocationManagementInStockItemViewModel>();
                    inStockItemViewModel.Model = x;
                    inStockItemViewModel.ParentViewModel = this;
                    return inStockItemViewModel;
                }));

                if (ItemViewModel.InStockReservationInfo != null && ItemViewModel.InStockReservationInfo.Count > 0)
                {
                    foreach (var reservation in ItemViewModel.InStockReservationInfo)
                    {
                        // Finds the grouped row whose InventoryInfos contains the reservation's
                        // inventory id. FirstOrDefault on a KeyValuePair returns the default pair
                        // when nothing matches, and that is what the comparison tests for. A
                        // reservation whose id is not found is dropped silently.
                        var inStockItem = InStockItems.FirstOrDefault(x =>
                            !x.Model.InventoryInfos.FirstOrDefault(c => c.Key == reservation.Id)
                                .Equals(default(KeyValuePair<long, decimal>)));
                        if (inStockItem != null)
                        {
                            if (inStockItem.ReservedQty == null)
                            {
                                // ReservedQty is seeded with 0 so that several reservations
                                // falling on the same grouped row add up instead of staying null.
                                inStockItem.ReservedQty = 0;
                            }

                            // Adds rather than assigns, because one grouped row can cover several
                            // inventory records, each with its own reservation.
                            inStockItem.ReservedQty += reservation.Qty;
                        }
                    }
                }
            }

            if (Model.AddIntoExistingPurchaseOrders != null)
            {
                // Only purchase orders of the line's drop-ship kind become rows. The one already
                // stored on the line starts out selected.
                AddToExistingPurchaseOrders = new ObservableRangeCollection<SaleOrderAllocationManagementAddToExistingPurchaseOrderViewModel>(Model.AddIntoExistingPurchaseOrders
                    .Where(x => x.IsDropShip == IsDropShip)
                    .Select(x =>
                    {
                        var existingPurchaseOrderViewModel = DependencyLocatorBase.Initialize<SaleOrderAllocationManagementAddToExistingPurchaseOrderViewModel>();
                        existingPurchaseOrderViewModel.Model = x;
                        existingPurchaseOrderViewModel.ParentViewModel = this;
                        if (ItemViewModel.AddIntoExistingPurchaseOrder != null &&
                            x.Id == ItemViewModel.AddIntoExistingPurchaseOrder.Id)
                        {
                            existingPurchaseOrderViewModel.Selected = true;
                        }

                        return existingPurchaseOrderViewModel;
                    }));
            }

            // Purchase order rows are matched to saved reservations by PurchaseOrderItemId. The
            // quantity is assigned, so when two reservations share an id the later one wins.
            if (Model.PurchaseOrderItems != null)
            {
                PurchaseOrderItems = new ObservableRangeCollection<SaleOrderAllocationManagementPurchaseOrderItemViewModel>(Model.PurchaseOrderItems.Select(x =>
                {
                    var purchaseOrderItemViewModel = DependencyLocatorBase.Initialize<SaleOrderAllocationManagementPurchaseOrderItemViewModel>();
                    purchaseOrderItemViewModel.Model = x;
                    purchaseOrderItemViewModel.ParentViewModel = this;
                    return purchaseOrderItemViewModel;
                }));

                if (ItemViewModel.PurchaseOrderReservationInfo != null && ItemViewModel.PurchaseOrderReservationInfo.Count > 0)
                {
                    foreach (var reservation in ItemViewModel.PurchaseOrderReservationInfo)
                    {
                        var purchaseOrderItem = PurchaseOrderItems.FirstOrDefault(x => x.Model.PurchaseOrderItemId == reservation.Id);
                        if (purchaseOrderItem != null)
                        {
                            purchaseOrderItem.ReservedQty = reservation.Qty;
                        }
                    }
                }
            }

            if (Model.OtherStoresStockItems != null)
            {
                OtherWarehouseStockItems = new ObservableRangeCollection<SaleOrderAllocationManagementOtherWarehouseStockItemViewModel>(Model.OtherStoresStockItems.Select(x =>
                {
                    var otherWarehouseItemViewModel = DependencyLocatorBase.Initialize<SaleOrderAllocationManagementOtherWarehouseStockItemViewModel>();
                    otherWarehouseItemViewModel.Model = x;
                    otherWarehouseItemViewModel.ParentViewModel = this;
                    return otherWarehouseItemViewModel;
                }));

                if (ItemViewModel.TransferRequestReservationInfo != null && ItemViewModel.TransferRequestReservationInfo.Count > 0)
                {
                    foreach (var reservation in ItemViewModel.TransferRequestReservationInfo)
                    {
                        // Transfer reservations are matched by warehouse. As with purchase orders,
                        // the quantity is assigned, not added.
                        var otherWarehouseItem = OtherWarehouseStockItems.FirstOrDefault(x => x.Model.WarehouseId == reservation.WarehouseId);
                        if (otherWarehouseItem != null)
                        {
                            otherWarehouseItem.ReservedQty = reservation.Qty;
                        }
                    }
                }
            }

            // Production rows are matched to saved reservations by row id, with the quantity
            // assigned.
            if (Model.ProductionLineRequestItems != null)
            {
                ProductionLineRequestItems = new ObservableRangeCollection<SaleOrderAllocationManagementProductionLineRequestItemViewModel>(Model.ProductionLineRequestItems.Select(x =>
                {
                    var productionLineRequestItemViewModel = DependencyLocatorBase.Initialize<SaleOrderAllocationManagementProductionLineRequestItemViewModel>();
                    productionLineRequestItemViewModel.Model = x;
                    productionLineRequestItemViewModel.ParentViewModel = this;
                    return productionLineRequestItemViewModel;
                }));

                if (ItemViewModel.ProductionLineRequestReservationInfo != null && ItemViewModel.ProductionLineRequestReservationInfo.Count > 0)
                {
                    foreach (var reservation in ItemViewModel.ProductionLineRequestReservationInfo)
                    {
                        var productionLineRequestItem = ProductionLineRequestItems.FirstOrDefault(x => x.Model.Id == reservation.Id);
                        if (productionLineRequestItem != null)
                        {
                            productionLineRequestItem.ReservedQty = reservation.Qty;
                        }
                    }
                }
            }
            else
            {
                // Without Model rows an empty collection is set, so ProductionLineRequestItems is
                // never null after initialization.
                ProductionLineRequestItems = new ObservableRangeCollection<SaleOrderAllocationManagementProductionLineRequestItemViewModel>();
            }

            // ProductionLineRequestItems is rebuilt a second time with the same logic, so the
            // first build is replaced.
            if (Model.ProductionLineRequestItems != null)
            {
                ProductionLineRequestItems = new ObservableRangeCollection<SaleOrderAllocationManagementProductionLineRequestItemViewModel>(Model.ProductionLineRequestItems.Select(x =>
                {
                    var productionLineRequestItemViewModel = DependencyLocatorBase.Initialize<SaleOrderAllocationManagementProductionLineRequestItemViewModel>();
                    productionLineRequestItemViewModel.Model = x;
                    productionLineRequestItemViewModel.ParentViewModel = this;
                    return productionLineRequestItemViewModel;
                }));

                if (ItemViewModel.ProductionLineRequestReservationInfo != null && ItemViewModel.ProductionLineRequestReservationInfo.Count > 0)
                {
                    foreach (var reservation in ItemViewModel.ProductionLineRequestReservationInfo)
                    {
                        var productionLineRequestItem = ProductionLineRequestItems.FirstOrDefault(x => x.Model.Id == reservation.Id);
                        if (productionLineRequestItem != null)
                        {
                            productionLineRequestItem.ReservedQty = reservation.Qty;
                        }
                    }
                }
            }
            else
            {
                ProductionLineRequestItems = new ObservableRangeCollection<SaleOrderAllocationManagementProductionLineRequestItemViewModel>();
            }

            // This is reset before UpdateCounters so the remaining quantity is computed without
            // earlier allocations.
            AlreadyAllocatedQty = 0;

            if (Model.InStockDamagedItems != null)
            {
                // Damaged stock is grouped without pallet or expiration grouping, whatever the
                // flags above are.
                var groupedDamagedItems = ParentViewModel.GroupInStockItems(Model.InStockDamagedItems, false, false, companySettings);
                InStockDamagedItems = new ObservableRangeCollection<SaleOrderAllocationManagementInStockItemViewModel>(groupedDamagedItems.Select(x =>
                {
                    var damagedItemViewModel = DependencyLocatorBase.Initialize<SaleOrderAllocationManagementInStockItemViewModel>();
                    damagedItemViewModel.Model = x;
                    damagedItemViewModel.ParentViewModel = this;
                    return damagedItemViewModel;
                }));

                // The same InStockReservationInfo list is matched against the damaged rows as
                // well. A reservation id only lands in the group whose InventoryInfos contains it.
                if (ItemViewModel.InStockReservationInfo != null && ItemViewModel.InStockReservationInfo.Count > 0)
                {
                    foreach (var reservation in ItemViewModel.InStockReservationInfo)
                    {
                        var damagedItem = InStockDamagedItems.FirstOrDefault(x =>
                            !x.Model.InventoryInfos.FirstOrDefault(c => c.Key == reservation.Id)
                                .Equals(default(KeyValuePair<long, decimal>)));
                        if (damagedItem != null)
                        {
                            if (damagedItem.ReservedQty == null)
                            {
                                damagedItem.ReservedQty = 0;
                            }

                            damagedItem.ReservedQty += reservation.Qty;
                        }
                    }
                }
            }

            // Example: a line of 10 with an increase of 3 uses 3 for the checks below.
            var orderItemQty = IncreasedQty ?? QuantityOnSaleOrder;
            if (Model.OtherStoresStockItems == null)
            {
                // A null list is replaced with an empty one in Model, so the query below and the
                // sum in InitStatus see a list.
                Model.OtherStoresStockItems = new List<OMS.Models.Shared.Warehouse.WarehouseQtyModel>();
            }

            // Only other warehouses holding enough for the whole quantity become transfer sources.
            var availStoreIds = Model.OtherStoresStockItems
                .Where(x => x.WarehouseId != ParentViewModel.InputModel.WarehouseId && x.Qty >= orderItemQty && x.WarehouseId.HasValue)
                .Select(x => x.WarehouseId.Value)
                .ToList();
            // Only warehouses that also appear in the parent's AllWarehouses are kept.
            var availWarehouses = ParentViewModel.AllWarehouses
                .Where(x => x.Id.HasValue && availStoreIds.Contains(x.Id.Value))
                .ToList();
            Warehouses = new ObservableCollection<OMS.Models.Shared.Warehouse.WarehouseDto>(availWarehouses);

            // The line's allocation warehouse wins over the order default. If it is not among the
            // qualifying warehouses, Warehouse stays null.
            var allocationWarehouseId = ItemViewModel.AllocationWarehouseId ?? ParentViewModel.InputModel.DefaultAllocationWarehouseId;
            Warehouse = Warehouses.FirstOrDefault(x => x.Id == allocationWarehouseId);

            // The stock check uses the line's allocation warehouse, then the order's default, then
            // the order warehouse.
            var stockInSaleOrderWarehouseQty = Model.InStockItems?
                .Where(x => x.StoreId == (allocationWarehouseId ?? ParentViewModel.InputModel.WarehouseId))
                .Sum(x => x.Qty) ?? 0;
            AvailableStockInSaleOrderWarehouse = stockInSaleOrderWarehouseQty >= orderItemQty;

            // The incoming purchase order check skips the line-level warehouse and uses the
            // order's default, then the order warehouse.
            var incomingPoInSaleOrderWarehouseQty = Model.PurchaseOrderItems?
                .Where(x => x.StoreId == (ParentViewModel.InputModel.DefaultAllocationWarehouseId ?? ParentViewModel.InputModel.WarehouseId))
                .Sum(x => x.Qty) ?? 0;
            AvailableIncomingPoInSaleOrderWarehouse = incomingPoInSaleOrderWarehouseQty >= orderItemQty;

            UpdateCounters();
            return result;
        }

        /// <summary>
        /// Empty override, so this class adds nothing after initialization.
        /// </summary>
        protected override void OnInitialized()
        {
        }

        public override string ToString()
        {
            return ItemName;
        }

        /// <summary>
        /// Checks the line in order: stock coverage in the allocation warehouse, incoming purchase
        /// orders for ReservePO, production-line rows, and the general warning flags. Only then
        /// does it defer to the base rules. The first failure returns, so later checks, and the
        /// FIFO flag reset, are skipped.
        /// </summary>
        public override ValidationResult Validate()
        {
            // These are the types that take stock from the sale order warehouse.
            var canNotProvideStockFromSaleOrderWarehouse = AllocationType == SaleOrderAllocationManagementAllocationType.AutoAllocate ||
                          AllocationType.IsPartialAllocation() ||
                          AllocationType == SaleOrderAllocationManagementAllocationType.ReserveAndReserveFromExistingProductionLineRequest;
            // This check applies only when other stores are checked or a default allocation
            // warehouse is set. It fails when that warehouse lacks enough stock, no alternative
            // warehouse is picked, and no in-stock row is reserved. The FIFO warning is then
            // suppressed so only this error shows.
            if ((ParentViewModel.InputModel != null && (ParentViewModel.InputModel.CheckOtherStores || ParentViewModel.InputModel.DefaultAllocationWarehouseId.HasValue)) &&
                !AvailableStockInSaleOrderWarehouse &&
                canNotProvideStockFromSaleOrderWarehouse &&
                Warehouse == null &&
                InStockItems != null &&
                InStockItems.All(x => !x.ReservedQty.HasValue))
            {
                CanShowFifoWarning = false;
                return ValidationResult.Fail;
            }

            CanShowFifoWarning = true;

            // Example: with a default allocation warehouse, ReservePO, too little incoming stock
            // there, no other warehouse picked and nothing reserved, validation fails.
            if (ParentViewModel.InputModel != null && (ParentViewModel.InputModel.CheckOtherStores || ParentViewModel.InputModel.DefaultAllocationWarehouseId.HasValue))
            {
                // The same rule applies to ReservePO when the incoming purchase
                // orders in the allocation warehouse fall short.
                if (!AvailableIncomingPoInSaleOrderWarehouse &&
                    AllocationType == SaleOrderAllocationManagementAllocationType.ReservePO &&
                    Warehouse == null &&
                    PurchaseOrderItems != null && PurchaseOrderItems.All(x => !x.ReservedQty.HasValue))
                {
                    return ValidationResult.Fail;
                }
            }

            if (AllocationType == SaleOrderAllocationManagementAllocationType.ReserveFromExistingProductionLineRequest ||
                AllocationType == SaleOrderAllocationManagementAllocationType.ReserveAndReserveFromExistingProductionLineRequest)
            {
                // Production-line types also fail when their own rows fail validation or the
                // reservation exceeds the ordered quantity.
                if (ShowProductionLineReserveExceedsOrderedQty ||
                    (InStockItems != null && InStockItems.Any(x => x.Validate() != ValidationResult.Successful)) ||
                    ProductionLineRequestItems != null && ProductionLineRequestItems.Any(x => x.Validate() != ValidationResult.Successful))
                {
                    return ValidationResult.Fail;
                }
            }

            
            // These flags are read here, not recomputed, so they reflect the last UpdateCounters
            // call.
            if (ShowReserveError ||
                ShowUseDamagedWarning ||
                ShowReserveFromOtherStoresWarning ||
                (InStockItems != null && InStockItems.Any(x => x.Validate() != ValidationResult.Successful)))
            {
                return ValidationResult.Fail;
            }

            // Reaching here means every line-level check passed, so the base rules for the
            // adjustment fields decide.
            return base.Validate();
        }

        /// <summary>
        /// A null model or id is ignored. The document type comes from the model itself.
        /// </summary>
        private void OpenLinkedDocument(INameModel model)
        {
            if (model?.Id == null)
            {
                return;
            }

            _transactionNavigationHelper.OpenTransaction(model.BusinessObjectType, model.Id, null, null);
        }

        /// <summary>
        /// Recomputes every reserved and remaining figure from the child rows. Null lists and rows
        /// without ReservedQty count as 0. Example: in-stock reservations of 4 and 3 and a purchase
        /// order reservation of 2 give ReservedTotal 9, so an order of 10 leaves RemainingQty 1.
        /// The parent is notified at the end.
        /// </summary>
        public void UpdateCounters()
        {
            var orderItemQty = IncreasedQty ?? QuantityOnSaleOrder;

            ReservedInStockQty =
                InStockItems?.Where(x => x.ReservedQty != null).Sum(x => x.ReservedQty.Value) ?? 0;

            ReservedInStockDamagedQty =
                InStockDamagedItems?.Where(x => x.ReservedQty != null).Sum(x => x.ReservedQty.Value) ?? 0;

            ReservedInPurchaseOrdersQty =
                PurchaseOrderItems?.Where(x => x.ReservedQty != null)
                    .Sum(x => x.ReservedQty.Value) ?? 0;
            // Production request reservations feed only the production-line remainder and the
            // overrun flag, not ReservedTotal.
            ReserveFromProductionRequest = ProductionLineRequestItems?.Where(x => x.ReservedQty.HasValue)
                .Sum(x => x.ReservedQty.Value) ?? 0;

            // With ReserveAndReserveFromExistingProductionLineRequest, in-stock reservations also
            // reduce the remainder; with other types only production requests and already
            // allocated quantity do. Example: order 10, production 4, in stock 3 gives 3 under
            // that type and 6 under the others.
            var remainingOrderQty =
                (AllocationType == SaleOrderAllocationManagementAllocationType.ReserveAndReserveFromExistingProductionLineRequest
                                    ? (orderItemQty - ReserveFromProductionRequest - AlreadyAllocatedQty - ReservedInStockQty)
                                    : (orderItemQty - ReserveFromProductionRequest - AlreadyAllocatedQty));
            // Clamped at zero, so over-reserving shows 0 remaining; the overrun is flagged
            // separately.
            RemainingOrderQty = remainingOrderQty < 0 ? 0 : remainingOrderQty;

            var expectedLineAllocationActions = AllocationType ==
                                                SaleOrderAllocationManagementAllocationType
                                                    .ReserveAndReserveFromExistingProductionLineRequest
                                                || AllocationType ==
                                                SaleOrderAllocationManagementAllocationType
                                                    .ReserveFromExistingProductionLineRequest;

            // Only the production-line allocation types can raise this flag. Example: order 10
            // with production 6 plus in stock 5 gives 11 > 10.
            ShowProductionLineReserveExceedsOrderedQty = expectedLineAllocationActions &&
                                               ReserveFromProductionRequest + ReservedInStockQty +
                                                   AlreadyAllocatedQty > orderItemQty;
            // True only while the order is partly covered, that is 0 < remaining < ordered.
            ShowProductionLineFifoWarning = (RemainingOrderQty < orderItemQty && RemainingOrderQty > 0);


            // Other-warehouse reservations are kept out of ReservedTotal and subtracted separately
            // in RemainingQty.
            ReservedTotal = ReservedInStockQty + ReservedInPurchaseOrdersQty + ReservedInStockDamagedQty;
            
            // Example: other stores reserved 6 on an order of 10 with ReservedTotal 4 gives
            // RemainingQty 0.
            ReservedInOtherStoresQty =
                OtherWarehouseStockItems?.Where(x => x.ReservedQty != null).Sum(x => x.ReservedQty.Value) ?? 0;

            // Not clamped, so RemainingQty goes negative when the reservations exceed the ordered
            // quantity.
            RemainingQty = orderItemQty - ReservedTotal - ReservedInOtherStoresQty;

            // When the parent is gone or the same-lot setting is not true, the lot warning is off.
            // With an empty in-stock list, the flag keeps its previous value.
            if (ParentViewModel?.CompanySettingsAutomaticallyAllocateFromTheSameLot != true)
            {
                ShowAllocationLotWarning = false;
            }
            else if (InStockItems != null && InStockItems.Count > 0)
            {
                // With an increase and nothing reserved yet, the warning shows when no single
                // in-stock row can cover the increase on its own. Example: increase 5 with rows of
                // 3 and 4 gives a warning.
                if (IncreasedQty != null && InStockItems.Count(x => x.ReservedQty.HasValue) == 0)
                {
                    ShowAllocationLotWarning = InStockItems.All(x => x.Qty < IncreasedQty);
                }
                else
                {
                    // Otherwise the warning shows when the reserved rows span more than one
                    // distinct lot.
                    var reversedStockLots = InStockItems
                        .Where(x => x.ReservedQty.HasValue)
                        .SelectMany(x => x.Model.LotIds)
                        .Distinct()
                        .ToList();

                    ShowAllocationLotWarning = reversedStockLots.Count > 1;
                }
            }

            // There is no reserve error for types outside the four stock and purchase-order types,
            // or when nothing is reserved in stock, purchase orders or damaged stock.
            if ((AllocationType != SaleOrderAllocationManagementAllocationType.AutoAllocate &&
                AllocationType != SaleOrderAllocationManagementAllocationType.AllocateAvailableAndCreateNewPO &&
                AllocationType != SaleOrderAllocationManagementAllocationType.AllocateAvailableAndReservePO &&
                AllocationType != SaleOrderAllocationManagementAllocationType.ReservePO)
                || ((InStockItems == null || InStockItems.All(x => !x.ReservedQty.HasValue))
                    && (PurchaseOrderItems == null || PurchaseOrderItems.All(x => !x.ReservedQty.HasValue))
                    && (InStockDamagedItems == null || InStockDamagedItems.All(x => !x.ReservedQty.HasValue))))
            {
                // Example: under CreateNewPO, or under AutoAllocate with nothing reserved
                // anywhere, the error stays off.
                ShowReserveError = false;
            }
            else if (AllocationType == SaleOrderAllocationManagementAllocationType.AllocateAvailableAndCreateNewPO ||
                AllocationType.IsPartialAllocation())
            {
                ShowReserveError = false;
            }
            else if (AllocationType.IsPartialAllocation())
            {
                ShowReserveError = orderItemQty < ReservedTotal;
            }
            else
            {
                // AutoAllocate, AllocateAvailableAndReservePO and ReservePO
                // require the reserved total to match the order quantity exactly.
                ShowReserveError = ReservedTotal != orderItemQty;
            }

            // Example: AutoAllocate on an order of 10 with 7 on hand, no damaged reservation and
            // no reserve error raises the damaged-stock warning.
            if (AllocationType == SaleOrderAllocationManagementAllocationType.AutoAllocate)
            {
                // Warns when on-hand stock cannot cover the quantity, no damaged stock is
                // reserved, and the reserve error is not already showing.
                ShowUseDamagedWarning = (ReservedInStockDamagedQty == 0 && !ShowReserveError) && (IncreasedQty != null ? (QuantityOnHandWithoutNegative < IncreasedQty) : (QuantityOnHandWithoutNegative < QuantityOnSaleOrder));
                ShowReserveFromOtherStoresWarning = false;
            }
            else if (AllocationType == SaleOrderAllocationManagementAllocationType.ReserveFromTransferRequest)
            {
                // This branch leaves ShowUseDamagedWarning as it was.
                ShowReserveFromOtherStoresWarning = IncreasedQty != null ? (IncreasedQty != ReservedInOtherStoresQty) : (QuantityOnSaleOrder != ReservedInOtherStoresQty);
            }
            else
            {
                // Every other type clears both warnings.
                ShowUseDamagedWarning = false;
                ShowReserveFromOtherStoresWarning = false;
            }

            // Counters drive the parent's command availability, so the parent is told after every
            // recount.
            ParentViewModel.RaiseCanExecuteChanged();
        }
    }
}
