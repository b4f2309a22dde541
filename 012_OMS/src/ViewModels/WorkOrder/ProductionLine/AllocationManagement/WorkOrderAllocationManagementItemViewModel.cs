using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Remote.Services;
using OMS.Utils;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.WorkOrder;
using OMS.Remote;
using OMS.Remote.Services.Orders.InventoryAdjustment;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Extensions;
using OMS.ViewModels;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.ItemReceipt;
using OMS.ViewModels.TransferOrder;
using OMS.ViewModels.WorkOrder;
using OMS.ViewModels.Core.Validation;
using OMS.View.Core.Controls;
using OMS.View.Core.Controls.Dialog;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.WorkOrder.ProductionLine.AllocationManagement
{
    /// <summary>
    /// WorkOrderAllocationManagementItemViewModel
    /// </summary>
    public partial class WorkOrderAllocationManagementItemViewModel : EditViewModel<WorkOrderBillOfMaterialAllocationInfoDto>
    {
        private readonly AllocationManagerService _allocationManagerService;
        private readonly InventoryLocationService _inventoryLocationService;
        private readonly InventoryAdjustmentService _inventoryAdjustmentService;
        /// <summary>
        /// Weak reference so an allocation row does not keep the parent allocation screen alive;
        /// the getter yields null once the parent is gone.
        /// </summary>
        private WeakReferenceEx<WorkOrderAllocationManagementViewModel> _parentViewModel;
        private AllocationType _allocationType;
        private decimal _quantityAvailable;
        private bool _canChooseAction;
        private bool _canAutoAllocate;
        private bool _canAllocateAvailableAndReservePO;
        private bool _canAllocateAvailableAndCreateNewPO;
        private bool _canCreateNewPO;
        private bool _canReservePO;
        private bool _canSetNotReserved;
        private bool _isOpenAvailIncomingPOListPopup;
        private bool _isOpenPOListPopup;
        private bool _isOpenReservedPOListPopup;
        private ObservableRangeCollection<AllocationManagerPONumberModel> _poList;
        private ObservableRangeCollection<AllocationManagerPONumberModel> _reservedPOList;
        private ObservableRangeCollection<AllocationManagerPONumberModel> _availIncomingPOList;
        private bool _showErrorMessage;
        private bool _canCreateAdjustment;
        private decimal? _adjustmentQty;
        private decimal? _adjustmentCost;
        private InventoryLocationDto _selectedAdjustmentLocation;
        private SyncAdjustmentQBType? _selectedSyncAdjustmentQBType;
        private ObservableRangeCollection<InventoryLocationDto> _locations;

        public WorkOrderAllocationManagementItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger,
            AllocationManagerService allocationManagerService, InventoryLocationService inventoryLocationService, InventoryAdjustmentService inventoryAdjustmentService)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _allocationManagerService = allocationManagerService;
            _inventoryLocationService = inventoryLocationService;
            _inventoryAdjustmentService = inventoryAdjustmentService;
        }

        /// <summary>
        /// ShowPOListCommand
        /// </summary>
        public DelegateCommand ShowPOListCommand => GetCommand(() => ShowPOListCommand, ShowPOList);

        /// <summary>
        /// ShowReservedPOListCommand
        /// </summary>
        public DelegateCommand ShowReservedPOListCommand => GetCommand(() => ShowReservedPOListCommand, ShowReservedPOList);

        /// <summary>
        /// ShowAvailIncomingPOListCommand
        /// </summary>
        public DelegateCommand ShowAvailIncomingPOListCommand => GetCommand(() => ShowAvailIncomingPOListCommand, ShowAvailIncomingPOList);

        /// <summary>
        /// CreateAdjustmentCommand
        /// </summary>
        public SimpleAsyncDelegateCommand CreateAdjustmentCommand => GetAsyncCommand(() => CreateAdjustmentCommand, CreateAdjustment, CanCreateOrderAdjustment);

        /// <summary>
        /// SearchLocationsCommand.
        /// </summary>
        public AsyncDelegateCommand<SearchFilterModel> SearchLocationsCommand => GetAsyncCommand(() => SearchLocationsCommand, SearchLocations);

        /// <summary>
        /// ParentViewModel
        /// </summary>
        public WorkOrderAllocationManagementViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<WorkOrderAllocationManagementViewModel>(value);
        }

        /// <summary>
        /// ItemViewModel
        /// </summary>
        public WorkOrderBillOfMaterialViewModel ItemViewModel { get; set; }

        /// <summary>
        /// ItemName
        /// </summary>
        public string ItemName => Model.ItemName;

        /// <summary>
        /// AllocationType
        /// </summary>
        public AllocationType AllocationType { get => _allocationType; set => SetField(ref _allocationType, value); }

        /// <summary>
        /// QuantityAvailable
        /// </summary>
        public decimal QuantityAvailable { get => _quantityAvailable; set => SetField(ref _quantityAvailable, value); }

        /// <summary>
        /// QuantityOnHand.
        /// </summary>
        public decimal QuantityOnHand => Model.QuantityOnHand;

        /// <summary>
        /// QuantityOnWorkOrder
        /// </summary>
        public decimal QuantityOnWorkOrder => Model.QuantityOnWorkOrder;

        /// <summary>
        /// IncreasedQty
        /// </summary>
        public decimal? IncreasedQty => Model.IncreasedQty;

        /// <summary>
        /// QuantityOnPurchaseOrders
        /// </summary>
        public decimal QuantityOnPurchaseOrders => Model.QuantityOnPurchaseOrders;

        /// <summary>
        /// QuantityReserved
        /// </summary>
        public decimal QuantityReserved => Model.QuantityReserved;

        /// <summary>
        /// QuantityIncoming
        /// </summary>
        public decimal QuantityIncoming => Model.QuantityIncoming;

        /// <summary>
        /// SummaryOrdered.
        /// </summary>
        public decimal SummaryOrdered => Model.SummaryOrdered;

        /// <summary>
        /// SummaryAllocated.
        /// </summary>
        public decimal SummaryAllocated => Model.SummaryAllocated;

        /// <summary>
        /// SummaryExistingPO.
        /// </summary>
        public decimal SummaryExistingPO => Model.SummaryExistingPO;

        /// <summary>
        /// SummaryNewPO.
        /// </summary>
        public decimal SummaryNewPO => Model.SummaryNewPO;

        /// <summary>
        /// ShowErrorMessage
        /// </summary>
        public bool ShowErrorMessage { get => _showErrorMessage; set => SetField(ref _showErrorMessage, value); }

        /// <summary>
        /// CanChooseAction
        /// </summary>
        public bool CanChooseAction { get => _canChooseAction; set => SetField(ref _canChooseAction, value); }

        /// <summary>
        /// CanAutoAllocate
        /// </summary>
        public bool CanAutoAllocate { get => _canAutoAllocate; set => SetField(ref _canAutoAllocate, value); }

        /// <summary>
        /// CanAllocateAvailableAndReservePO
        /// </summary>
        public bool CanAllocateAvailableAndReservePO { get => _canAllocateAvailableAndReservePO; set => SetField(ref _canAllocateAvailableAndReservePO, value); }

        /// <summary>
        /// CanAllocateAvailableAndCreateNewPO
        /// </summary>
        public bool CanAllocateAvailableAndCreateNewPO { get => _canAllocateAvailableAndCreateNewPO; set => SetField(ref _canAllocateAvailableAndCreateNewPO, value); }

        /// <summary>
        /// CanCreateNewPO
        /// </summary>
        public bool CanCreateNewPO { get => _canCreateNewPO; set => SetField(ref _canCreateNewPO, value); }

        /// <summary>
        /// CanReservePO
        /// </summary>
        public bool CanReservePO { get => _canReservePO; set => SetField(ref _canReservePO, value); }

        /// <summary>
        /// CanSetNotReserved.
        /// </summary>
        public bool CanSetNotReserved { get => _canSetNotReserved; set => SetField(ref _canSetNotReserved, value); }

        /// <summary>
        /// IsOpenPOListPopup
        /// </summary>
        public bool IsOpenPOListPopup { get => _isOpenPOListPopup; set => SetField(ref _isOpenPOListPopup, value); }

        /// <summary>
        /// IsOpenReservedPOListPopup
        /// </summary>
        public bool IsOpenReservedPOListPopup { get => _isOpenReservedPOListPopup; set => SetField(ref _isOpenReservedPOListPopup, value); }

        /// <summary>
        /// IsOpenAvailIncomingPOListPopup
        /// </summary>
        public bool IsOpenAvailIncomingPOListPopup { get => _isOpenAvailIncomingPOListPopup; set => SetField(ref _isOpenAvailIncomingPOListPopup, value); }

        /// <summary>
        /// POList
        /// </summary>
        public ObservableRangeCollection<AllocationManagerPONumberModel> POList { get => _poList; }

        /// <summary>
        /// ReservedPOList
        /// </summary>
        public ObservableRangeCollection<AllocationManagerPONumberModel> ReservedPOList { get => _reservedPOList; }

        /// <summary>
        /// AvailIncomingPOList
        /// </summary>
        public ObservableRangeCollection<AllocationManagerPONumberModel> AvailIncomingPOList { get => _availIncomingPOList; }

        /// <summary>
        /// CanCreateAdjustment
        /// </summary>
        public bool CanCreateAdjustment { get => _canCreateAdjustment; set => SetField(ref _canCreateAdjustment, value); }

        /// <summary>
        /// DisableAdjustmentValidation
        /// </summary>
        public bool DisableAdjustmentValidation => CanCreateAdjustment ? !AdjustmentQty.HasValue : true;

        /// <summary>
        /// AdjustmentQty
        /// </summary>
        [NumericMinValueRule(MinValue = 0.001, ErrorMessage = "Value should be more than 0.")]
        public decimal? AdjustmentQty => _adjustmentQty;

        /// <summary>
        /// AdjustmentCost
        /// </summary>
        [RequiredRule(IsDisableValidationProperty = nameof(DisableAdjustmentValidation))]
        public decimal? AdjustmentCost => _adjustmentCost;

        /// <summary>
        /// SelectedAdjustmentLocation
        /// </summary>
        [RequiredRule(IsDisableValidationProperty = nameof(DisableAdjustmentValidation))]
        public InventoryLocationDto SelectedAdjustmentLocation => _selectedAdjustmentLocation;

        /// <summary>
        /// SelectedSyncAdjustmentQBType
        /// </summary>
        [RequiredRule(IsDisableValidationProperty = nameof(DisableAdjustmentValidation))]
        public SyncAdjustmentQBType? SelectedSyncAdjustmentQBType => _selectedSyncAdjustmentQBType;

        /// <summary>
        /// Locations
        /// </summary>
        public ObservableRangeCollection<InventoryLocationDto> Locations => _locations;

        /// <summary>
        /// CheckAvailableOnlyCreateNewPO.
        /// </summary>
        public void CheckAvailableOnlyCreateNewPO()
        {
            // Only ever moves the type to CreateOnlyNewPO; if the condition fails, the current
            // allocation type is left as it is.
            if (AvailableOnlyCreateNewPO())
            {
                AllocationType = AllocationType.CreateOnlyNewPO;
            }
        }

        /// <summary>
        /// InitializeStatus
        /// </summary>
        public void InitStatus()
        {
            // Generic items cannot be allocated or adjusted, so every action stays off and the
            // remaining flags keep their current values.
            if (Model.ItemType == ItemType.Generic)
            {
                AllocationType = AllocationType.None;
                CanChooseAction = false;
                CanCreateAdjustment = false;
                return;
            }

            // A line with nothing required on the work order offers no allocation action.
            if (QuantityOnWorkOrder == 0)
            {
                AllocationType = AllocationType.None;
                CanChooseAction = false;
                CanCreateAdjustment = false;
                return;
            }

            // Allocated is the default starting type; the branches below may narrow it further.
            CanChooseAction = false;
            AllocationType = AllocationType.Allocated;

            // ParentViewModel must be set before this runs, or it throws on null.
            if (ParentViewModel.IsNotClosed)
            {
                CanSetNotReserved = true;
                if (Model.ItemType == ItemType.NonInventory)
                {
                    // Non-inventory items have no stock, so the only option offered is a new
                    // purchase order.
                    AllocationType = AllocationType.CreateOnlyNewPO;
                    CanCreateNewPO = true;
                    return;
                }

                if (Model.ItemType.IsInventoryOrAssembly())
                {
                    CanCreateAdjustment = true;

                    if (Model.CanReserved)
                    {
                        CanReservePO = true;
                    }

                    // Without an increase, stock on hand plus what is already allocated must cover
                    // the work order quantity; with an increase, only the added amount must be on
                    // hand. Example: on hand 5, allocated 3, on work order 8 makes auto-allocate
                    // possible.
                    if (IncreasedQty == null ? QuantityOnHand + SummaryAllocated >= QuantityOnWorkOrder : IncreasedQty <= QuantityOnHand)
                    {
                        CanAutoAllocate = true;
                    }

                    if (Model.CanAllocateAndReserved)
                    {
                        CanAllocateAvailableAndReservePO = true;
                    }

                    // Flags lines whose reserved purchase order quantity can no longer be kept
                    // under either reserve option.
                    if (Model.QuantityReserved > 0 && !Model.CanReserved && !Model.CanAllocateAndReserved)
                    {
                        ShowErrorMessage = true;
                    }
                }
            }
            else
            {
                // For a closed parent, only the action matching the type already set stays
                // enabled. Because the type was set to Allocated above, only the first branch can
                // match here.
                CanCreateAdjustment = false;
                if (AllocationType == AllocationType.Allocated)
                {
                    CanAutoAllocate = true;
                    return;
                }

                if (AllocationType == AllocationType.AllocatedReservedPO)
                {
                    CanAllocateAvailableAndReservePO = true;
                    return;
                }

                if (AllocationType == AllocationType.AllocatedNewPO)
                {
                    CanAllocateAvailableAndCreateNewPO = true;
                    return;
                }

                if (AllocationType == AllocationType.CreateOnlyNewPO)
                {
                    CanCreateNewPO = true;
                    return;
                }

                if (AllocationType == AllocationType.CreateOnlyReservedPO)
                {
                    CanReservePO = true;
                    return;
                }
            }
        }

        private bool CanCreateOrderAdjustment()
        {
            // Cost and synchronisation type are left to validation; the command needs only a
            // quantity and a location.
            return AdjustmentQty != null && SelectedAdjustmentLocation != null;
        }

        private bool AvailableOnlyCreateNewPO()
        {
            // True only when creating a new purchase order is the sole enabled option and the
            // parent is still open; ParentViewModel must not be null.
            return !CanAutoAllocate && !CanAllocateAvailableAndReservePO && !CanAllocateAvailableAndCreateNewPO
                && CanCreateNewPO && !CanReservePO && ParentViewModel.IsNotClosed;
        }
    }
}
