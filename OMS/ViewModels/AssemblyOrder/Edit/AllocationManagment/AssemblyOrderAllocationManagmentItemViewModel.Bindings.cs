/*
 * Holds the bindable state of one assembly-order item row in allocation management: enable flags
 * for each allocation action, three purchase order lists shown in popups, and the fields of an
 * inventory adjustment form. Quantity and summary properties read and write straight through to
 * Model. Adjustment fields refresh can-execute state on this row and on ParentViewModel. The popup
 * loaders fetch their list once and reuse it while it is non-empty. CreateAdjustment validates the
 * row, posts the adjustment, then reloads the owning item's parent view model. ParentViewModel and
 * ItemViewModel must be assigned before these members run, because most paths dereference them
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.AssemblyOrder;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Models.Shared.Filter.InventoryLocation;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Orders.InventoryAdjustment;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.AssemblyOrder.Edit.AllocationManagment;

public partial class AssemblyOrderAllocationManagmentItemViewModel : EditViewModel<AssemblyOrderItemAllocationModel>
{
    #region Props, Collections

    /// <summary>
    /// Used only by OpenDocument to show the purchase order dialog.
    /// </summary>
    private readonly NavigationExplorer _navigationExplorer;
    /// <summary>
    /// Supplies the three purchase order lists shown in the popups.
    /// </summary>
    private readonly AllocationManagerService _allocationManagerService;
    /// <summary>
    /// Backs SearchLocations, which fills Locations for the adjustment form.
    /// </summary>
    private readonly InventoryLocationService _inventoryLocationService;
    /// <summary>
    /// Used only by CreateAdjustment to post the adjustment.
    /// </summary>
    private readonly InventoryAdjustmentService _inventoryAdjustmentService;

    /// <summary>
    /// A cache filled by ShowAvailIncomingPOList on first open; it is queried again only while it
    /// stays empty.
    /// </summary>
    private ObservableRangeCollection<AllocationManagerPONumberModel> _availIncomingPOList;
    /// <summary>
    /// Backing fields of the Can... properties below; this part only stores them and raises change
    /// notification.
    /// </summary>
    private bool _canChooseAction;
    private bool _canAllocateAvailableAndCreateNewPO;
    private bool _canAllocateAvailableAndReservePO;
    private bool _canAutoAllocate;
    private bool _canCreateNewPO;
    private bool _canReservePO;
    private bool _canSetNotReserved;
    private bool _canCreateAdjustment;
    /// <summary>
    /// At most one of the three popup flags is set by the Show... methods; each closes all three
    /// before opening its own.
    /// </summary>
    private bool _isOpenAvailIncomingPOListPopup;
    private bool _isOpenPOListPopup;
    private bool _isOpenReservedPOListPopup;
    /// <summary>
    /// A cache filled by ShowPOList; like the other two lists, it is reloaded only while empty.
    /// </summary>
    private ObservableRangeCollection<AllocationManagerPONumberModel> _poList;
    private ObservableRangeCollection<AllocationManagerPONumberModel> _reservedPOList;
    private bool _showErrorMessage;
    /// <summary>
    /// Adjustment form values; each is null until entered, and CreateAdjustment unwraps them with !
    /// after validation.
    /// </summary>
    private decimal? _adjustmentQty;
    private decimal? _adjustmentCost;
    private InventoryLocationDto _selectedAdjustmentLocation;
    private SyncAdjustmentQBType? _selectedSyncAdjustmentQBType;

    /// <summary>
    /// Item view model
    /// </summary>
    public AssemblyOrderItemViewModel ItemViewModel { get; set; }

    public bool IsOpenPOListPopup
    {
        get => _isOpenPOListPopup;
        set => SetProperty(() => IsOpenPOListPopup, ref _isOpenPOListPopup, value);
    }

    public bool IsOpenReservedPOListPopup
    {
        get => _isOpenReservedPOListPopup;
        set => SetProperty(() => IsOpenReservedPOListPopup, ref _isOpenReservedPOListPopup, value);
    }

    public bool IsOpenAvailIncomingPOListPopup
    {
        get => _isOpenAvailIncomingPOListPopup;
        set => SetProperty(() => IsOpenAvailIncomingPOListPopup, ref _isOpenAvailIncomingPOListPopup, value);
    }

    public ObservableRangeCollection<AllocationManagerPONumberModel> POList
    {
        get => _poList;
        set => SetProperty(() => POList, ref _poList, value);
    }

    public ObservableRangeCollection<AllocationManagerPONumberModel> ReservedPOList
    {
        get => _reservedPOList;
        set => SetProperty(() => ReservedPOList, ref _reservedPOList, value);
    }

    public ObservableRangeCollection<AllocationManagerPONumberModel> AvailIncomingPOList
    {
        get => _availIncomingPOList;
        set => SetProperty(() => AvailIncomingPOList, ref _availIncomingPOList, value);
    }

    /// <summary>
    /// Owning screen view model; the adjustment setters, QuantityAvailable, the loaders and
    /// CreateAdjustment use it without a null check.
    /// </summary>
    public AssemblyOrderAllocationManagmentViewModel ParentViewModel { get; set; }

    #region Model's

    public long? AssemblyOrderItemId
    {
        get => Model.AssemblyOrderItemId;
        set => SetProperty(() => AssemblyOrderItemId, () => Model.AssemblyOrderItemId, Model, value);
    }

    public string ItemName
    {
        get => Model.ItemName;
        set => SetProperty(() => ItemName, () => Model.ItemName, Model, value);
    }

    public AllocationType AllocationType
    {
        get => Model.AllocationType;
        set => SetProperty(() => AllocationType, () => Model.AllocationType, Model, value);
    }

    public string UnitOfMeasureName
    {
        get => Model.UnitOfMeasureName;
        set => SetProperty(() => UnitOfMeasureName, () => Model.UnitOfMeasureName, Model, value);
    }

    #endregion

    #region Can execute...

    public bool CanChooseAction
    {
        get => _canChooseAction;
        set => SetProperty(() => CanChooseAction, ref _canChooseAction, value);
    }

    public bool CanAutoAllocate
    {
        get => _canAutoAllocate;
        set => SetProperty(() => CanAutoAllocate, ref _canAutoAllocate, value);
    }

    public bool CanAllocateAvailableAndReservePO
    {
        get => _canAllocateAvailableAndReservePO;
        set => SetProperty(() => CanAllocateAvailableAndReservePO, ref _canAllocateAvailableAndReservePO, value);
    }

    public bool CanAllocateAvailableAndCreateNewPO
    {
        get => _canAllocateAvailableAndCreateNewPO;
        set => SetProperty(() => CanAllocateAvailableAndCreateNewPO, ref _canAllocateAvailableAndCreateNewPO, value);
    }

    public bool CanCreateNewPO
    {
        get => _canCreateNewPO;
        set => SetProperty(() => CanCreateNewPO, ref _canCreateNewPO, value);
    }

    public bool CanReservePO
    {
        get => _canReservePO;
        set => SetProperty(() => CanReservePO, ref _canReservePO, value);
    }

    public bool CanCreateAdjustment
    {
        get => _canCreateAdjustment;
        set => SetProperty(() => CanCreateAdjustment, ref _canCreateAdjustment, value);
    }

    public bool CanSetNotReserved
    {
        get => _canSetNotReserved;
        set => SetProperty(() => CanSetNotReserved, ref _canSetNotReserved, value);
    }

    #endregion

    #region Create adjustment

    /// <summary>
    /// A minimum of 0.001 makes 0 and negative quantities fail, while any positive amount such as
    /// 0.5 passes.
    /// </summary>
    [NumericMinValueRule(MinValue = 0.001, ErrorMessage = "Value should be more than 0.")]
    public decimal? AdjustmentQty
    {
        get => _adjustmentQty;
        set
        {
            // The follow-up steps run only when SetProperty reports a real change, so assigning
            // the same value does nothing more.
            if (SetProperty(() => AdjustmentQty, ref _adjustmentQty, value))
            {
                RaiseCanExecuteChanged();
                // The parent's commands depend on this row's adjustment state, so the parent is
                // told as well as this row.
                ParentViewModel.RaiseCanExecuteChanged();
                // The location and sync type rules are re-run here, so their error state is
                // refreshed together with the quantity.
                Validate(() => SelectedAdjustmentLocation);
                Validate(() => SelectedSyncAdjustmentQBType);
            }
        }
    }

    /// <summary>
    /// The required check is skipped whenever the property named DisableAdjustmentValidation says
    /// so; the same switch governs location and sync type.
    /// </summary>
    [RequiredRule(IsDisableValidationProperty = "DisableAdjustmentValidation")]
    public decimal? AdjustmentCost
    {
        get => _adjustmentCost;
        set
        {
            // Same refresh steps as AdjustmentQty: commands on both view models, then the two
            // dependent rules.
            if (SetProperty(() => AdjustmentCost, ref _adjustmentCost, value))
            {
                RaiseCanExecuteChanged();
                ParentViewModel.RaiseCanExecuteChanged();
                Validate(() => SelectedAdjustmentLocation);
                Validate(() => SelectedSyncAdjustmentQBType);
            }
        }
    }

    [RequiredRule(IsDisableValidationProperty = "DisableAdjustmentValidation")]
    public InventoryLocationDto SelectedAdjustmentLocation
    {
        get => _selectedAdjustmentLocation;
        set
        {
            // Changing the location only refreshes command state; no other rule is re-run from
            // here.
            if (SetProperty(() => SelectedAdjustmentLocation, ref _selectedAdjustmentLocation, value))
            {
                RaiseCanExecuteChanged();
                ParentViewModel.RaiseCanExecuteChanged();
            }
        }
    }

    [RequiredRule(IsDisableValidationProperty = "DisableAdjustmentValidation")]
    public SyncAdjustmentQBType? SelectedSyncAdjustmentQBType
    {
        get => _selectedSyncAdjustmentQBType;
        // Unlike the other adjustment fields, this setter raises no can-execute change.
        set => SetProperty(() => SelectedSyncAdjustmentQBType, ref _selectedSyncAdjustmentQBType, value);
    }

    #endregion

    /// <summary>
    /// Replaced on the first search page and appended to on later pages by SearchLocations.
    /// </summary>
    public ObservableRangeCollection<InventoryLocationDto> Locations
    {
        get => _locations;
        set => SetProperty(() => Locations, ref _locations, value);
    }

    private ObservableRangeCollection<InventoryLocationDto> _locations;

    public bool ShowErrorMessage
    {
        get => _showErrorMessage;
        set => SetProperty(() => ShowErrorMessage, ref _showErrorMessage, value);
    }

    public decimal QuantityOnHand
    {
        get => Model.QuantityOnHand;
        set => SetProperty(() => QuantityOnHand, () => Model.QuantityOnHand, Model, value);
    }

    public decimal QuantityOnAssemblyOrder
    {
        get => Model.QuantityOnAssemblyOrder;
        set => SetProperty(() => QuantityOnAssemblyOrder, () => Model.QuantityOnAssemblyOrder, Model, value);
    }

    public decimal? IncreasedQty
    {
        get => Model.IncreasedQty;
        set => SetProperty(() => IncreasedQty, () => Model.IncreasedQty, Model, value);
    }

    /// <summary>
    /// Besides storing the value, this setter can choose a default allocation type.
    /// </summary>
    public decimal QuantityAvailable
    {
        get => Model.QuantityAvailable;
        set
        {
            // The default is applied only when the value actually changed and the parent order is
            // not closed.
            if (SetProperty(() => QuantityAvailable, () => Model.QuantityAvailable, Model, value)
                && ParentViewModel.IsNotClosed)
            {
                // The getter already returns the new value here. Example: on-order quantity 10
                // with available set to 10 and type None switches to AutoAllocate. Available 9
                // keeps None, and any type other than None is left as is.
                if (QuantityAvailable == QuantityOnAssemblyOrder
                    && AllocationType == AllocationType.None)
                {
                    AllocationType = AllocationType.AutoAllocate;
                }
            }
        }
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

    #endregion

    #region Constructor

    /// <summary>
    /// The three PO lists start empty, so the Count == 0 checks in the Show... methods load each of
    /// them on first use.
    /// </summary>
    public AssemblyOrderAllocationManagmentItemViewModel(
        IValidationManager validationManager,
        ViewParams viewParams,
        NavigationExplorer navigationExplorer,
        Messenger messenger,
        AllocationManagerService allocationManagerService,
        NavigationManager navigationManager,
        InventoryLocationService inventoryLocationService,
        InventoryAdjustmentService inventoryAdjustmentService)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _allocationManagerService = allocationManagerService;
        _inventoryLocationService = inventoryLocationService;
        _inventoryAdjustmentService = inventoryAdjustmentService;
        _navigationExplorer = navigationExplorer;

        POList = new ObservableRangeCollection<AllocationManagerPONumberModel>();
        ReservedPOList = new ObservableRangeCollection<AllocationManagerPONumberModel>();
        AvailIncomingPOList = new ObservableRangeCollection<AllocationManagerPONumberModel>();
    }

    #endregion

    #region Methods

    /// <summary>
    /// Toggles the PO popup. If it is open, it is closed. Otherwise all popups are closed, the list
    /// is fetched when empty, and this popup is opened.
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

            // An empty server result leaves Count at 0, so the next open queries the server again
            // instead of showing a cached empty list.
            if (POList.Count == 0)
            {
                // The warehouse filter holds one id when the parent input model has a warehouse;
                // otherwise the list is sent empty.
                var warehouseIdList = new List<long>();
                if (ParentViewModel.InputModel?.WarehouseId != null)
                {
                    warehouseIdList.Add(ParentViewModel.InputModel.WarehouseId!.Value);
                }

                // Model.Id is sent as the item id, or 0 when it is null. The unit of measure is
                // null when none is selected on the item.
                var poList = await _allocationManagerService.LoadPOList(new LoadAllocationPoListFilter()
                {
                    ItemId = Model.Id ?? 0,
                    UnitOfMeasureId = ItemViewModel.SelectedUnitOfMeasure?.Id,
                    WarehouseIds = warehouseIdList
                });

                // Clear keeps the same collection instance bound to the view while its contents
                // are replaced.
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
    /// Same toggle-and-load flow as ShowPOList, but for reserved purchase orders.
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
                var warehouseIdList = new List<long>();
                if (ParentViewModel.InputModel?.WarehouseId != null)
                {
                    warehouseIdList.Add(ParentViewModel.InputModel.WarehouseId!.Value);
                }

                var reservedPOList = await _allocationManagerService.LoadReservedPOList(new LoadAllocationReservedPoListFilter()
                {
                    ItemId = Model.Id ?? 0,
                    UnitOfMeasureId = ItemViewModel.SelectedUnitOfMeasure?.Id,
                    WarehouseIds = warehouseIdList
                });

                ReservedPOList.Clear();
                ReservedPOList.AddRange(reservedPOList);

                IsOpenReservedPOListPopup = true;
            }
            else
            {
                IsOpenReservedPOListPopup = true;
            }
        }
    }

    /// <summary>
    /// Same toggle-and-load flow as ShowPOList, with the on-order quantity added to the filter.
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

            if (AvailIncomingPOList.Count == 0)
            {
                // The cast truncates the decimal quantity, so 7.9 on the assembly order is sent as
                // 7.
                var qtyOnAO = (int)Model.QuantityOnAssemblyOrder;
                var warehouseIdList = new List<long>();
                if (ParentViewModel.InputModel?.WarehouseId != null)
                {
                    warehouseIdList.Add(ParentViewModel.InputModel.WarehouseId!.Value);
                }

                var availIncomingPOList = await _allocationManagerService.LoadAvailIncomingPOList(new LoadAllocationAvailIncomingPoListFilter()
                {
                    ItemId = Model.Id ?? 0,
                    UnitOfMeasureId = ItemViewModel.SelectedUnitOfMeasure?.Id,
                    WarehouseIds = warehouseIdList,
                    Qty = qtyOnAO
                });

                AvailIncomingPOList.Clear();
                AvailIncomingPOList.AddRange(availIncomingPOList);

                IsOpenAvailIncomingPOListPopup = true;

            }
            else
            {
                IsOpenAvailIncomingPOListPopup = true;
            }
        }
    }

    /// <summary>
    /// A null selection is ignored. Otherwise the PO id is passed through
    /// ViewParams["InputParameter"] to the dialog opened next.
    /// </summary>
    private void OpenDocument(AllocationManagerPONumberModel model)
    {
        if (model == null)
        {
            return;
        }

        // The parent's wait indicator is turned on around the dialog call and turned off once it
        // returns.
        ParentViewModel.Wait(true);
        // This must be set before ShowPurchaseOrderDialog, which is the call that consumes it.
        ViewParams["InputParameter"] = model.Id;

        _navigationExplorer.ShowPurchaseOrderDialog(false);

        ParentViewModel.Wait(false);
    }


    #region SearchLocations

    /// <summary>
    /// Loads one page of locations matching filter.Search for the selected item, unit and parent
    /// warehouse. It returns true when the page had any rows, so the caller can stop paging on
    /// false.
    /// </summary>
    private async Task<bool> SearchLocations(SearchFilterModel filter)
    {
        // ParentViewModel.InputModel is dereferenced without ?, so it must be set; the item and
        // unit ids may be null.
        var orderLocations = await _inventoryLocationService.SearchForReceive(new InventoryReceiveLocationFilter()
        {
            Name = filter.Search,
            UnitOfMeasureId = ItemViewModel?.SelectedUnitOfMeasure?.Id,
            ItemId = ItemViewModel?.SelectedItem?.Id,
            WarehouseId = ParentViewModel.InputModel.WarehouseId,
            Skip = filter.Skip,
            Take = filter.Take
        });

        // Paging rule: with Take 20, Skip 0 replaces the collection with the first 20 rows, and
        // Skip 20 appends the next page to it.
        if (filter.Skip == 0)
        {
            Locations = new ObservableRangeCollection<InventoryLocationDto>(orderLocations);
        }
        else
        {
            Locations.AddRange(orderLocations);
        }

        return orderLocations.Any();
    }

    #endregion

    #region CreateAdjustment

    /// <summary>
    /// Runs every validation rule of the line; only a failed rule counts, a warning passes.
    /// </summary>
    private bool ValidateAll()
    {
        return Validate() != ValidationResult.Fail;
    }

    /// <summary>
    /// Validates first. Then it sends the adjustment, reports a failure, or reloads the item's
    /// parent data.
    /// </summary>
    private async void CreateAdjustment()
    {
        // A failed rule stops here before any service call. Warnings do not block.
        if (ValidateAll() != true)
        {
            return;
        }

        // Every value is unwrapped with !, so each one, including the item's selected unit of
        // measure, must be non-null at this point.
        var isSaved = await _inventoryAdjustmentService.CreateAdjustmentFromAssemblyOrder(new InventoryAdjustmentCreateFromAssemblyOrderModel()
        {
            AssemblyOrderId = AssemblyOrderItemId!.Value,
            UnitOfMeasureId = ItemViewModel.SelectedUnitOfMeasure!.Id!.Value,
            AdjustmentCost = AdjustmentCost!.Value,
            AdjustmentQty = AdjustmentQty!.Value,
            LocationId = SelectedAdjustmentLocation!.Id!.Value,
            SyncAdjustmentQBType = SelectedSyncAdjustmentQBType!.Value,
            ItemId = Model.ItemId
        });

        // On failure, the form keeps its values and no reload happens.
        if (!isSaved)
        {
            ParentViewModel.ShowErrorNotification("Adjustment error!", "Something went wrong while trying create adjustment.");
            return;
        }

        // The item's parent view model gets this screen's parameter and input model before
        // LoadModelAsync, so it reloads the same order.
        ItemViewModel!.ParentViewModel.InputParameter = ParentViewModel.InputParameter;
        ItemViewModel!.ParentViewModel.InputModel = ParentViewModel.InputModel;
        await ItemViewModel!.ParentViewModel.LoadModelAsync();

        // The call is not awaited, so the location refresh can still be running after this method
        // returns.
        ItemViewModel?.SetLocationsAsync();
        // The changes are cleared only after a successful save and reload, so a failed adjustment
        // leaves IsDataChanged untouched.
        ParentViewModel.IsDataChanged = false;
    }

    #endregion

    #endregion
}
