/*
 * Drives a panel that walks the user through one or more purchase-order actions in sequence:
 * deleting requests or drafts, voiding, closing, completing, and changing item quantities.
 * InitData takes one input model or a collection of them. Setting CurrentActionModel starts
 * InitCurrentModel, which loads connected documents, the allowed choices and, for quantity
 * changes, an allocation editor. Save runs or records the chosen action, collects an ActionModel
 * per input, and moves to the next input. After the last input, the collected results go into
 * ViewParams under "ActionsManagerResult" and the base save runs. Create is a separate entry point
 * that turns request ids from ViewParams into draft purchase orders.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using OMS.Core;
using OMS.Core.Managers.ActionManagerInitializers.Interfaces;
using OMS.Core.Providers;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.OrderAllocationInfo;
using OMS.Models.Shared.OrderAllocationInfo.Params;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.PurchaseOrder.PurchaseOrderRequest;
using OMS.Models.Shared.Settings;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Navigation;
using OMS.Remote.Services.Orders;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.ActionsManager.PurchaseOrder;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.OrderAllocation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.PurchaseOrder.Edit.ActionsManager;

public partial class PurchaseOrderActionsManagerPanelViewModel : DetailedPanelViewModel<PurchaseOrderActionsManagerModel>
{
    private readonly PurchaseOrderService _purchaseOrderService;
    private readonly PurchaseOrderItemService _purchaseOrderItemService;
    private readonly IPurchaseOrderActionManagerInitializer _purchaseOrderActionManagerInitializer;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private readonly PurchaseOrderRequestService _purchaseOrderRequestService;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly NavigationExplorer _navigationExplorer;
    private readonly OrderBulkActionStatusService _orderBulkActionStatusService;
    /// <summary>
    /// Backing field for CurrentActionModel; it is replaced only through that property's setter,
    /// which also reloads the panel.
    /// </summary>
    private PurchaseOrderActionManagerInputModel _currentActionModel;
    /// <summary>
    /// One ActionModel is added per saved step, in input order. The list is handed back to the
    /// caller when the last input is saved and is reset by ClearDataInternal.
    /// </summary>
    private IList<ActionModel> _resolvedActions = new List<ActionModel>();

    /// <summary>
    /// All services arrive by injection and are only stored here. No data is loaded until InitData
    /// hands over input models.
    /// </summary>
    public PurchaseOrderActionsManagerPanelViewModel(IValidationManager validationManager, ViewParams viewParams,
        PurchaseOrderService purchaseOrderService,
        PurchaseOrderItemService purchaseOrderItemService,
        Messenger messenger,
        IPurchaseOrderActionManagerInitializer purchaseOrderActionManagerInitializer,
        NavigationManager navigationManager,
        ITransactionNavigationHelper transactionNavigationHelper,
        PurchaseOrderRequestService purchaseOrderRequestService,
        CompanySettingsProvider companySettingsProvider,
        NavigationExplorer navigationExplorer, 
        OrderBulkActionStatusService orderBulkActionStatusService)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _purchaseOrderService = purchaseOrderService;
        _purchaseOrderItemService = purchaseOrderItemService;
        _purchaseOrderActionManagerInitializer = purchaseOrderActionManagerInitializer;
        _transactionNavigationHelper = transactionNavigationHelper;
        _purchaseOrderRequestService = purchaseOrderRequestService;
        _companySettingsProvider = companySettingsProvider;
        _navigationExplorer = navigationExplorer;
        _orderBulkActionStatusService = orderBulkActionStatusService;
    }

    /// <summary>
    /// The command carries the clicked connected or blocked document, and Open navigates to it.
    /// </summary>
    public DelegateCommand OpenCommand => GetCommand<DelegateCommand, ConnectedObjectDto>(() => OpenCommand, Open);

    public PurchaseOrderActionManagerInputModel CurrentActionModel
    {
        get => _currentActionModel;
        private set
        {
            // Assigning the instance already held does nothing. Showing the same input again
            // therefore does not reload the panel, and only a different instance triggers loading.
            if (_currentActionModel == value) return;
            _currentActionModel = value;
            // The load is started but not awaited, so the setter returns before actions and
            // connected objects are filled. Callers must not expect Actions or BlockedObjects to
            // be populated right after assignment.
            _ = InitCurrentModel();
        }
    }

    /// <summary>
    /// Limits the free-text reason to 5000 characters. It runs through the validation manager
    /// because the setter goes through SetProperty.
    /// </summary>
    [StringLengthRule(5000, Order = 1)]
    public string Reason
    {
        get => Model.Reason;
        set => SetProperty(() => Reason, () => Model.Reason, Model, value);
    }

    public string ChooseActionMessageTitle
    {
        get => Model.ChooseActionMessageTitle;
        set => Model.ChooseActionMessageTitle = value;
    }

    /// <summary>
    /// The options list is rebuilt by InitCurrentModel. Its setter raises no change notification,
    /// so the UI picks it up from the RaisePropertiesChanged call at the end of that method.
    /// </summary>
    public List<KeyValuePair<int, string>> Actions
    {
        get => Model.Actions;
        set => Model.Actions = value;
    }

    /// <summary>
    /// The Key of the selected entry is cast straight into request delete types or passed as
    /// ActionType on the ActionModel. The Save branches depend on the keys the initializer
    /// produced.
    /// </summary>
    public KeyValuePair<int, string> SelectedAction
    {
        get => Model.SelectedAction;
        set => SetProperty(() => SelectedAction, () => Model.SelectedAction, Model, value);
    }

    public bool KeepItemInOrder
    {
        get => Model.KeepItemInOrder;
        set => Model.KeepItemInOrder = value;
    }

    /// <summary>
    /// Bulk request deletion is the one case in which CanSave ignores blocked documents and
    /// allocation validity.
    /// </summary>
    public bool IsBulkDeleteRequests => CurrentActionModel?.Action == ActionType.BulkDeleteRequests;

    public ObservableRangeCollection<ConnectedObjectDto?> ConnectedObjects { get; set; }

    public ObservableRangeCollection<ConnectedObjectDto?> BlockedObjects { get; set; }

    /// <summary>
    /// The ordered queue of inputs processed one by one. Save advances through it by position,
    /// using reference equality on the current item.
    /// </summary>
    protected IList<PurchaseOrderActionManagerInputModel> InputActions { get; set; }

    public OrderAllocationInfoGroupViewModel AllocationViewModel { get; set; }

    public bool ShowCltWarning { get; set; }

    protected override void ClearDataInternal()
    {
        // The collections are replaced rather than cleared, so bindings see new instances. The
        // matching notification comes from the base class or from a later RaisePropertiesChanged.
        ConnectedObjects = new ObservableRangeCollection<ConnectedObjectDto?>();
        BlockedObjects = new ObservableRangeCollection<ConnectedObjectDto?>();

        Reason = null;
        ChooseActionMessageTitle = null;
        // Defaults to keeping the item in the order. VoidOrderItem passes this flag through; the
        // quantity actions always send true regardless.
        KeepItemInOrder = true;
        Actions = new List<KeyValuePair<int, string>>();
        SelectedAction = default;
        _resolvedActions = new List<ActionModel>();
    }

    /// <summary>
    /// Input is ignored while the panel is already visible, so a second open request cannot replace
    /// the queue mid-run.
    /// </summary>
    protected override Task InitData(object param)
    {
        if (IsVisiblePanel)
        {
            return Task.CompletedTask;
        }

        if (param == null)
        {
            return Task.CompletedTask;
        }

        // The parameter may be a single input model or any enumerable of them. A single model
        // becomes a one-item queue, so Save takes the finish path right away.
        var model = param as PurchaseOrderActionManagerInputModel;

        if (model != null)
        {
            InputActions = new List<PurchaseOrderActionManagerInputModel>() { model };
        }
        else
        {
            var collection = param as IEnumerable<PurchaseOrderActionManagerInputModel>;
            if (collection != null)
            {
                InputActions = new List<PurchaseOrderActionManagerInputModel>(collection);
            }
        }

        // Assigning the first input triggers the setter, which starts loading. An empty collection
        // gives null, and InitCurrentModel then returns early.
        CurrentActionModel = InputActions.FirstOrDefault();
        return Task.CompletedTask;
    }

    protected override bool CanSave()
    {
        // Because && binds tighter than ||, this reads as (no blocked objects and allocation
        // valid) or bulk delete. Example: with 2 blocked documents and a DecreaseQty action,
        // saving is refused. With the same 2 blocked documents on BulkDeleteRequests, saving is
        // allowed if the base validation passes.
        return base.CanSave() && (BlockedObjects?.Count == 0 &&
               (AllocationViewModel == null || AllocationViewModel.IsValid()) || IsBulkDeleteRequests);
    }

    /// <summary>
    /// Shared by CancelOrder and CloseOrderItem. The second argument picks which service call runs
    /// and is also written into the ActionModel. Any new purchase or sale orders the server reports
    /// are opened in their own tabs without waiting.
    /// </summary>
    private async Task<bool> VoidOrClose(ActionModel actionModel, ActionType actionType)
    {
        // When the chosen option has key 3, the manager is told to close after this step instead
        // of using the input's NextAction.
        if (SelectedAction.Key == 3)
        {
            actionModel.NextAction = ActionsManagerNextAction.CloseManager;
        }

        actionModel.Action = actionType;
        actionModel.ActionType = SelectedAction.Key;
        // The order id is used even for CloseOrderItem; a missing id is sent as 0.
        actionModel.ObjectId = CurrentActionModel!.PurchaseOrderId ?? 0;
        PurchaseOrderActionsResult result;
        if (actionType == ActionType.CancelOrder)
        {
            result = await _purchaseOrderService.VoidOrder(actionModel);
        }
        else
        {
            result = await _purchaseOrderService.CloseOrder(actionModel);
        }


        // The pattern check also filters out a null result, so no navigation happens when the
        // service returns nothing.
        if (result is PurchaseOrderActionsResult poResult)
        {
            if (poResult.NewPurchaseOrders != null)
            {
                foreach (long key in poResult.NewPurchaseOrders)
                {
                    _transactionNavigationHelper.OpenTransaction(BusinessObjectType.PurchaseOrder, key).Forget();
                }
            }

            if (poResult.NewSaleOrders != null)
            {
                foreach (long key in poResult.NewSaleOrders)
                {
                    _transactionNavigationHelper.OpenTransaction(BusinessObjectType.SaleOrder, key).Forget();
                }
            }
        }

        // The method returns true whatever the service returned. Save ignores the value in both
        // cases.
        return true;
    }

    protected override async Task Save()
    {
        // Puts the panel into its busy state. The matching Wait(false) comes after the switch, so
        // any exception from a service call propagates out of Save before that line runs.
        Wait();

        // Reason and NextAction are common to every branch. Each case then fills in its own
        // action, target id and options.
        var actionModel = new ActionModel { Reason = Reason, NextAction = CurrentActionModel.NextAction };

        switch (CurrentActionModel.Action)
        {
            case ActionType.DeletePORequest:
                // Request deletion is done immediately. The option key is reinterpreted as the
                // request delete type, and the still-empty ActionModel is added to the results.
                await _purchaseOrderRequestService.Delete(CurrentActionModel.RequestIds, Reason,
                    (PurchaseOrderRequestDeleteActionType)SelectedAction.Key);
                break;
            case ActionType.DeleteDraft:
                actionModel.Action = ActionType.DeleteDraft;
                actionModel.ObjectId = CurrentActionModel.PurchaseOrderId ?? 0;
                // The deleted-order message goes out only when the service reports success, so
                // listeners never drop an order that still exists.
                if (await _purchaseOrderService.DeleteDraft(actionModel))
                    Messenger.Send<long?>(EventMessageTypes.PurchaseOrderDeleted, CurrentActionModel.PurchaseOrderId);
                break;
            // No service call here. The filled ActionModel is only returned to the caller through
            // ActionsManagerResult, which carries out the delete.
            case ActionType.DeleteDraftItem:
                actionModel.Action = ActionType.DeleteDraftItem;
                actionModel.ActionType = SelectedAction.Key;
                actionModel.ObjectId = CurrentActionModel.PurchaseOrderItemId ?? 0;
                break;
            case ActionType.CancelOrder:
                await VoidOrClose(actionModel, ActionType.CancelOrder);
                break;
            case ActionType.CloseOrderItem:
                await VoidOrClose(actionModel, ActionType.CloseOrderItem);
                break;
            case ActionType.MarkCompleteOrder:
                // MarkCompleteOrder is carried out through the ConvertToDraft service call with
                // the order id as target.
                actionModel.Action = ActionType.MarkCompleteOrder;
                actionModel.ObjectId = CurrentActionModel.PurchaseOrderId ?? 0;
                await _purchaseOrderService.ConvertToDraft(actionModel);
                break;
            // Like DeleteDraftItem, this only records the void request together with the user's
            // KeepItemInOrder choice for the caller to carry out.
            case ActionType.VoidOrderItem:
                actionModel.Action = ActionType.VoidOrderItem;
                actionModel.ActionType = SelectedAction.Key;
                actionModel.ObjectId = CurrentActionModel.PurchaseOrderItemId ?? 0;
                actionModel.KeepItemInOrder = KeepItemInOrder;
                break;
            // For increases, NewQty is the requested total quantity, not the difference. The
            // allocation split and every connected or blocked document go along so the caller can
            // adjust linked orders.
            case ActionType.IncreaseQty:
                actionModel.Action = ActionType.IncreaseQty;
                actionModel.NewQty = CurrentActionModel.Qty ?? 0;
                actionModel.ObjectId = CurrentActionModel.PurchaseOrderItemId ?? 0;
                actionModel.ResolveItemAllocationInfo = GetAllocationInfo();
                actionModel.KeepItemInOrder = true;
                FillRelatedDocuments(actionModel);
                break;
            case ActionType.DecreaseQty:
                actionModel.Action = ActionType.DecreaseQty;
                actionModel.ActionType = SelectedAction.Key;
                actionModel.NewQty = CurrentActionModel.Qty ?? 0;
                actionModel.ObjectId = CurrentActionModel.PurchaseOrderItemId ?? 0;
                // Unlink and reserved-stock PO choices exist only when an allocation editor was
                // built. Without one, both are sent as null.
                actionModel.UnlinkQtyToStock = AllocationViewModel?.UnlinkToStockQty;
                actionModel.CreatePOForStock = AllocationViewModel?.GetCreatePOForReservedQtyModel();
                actionModel.ResolveItemAllocationInfo = GetAllocationInfo();
                actionModel.KeepItemInOrder = true;
                FillRelatedDocuments(actionModel);
                break;
            case ActionType.BulkDeleteRequests:
                // The Guid ties the progress dialog, its status lookup and any cancellation to
                // this single bulk run.
                var actionIdentifier = Guid.NewGuid();

                var inputModelMessage = new BulkDeletePurchaseOrderRequestsProgressBarModel
                {
                    Items = CurrentActionModel.RequestIds?.ToList(),
                    ActionIdentifier = actionIdentifier,
                    Reason = Reason,
                    DeleteActionType = (PurchaseOrderRequestDeleteActionType)SelectedAction.Key,
                };
                
                // The bulk-delete dialog reads its input from these ViewParams keys, so they must
                // be set before it is shown.
                ViewParams["InputModel"] = inputModelMessage;
                ViewParams["InputParameter"] = actionIdentifier;

                // This call is awaited by nothing, so the status check below runs as soon as the
                // call returns.
                _navigationExplorer.ShowBulkDeletePurchaseOrderRequestsDialog();

                //Cancel action if closed without completing
                if (!((await _orderBulkActionStatusService.GetBulkActionStatus(actionIdentifier)).FirstOrDefault()?.IsCompleted ?? false))
                {
                    // The run is cancelled when no status record exists or the first record is not
                    // marked completed. This stops a half-finished bulk deletion from continuing
                    // in the background.
                    await _orderBulkActionStatusService.CancelAction(actionIdentifier);
                }
                break;
        }

        // Every branch adds its model, including branches whose work was already done here, so the
        // result list matches the input queue one for one.
        _resolvedActions.Add(actionModel);

        Wait(false);


        // Reference comparison with the last queued input. Example with inputs A, B, C: saving A
        // moves to B, saving B moves to C, and saving C publishes the three ActionModels and runs
        // the base save.
        if (InputActions.Last() == CurrentActionModel)
        {
            ViewParams["ActionsManagerResult"] = _resolvedActions;
            await base.Save();
        }
        else
        {
            var index = InputActions.IndexOf(CurrentActionModel);
            // Moving to the next input goes through the setter, so the panel reloads for it in the
            // background.
            CurrentActionModel = InputActions[index + 1];
        }
    }

    /// <summary>
    /// A null entry from the command is ignored. Otherwise the document is opened by its type and
    /// id without waiting.
    /// </summary>
    private void Open(ConnectedObjectDto model)
    {
        if (model == null)
            return;

        _transactionNavigationHelper.OpenTransaction(model.Type, model.Id).Forget();
    }

    /// <summary>
    /// Rebuilds the panel state for CurrentActionModel. It loads connected documents, asks the
    /// initializer for the allowed options, chooses a prompt text, splits documents into usable and
    /// blocked ones, and preselects the first option.
    /// </summary>
    private async Task InitCurrentModel()
    {
        if (CurrentActionModel == null)
        {
            return;
        }


        // The allocation editor is built first. It is awaited before the old lists are reset, so
        // the editor for the new input is ready before the rest reloads.
        await InitAllocationView();

        ConnectedObjects = new ObservableRangeCollection<ConnectedObjectDto?>();
        Actions = new List<KeyValuePair<int, string>>();
        Reason = null;
        ChooseActionMessageTitle = null;
        KeepItemInOrder = true;

        Wait();

        IEnumerable<ConnectedObjectDto> result = new List<ConnectedObjectDto>();
        //Item action
        if (CurrentActionModel.PurchaseOrderItemId != null)
        {
            result = await _purchaseOrderItemService.LoadConnectedObjects(CurrentActionModel.PurchaseOrderItemId.Value,
                CurrentActionModel.Action);

            // Item actions require PurchaseOrderItemStatus to be set, since .Value throws on null.
            // A null answer from the initializer leaves Actions as the empty list set above.
            var actionTypes = await _purchaseOrderActionManagerInitializer.InitializeOrderItems(
                CurrentActionModel.PurchaseOrderItemId.Value,
                CurrentActionModel.Action,
                result,
                CurrentActionModel.PurchaseOrderStatus,
                CurrentActionModel.PurchaseOrderItemStatus.Value);

            if (actionTypes != null)
            {
                Actions = actionTypes;
            }
        } //Order action
        else if (CurrentActionModel.PurchaseOrderId != null)
        {
            result = await _purchaseOrderService.LoadConnectedObjects(CurrentActionModel.PurchaseOrderId.Value,
                CurrentActionModel.Action);

            var actionTypes = await _purchaseOrderActionManagerInitializer.InitializeOrder(
                CurrentActionModel.PurchaseOrderId.Value,
                CurrentActionModel.Action,
                result,
                CurrentActionModel.PurchaseOrderStatus);

            if (actionTypes != null)
            {
                Actions = actionTypes;
            }
        }
        else if (CurrentActionModel.RequestIds != null)
        {
            result = await _purchaseOrderRequestService.LoadConnectedObjects(CurrentActionModel.RequestIds, CurrentActionModel.Action);
            // Only request deletion asks the server whether linked sale order items can be
            // unreserved. The answer shapes which delete options the initializer offers.
            var canUnreserveRelatedSaleOrderItems = await _purchaseOrderRequestService.CanUnreserveRelatedSaleOrderItems(CurrentActionModel.RequestIds);

            var actionTypes = _purchaseOrderActionManagerInitializer.InitializeOrderRequests(
                CurrentActionModel.Action,
                result,
                canUnreserveRelatedSaleOrderItems);

            if (actionTypes != null)
            {
                Actions = actionTypes;
            }
        }

        // A prompt is composed only when there is something to choose. Without options, the title
        // stays null and the fallback below is skipped too.
        if (Actions.Count > 0)
        {
            var saleOrders = result.Where(x => x.Type == BusinessObjectType.SaleOrder).ToList();
            var adjustmentOrders = result.Where(x => x.Type == BusinessObjectType.AdjustmentOrder).ToList();
            if (CurrentActionModel.Action == ActionType.DecreaseQty)
            {
                if (saleOrders.Count > 0 && adjustmentOrders.Count > 0)
                {
                    ChooseActionMessageTitle =
                        "Choose one of the following Actions for the SO/AO Qty that you deallocated from the PO";
                }
                else if (adjustmentOrders.Count > 0)
                {
                    ChooseActionMessageTitle =
                        "Choose one of the following Actions for the AO Qty that you deallocated from the PO";
                }
                else if (saleOrders.Count > 0)
                {
                    ChooseActionMessageTitle =
                        "Choose one of the following Actions for the SO Qty that you deallocated from the PO";
                }
            }
            else
            {
                // Names of linked sale and adjustment orders, sorted alphabetically for the
                // prompt. Example: SO-2, AO-7 and SO-1 are shown as "AO-7;SO-1;SO-2".
                var orders = result.Where(x => x.Type == BusinessObjectType.SaleOrder ||
                                               x.Type == BusinessObjectType.AdjustmentOrder)
                    .Select(x => x.Name)
                    .OrderBy(x => x).Select(x => x).ToList();

                if (CurrentActionModel.Action == ActionType.DeleteDraftItem
                    || CurrentActionModel.Action == ActionType.VoidOrderItem)
                {
                    // Which suffix is used depends on what is linked: both kinds give SO/AO, only
                    // adjustment orders give AO, and only sale orders give SO. With neither
                    // linked, no title is set here and the generic fallback applies.
                    if (saleOrders.Count > 0 && adjustmentOrders.Count > 0)
                    {
                        ChooseActionMessageTitle =
                            $"Item {CurrentActionModel.ItemName} will Be Unlinked from {string.Join(";", orders)}. Choose Action on what to do with the Qty on SO/AO";
                    }
                    else if (adjustmentOrders.Count > 0)
                    {
                        ChooseActionMessageTitle =
                            $"Item {CurrentActionModel.ItemName} will Be Unlinked from {string.Join(";", orders)}. Choose Action on what to do with the Qty on AO";
                    }
                    else if (saleOrders.Count > 0)
                    {
                        ChooseActionMessageTitle =
                            $"Item {CurrentActionModel.ItemName} will Be Unlinked from {string.Join(";", orders)}. Choose Action on what to do with the Qty on SO";
                    }
                }
                else if (CurrentActionModel.Action == ActionType.CancelOrder
                    || CurrentActionModel.Action == ActionType.CloseOrderItem
                    || CurrentActionModel.Action == ActionType.DeleteDraft
                    || CurrentActionModel.Action == ActionType.MarkCompleteOrder)
                {
                    if (saleOrders.Count > 0 && adjustmentOrders.Count > 0)
                    {
                        ChooseActionMessageTitle =
                            CurrentActionModel.ItemName + $" will Be Unlinked from {string.Join(";", orders)}. Choose Action on what to do with the Qty on SO/AO";
                    }
                    else if (adjustmentOrders.Count > 0)
                    {
                        ChooseActionMessageTitle =
                            CurrentActionModel.ItemName + $" will Be Unlinked from {string.Join(";", orders)}. Choose Action on what to do with the Qty on AO";
                    }
                    else if (saleOrders.Count > 0)
                    {
                        ChooseActionMessageTitle =
                            CurrentActionModel.ItemName + $" will Be Unlinked from {string.Join(";", orders)}. Choose Action on what to do with the Qty on SO";
                    }
                }
            }
        }
        Wait(false);

        // Documents flagged with an error become blocked objects. Any blocked object prevents
        // saving through CanSave unless the action is bulk request deletion.
        ConnectedObjects =
            new ObservableRangeCollection<ConnectedObjectDto?>(result.Where(x => !x.HasError).ToList());

        BlockedObjects =
            new ObservableRangeCollection<ConnectedObjectDto?>(result.Where(x => x.HasError).ToList());

        // The cross-link warning applies only to these five actions and depends only on
        // non-blocked documents.
        if (CurrentActionModel.Action == ActionType.DeleteDraftItem
            || CurrentActionModel.Action == ActionType.VoidOrderItem
            || CurrentActionModel.Action == ActionType.CancelOrder
            || CurrentActionModel.Action == ActionType.MarkCompleteOrder
            || CurrentActionModel.Action == ActionType.DecreaseQty)
        {
            ShowCltWarning =
                ConnectedObjects.Any(x => x.Type == BusinessObjectType.CrossLinkTransaction);
        }
        else
        {
            ShowCltWarning = false;
        }

        if (Actions != null && Actions.Count > 0)
        {
            // The first offered option is preselected, so Save always has a key even when the user
            // does not change the selection.
            SelectedAction = Actions.FirstOrDefault();
        }

        if (string.IsNullOrEmpty(ChooseActionMessageTitle) && Actions.Count > 0)
        {
            ChooseActionMessageTitle = "Choose action";
        }

        // Raises notifications for all properties at once. Several of the values above were
        // written straight to the model or to auto-properties without their own notifications.
        this.RaisePropertiesChanged();
    }
    
    /// <summary>
    /// Builds the per-warehouse allocation editor used only for quantity increases and decreases.
    /// It returns true on every path, and callers ignore the value.
    /// </summary>
    private async Task<bool> InitAllocationView()
    {
        if (CurrentActionModel == null || (CurrentActionModel.Action != ActionType.DecreaseQty && CurrentActionModel.Action != ActionType.IncreaseQty))
        {
            AllocationViewModel = null;
            return true;
        }

        // Allocation data is loaded for the whole order and then narrowed to the group of the
        // current item.
        var allocation = await _purchaseOrderService.LoadOrderAllocationInfo(new LoadOrderAllocationInfoParam()
        {
            Id = CurrentActionModel.PurchaseOrderId
        });
        
        var allocationGroup = allocation.FirstOrDefault(x => x.OrderItemId == CurrentActionModel.PurchaseOrderItemId);

        // No editor is built when the item has no allocation rows with a warehouse. CanSave then
        // skips the allocation check.
        if (allocationGroup?.Items == null || allocationGroup.Items.Count(x => x.WarehouseId != null) == 0)
        {
            AllocationViewModel = null;
            return true;
        }
        
        var settings = await _companySettingsProvider.Get();

        allocationGroup.Description = CurrentActionModel.Description;

        var allocationGroupVm = DependencyLocatorBase.DependencyContainer.Resolve<OrderAllocationInfoGroupViewModel>();
        allocationGroupVm.ParentViewModel = this;
        allocationGroupVm.CompanySettings = settings;
        // Initialize runs before Items and Model are assigned, so the group's data is set only
        // after its own setup has finished.
        await allocationGroupVm.Initialize();

        allocationGroupVm.Items = new List<OrderAllocationInfoItemViewModel>();

        allocationGroupVm.Model = allocationGroup;
        
        if (CurrentActionModel.Action == ActionType.DecreaseQty)
        {
            // ActionQty is always the size of the change. Example: 10 reduced to 6 gives 4, and 6
            // raised to 10 gives 4 with IsIncrease set. A missing quantity counts as 0.
            allocationGroupVm.ActionQty = CurrentActionModel.OriginalQty.GetValueOrDefault() - CurrentActionModel.Qty.GetValueOrDefault();
        }
        else
        {
            allocationGroupVm.IsIncrease = true;
            allocationGroupVm.ActionQty = CurrentActionModel.Qty.GetValueOrDefault() - CurrentActionModel.OriginalQty.GetValueOrDefault() ;
        }

        
        allocationGroupVm.Model.UnitOfMeasure = CurrentActionModel.UnitOfMeasure;
        allocationGroupVm.Model.UnitOfMeasureId = CurrentActionModel.UnitOfMeasure?.Id;
        allocationGroupVm.PreviousActionQty = CurrentActionModel.OriginalQty;

        foreach (var allocationItem in allocationGroup.Items)
        {
            var allocationChildVm = DependencyLocatorBase.DependencyContainer.Resolve<OrderAllocationInfoItemViewModel>();

            // If several rows are flagged as the to-stock location, the last one processed becomes
            // the group's ToStockLocation.
            if (allocationItem.IsToStockLocation)
            {
                allocationGroupVm.ToStockLocation = allocationChildVm;
            }

            allocationChildVm.ParentViewModel = allocationGroupVm;
            if (CurrentActionModel.Action == ActionType.DecreaseQty)
            {
                allocationChildVm.ActionQtyErrorMessage =
                    "Sum of Allocation QTY should be equal to Decreased QTY";
            }
            else
            {
                allocationChildVm.ActionQtyErrorMessage =
                    "Sum of Allocation QTY should be equal to Increased QTY";
                // For increases, the child's action-quantity-less-than check is turned off.
                allocationChildVm.DisableActionQtyLessThanValidation = true;
            }
            
            await allocationChildVm.Initialize();
            allocationChildVm.Model = allocationItem;
            allocationGroupVm.Items.Add(allocationChildVm);
        }

        // Drop-ship items are allocated automatically, and the synthetic to-stock row below is not
        // added for them.
        if (CurrentActionModel.DropShip)
        {
            allocationGroupVm.AutoAllocate = true;
        }

        // An increase on a non-drop-ship item with no existing to-stock row gets a new "To Stock"
        // row on the input's warehouse, so the extra quantity has a place to go.
        if (!CurrentActionModel.DropShip && allocationGroupVm.ToStockLocation == null && CurrentActionModel.Action == ActionType.IncreaseQty)
        {
            var allocationItem = new OrderAllocationInfoItemDto()
            {
                Number = "To Stock",
                WarehouseId = CurrentActionModel.Warehouse?.Id,
                WarehouseName = CurrentActionModel.Warehouse?.Name
            };

            var allocationChildVm = DependencyLocatorBase.DependencyContainer.Resolve<OrderAllocationInfoItemViewModel>();
            allocationGroupVm.ToStockLocation = allocationChildVm;
            allocationChildVm.ParentViewModel = allocationGroupVm;

            await allocationChildVm.Initialize();
            allocationChildVm.Model = allocationItem;
            allocationChildVm.DisableActionQtyLessThanValidation = true;
            allocationGroupVm.Items.Add(allocationChildVm);
        }

        if (CurrentActionModel.Action == ActionType.IncreaseQty)
        {
            // The setting, a non-inventory item and an existing sale-order row are all needed
            // before the whole increase goes to the first sale-order row. Otherwise the increase
            // goes to the to-stock row. Example: increasing by 4 with all three conditions met
            // puts 4 on that sale-order row.
            var saleOrderAllocation = allocationGroupVm.Items.FirstOrDefault(x => x.OrderType == BusinessObjectType.SaleOrder);
        
            allocationGroupVm.AutoAllocateOnlyToSaleOrders = settings.IncreaseLinkedSaleOrderByIncreaseNonInventoryOnPoOrIRC 
                                                             && allocationGroupVm.ItemType == ItemType.NonInventoryItem 
                                                             && saleOrderAllocation != null;
            if (allocationGroupVm.AutoAllocateOnlyToSaleOrders)
            {
                if (saleOrderAllocation != null)
                {
                    saleOrderAllocation.ActionQty = allocationGroupVm.ActionQty;
                }
            }
            else if (allocationGroupVm.ToStockLocation != null)
            {
                allocationGroupVm.ToStockLocation.ActionQty = allocationGroupVm.ActionQty;
            }
        }

        if (CurrentActionModel.Action == ActionType.DecreaseQty)
        {
            // Decreases enable the reserved-to-stock check and run it once now, so the editor
            // shows any error before the user edits.
            allocationGroupVm.ValidateReservedToStockPoItemQty = true;
            allocationGroupVm.ValidateReservedToStockQty();
        }

        AllocationViewModel = allocationGroupVm;

        // Raised here because the property has no notifying setter, and the editor is replaced
        // after the panel may already be bound.
        RaisePropertyChanged(() => AllocationViewModel);
        
        return true;
    }
    
    /// <summary>
    /// Blocked documents are listed before connected ones, so every related document reaches the
    /// server.
    /// </summary>
    private void FillRelatedDocuments(ActionModel actionModel)
    {
        var list = new List<ConnectedObjectDto>();

        if (BlockedObjects?.Count > 0)
        {
            list.AddRange(BlockedObjects);
        }

        if (ConnectedObjects?.Count > 0)
        {
            list.AddRange(ConnectedObjects);
        }
        
        actionModel.RelatedDocuments = list;
    }

    /// <summary>
    /// Key of the view parameters under which a purchase order to create from requests is handed
    /// to the panel (see Create).
    /// </summary>
    public const string CreateInputModelKey = "PurchaseOrderActionManagerModel";

    /// <summary>
    /// Creates draft purchase orders from the requests the input model in the view parameters
    /// names: one per customer when the model asks for it, replacement items kept on their
    /// own orders when asked, and without a truck type when the model has none. The created
    /// orders are given back; null when no input was handed over.
    /// </summary>
    public async Task<IList<PurchaseOrderListItemModel>> Create()
    {
        // The input is removed right after being read, so each handover is used once and a
        // repeated call returns null until new input is stored.
        var model = ViewParams.Get<PurchaseOrderActionManagerInputModel>(CreateInputModelKey);
        ViewParams.Remove(CreateInputModelKey);

        if (model?.PoRequestIds == null || model.PoRequestIds.Count == 0)
        {
            return null;
        }

        // Request ids are passed as an array. Replacement orders are combined unless the input
        // asks to split them by warehouse, since the split flag is negated here.
        return await _purchaseOrderService.CreatePoDraftFromRequests(model.PoRequestIds.ToArray(), false,
            skipTruckType: model.TruckTypeId == null,
            groupByCustomer: model.GroupByCustomer,
            combineReplacementPos: !model.ReplacementPoSplitByWarehouse);
    }
}
