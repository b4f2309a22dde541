/*
 * Backs one sale-order line in the point-of-sale allocation screen, wrapping a
 * SaleOrderItemAllocationModel and exposing its stock figures, warehouse choice and allocation
 * type. InitializeInternal reads company settings and wraps each other-store stock entry in a
 * child view model, seeding reserved quantities from the item's transfer-request reservations.
 * InitActionType and UpdateAllocationType store the allocation type, then UpdateByAllocationType
 * picks or clears the warehouse, switches its required rule on or off and calls UpdateCounters,
 * whose warning flag makes Validate report a warning. Four toggle commands load purchase-order
 * lists from the allocation service when their list is empty, filtered by warehouses taken from
 * the parent's input model. The parent is reached through a weak reference and is asked to refresh
 * its command states after each change.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Extensions;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.SaleOrder.AllocationManagement;
using OMS.ViewModels.SaleOrder.AllocationManagement.Interfaces;
using OMS.Core.Providers;
using OMS.Models.Shared.Settings;

namespace OMS.ViewModels.SaleOrder.PointOfSale.AllocationManagement
{
    /// <summary>
    /// Implements IAllocationManagementItemViewModel so the parent can drive this line by calling
    /// InitActionType, UpdateAllocationType and UpdateCounters; most quantity properties read
    /// straight through to Model.
    /// </summary>
    public class PointOfSaleAllocationManagementItemViewModel : EditViewModel<SaleOrderItemAllocationModel>,
        IAllocationManagementItemViewModel
    {
        private readonly NavigationExplorer _navigationExplorer;
        private readonly WarehouseService _warehouseService;
        private readonly AllocationManagerService _allocationManagerService;
        private readonly CompanySettingsProvider _companySettingsProvider;
        /// <summary>
        /// The parent is held through WeakReferenceEx and read back through Target; the
        /// ParentViewModel getter yields null while no parent has been assigned.
        /// </summary>
        private WeakReferenceEx<PointOfSaleAllocationManagementViewModel> _parentViewModel;
        /// <summary>
        /// Read by InitActionType to choose between the Full and
        /// AllocationReservesAndIncomingSkipReserve allocation types.
        /// </summary>
        private bool _allQtyIsAvaliable;

        private PointOfSaleProcessingActionType _actionType;
        private bool _canChange;
        private bool _hasInOtherStores;
        private ObservableCollection<WarehouseDto> _warehouses;
        private WarehouseDto _selectedWarehouse;
        private decimal _reservedInOtherStoresQty;
        private bool _isOpenPOListPopup;
        private bool _isOpenReservedPOListPopup;
        private bool _isOpenAvailIncomingPOListPopup;
        private bool _isOpenAvailIncomingPOListStatisticPopup;
        /// <summary>
        /// The three PO lists act as caches: each Show method fetches only while its list is empty,
        /// so a list is loaded from the service at most until it first comes back non-empty.
        /// </summary>
        private ObservableRangeCollection<AllocationManagerPONumberModel> _reservedPOList;
        private ObservableRangeCollection<AllocationManagerPONumberModel> _poList;
        private ObservableRangeCollection<AllocationManagerPONumberModel> _availIncomingPOList;
        private bool _isDropShip;
        private bool _requestDelivery;
        private decimal _quantityFromOtherStores;
        private ObservableCollection<WarehouseItemDto> _availableWarehouses;

        private bool _isNotProcessedOrder;
        private bool _supportNotReserveFlow;
        private bool _showReserveFromOtherStoresWarning;
        /// <summary>
        /// Stays null until InitializeInternal runs with a model that has OtherStoresStockItems;
        /// UpdateCounters treats null as no reservations.
        /// </summary>
        private ObservableRangeCollection<SaleOrderAllocationManagementOtherWarehouseStockItemViewModel> _otherWarehouseStockItems;
        /// <summary>
        /// False whenever ItemViewModel, Item or AdditionalInfo is null, because the
        /// null-conditional chain then yields null, which is not equal to true.
        /// </summary>
        public bool Orderable => ItemViewModel?.Item?.AdditionalInfo?.Orderable == true;

        public PointOfSaleAllocationManagementItemViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            WarehouseService warehouseService,
            AllocationManagerService allocationManagerService,
            NavigationExplorer navigationExplorer,
            CompanySettingsProvider companySettingsProvider
        )
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _warehouseService = warehouseService;
            _allocationManagerService = allocationManagerService;
            _navigationExplorer = navigationExplorer;
            _companySettingsProvider = companySettingsProvider;

            // Starts with the SelectedWarehouse required rule switched off; UpdateByAllocationType
            // turns it on only for the UpdateWarehouse type.
            DisableValidationWarehouse = true;
            // The lists are created empty here so the Show methods can test Count without a null
            // check; a count of zero is what triggers a fetch.
            POList = new ObservableRangeCollection<AllocationManagerPONumberModel>();
            ReservedPOList = new ObservableRangeCollection<AllocationManagerPONumberModel>();
            AvailIncomingPOList = new ObservableRangeCollection<AllocationManagerPONumberModel>();

            // Default action; InitActionType later writes the field directly instead of going
            // through the ActionType setter.
            _actionType = PointOfSaleProcessingActionType.Create;
        }

        #region Commands

        /// <inheritdoc />
        public DelegateCommand ShowPOListCommand => GetCommand(() => ShowPOListCommand, ShowPOList);

        /// <inheritdoc />
        public DelegateCommand ShowReservedPOListCommand => GetCommand(() => ShowReservedPOListCommand, ShowReservedPOList);

        /// <inheritdoc />
        public DelegateCommand ShowAvailIncomingPOListCommand => GetCommand(() => ShowAvailIncomingPOListCommand, ShowAvailIncomingPOList);

        /// <inheritdoc />
        public DelegateCommand ShowAvailIncomingPOListStatisticCommand => GetCommand(() => ShowAvailIncomingPOListStatisticCommand, ShowAvailIncomingPOListStatistic);

        /// <summary>
        /// Bound with the clicked PO row as its parameter; OpenDocument ignores a null row.
        /// </summary>
        public DelegateCommand OpenDocumentCommand => GetCommand<DelegateCommand, AllocationManagerPONumberModel>(() => OpenDocumentCommand, OpenDocument);

        /// <summary>
        /// Paged warehouse lookup; SearchWarehouses replaces the list on the first page and appends
        /// on later ones.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchWarehousesCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchWarehousesCommand, SearchWarehouses);

        #endregion

        #region Properties

        /// <inheritdoc />
        public bool DisableValidationWarehouse { get; set; }

        /// <inheritdoc />
        public PointOfSaleAllocationManagementViewModel ParentViewModel { get => _parentViewModel?.Target; set => _parentViewModel = new WeakReferenceEx<PointOfSaleAllocationManagementViewModel>(value); }

        /// <inheritdoc />
        public decimal QuantityFromOtherStores
        {
            get => _quantityFromOtherStores;
            set
            {
                _quantityFromOtherStores = value;
                RaisePropertyChanged(() => QuantityFromOtherStores);
            }
        }

        /// <inheritdoc />
        public ObservableCollection<WarehouseDto> Warehouses
        {
            get => _warehouses;
            set
            {
                _warehouses = value;
                RaisePropertyChanged(() => Warehouses);
            }
        }

        /// <inheritdoc />
        [RequiredRule(Order = 0, IsDisableValidationProperty = nameof(DisableValidationWarehouse))]
        public WarehouseDto SelectedWarehouse
        {
            get => _selectedWarehouse;
            set => SetProperty(() => SelectedWarehouse, ref _selectedWarehouse, value);
        }

        /// <inheritdoc />
        public bool AllQtyIsAvaliable
        {
            get => _allQtyIsAvaliable;
            set
            {
                _allQtyIsAvaliable = value;
                RaisePropertyChanged(() => AllQtyIsAvaliable);
            }
        }

        /// <inheritdoc />
        public SaleOrderAllocationManagementAllocationType AllocationType => Model.AllocationType;

        /// <inheritdoc />
        public PointOfSaleProcessingActionType ActionType { get => _actionType; set => SetProperty(() => ActionType, ref _actionType, value); }

        /// <inheritdoc />
        public bool CanChange
        {
            get => _canChange;
            set
            {
                _canChange = value;
                RaisePropertyChanged(() => CanChange);
            }
        }

        /// <inheritdoc />
        public SaleOrderItemModel ItemViewModel { get; set; }

        /// <inheritdoc />
        public OMS.Shared.Common.Enums.Item.ItemType ItemType => ItemViewModel.Item.Type;

        /// <inheritdoc />
        public long ItemId { get; set; }

        /// <inheritdoc />
        public bool HasInOtherStores
        {
            get => _hasInOtherStores;
            set
            {
                _hasInOtherStores = value;
                RaisePropertyChanged(() => HasInOtherStores);
            }
        }

        /// <inheritdoc />
        public bool SupportNotReserveFlow
        {
            get => _supportNotReserveFlow;
            set
            {
                _supportNotReserveFlow = value;
                RaisePropertyChanged(() => SupportNotReserveFlow);
            }
        }

        /// <inheritdoc />
        public string ItemName => Model.ItemName;

        /// <inheritdoc />
        public decimal? Ordered { get; set; }

        /// <inheritdoc />
        public bool HasQtyForReserving { get; set; }

        /// <inheritdoc />
        public bool ShowReserveIncomingPO { get => HasQtyForReserving || AllocationType == SaleOrderAllocationManagementAllocationType.SkipReserve; }

        /// <inheritdoc />
        public decimal ReservedInOtherStoresQty
        {
            get => _reservedInOtherStoresQty;
            set
            {
                _reservedInOtherStoresQty = value;
                RaisePropertyChanged(() => ReservedInOtherStoresQty);
            }
        }

        /// <inheritdoc />
        public ObservableRangeCollection<AllocationManagerPONumberModel> ReservedPOList
        {
            get => _reservedPOList;
            set
            {
                _reservedPOList = value;
                RaisePropertyChanged(() => ReservedPOList);
            }
        }

        /// <inheritdoc />
        public ObservableRangeCollection<AllocationManagerPONumberModel> POList
        {
            get => _poList;
            set
            {
                _poList = value;
                RaisePropertyChanged(() => POList);
            }
        }

        /// <inheritdoc />
        public ObservableRangeCollection<AllocationManagerPONumberModel> AvailIncomingPOList
        {
            get => _availIncomingPOList;
            set
            {
                _availIncomingPOList = value;
                RaisePropertyChanged(() => AvailIncomingPOList);
            }
        }

        /// <inheritdoc />
        public ObservableRangeCollection<SaleOrderAllocationManagementOtherWarehouseStockItemViewModel> OtherWarehouseStockItems
        {
            get => _otherWarehouseStockItems;
            set
            {
                _otherWarehouseStockItems = value;
                RaisePropertyChanged(() => OtherWarehouseStockItems);
            }
        }

        /// <inheritdoc />
        public ObservableCollection<WarehouseItemDto> AvailableWarehouses
        {
            get => _availableWarehouses;
            set
            {
                _availableWarehouses = value;
                RaisePropertyChanged(() => AvailableWarehouses);
            }
        }

        /// <inheritdoc />
        public decimal QuantityOnHand => Model.QuantityOnHand;

        /// <inheritdoc />
        public decimal DamagedQty => Model.DamagedQty;

        /// <inheritdoc />
        public decimal QuantityOnSaleOrder => Model.QuantityOnSaleOrder;

        /// <inheritdoc />
        public decimal QuantityAvailable => Model.QuantityAvailable;

        /// <inheritdoc />
        public decimal QuantityOnPurchaseOrders => Model.QuantityOnPurchaseOrders;

        /// <inheritdoc />
        public decimal QuantityReserved => Model.QuantityReserved;

        /// <inheritdoc />
        public decimal QuantityIncoming => Model.QuantityIncoming;

        /// <inheritdoc />
        public bool IsOpenPOListPopup
        {
            get => _isOpenPOListPopup;
            set
            {
                _isOpenPOListPopup = value;
                RaisePropertyChanged(() => IsOpenPOListPopup);
            }
        }

        /// <inheritdoc />
        public bool IsOpenReservedPOListPopup
        {
            get => _isOpenReservedPOListPopup;
            set
            {
                _isOpenReservedPOListPopup = value;
                RaisePropertyChanged(() => IsOpenReservedPOListPopup);
            }
        }

        /// <inheritdoc />
        public bool IsOpenAvailIncomingPOListPopup
        {
            get => _isOpenAvailIncomingPOListPopup;
            set
            {
                _isOpenAvailIncomingPOListPopup = value;
                RaisePropertyChanged(() => IsOpenAvailIncomingPOListPopup);
            }
        }

        /// <inheritdoc />
        public bool IsOpenAvailIncomingPOListStatisticPopup
        {
            get => _isOpenAvailIncomingPOListStatisticPopup;
            set
            {
                _isOpenAvailIncomingPOListStatisticPopup = value;
                RaisePropertyChanged(() => IsOpenAvailIncomingPOListStatisticPopup);
            }
        }

        /// <inheritdoc />
        public bool ShowReserveFromOtherStoresWarning
        {
            get => _showReserveFromOtherStoresWarning;
            set
            {
                _showReserveFromOtherStoresWarning = value;
                RaisePropertyChanged(() => ShowReserveFromOtherStoresWarning);
            }
        }

        /// <inheritdoc />
        public string UnitOfMeasureName => Model.UnitOfMeasureName;

        /// <inheritdoc />
        public bool IsNotProcessedOrder
        {
            get => _isNotProcessedOrder;
            set
            {
                _isNotProcessedOrder = value;
                RaisePropertyChanged(() => IsNotProcessedOrder);
            }
        }

        /// <inheritdoc />
        public bool IsDropShip
        {
            get => _isDropShip;
            set
            {
                _isDropShip = value;
                RaisePropertyChanged(() => IsDropShip);
            }
        }

        /// <inheritdoc />
        public bool RequestDelivery
        {
            get => _requestDelivery;
            set
            {
                _requestDelivery = value;
                RaisePropertyChanged(() => RequestDelivery);
            }
        }

        /// <inheritdoc />
        public decimal RemainingQty { get; set; }

        /// <summary>
        /// Reads ItemViewModel.Status without a null check, so ItemViewModel must be assigned
        /// before this is read.
        /// </summary>
        public bool IsShippedItem => ItemViewModel.Status == SaleOrderItemStatus.Shipped || ItemViewModel.Status == SaleOrderItemStatus.Delivered;

        #endregion

        #region Methods

        /// <summary>
        /// The reserve-from-other-stores warning short-circuits validation: while it is shown,
        /// Warning is returned and the base rules, including the SelectedWarehouse required rule,
        /// are not run.
        /// </summary>
        public override ValidationResult Validate()
        {
            if (ShowReserveFromOtherStoresWarning)
            {
                return ValidationResult.Warning;
            }

            return base.Validate();
        }

        /// <summary>
        /// Writes the new type to the model and starts UpdateByAllocationType without awaiting it,
        /// so this returns before any awaited default-warehouse lookup finishes and exceptions from
        /// that task are not observed here.
        /// </summary>
        public void UpdateAllocationType(SaleOrderAllocationManagementAllocationType allocationType)
        {
            Model.AllocationType = allocationType;
            _ = UpdateByAllocationType();
        }

        /// <summary>
        /// Sets the action type without the SetProperty path, raises ActionType's change with the
        /// extra flags, refreshes the parent, validates the warehouse against the current rule
        /// state, and then resets the allocation type.
        /// </summary>
        public void InitActionType(PointOfSaleProcessingActionType actionType)
        {
            _actionType = actionType;

            RaisePropertyChanged(() => ActionType, false, true);

            ParentViewModel?.RaiseCanExecuteChanged();
            Validate(() => SelectedWarehouse);
            // Example: AllQtyIsAvaliable true gives Full, false gives
            // AllocationReservesAndIncomingSkipReserve; neither is UpdateWarehouse, so
            // UpdateByAllocationType clears SelectedWarehouse and disables its required rule.
            UpdateAllocationType(AllQtyIsAvaliable
                ? SaleOrderAllocationManagementAllocationType.Full
                : SaleOrderAllocationManagementAllocationType.AllocationReservesAndIncomingSkipReserve
            );
        }

        /// <summary>
        /// Runs the base initialization first, then builds the other-store child view models and
        /// computes CanChange; it requires ParentViewModel and ItemViewModel to be set, since both
        /// are dereferenced without null checks.
        /// </summary>
        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            // Keeps IsInitialized false while the child view models are created and assigned, and
            // sets it back to true once they are in place.
            IsInitialized = false;

            var companySetting = await _companySettingsProvider.Get();

            // Company-level setting that decides whether the skip-reserve flow is offered.
            SupportNotReserveFlow = companySetting.SaleOrderSkipAllocation;

            if (Model.OtherStoresStockItems != null)
            {
                // True when at least one other store holds the whole ordered quantity. Example:
                // Ordered 5 with stores holding 3 and 7 gives true; if Ordered is null every
                // lifted comparison is false, so the result is false.
                HasInOtherStores =
                    Model.OtherStoresStockItems.Any(x => x.Qty >= Ordered);

                // Each stock entry gets its own child view model from the locator, with a back
                // reference to this line so the child can reach UpdateCounters and the shared
                // state.
                OtherWarehouseStockItems = new(
                    Model.OtherStoresStockItems
                        .Select(x =>
                        {
                            var viewModel = DependencyLocatorBase.Initialize<SaleOrderAllocationManagementOtherWarehouseStockItemViewModel>();
                            viewModel.Model = x;
                            viewModel.ParentViewModel = this;

                            return viewModel;
                        })
                );

                // The property pattern matches only a non-null collection with at least one entry.
                if (ItemViewModel.TransferRequestReservationInfo is { Count: > 0 })
                {
                    foreach (var qty in ItemViewModel.TransferRequestReservationInfo)
                    {
                        // Reservations are matched to children by warehouse id. A reservation for
                        // a warehouse missing from the stock list is dropped, and if a warehouse
                        // appears twice, the later entry's quantity wins.
                        var viewModel = OtherWarehouseStockItems.FirstOrDefault(x => x.Model.WarehouseId == qty.WarehouseId);

                        if (viewModel != null)
                        {
                            viewModel.ReservedQty = qty.Qty;
                        }
                    }
                }
            }

            IsInitialized = true;

            // True if any of these holds: the line may change quantity and is either new (no Id)
            // or the parent continues to the actions manager; the line is not processed; the line
            // is Ordered and not drop-ship; or the parent order is open. Example: a saved,
            // processed, Shipped line on a closed order, without continuing, gives false.
            CanChange = (((ParentViewModel.InputModel.ContinueToActionsManager || !ItemViewModel.Id.HasValue) && ItemViewModel.CanChangeQty) || !ItemViewModel.IsProcessed || (ItemViewModel.Status == SaleOrderItemStatus.Ordered && !IsDropShip)) || ParentViewModel.IsOpenSaleOrder;

            return true;
        }

        /// <summary>
        /// Toggle: a second press closes the popup; otherwise the other popups are closed and this
        /// one opens once its list is available.
        /// </summary>
        private async void ShowPOList()
        {
            if (IsOpenPOListPopup)
            {
                IsOpenPOListPopup = false;

                return;
            }

            IsOpenPOListPopup = false;
            IsOpenReservedPOListPopup = false;
            IsOpenAvailIncomingPOListPopup = false;


            // Fetches only when the cache is empty, so a fetch that returned nothing is repeated
            // on the next press.
            if (POList.Count == 0)
            {
                var warehouseIds = new List<long>();

                // When CheckOtherStores is off, the search is limited to the default allocation
                // warehouse and the order's warehouse, whichever are set; when it is on, an empty
                // id list is sent. If both ids are equal, the id is added twice.
                if (!ParentViewModel.InputModel.CheckOtherStores)
                {
                    if (ParentViewModel.InputModel.DefaultAllocationWarehouseId != null)
                    {
                        warehouseIds.Add(ParentViewModel.InputModel.DefaultAllocationWarehouseId.Value);
                    }

                    if (ParentViewModel.InputModel.WarehouseId != null)
                    {
                        warehouseIds.Add(ParentViewModel.InputModel.WarehouseId.Value);
                    }
                }

                // Falls back to item id 0 when the allocation model has no Id; the unit of measure
                // is passed only when the line has one.
                var poList = await _allocationManagerService.LoadPOList(
                    new LoadAllocationPoListFilter
                    {
                        ItemId = Model.Id ?? 0,
                        UnitOfMeasureId = ItemViewModel.UnitOfMeasure?.Id,
                        WarehouseIds = warehouseIds
                    }
                );
                // Clears before adding so the list holds only this response.
                POList.Clear();
                POList.AddRange(poList);

                // The popup opens only after the awaited load returns, and an exception from the
                // load escapes this async void handler.
                IsOpenPOListPopup = true;
            }
            else
            {
                IsOpenPOListPopup = true;
            }
        }

        /// <summary>
        /// Same toggle and lazy-load pattern as ShowPOList, but against the reserved-PO endpoint
        /// and its own cache.
        /// </summary>
        private async void ShowReservedPOList()
        {
            if (IsOpenReservedPOListPopup)
            {
                IsOpenReservedPOListPopup = false;

                return;
            }

            IsOpenPOListPopup = false;
            IsOpenReservedPOListPopup = false;
            IsOpenAvailIncomingPOListPopup = false;

            // An empty reserved list is fetched again on every open until the service returns
            // rows.
            if (ReservedPOList.Count == 0)
            {
                var warehouseIds = new List<long>();

                if (!ParentViewModel.InputModel.CheckOtherStores)
                {
                    if (ParentViewModel.InputModel.DefaultAllocationWarehouseId != null)
                    {
                        warehouseIds.Add(ParentViewModel.InputModel.DefaultAllocationWarehouseId.Value);
                    }

                    if (ParentViewModel.InputModel.WarehouseId != null)
                    {
                        warehouseIds.Add(ParentViewModel.InputModel.WarehouseId.Value);
                    }
                }

                // Uses the same item, unit-of-measure and warehouse filter as the other PO lists.
                var reservedPOList = await _allocationManagerService.LoadReservedPOList(
                    new LoadAllocationReservedPoListFilter
                    {
                        ItemId = Model.Id ?? 0,
                        UnitOfMeasureId = ItemViewModel.UnitOfMeasure?.Id,
                        WarehouseIds = warehouseIds,
                    }
                );
                ReservedPOList.Clear();
                ReservedPOList.AddRange(reservedPOList);

                IsOpenReservedPOListPopup = true;
            }
            else
            {
                IsOpenReservedPOListPopup = true;
            }
        }

        /// <summary>
        /// Same toggle pattern, but the request also carries the quantity to cover, so results
        /// depend on the line's quantity at the moment of the first successful load.
        /// </summary>
        private async void ShowAvailIncomingPOList()
        {
            if (IsOpenAvailIncomingPOListPopup)
            {
                IsOpenAvailIncomingPOListPopup = false;

                return;
            }

            IsOpenPOListPopup = false;
            IsOpenReservedPOListPopup = false;
            IsOpenAvailIncomingPOListPopup = false;

            if (AvailIncomingPOList.Count == 0)
            {
                // Uses the increased quantity when set, otherwise the sale-order quantity,
                // truncated toward zero by the int cast. Example: 2.7 becomes 2. A value outside
                // the int range makes the cast throw an OverflowException.
                var quantity = Model.IncreasedQty != null ? (int)(Model.IncreasedQty.Value) : (int)Model.QuantityOnSaleOrder;

                var warehouseIds = new List<long>();

                // Builds the same warehouse filter as ShowPOList.
                if (!ParentViewModel.InputModel.CheckOtherStores)
                {
                    if (ParentViewModel.InputModel.DefaultAllocationWarehouseId != null)
                    {
                        warehouseIds.Add(ParentViewModel.InputModel.DefaultAllocationWarehouseId.Value);
                    }

                    if (ParentViewModel.InputModel.WarehouseId != null)
                    {
                        warehouseIds.Add(ParentViewModel.InputModel.WarehouseId.Value);
                    }
                }

                var availIncomingPOList = await _allocationManagerService.LoadAvailIncomingPOList(
                    new LoadAllocationAvailIncomingPoListFilter
                    {
                        ItemId = Model.Id ?? 0,
                        UnitOfMeasureId = ItemViewModel.UnitOfMeasure?.Id,
                        WarehouseIds = warehouseIds,
                        Qty = quantity
                    }
                );

                // Refills the list that the statistic popup also reads.
                AvailIncomingPOList.Clear();
                AvailIncomingPOList.AddRange(availIncomingPOList);

                IsOpenAvailIncomingPOListPopup = true;
            }
            else
            {
                IsOpenAvailIncomingPOListPopup = true;
            }
        }

        /// <summary>
        /// Shares AvailIncomingPOList with ShowAvailIncomingPOList, so whichever of the two opens
        /// first fills the list, and the other shows it without a new request.
        /// </summary>
        private async void ShowAvailIncomingPOListStatistic()
        {
            if (IsOpenAvailIncomingPOListStatisticPopup)
            {
                IsOpenAvailIncomingPOListStatisticPopup = false;

                return;
            }

            IsOpenPOListPopup = false;
            IsOpenReservedPOListPopup = false;
            IsOpenAvailIncomingPOListStatisticPopup = false;

            if (AvailIncomingPOList.Count == 0)
            {
                // Same quantity rule as ShowAvailIncomingPOList: increased quantity first,
                // truncated to int.
                var quantity = Model.IncreasedQty != null ? (int)(Model.IncreasedQty.Value) : (int)Model.QuantityOnSaleOrder;

                var warehouseIds = new List<long>();

                if (!ParentViewModel.InputModel.CheckOtherStores)
                {
                    if (ParentViewModel.InputModel.DefaultAllocationWarehouseId != null)
                    {
                        warehouseIds.Add(ParentViewModel.InputModel.DefaultAllocationWarehouseId.Value);
                    }

                    if (ParentViewModel.InputModel.WarehouseId != null)
                    {
                        warehouseIds.Add(ParentViewModel.InputModel.WarehouseId.Value);
                    }
                }

                // Same request as ShowAvailIncomingPOList; only the popup flag that opens
                // afterwards differs.
                var availIncomingPOList = await _allocationManagerService.LoadAvailIncomingPOList(
                    new LoadAllocationAvailIncomingPoListFilter
                    {
                        ItemId = Model.Id ?? 0,
                        UnitOfMeasureId = ItemViewModel.UnitOfMeasure?.Id,
                        WarehouseIds = warehouseIds,
                        Qty = quantity
                    }
                );

                AvailIncomingPOList.Clear();
                AvailIncomingPOList.AddRange(availIncomingPOList);

                IsOpenAvailIncomingPOListStatisticPopup = true;
            }
            else
            {
                IsOpenAvailIncomingPOListStatisticPopup = true;
            }
        }

        /// <summary>
        /// Passes the selected PO id to the purchase-order dialog through the shared ViewParams
        /// under the InputParameter key.
        /// </summary>
        private void OpenDocument(AllocationManagerPONumberModel model)
        {
            if (model == null)
            {
                return;
            }

            // Puts the parent into its wait state around the dialog call; this needs a parent,
            // since ParentViewModel is dereferenced without a null check.
            ParentViewModel.Wait(true);
            ViewParams["InputParameter"] = model.Id;

            _navigationExplorer.ShowPurchaseOrderDialog(false);

            ParentViewModel.Wait(false);
        }

        /// <summary>
        /// Recomputes the total reserved from other stores and the mismatch warning, then asks the
        /// parent to refresh; it requires ParentViewModel to be set.
        /// </summary>
        public void UpdateCounters()
        {
            // Sums only children that have a reserved quantity. Example: children reserving 2,
            // none and 3 give 5; a null child collection gives zero.
            ReservedInOtherStoresQty = OtherWarehouseStockItems?.Where(x => x.ReservedQty != null).Sum(x => x.ReservedQty.Value) ?? decimal.Zero;

            // Only the reserve-from-other-stores type checks the total. Example: 6 on the sale
            // order against 5 reserved shows the warning, and Validate then returns Warning; for
            // every other type the warning is cleared.
            if (AllocationType == SaleOrderAllocationManagementAllocationType.ReserveFromOthersStores)
            {
                ShowReserveFromOtherStoresWarning = QuantityOnSaleOrder != ReservedInOtherStoresQty;
            }
            else
            {
                ShowReserveFromOtherStoresWarning = false;
            }

            ParentViewModel.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Chooses the warehouse for the current allocation type, sets the matching validation
        /// state, and then refreshes bindings, the parent and the counters in that order.
        /// </summary>
        private async Task UpdateByAllocationType()
        {
            if (AllocationType == SaleOrderAllocationManagementAllocationType.UpdateWarehouse)
            {
                // The item's own warehouse takes priority. If it has one, it is kept and no other
                // source is consulted.
                SelectedWarehouse = ItemViewModel.Warehouse;

                // Falls back to the parent's default delivery warehouse when the item has none.
                if (SelectedWarehouse == null && ParentViewModel?.InputModel?.DefaultDeliveryWarehouse != null)
                {
                    SelectedWarehouse = ParentViewModel?.InputModel?.DefaultDeliveryWarehouse;
                }
                else if (SelectedWarehouse == null)
                {
                    // Last fallback is the service's default allocation warehouse, which requires
                    // an await.
                    var defaultWarehouse = await _warehouseService.GetDefaultForAllocation();

                    // The type may have changed while the lookup was pending; the newer update
                    // has already set the state for it.
                    if (AllocationType != SaleOrderAllocationManagementAllocationType.UpdateWarehouse)
                    {
                        return;
                    }

                    SelectedWarehouse = defaultWarehouse;
                }

                // With a warehouse chosen, or still missing after all fallbacks, the required rule
                // is switched on so an empty selection fails validation.
                DisableValidationWarehouse = false;
            }
            else
            {
                // Any other type drops the warehouse and switches its rule off, so validation
                // cannot fail on it.
                SelectedWarehouse = null;
                DisableValidationWarehouse = true;
            }

            // Runs after the rule flag is set, so the result reflects the new on or off state.
            Validate(() => SelectedWarehouse);

            // AllocationType and ShowReserveIncomingPO are computed from the model and have no
            // setters that raise a change, so this refresh is what updates their bindings after
            // Model.AllocationType changes.
            RaisePropertiesChanged();
            ParentViewModel?.RaiseCanExecuteChanged();
            UpdateCounters();
        }

        /// <summary>
        /// Searches warehouses by the filter's name text and removes the order's own warehouse from
        /// each page before showing it.
        /// </summary>
        private async Task<bool> SearchWarehouses(SearchFilterModel filter)
        {
            var models = await _warehouseService.Search(filter.GetNameFilter());

            models = models
                .Where(x => x.Id != ParentViewModel.InputModel.WarehouseId)
                .ToList();

            // Skip 0 marks the first page and replaces the whole list; later pages are appended to
            // it.
            if (filter.Skip == 0)
            {
                Warehouses = new ObservableRangeCollection<WarehouseDto>(models);
            }
            else
            {
                Warehouses.AddRange(models);
            }

            // Reports whether this page added anything after the exclusion, so a page holding only
            // the order's warehouse returns false.
            return models.Any();
        }

        #endregion
    }
}
