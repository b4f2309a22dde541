/*
 * Backs one bill-of-material line in the work order allocation dialog. It mirrors the line's
 * quantity and summary figures from Model with change notification, and holds per-line action
 * flags and popup states. Three popups list purchase orders (all, reserved, available incoming);
 * each is loaded from the allocation manager service on first opening, filtered by item, unit of
 * measure and the parent's warehouse, and opening one closes the others. A separate form on the
 * line collects an inventory adjustment, validates it only when it is in use, posts it and has the
 * parent refresh. Several setters and the popup and search commands read ParentViewModel directly,
 * so it must be assigned first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter.PurchaseOrder;
using OMS.Models.Shared.Filter.InventoryLocation;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.WorkOrder;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.WorkOrder.ProductionLine.AllocationManagement;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Remote.Services;
using OMS.Remote.Services.Orders.InventoryAdjustment;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.InventoryLocation;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.WorkOrder.ProductionLine.AllocationManagement
{
    public partial class WorkOrderAllocationManagementItemViewModel : EditViewModel<WorkOrderBillOfMaterialAllocationInfoDto>
    {
        /// <summary>
        /// Loads the three purchase order lists shown in this line's popups.
        /// </summary>
        private readonly AllocationManagerService _allocationManagerService;

        /// <summary>
        /// Used by SearchLocations to page through locations that can receive this item.
        /// </summary>
        private readonly InventoryLocationService _inventoryLocationService;

        /// <summary>
        /// Posts the adjustment built in CreateAdjustment.
        /// </summary>
        private readonly InventoryAdjustmentService _inventoryAdjustmentService;

        /// <summary>
        /// The owning dialog, kept through a WeakReferenceEx rather than a direct field.
        /// </summary>
        private WeakReferenceEx<WorkOrderAllocationManagementViewModel> _parentViewModel;

        public WorkOrderAllocationManagementViewModel ParentViewModel
        {
            // Yields null until a parent has been assigned; each assignment replaces the wrapper
            // with a new one around the given value.
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<WorkOrderAllocationManagementViewModel>(value);
        }

        /// <summary>
        /// The bill-of-material line this row belongs to; it supplies the unit of measure, the
        /// selected item and the work order used in loads and adjustments.
        /// </summary>
        public WorkOrderBillOfMaterialViewModel ItemViewModel { get; set; }

        public string ItemName
        {
            get => Model.ItemName;
            set => SetProperty(() => ItemName, () => Model.ItemName, Model, value);
        }

        /// <summary>
        /// Kept in a field rather than on Model, so it is view state only.
        /// </summary>
        private AllocationType _allocationType;
        public AllocationType AllocationType
        {
            get => _allocationType;
            set => SetProperty(() => AllocationType, ref _allocationType, value);
        }

        private decimal _quantityAvailable;
        public decimal QuantityAvailable
        {
            get => _quantityAvailable;
            set
            {
                // Defaults the choice to Available when stock alone covers the line. For example,
                // with QuantityOnWorkOrder 10, setting QuantityAvailable to 10 on an open parent
                // with type None switches it to Available. Setting 8 leaves it None, and a type
                // the user already chose is never overwritten.
                if (SetProperty(() => QuantityAvailable, ref _quantityAvailable, value)
                    && ParentViewModel.IsNotClosed
                    && QuantityAvailable == Model.QuantityOnWorkOrder
                    && AllocationType == AllocationType.None)
                {
                    AllocationType = AllocationType.Available;
                }
            }
        }

        public decimal QuantityOnHand
        {
            get => Model.QuantityOnHand;
            set => SetProperty(() => QuantityOnHand, () => Model.QuantityOnHand, Model, value);
        }

        public decimal QuantityOnWorkOrder
        {
            get => Model.QuantityOnWorkOrder;
            set => SetProperty(() => QuantityOnWorkOrder, () => Model.QuantityOnWorkOrder, Model, value);
        }

        public decimal? IncreasedQty
        {
            get => Model.IncreasedQty;
            set => SetProperty(() => IncreasedQty, () => Model.IncreasedQty, Model, value);
        }

        public decimal QuantityOnPurchaseOrders
        {
            get => Model.QuantityOnPurchaseOrders;
            set => SetProperty(() => QuantityOnPurchaseOrders, () => Model.QuantityOnPurchaseOrders, Model, value);
        }

        public decimal QuantityReserved
        {
            get => Model.QuantityReserved;
            set => SetProperty(() => QuantityReserved, () => Model.QuantityReserved, Model, value);
        }

        public decimal QuantityIncoming
        {
            get => Model.QuantityIncoming;
            set => SetProperty(() => QuantityIncoming, () => Model.QuantityIncoming, Model, value);
        }

        public decimal SummaryOrdered
        {
            get => Model.SummaryOrdered;
            set => SetProperty(() => SummaryOrdered, () => Model.SummaryOrdered, Model, value);
        }

        public decimal SummaryAllocated
        {
            get => Model.SummaryAllocated;
            set => SetProperty(() => SummaryAllocated, () => Model.SummaryAllocated, Model, value);
        }

        public decimal SummaryExistingPO
        {
            get => Model.SummaryExistingPO;
            set => SetProperty(() => SummaryExistingPO, () => Model.SummaryExistingPO, Model, value);
        }

        public decimal SummaryNewPO
        {
            get => Model.SummaryNewPO;
            set => SetProperty(() => SummaryNewPO, () => Model.SummaryNewPO, Model, value);
        }

        /// <summary>
        /// The boolean fields below are plain view state that the view binds to; nothing in this
        /// file sets them.
        /// </summary>
        private bool _showErrorMessage;
        public bool ShowErrorMessage
        {
            get => _showErrorMessage;
            set => SetProperty(() => ShowErrorMessage, ref _showErrorMessage, value);
        }

        private bool _canChooseAction;
        public bool CanChooseAction
        {
            get => _canChooseAction;
            set => SetProperty(() => CanChooseAction, ref _canChooseAction, value);
        }

        private bool _canAutoAllocate;
        public bool CanAutoAllocate
        {
            get => _canAutoAllocate;
            set => SetProperty(() => CanAutoAllocate, ref _canAutoAllocate, value);
        }

        private bool _canAllocateAvailableAndReservePO;
        public bool CanAllocateAvailableAndReservePO
        {
            get => _canAllocateAvailableAndReservePO;
            set => SetProperty(() => CanAllocateAvailableAndReservePO, ref _canAllocateAvailableAndReservePO, value);
        }

        private bool _canAllocateAvailableAndCreateNewPO;
        public bool CanAllocateAvailableAndCreateNewPO
        {
            get => _canAllocateAvailableAndCreateNewPO;
            set => SetProperty(() => CanAllocateAvailableAndCreateNewPO, ref _canAllocateAvailableAndCreateNewPO, value);
        }

        private bool _canCreateNewPO;
        public bool CanCreateNewPO
        {
            get => _canCreateNewPO;
            set => SetProperty(() => CanCreateNewPO, ref _canCreateNewPO, value);
        }

        private bool _canReservePO;
        public bool CanReservePO
        {
            get => _canReservePO;
            set => SetProperty(() => CanReservePO, ref _canReservePO, value);
        }

        private bool _canSetNotReserved;
        public bool CanSetNotReserved
        {
            get => _canSetNotReserved;
            set => SetProperty(() => CanSetNotReserved, ref _canSetNotReserved, value);
        }

        private bool _isOpenPOListPopup;
        public bool IsOpenPOListPopup
        {
            get => _isOpenPOListPopup;
            set => SetProperty(() => IsOpenPOListPopup, ref _isOpenPOListPopup, value);
        }

        private bool _isOpenReservedPOListPopup;
        public bool IsOpenReservedPOListPopup
        {
            get => _isOpenReservedPOListPopup;
            set => SetProperty(() => IsOpenReservedPOListPopup, ref _isOpenReservedPOListPopup, value);
        }

        private bool _isOpenAvailIncomingPOListPopup;
        public bool IsOpenAvailIncomingPOListPopup
        {
            get => _isOpenAvailIncomingPOListPopup;
            set => SetProperty(() => IsOpenAvailIncomingPOListPopup, ref _isOpenAvailIncomingPOListPopup, value);
        }

        /// <summary>
        /// The popup lists double as caches: a non-empty list is shown again without another
        /// service call.
        /// </summary>
        private ObservableRangeCollection<AllocationManagerPONumberModel> _poList;
        public ObservableRangeCollection<AllocationManagerPONumberModel> POList
        {
            get => _poList;
            set => SetProperty(() => POList, ref _poList, value);
        }

        private ObservableRangeCollection<AllocationManagerPONumberModel> _reservedPOList;
        public ObservableRangeCollection<AllocationManagerPONumberModel> ReservedPOList
        {
            get => _reservedPOList;
            set => SetProperty(() => ReservedPOList, ref _reservedPOList, value);
        }

        private ObservableRangeCollection<AllocationManagerPONumberModel> _availIncomingPOList;
        public ObservableRangeCollection<AllocationManagerPONumberModel> AvailIncomingPOList
        {
            get => _availIncomingPOList;
            set => SetProperty(() => AvailIncomingPOList, ref _availIncomingPOList, value);
        }

        public WorkOrderAllocationManagementItemViewModel(IValidationManager validationManager,
                                                          ViewParams viewParams,
                                                          NavigationManager navigationManager,
                                                          Messenger messenger,
                                                          AllocationManagerService allocationManagerService,
                                                          InventoryLocationService inventoryLocationService,
                                                          InventoryAdjustmentService inventoryAdjustmentService
                                                          ) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _allocationManagerService = allocationManagerService;
            _inventoryLocationService = inventoryLocationService;
            _inventoryAdjustmentService = inventoryAdjustmentService;

            // The lists start empty, as the sale order's rows have them: a Count of zero marks them as not yet loaded.
            POList = new ObservableRangeCollection<AllocationManagerPONumberModel>();
            ReservedPOList = new ObservableRangeCollection<AllocationManagerPONumberModel>();
            AvailIncomingPOList = new ObservableRangeCollection<AllocationManagerPONumberModel>();
        }

        public DelegateCommand ShowPOListCommand =>
            GetCommand(() => ShowPOListCommand, ShowPOList);

        /// <summary>
        /// A toggle: a second invocation while this popup is open just closes it.
        /// </summary>
        async void ShowPOList()
        {
            if(IsOpenPOListPopup)
	        {
		        IsOpenPOListPopup = false;
		        return;
	        }

	        // Closing all three first keeps at most one PO popup open at a time.
	        IsOpenPOListPopup = false;
	        IsOpenReservedPOListPopup = false;
	        IsOpenAvailIncomingPOListPopup = false;

	        // Only an empty list triggers a load. A load that returned no rows therefore queries
	        // again on the next opening.
	        if(POList.Count == 0)
	        {
                // The filter takes a list of warehouses. With no warehouse on the parent's input
                // it is sent empty rather than null.
                List<long> wids = new List<long>();
                if (ParentViewModel.InputModel?.WarehouseId != null)
                {
                    wids.Add(ParentViewModel.InputModel.WarehouseId.Value);
                }

		        // Model.Id falls back to 0 when the line has no id yet.
		        IList<AllocationManagerPONumberModel> loadList = await _allocationManagerService.LoadPOList(new LoadAllocationPoListFilter
		        {
			        ItemId = Model.Id ?? 0L,
			        UnitOfMeasureId = ItemViewModel.UnitOfMeasure?.Id,
					WarehouseIds = wids
                });

		        // Cleared before adding so a second load could not duplicate rows.
		        POList.Clear();
		        POList.AddRange(loadList);

		        // The popup opens only after the await, so it never shows a half-filled list.
		        IsOpenPOListPopup = true;
	        }
	        else
	        {
		        IsOpenPOListPopup = true;
	        }
        }

        public DelegateCommand ShowReservedPOListCommand =>
            GetCommand(() => ShowReservedPOListCommand, ShowReservedPOList);

        /// <summary>
        /// Same toggle, close-others and load-once flow as ShowPOList, against the reserved PO
        /// list.
        /// </summary>
        async void ShowReservedPOList()
        {
            if(IsOpenReservedPOListPopup)
	        {
		        IsOpenReservedPOListPopup = false;
		        return;
	        }

	        IsOpenPOListPopup = false;
	        IsOpenReservedPOListPopup = false;
	        IsOpenAvailIncomingPOListPopup = false;

            if(ReservedPOList.Count == 0)
	        {
		        List<long> wids = new List<long>();
		        if(ParentViewModel.InputModel?.WarehouseId != null)
		        {
			        wids.Add(ParentViewModel.InputModel.WarehouseId.Value);
		        }

		        IList<AllocationManagerPONumberModel> loadList = await _allocationManagerService
			        .LoadReservedPOList(new LoadAllocationReservedPoListFilter
			        {
				        ItemId = Model.Id ?? 0L,
				        UnitOfMeasureId = ItemViewModel.UnitOfMeasure?.Id,
				        WarehouseIds = wids
			        });

		        ReservedPOList.Clear();
		        ReservedPOList.AddRange(loadList);

		        IsOpenReservedPOListPopup = true;
	        }
	        else
	        {
		        IsOpenReservedPOListPopup = true;
	        }
        }

        public DelegateCommand ShowAvailIncomingPOListCommand =>
            GetCommand(() => ShowAvailIncomingPOListCommand, ShowAvailIncomingPOList);

        /// <summary>
        /// Same toggle, close-others and load-once flow as ShowPOList, but the filter also carries
        /// the line's quantity.
        /// </summary>
        async void ShowAvailIncomingPOList()
        {
            if(IsOpenAvailIncomingPOListPopup)
	        {
		        IsOpenAvailIncomingPOListPopup = false;
		        return;
	        }

	        IsOpenPOListPopup = false;
	        IsOpenReservedPOListPopup = false;
	        IsOpenAvailIncomingPOListPopup = false;

            if(AvailIncomingPOList.Count == 0)
            {
                int qtyUoM;

                // The cast drops any fraction, so a work order quantity of 7.9 is sent as 7.
                qtyUoM = (int)Model.QuantityOnWorkOrder;


                List<long> wids = new List<long>();
                if (ParentViewModel.InputModel?.WarehouseId != null)
                {
                    wids.Add(ParentViewModel.InputModel.WarehouseId.Value);
                }

                IList<AllocationManagerPONumberModel> loadList = await _allocationManagerService.LoadAvailIncomingPOList(new LoadAllocationAvailIncomingPoListFilter
                {
                    ItemId = Model.Id ?? 0L,
                    UnitOfMeasureId = ItemViewModel.UnitOfMeasure?.Id,
                    WarehouseIds = wids,
                    Qty = qtyUoM
                });

                // The list is cached after this, so the quantity sent is the one from the first
                // opening only.
                AvailIncomingPOList.Clear();
                AvailIncomingPOList.AddRange(loadList);

                IsOpenAvailIncomingPOListPopup = true;
            }
            else
            {
                IsOpenAvailIncomingPOListPopup = true;
            }
        }

        /// <summary>
        /// Enabled only while CanCreateOrderAdjustment holds; the quantity and location setters
        /// raise CanExecuteChanged so the button tracks them.
        /// </summary>
        public SimpleAsyncDelegateCommand CreateAdjustmentCommand =>
            GetAsyncCommand(() => CreateAdjustmentCommand, CreateAdjustment, CanCreateOrderAdjustment);

        public AsyncDelegateCommand<SearchFilterModel> SearchLocationsCommand =>
            GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchLocationsCommand, SearchLocations);

        /// <summary>
        /// Returns whether the page had any rows, which lets the caller tell when further paging is
        /// pointless.
        /// </summary>
        private async Task<bool> SearchLocations(SearchFilterModel filter)
        {
            // Searches within the parent's warehouse for locations that can receive this line's
            // item in its unit of measure, one page at a time using Skip and Take.
            var result = await _inventoryLocationService.SearchForReceive(
                new InventoryReceiveLocationFilter()
                {
                    Name = filter.Search,
                    UnitOfMeasureId = ItemViewModel?.UnitOfMeasure?.Id,
                    ItemId = ItemViewModel?.SelectedItem?.Id,
                    WarehouseId = ParentViewModel.InputModel.WarehouseId,
                    Skip = filter.Skip,
                    Take = filter.Take
                });

            // A Skip of zero starts a new search and replaces the collection; later pages append
            // to the current one.
            if (filter.Skip == 0)
                Locations = new ObservableRangeCollection<InventoryLocationDto>(result);
            else
                Locations.AddRange(result);

            return result.Any();
        }

        /// <summary>
        /// Turns the adjustment form's validation on and off through DisableAdjustmentValidation.
        /// </summary>
        private bool _canCreateAdjustment;
        public bool CanCreateAdjustment
        {
            get => _canCreateAdjustment;
            set => SetProperty(() => CanCreateAdjustment, ref _canCreateAdjustment, value);
        }
        public bool DisableAdjustmentValidation
        {
            // Validation is off unless adjustments are allowed and a quantity has been entered.
            // With CanCreateAdjustment true and AdjustmentQty 5 it returns false, so cost,
            // location and QB type become required. Clearing the quantity switches those rules off
            // again.
            get
            {
                if (CanCreateAdjustment)
                    return !AdjustmentQty.HasValue;
                return true;
            }
        }

        /// <summary>
        /// Values below 0.001 fail validation, so zero or negative quantities are rejected.
        /// </summary>
        [NumericMinValueRule(ErrorMessage = "Value should be more than 0.", MinValue = 0.001)]
        public decimal? AdjustmentQty
        {
            get => _adjustmentQty;
            set
            {
                // Re-runs the location and QB type checks because their required rules depend on
                // DisableAdjustmentValidation, which reads this quantity. The parent's commands
                // are refreshed too, since its own state can depend on this line.
                if (SetProperty(() => AdjustmentQty, ref _adjustmentQty, value))
                {
                    RaiseCanExecuteChanged();
                    ParentViewModel.RaiseCanExecuteChanged();
                    Validate(() => SelectedAdjustmentLocation);
                    Validate(() => SelectedSyncAdjustmentQBType);
                }
            }
        }

        [RequiredRule(IsDisableValidationProperty = nameof(DisableAdjustmentValidation))]
        public decimal? AdjustmentCost
        {
            get => _adjustmentCost;
            set
            {
                // Changes also refresh both command sets and re-run the location and QB type
                // checks, so the form's errors stay current together.
                if (SetProperty(() => AdjustmentCost, ref _adjustmentCost, value))
                {
                    RaiseCanExecuteChanged();
                    ParentViewModel.RaiseCanExecuteChanged();
                    Validate(() => SelectedAdjustmentLocation);
                    Validate(() => SelectedSyncAdjustmentQBType);
                }
            }
        }
        [RequiredRule(IsDisableValidationProperty = nameof(DisableAdjustmentValidation))]
        public InventoryLocationDto SelectedAdjustmentLocation
        {
            get => _selectedAdjustmentLocation;
            set
            {
                // The location is one of the two inputs CanCreateOrderAdjustment checks, so both
                // this line's and the parent's commands are refreshed.
                if (SetProperty(() => SelectedAdjustmentLocation, ref _selectedAdjustmentLocation, value))
                {
                    RaiseCanExecuteChanged();
                    ParentViewModel.RaiseCanExecuteChanged();
                }
            }
        }

        [RequiredRule(IsDisableValidationProperty = nameof(DisableAdjustmentValidation))]
        public SyncAdjustmentQBType? SelectedSyncAdjustmentQBType
        {
            get => _selectedSyncAdjustmentQBType;
            set
            {
                // The change result is not used here: the QB type plays no part in any can-execute
                // check.
                SetProperty(() => SelectedSyncAdjustmentQBType, ref _selectedSyncAdjustmentQBType, value);
            }
        }

        private decimal? _adjustmentQty;
        private decimal? _adjustmentCost;
        private InventoryLocationDto _selectedAdjustmentLocation;
        private SyncAdjustmentQBType? _selectedSyncAdjustmentQBType;

        /// <summary>
        /// Null until the first search with Skip zero creates it.
        /// </summary>
        private ObservableRangeCollection<InventoryLocationDto> _locations;
        public ObservableRangeCollection<InventoryLocationDto> Locations
        {
            get => _locations;
            set => SetProperty(() => Locations, ref _locations, value);
        }

        /// <summary>
        /// Creates an inventory adjustment for this bill-of-material line's item from the entered
        /// quantity, cost, location and QB type, then clears the inputs and refreshes the
        /// allocation info of the dialog.
        /// </summary>
        private async Task CreateAdjustment()
        {
            // With no parent input there is no warehouse to post against, so it returns before the
            // busy indicator is shown.
            if (ParentViewModel?.InputModel == null)
            {
                return;
            }

            try
            {
                // The finally block clears the busy state even when building or posting the
                // adjustment throws.
                ParentViewModel.Wait(true);
                // The adjustment is tagged as added by this work order, taken from the
                // bill-of-material line's parent model, so it can be traced back to this dialog.
                var model = new OMS.Domain.Models.Item.InventoryAdjustment.CreateItemAdjustmentShortModel
                {
                    ItemId = ItemViewModel.Model.Item.Id.Value,
                    Qty = AdjustmentQty.Value,
                    Cost = AdjustmentCost,
                    Location = SelectedAdjustmentLocation,
                    UnitOfMeasureId = ItemViewModel.UnitOfMeasure?.Id,
                    WarehouseId = ParentViewModel.InputModel.WarehouseId,
                    SyncAdjustmentQBType = SelectedSyncAdjustmentQBType.Value,
                    AddedById = ItemViewModel.ParentViewModel?.Model?.Id,
                    AddedByType = BusinessObjectType.WorkOrder,
                    AddedByPanel = "Work Order Allocation Management"
                };

                // Inputs are reset only on success. A false result keeps them so the user can
                // retry, and the parent is not refreshed.
                if (await _inventoryAdjustmentService.CreateFromOrder(model))
                {
                    // The cost is left as entered, while quantity, location and QB type are
                    // cleared. Clearing the quantity also turns validation off again through
                    // DisableAdjustmentValidation.
                    AdjustmentQty = null;
                    SelectedAdjustmentLocation = null;
                    SelectedSyncAdjustmentQBType = null;

                    // Refreshes the dialog's allocation figures so the new stock shows in the
                    // quantities.
                    await ParentViewModel.RefreshAllocationInfo();
                }
            }
            finally
            {
                ParentViewModel.Wait(false);
            }
        }

        private bool CanCreateOrderAdjustment()
        {
            // Only quantity and location are needed for the command to be enabled.
            return AdjustmentQty.HasValue && SelectedAdjustmentLocation != null;
        }
    }
}
