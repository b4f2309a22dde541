using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Item;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Orders.InventoryAdjustment;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.AssemblyOrder;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using OrderAdjustmentModel = OMS.Models.Shared.InventoryAdjustment.InventoryOrderAdjustmentModel;
using POModel = OMS.Domain.Models.PurchaseOrders.AllocationManagerPONumberModel;

namespace OMS.ViewModels.AssemblyOrder.Edit.AllocationManagment
{
    /// <summary>
    /// One row of the allocation manager: exposes the quantities of a single component and works
    /// out which allocation actions the user may pick for it.
    /// </summary>
    public class AssemblyOrderAllocationManagmentItemViewModel : EditViewModel<OMS.Domain.Models.AssemblyOrder.AssemblyOrderItemAllocationModel>
    {
        #region Fields

        private readonly NavigationExplorer _navigationExplorer;
        private readonly AllocationManagerService _allocationManagerService;
        private readonly InventoryLocationService _inventoryLocationService;
        private readonly InventoryAdjustmentService _inventoryAdjustmentService;
        private ObservableRangeCollection<POModel> _availIncomingPOList;
        private bool _canChooseAction;
        private bool _canAllocateAvailableAndCreateNewPO;
        private bool _canAllocateAvailableAndReservePO;
        private bool _canAutoAllocate;
        private bool _canCreateNewPO;
        private bool _canReservePO;
        private bool _canSetNotReserved;
        private bool _canCreateAdjustment;
        private bool _isOpenAvailIncomingPOListPopup;
        private bool _isOpenPOListPopup;
        private bool _isOpenReservedPOListPopup;
        private ObservableRangeCollection<POModel> _poList;
        private ObservableRangeCollection<POModel> _reservedPOList;
        private bool _showErrorMessage;
        private decimal? _adjustmentQty;
        private decimal? _adjustmentCost;
        private InventoryLocationDto _selectedAdjustmentLocation;
        private SyncAdjustmentQBType? _selectedSyncAdjustmentQBType;
        private ObservableRangeCollection<InventoryLocationDto> _locations;

        #endregion

        #region Constructors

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
            // The three lists are created once and only cleared and refilled afterwards, so
            // bindings to them stay attached.
            this.POList = new ObservableRangeCollection<POModel>();
            this.ReservedPOList = new ObservableRangeCollection<POModel>();
            this.AvailIncomingPOList = new ObservableRangeCollection<POModel>();
        }

        #endregion

        #region Commands

        public DelegateCommand ShowPOListCommand
        {
            get
            {
                return this.GetCommand(() => this.ShowPOListCommand, this.ShowPOList);
            }
        }

        public DelegateCommand ShowReservedPOListCommand
        {
            get
            {
                return this.GetCommand(() => this.ShowReservedPOListCommand, this.ShowReservedPOList);
            }
        }

        public DelegateCommand ShowAvailIncomingPOListCommand
        {
            get
            {
                return this.GetCommand(() => this.ShowAvailIncomingPOListCommand, this.ShowAvailIncomingPOList);
            }
        }

        public DelegateCommand OpenDocumentCommand
        {
            get
            {
                return this.GetCommand<DelegateCommand, POModel>(() => this.OpenDocumentCommand, this.OpenDocument);
            }
        }

        public AsyncDelegateCommand<Domain.Models.Filter.SearchFilterModel> SearchLocationsCommand
        {
            get
            {
                return this.GetAsyncCommand<AsyncDelegateCommand<Domain.Models.Filter.SearchFilterModel>, Domain.Models.Filter.SearchFilterModel>(() => this.SearchLocationsCommand, this.SearchLocations);
            }
        }

        public DelegateCommand CreateAdjustmentCommand
        {
            get
            {
                return this.GetCommand(() => this.CreateAdjustmentCommand, this.CreateAdjustment, this.CanCreateOrderAdjustment);
            }
        }

        #endregion

        #region Properties

        public AssemblyOrderItemViewModel ItemViewModel { get; set; }

        public bool IsOpenPOListPopup
        {
            get
            {
                return _isOpenPOListPopup;
            }
        }

        public bool IsOpenReservedPOListPopup
        {
            get
            {
                return _isOpenReservedPOListPopup;
            }
        }

        public bool IsOpenAvailIncomingPOListPopup
        {
            get
            {
                return _isOpenAvailIncomingPOListPopup;
            }
        }

        public ObservableRangeCollection<POModel> POList
        {
            get
            {
                return this._poList;
            }
            set
            {
                this._poList = value;
            }
        }

        public ObservableRangeCollection<POModel> ReservedPOList
        {
            get
            {
                return this._reservedPOList;
            }
            set
            {
                this._reservedPOList = value;
            }
        }

        public ObservableRangeCollection<POModel> AvailIncomingPOList
        {
            get
            {
                return this._availIncomingPOList;
            }
            set
            {
                this._availIncomingPOList = value;
            }
        }

        public AssemblyOrderAllocationManagmentViewModel ParentViewModel { get; set; }

        public long? AssemblyOrderItemId
        {
            get
            {
                return this.Model.AssemblyOrderItemId;
            }
        }

        public string ItemName
        {
            get
            {
                return this.Model.ItemName;
            }
        }

        public AllocationType AllocationType
        {
            get
            {
                return this.Model.AllocationType;
            }
            set
            {
                this.Model.AllocationType = value;
            }
        }

        public string UnitOfMeasureName
        {
            get
            {
                return this.Model.UnitOfMeasureName;
            }
        }

        public bool CanChooseAction
        {
            get
            {
                return _canChooseAction;
            }
            set
            {
                _canChooseAction = value;
            }
        }

        public bool CanAutoAllocate
        {
            get
            {
                return _canAutoAllocate;
            }
            set
            {
                _canAutoAllocate = value;
            }
        }

        public bool CanAllocateAvailableAndReservePO
        {
            get
            {
                return _canAllocateAvailableAndReservePO;
            }
            set
            {
                _canAllocateAvailableAndReservePO = value;
            }
        }

        public bool CanAllocateAvailableAndCreateNewPO
        {
            get
            {
                return _canAllocateAvailableAndCreateNewPO;
            }
            set
            {
                _canAllocateAvailableAndCreateNewPO = value;
            }
        }

        public bool CanCreateNewPO
        {
            get
            {
                return _canCreateNewPO;
            }
            set
            {
                _canCreateNewPO = value;
            }
        }

        public bool CanReservePO
        {
            get
            {
                return _canReservePO;
            }
            set
            {
                _canReservePO = value;
            }
        }

        public bool CanCreateAdjustment
        {
            get
            {
                return _canCreateAdjustment;
            }
            set
            {
                _canCreateAdjustment = value;
            }
        }

        public bool CanSetNotReserved
        {
            get
            {
                return _canSetNotReserved;
            }
            set
            {
                _canSetNotReserved = value;
            }
        }

        /// <summary>
        /// Adjustment fields are validated only when adjustments are allowed and a quantity has
        /// been typed; leaving the quantity empty switches off the required checks on cost,
        /// location and sync type.
        /// </summary>
        public bool DisableAdjustmentValidation
        {
            get
            {
                return !this.CanCreateAdjustment ? true : !this.AdjustmentQty.HasValue;
            }
        }

        /// <summary>
        /// 0.001 is the smallest accepted quantity, so zero and negative adjustments fail
        /// validation.
        /// </summary>
        [NumericMinValueRule(MinValue = 0.001, ErrorMessage = "Value should be more than 0.")]
        public decimal? AdjustmentQty
        {
            get
            {
                return _adjustmentQty;
            }
        }

        [RequiredRule(IsDisableValidationProperty = nameof(DisableAdjustmentValidation))]
        public decimal? AdjustmentCost
        {
            get
            {
                return _adjustmentCost;
            }
        }

        [RequiredRule(IsDisableValidationProperty = nameof(DisableAdjustmentValidation))]
        public InventoryLocationDto SelectedAdjustmentLocation
        {
            get
            {
                return _selectedAdjustmentLocation;
            }
        }

        [RequiredRule(IsDisableValidationProperty = nameof(DisableAdjustmentValidation))]
        public SyncAdjustmentQBType? SelectedSyncAdjustmentQBType
        {
            get
            {
                return _selectedSyncAdjustmentQBType;
            }
        }

        public ObservableRangeCollection<InventoryLocationDto> Locations
        {
            get
            {
                return this._locations;
            }
        }

        public bool ShowErrorMessage
        {
            get
            {
                return _showErrorMessage;
            }
            set
            {
                _showErrorMessage = value;
            }
        }

        public decimal QuantityOnHand
        {
            get
            {
                return this.Model.QuantityOnHand;
            }
        }

        public decimal QuantityOnAssemblyOrder
        {
            get
            {
                return this.Model.QuantityOnAssemblyOrder;
            }
        }

        public decimal? IncreasedQty
        {
            get
            {
                return this.Model.IncreasedQty;
            }
        }

        public decimal QuantityAvailable
        {
            get
            {
                return this.Model.QuantityAvailable;
            }
        }

        public decimal QuantityOnPurchaseOrders
        {
            get
            {
                return this.Model.QuantityOnPurchaseOrders;
            }
        }

        public decimal QuantityReserved
        {
            get
            {
                return this.Model.QuantityReserved;
            }
        }

        public decimal QuantityIncoming
        {
            get
            {
                return this.Model.QuantityIncoming;
            }
        }

        public decimal SummaryOrdered
        {
            get
            {
                return this.Model.SummaryOrdered;
            }
        }

        public decimal SummaryAllocated
        {
            get
            {
                return this.Model.SummaryAllocated;
            }
        }

        public decimal SummaryExistingPO
        {
            get
            {
                return this.Model.SummaryExistingPO;
            }
        }

        public decimal SummaryNewPO
        {
            get
            {
                return this.Model.SummaryNewPO;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Call after InitStatus: it reads the Can* flags that InitStatus sets and forces
        /// CreateNewPO when that is the only action left.
        /// </summary>
        public void CheckAvaliableOnlyCreateNewPO()
        {
            if (this.AvaliableOnlyCreateNewPO())
            {
                this.AllocationType = AllocationType.CreateNewPO;
            }
        }

        /// <summary>
        /// Flags are only ever set to true here, never reset, so this is meant to run once on a
        /// freshly built row. Order of checks matters: services and zero-quantity lines return
        /// early with no action and no adjustment.
        /// </summary>
        public void InitStatus()
        {
            if (this.Model.ItemType == ItemType.Service)
            {
                this.AllocationType = AllocationType.Undefined;
                this.CanChooseAction = false;
                this.CanCreateAdjustment = false;

                return;
            }

            if (this.QuantityOnAssemblyOrder == decimal.Zero)
            {
                this.AllocationType = AllocationType.Undefined;
                this.CanChooseAction = false;
                this.CanCreateAdjustment = false;

                return;
            }

            this.CanChooseAction = true;
            // On an open order the flags come from stock figures; on a closed order only the
            // already chosen allocation type stays enabled.
            if (this.ParentViewModel.IsNotClosed)
            {
                this.CanSetNotReserved = true;
                // Non-inventory items cannot be allocated from stock, so new PO is both the only
                // option and the preset choice.
                if (this.Model.ItemType == ItemType.NonInventory)
                {
                    this.AllocationType = AllocationType.CreateNewPO;
                    this.CanCreateNewPO = true;
                    return;
                }

                this.CanCreateNewPO = true;
                if (this.Model.ItemType.IsInventoryOrAssembly())
                {
                    this.CanCreateAdjustment = true;
                    if (this.Model.CanReserved)
                    {
                        this.CanReservePO = true;
                    }

                    // With no increase, auto allocation needs on-hand plus already allocated to
                    // cover the whole order line, e.g. 6 on hand + 4 allocated covers 10 ordered.
                    // With an increase, only the increased quantity must fit on hand.
                    if (this.IncreasedQty == null ? this.QuantityOnHand + this.SummaryAllocated >= this.QuantityOnAssemblyOrder : this.IncreasedQty <= this.QuantityOnHand)
                    {
                        this.CanAutoAllocate = true;
                    }

                    if (this.Model.CanAllocateAndReserved)
                    {
                        this.CanAllocateAvailableAndReservePO = true;
                    }

                    // Reserved quantity exists but neither reserve action is allowed, so the row
                    // shows an error instead of silently hiding the reservation.
                    if (this.Model.QuantityReserved > decimal.Zero && !this.Model.CanReserved && !this.Model.CanAllocateAndReserved)
                    {
                        this.ShowErrorMessage = true;
                    }

                    if (!this.CanAutoAllocate)
                    {
                        // Partial allocation with a new PO for the rest is offered only when some
                        // stock exists (or, with an increase, when it exceeds on hand) and full
                        // auto allocation is not possible.
                        if (this.IncreasedQty == null ? this.QuantityOnHand + this.SummaryAllocated > decimal.Zero : this.IncreasedQty > this.QuantityOnHand)
                        {
                            this.CanAllocateAvailableAndCreateNewPO = true;
                            return;
                        }

                    }
                }
            }
            else
            {
                // Closed orders never allow adjustments, whatever the stock figures are.
                this.CanCreateAdjustment = false;
                if (this.AllocationType == AllocationType.AutoAllocate)
                {
                    this.CanAutoAllocate = true;
                    return;
                }

                if (this.AllocationType == AllocationType.AllocateAndReservePO)
                {
                    this.CanAllocateAvailableAndReservePO = true;
                    return;
                }

                if (this.AllocationType == AllocationType.AllocateAndCreateNewPO)
                {
                    this.CanAllocateAvailableAndCreateNewPO = true;
                    return;
                }

                if (this.AllocationType == AllocationType.CreateNewPO)
                {
                    this.CanCreateNewPO = true;
                    return;
                }

                if (this.AllocationType == AllocationType.ReservePO)
                {
                    this.CanReservePO = true;
                    return;
                }
            }
        }

        /// <summary>
        /// True when creating a new PO is the only enabled action on an open order.
        /// </summary>
        private bool AvaliableOnlyCreateNewPO()
        {
            return !this.CanAutoAllocate && !this.CanAllocateAvailableAndReservePO && !this.CanAllocateAvailableAndCreateNewPO && this.CanCreateNewPO && !this.CanReservePO && this.ParentViewModel.IsNotClosed;
        }

        /// <summary>
        /// async void because it runs from a command; the popup flag is raised only through the
        /// final property-change notification, after the list has been refilled.
        /// </summary>
        private async void ShowPOList()
        {
            this._isOpenPOListPopup = true;
            // The last argument selects reserved purchase orders (true) or all related ones
            // (false); the order-type argument chooses assembly/purchase orders versus available
            // incoming ones.
            var items = await this._allocationManagerService.GetPONumberIDBasedOnAssemblyOrderItem(this.Model.AssemblyOrderId, this.Model.ItemId, this.Model.AssemblyOrderItemId, POOrderTypeViewModel.AssemblyOrPurchaseOrder, false);
            _poList.Clear();
            _poList.AddRange(items);
            _isOpenPOListPopup = false;
            this.RaisePropertiesChanged(nameof(IsOpenPOListPopup), nameof(POList));
        }

        private async void ShowReservedPOList()
        {
            _isOpenReservedPOListPopup = true;
            var items = await _allocationManagerService.GetPONumberIDBasedOnAssemblyOrderItem(Model.AssemblyOrderId, Model.ItemId, Model.AssemblyOrderItemId, POOrderTypeViewModel.AssemblyOrPurchaseOrder, true);
            _reservedPOList.Clear();
            _reservedPOList.AddRange(items);
            _isOpenReservedPOListPopup = false;
            RaisePropertiesChanged(nameof(IsOpenReservedPOListPopup), nameof(ReservedPOList));
        }

        private async void ShowAvailIncomingPOList()
        {
            _isOpenAvailIncomingPOListPopup = true;
            var items = await _allocationManagerService.GetPONumberIDBasedOnAssemblyOrderItem(Model.AssemblyOrderId, Model.ItemId, Model.AssemblyOrderItemId, POOrderTypeViewModel.Available, false);
            _availIncomingPOList.Clear();
            _availIncomingPOList.AddRange(items);
            _isOpenAvailIncomingPOListPopup = false;
            RaisePropertiesChanged(nameof(IsOpenAvailIncomingPOListPopup), nameof(AvailIncomingPOList));
        }

        private void OpenDocument(POModel model)
        {
            // A null argument comes from a command fired with no row selected and is ignored.
            if (model == null)
            {
                return;
            }

            this.ParentViewModel.Wait(true);
            // The dialog reads the purchase order id from the shared view parameters, so it must
            // be set before the dialog is shown.
            this.ViewParams["InputParameter"] = model.Id;
            this._navigationExplorer.ShowPurchaseOrderDialog();
            this.ParentViewModel.Wait(false);
        }

        /// <summary>
        /// Found locations are appended to the existing list without clearing it, so repeated
        /// searches add up.
        /// </summary>
        private async Task<bool> SearchLocations(Domain.Models.Filter.SearchFilterModel filter)
        {
            var locations = await this._inventoryLocationService.GetInventoryLocationByWarehouseIdAndSearchFilter(this.ParentViewModel.AssemblyOrderWarehouseId, filter.SearchString);

            this._locations.AddRange(locations);

            return true;
        }

        /// <summary>
        /// Builds a new inventory adjustment for this item and lets the user save it as draft,
        /// create and complete, or cancel. Every exit path must release the parent wait state.
        /// </summary>
        private async void CreateAdjustment()
        {
            this.ParentViewModel.Wait(true);

            var item_id = this.Model.ItemId;
            // Missing quantity or cost fall back to 0 here; the command's can-execute check
            // already requires a quantity and a location.
            var adjustmentQty = this.AdjustmentQty ?? 0;
            var selectedAdjustmentLocationId = this.SelectedAdjustmentLocation != null ? this.SelectedAdjustmentLocation.Id : (long?)null;
            var cost = this.AdjustmentCost ?? 0;
            var syncAdjustmentQBType = SelectedSyncAdjustmentQBType;

            var model = new OrderAdjustmentModel();
            model.IsNew = true;
            model.ItemId = item_id;
            model.ItemQty = adjustmentQty;
            // Current and new unit cost are set to the same value, so the adjustment changes
            // quantity only, not cost.
            model.CurrentUnitCost = cost;
            model.NewUnitCost = cost;
            model.WarehouseId = this.ParentViewModel.AssemblyOrderWarehouseId;
            model.RenewalLocationId = selectedAdjustmentLocationId;
            model.SyncAdjustmentQBType = syncAdjustmentQBType;

            MireDex.Client.Utils.ViewParams viewParams = new MireDex.Client.Utils.ViewParams();
            viewParams.AddRange(new[]
                {
                    new KeyValuePair<string, object>("AdjustmentTypeVM", OMS.Shared.Common.Enums.Order.OrderAdjustmentType.InventoryAdjustmentModel),
                    new KeyValuePair<string, object>("Document", model),
                    new KeyValuePair<string, object>("Completed", false)
                });

            var availableActions = new MessageDialogServiceAction[]
                    {
                        new MessageDialogServiceAction
                        {
                            IsClose = true,
                            Content = LabelNames.CreateSaveDraft
                        },
                        new MessageDialogServiceAction
                        {
                            IsClose = true,
                            Content = LabelNames.CreateAndComplete,
                            IsCommandDefault = true
                        },
                        new MessageDialogServiceAction
                        {
                            IsClose = true,
                            Content = LabelNames.Cancel,
                            IsCommandCancel = true
                        }
                    };
            var messageResult = this._okCancelMessageBox.ShowDialog(null, System.Windows.WindowStartupLocation.CenterOwner, OMS.Shared.Resources.ResourceInstance.GetMessageString("Create_/_Create_And_Complete_/_Cancel"), OMS.Shared.Resources.ResourceInstance.GetLabelString("CreateAdjustment"), availableActions);

            if (messageResult == MessageDialogServiceResult.ButtonCreate)
            {
                // Create and complete differs from draft only by this flag, which the detail
                // window reads.
                viewParams["Completed"] = true;
                if (await this._navigationExplorer.ShowInventoryAdjustmentDetailWindow(viewParams, this) == false)
                {
                    this.ParentViewModel.Wait(false);

                    return;
                }
            }
            else if (messageResult == MessageDialogServiceResult.ButtonCreateDraft)
            {
                if (await this._navigationExplorer.ShowInventoryAdjustmentDetailWindow(viewParams, this) == false)
                {
                    this.ParentViewModel.Wait(false);

                    return;
                }
            }
            else
            {
                this.ParentViewModel.Wait(false);

                return;
            }

            this.ParentViewModel.Wait(false);
        }

        /// <summary>
        /// Enables the adjustment command only when both a quantity and a location are chosen; cost
        /// and sync type are left to validation.
        /// </summary>
        private bool CanCreateOrderAdjustment()
        {
            return this.AdjustmentQty.HasValue && this.SelectedAdjustmentLocation != null;
        }

        #endregion
    }
}
