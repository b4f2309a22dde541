/*
 * Panel view model that takes a caller through one or more pending transfer order actions, such as
 * deleting, converting to draft, closing, changing quantity or deleting requests. InitData stores
 * the inputs in InputActions and makes the first one current. The CurrentActionModel setter then
 * runs InitCurrentModel, which loads the connected objects and the actions that can be chosen, and
 * splits the objects into allowed and blocked. Save applies the chosen action for the current
 * input and collects ActionModels in _resolvedActions. It then either moves to the next input or,
 * after the last one, publishes the list in ViewParams["ActionsManagerResult"] and calls the base
 * save.
 */
using System.Linq.Expressions;
using System.Windows.Input;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Managers.ActionManagerInitializers.Interfaces;
using OMS.Domain.Models.ActionsManager.TransferOrder;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.TransferOrder;
using OMS.Remote.Services.Orders.TransferOrder;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.TransferOrder;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.TransferOrder.Edit.ActionsManager;

public class TransferOrderActionsManagerPanelViewModel : DetailedPanelViewModel<TransferOrderActionsManagerModel>
{
    private readonly TransferOrderService _transferOrderService;
    
    private readonly TransferOrderItemService _transferOrderItemService;

    private readonly TransferRequestService _transferRequestService;
    
    private readonly ITransferOrderActionManagerInitializer _transferOrderActionManagerInitializer;
    
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    
    /// <summary>
    /// The input being resolved now; assign it through CurrentActionModel so that the panel reloads
    /// its options.
    /// </summary>
    private TransferOrderActionManagerInputModel _currentActionModel;
    
    private string _warningMessage;
    
    private ObservableRangeCollection<NameDto> _transferOrdersToBulkClose;

    private bool _canChooseAction;
    
    /// <summary>
    /// Collects the ActionModels produced across all inputs of one sequence; it is handed back
    /// through ViewParams only after the last input is saved.
    /// </summary>
    private IList<ActionModel> _resolvedActions = new List<ActionModel>();

    public TransferOrderActionsManagerPanelViewModel(
        IValidationManager validationManager, 
        ViewParams viewParams, 
        NavigationManager navigationManager, 
        TransferOrderService transferOrderService, 
        TransferOrderItemService transferOrderItemService,
        Messenger messenger,
        ITransferOrderActionManagerInitializer transferOrderActionManagerInitializer, 
        ITransactionNavigationHelper transactionNavigationHelper,
        TransferRequestService transferRequestService)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _transferOrderActionManagerInitializer = transferOrderActionManagerInitializer;
        _transactionNavigationHelper = transactionNavigationHelper;
        _transferRequestService = transferRequestService;
        _transferOrderService = transferOrderService;
        _transferOrderItemService = transferOrderItemService;
        // Model is created up front so that Reason, Actions and SelectedAction have a backing
        // object before InitData runs.
        Model = new TransferOrderActionsManagerModel();
        ConnectedObjects = new ObservableRangeCollection<ConnectedObjectDto>();
        BlockedObjects = new ObservableRangeCollection<ConnectedObjectDto>();
    }
    
    public DelegateCommand OpenCommand => GetCommand<DelegateCommand, ConnectedObjectDto>(() => OpenCommand, Open, CanOpen);
    
    public DelegateCommand OpenOrderCommand => GetCommand<DelegateCommand, INameModel>(() => OpenOrderCommand, OpenOrder, null);
    
    public TransferOrderActionManagerInputModel CurrentActionModel
    {
        get => _currentActionModel;
        // InitCurrentModel is async void, so this setter returns as soon as the first await
        // starts, before the connected objects and actions have loaded.
        set
        {
            _currentActionModel = value;
            InitCurrentModel();
        }
    }
    
    [StringLengthRule(5000)]
    public string Reason
    {
        get => Model.Reason;
        set => SetProperty(() => Reason, () => Model.Reason, Model, value);
    }
    
    public List<KeyValuePair<int, string>> Actions
    {
        get => Model?.Actions;
        set => Model.Actions = value;
    }
    
    public KeyValuePair<int, string> SelectedAction
    {
        // When Model is null this returns the default pair, with Key 0 and Value null.
        get => Model?.SelectedAction ?? default;
        set => SetProperty(() => SelectedAction, () => Model.SelectedAction, Model, value);
    }
    
    /// <summary>
    /// This property and the two below set their fields without raising any change notification
    /// themselves.
    /// </summary>
    public string WarningMessage
    {
        get => _warningMessage;
        set => _warningMessage = value;
    }
    
    public ObservableRangeCollection<NameDto> TransferOrdersToBulkClose
    {
        get => _transferOrdersToBulkClose;
        set => _transferOrdersToBulkClose = value;
    }
    
    public bool CanChooseAction
    {
        get => _canChooseAction;
        set => _canChooseAction = value;
    }
    
    public ObservableRangeCollection<ConnectedObjectDto> ConnectedObjects { get; set; }

    public ObservableRangeCollection<ConnectedObjectDto> BlockedObjects { get; set; }
    
    protected IList<TransferOrderActionManagerInputModel> InputActions { get; set; }
    
    /// <summary>
    /// Resets what is shown and the resolved list, but leaves InputActions and CurrentActionModel
    /// untouched.
    /// </summary>
    protected override void ClearDataInternal()
    {
        ConnectedObjects = new ObservableRangeCollection<ConnectedObjectDto>();
        BlockedObjects = new ObservableRangeCollection<ConnectedObjectDto>();
        Reason = null;
        CanChooseAction = false;
        WarningMessage = null;
        Actions = new List<KeyValuePair<int, string>>();
        SelectedAction = default;
        _resolvedActions = new List<ActionModel>();
    }
    
    protected override Task InitData(object param)
    {
        // Returns without changes while the panel is visible or param is null, so the input
        // currently being worked on is kept.
        if (IsVisiblePanel)
        {
            return Task.CompletedTask;
        }
        if (param == null)
        {
            return Task.CompletedTask;
        }
        
        // One input is wrapped in a list, so Save's check for the last input works the same way as
        // it does for a sequence.
        if (param is TransferOrderActionManagerInputModel single)
        {
            InputActions = new List<TransferOrderActionManagerInputModel> { single };
        }
        else if (param is IEnumerable<TransferOrderActionManagerInputModel> multiple)
        {
            InputActions = new List<TransferOrderActionManagerInputModel>(multiple);
        }

        // An empty sequence gives null here, and InitCurrentModel then returns at once and leaves
        // the panel cleared.
        CurrentActionModel = InputActions.FirstOrDefault();
        return Task.CompletedTask;
    }

    //For case when we have one relationship and this relationship cant be bypassed
    protected override bool CanSave()
    {
        // Save needs BlockedObjects to be empty. A null collection also fails, because null
        // compared with 0 is false.
        return base.CanSave() && BlockedObjects?.Count == 0;
    }

    protected override async Task Save()
    {
        // Wait(false) runs in finally, so a service call that throws still leaves the wait state.
        Wait();
        try
        {
        
            // Each branch builds from Reason, the key of the selected option and the input's
            // NextAction.
            switch (CurrentActionModel.Action)
            {
                case ActionType.RemoveRequestTransferOrder:
                case ActionType.Request_Delete:
                    // The option key is cast to the request delete action type. This branch adds
                    // nothing to _resolvedActions.
                    await _transferRequestService.Delete(CurrentActionModel.RequestIds, Reason, (TransferOrderRequestDeleteActionType) SelectedAction.Key);
                    break;
                case ActionType.DeleteOrder:
                    var actionModel = new ActionModel  { Reason = Reason, NextAction = CurrentActionModel.NextAction, Action = ActionType.DeleteOrder, ObjectId = CurrentActionModel.TransferOrderId!.Value, ActionType = SelectedAction.Key };
                    await _transferOrderService.DeleteOrder(actionModel);
                    _resolvedActions.Add(actionModel);
                    break;
                case ActionType.ConvertToDraft:
                    actionModel = new ActionModel { Reason = Reason, NextAction = CurrentActionModel.NextAction, Action = ActionType.ConvertToDraft, ObjectId = CurrentActionModel.TransferOrderId!.Value, ActionType = SelectedAction.Key };
                    await _transferOrderService.ConvertOrderToDraft(actionModel);
                    _resolvedActions.Add(actionModel);
                    break;
                // Deleting an item and changing a quantity call no service here. They are only
                // collected and returned to the caller through ActionsManagerResult.
                case ActionType.DeleteOrderItem:
                    ActionModel changeStatus = new ActionModel { Reason = Reason, NextAction = CurrentActionModel.NextAction, ObjectId = CurrentActionModel.TransferOrderItemId!.Value, ActionType = SelectedAction.Key, Action = ActionType.DeleteOrderItem };
                    _resolvedActions.Add(changeStatus);
                    break;
                case ActionType.IncreaseQty:
                    // A missing quantity becomes 0 through GetValueOrDefault. For example,
                    // OriginalQty 10 and Qty 12 give OriginalQty 10 and NewQty 12, but a null Qty
                    // gives NewQty 0.
                    ActionModel editOrderItem = new ActionModel { Reason = Reason, NextAction = CurrentActionModel.NextAction, ObjectId = CurrentActionModel.TransferOrderItemId!.Value, ActionType = SelectedAction.Key, Action = ActionType.IncreaseQty, OriginalQty = CurrentActionModel.OriginalQty!.GetValueOrDefault(), NewQty = CurrentActionModel.Qty!.GetValueOrDefault()};
                    _resolvedActions.Add(editOrderItem);
                    break;
                case ActionType.DecreaseQty:
                    ActionModel deleteOrderItemQty = new ActionModel { Reason = Reason, NextAction = CurrentActionModel.NextAction, ObjectId = CurrentActionModel.TransferOrderItemId!.Value, ActionType = SelectedAction.Key, Action = ActionType.DecreaseQty, OriginalQty = CurrentActionModel.OriginalQty!.GetValueOrDefault(), NewQty = CurrentActionModel.Qty!.GetValueOrDefault()};
                    _resolvedActions.Add(deleteOrderItemQty);
                    break; 
                // All three close-style actions are sent as CloseOrder. With a TransferOrderId one
                // order is closed. Otherwise each bulk-close entry that has an Id gets its own
                // model and all are closed in one call, so three entries, one with a null Id, give
                // two models.
                case ActionType.BulkCloseTransferOrder:
                case ActionType.PrepareForClosing:
                case ActionType.CloseOrder:
                    if (CurrentActionModel.TransferOrderId.HasValue)
                    {
                        var closeActionModel = new ActionModel { Reason = Reason, NextAction = CurrentActionModel.NextAction, Action = ActionType.CloseOrder, ObjectId = CurrentActionModel.TransferOrderId!.Value, ActionType = SelectedAction.Key, CallerId = CurrentActionModel.CallerId };
                        await _transferOrderService.CloseOrders(new []{closeActionModel });
                        _resolvedActions.Add(closeActionModel);
                    }
                    else
                    {
                        var actionModels = CurrentActionModel.TransferOrdersToBulkClose.Where(s => s.Id.HasValue)
                            .Select(s => new ActionModel
                            {
                                Reason = Reason, NextAction = CurrentActionModel.NextAction, Action = ActionType.CloseOrder,
                                ObjectId = s.Id!.Value, ActionType = SelectedAction.Key, CallerId = CurrentActionModel.CallerId
                            }).ToList();
                    
                        await _transferOrderService.CloseOrders(actionModels);
                        // Union adds the bulk models after the earlier results and drops any
                        // duplicates under ActionModel's equality.
                        _resolvedActions = _resolvedActions.Union(actionModels).ToList();
                    }
                    break;
            }
        
        }
        finally
        {
            Wait(false);
        }

        // This point is reached only if no service call threw. If one did, the exception leaves
        // Save, so there is no refresh and no move forward, and the same input stays current. A
        // refresh is sent only for inputs that name one order.
        if (CurrentActionModel.TransferOrderId.HasValue)
        {
            Messenger.Send(EventMessageTypes.TransferOrder_Refresh, CurrentActionModel.TransferOrderId.Value);
        }

        // A reference comparison with the last input decides whether the sequence is finished. For
        // example, with three inputs the first two saves move to the next input, which reloads the
        // panel through the setter, and the third publishes the results and calls the base save.
        if (InputActions.Last() == CurrentActionModel)
        {
            ViewParams["ActionsManagerResult"] = _resolvedActions;
            await base.Save();
        }
        else
        {
            int index = InputActions.IndexOf(CurrentActionModel);
            CurrentActionModel = InputActions[index + 1];
        }
    }

    private void Open(ConnectedObjectDto model)
    {
        if (model == null)
        {
            return;
        }
        
        _transactionNavigationHelper.OpenTransaction(model.Type, model.Id);
    }
    
    private void OpenOrder(INameModel transferOrderItemModel)
    {
        // Entries without an Id are ignored. Otherwise the document is opened by its business
        // object type.
        if (transferOrderItemModel?.Id == null)
        {
            return;
        }
        
        _transactionNavigationHelper.OpenTransaction(transferOrderItemModel.BusinessObjectType,transferOrderItemModel.Id);
    }
    
    private bool CanOpen(ConnectedObjectDto model)
    {
        return model != null;
    }
    
    /// <summary>
    /// Clears the previous options and then picks one source by what the input carries: the item id
    /// is checked first, then the request ids, then the bulk-close list, and last the single order
    /// id.
    /// </summary>
    private async void InitCurrentModel()
    {
        if (CurrentActionModel == null)
        {
            return;
        }

        ConnectedObjects = new ObservableRangeCollection<ConnectedObjectDto>();
        BlockedObjects = new ObservableRangeCollection<ConnectedObjectDto>();
        Actions = new List<KeyValuePair<int, string>>();
        SelectedAction = default;
        CanChooseAction = false;
        Reason = null;
        ConnectedObjects = new ObservableRangeCollection<ConnectedObjectDto>();
            
        Wait();
        
        IList<ConnectedObjectDto> connectedObjects = new List<ConnectedObjectDto>();
        IList<TransferConnectedObjectInfo> transferConnectedObjectInfos = new List<TransferConnectedObjectInfo>();
        try
        {
        
            if (CurrentActionModel.TransferOrderItemId.HasValue)
            {
                connectedObjects = await _transferOrderItemService.LoadConnectedObjects(new List<long> {CurrentActionModel.TransferOrderItemId!.Value}, CurrentActionModel.Action);
                var resultActions = await _transferOrderActionManagerInitializer.InitializeOrderItems(CurrentActionModel.TransferOrderItemId.Value, CurrentActionModel.Action, connectedObjects, default, default);
                Actions = resultActions;
            } 
            else if (CurrentActionModel.RequestIds?.Count > 0)
            {
                transferConnectedObjectInfos = await _transferRequestService.LoadConnectedObjectInfo(CurrentActionModel.RequestIds, CurrentActionModel.Action);
                var canUnreserveRelatedSaleOrderItems = await _transferRequestService.CanUnreserveRelatedSaleOrderItems(CurrentActionModel.RequestIds);
                // Unlike the other branches, this initializer call is synchronous. A null result
                // keeps the empty list set above.
                var resultActions = _transferOrderActionManagerInitializer.InitializeOrderRequests(canUnreserveRelatedSaleOrderItems, transferConnectedObjectInfos);
            
                if (resultActions != null)
                {
                    Actions = resultActions;
                }
            } 
            else if (CurrentActionModel.TransferOrdersToBulkClose.Any())
            {
                connectedObjects = await _transferOrderService.LoadConnectedObjects(CurrentActionModel.TransferOrdersToBulkClose.Where(s => s.Id.HasValue).Select(s => s.Id!.Value).ToList(), CurrentActionModel.Action);
                TransferOrdersToBulkClose = new ObservableRangeCollection<NameDto>(CurrentActionModel.TransferOrdersToBulkClose);
            }
            else
            {
                // Reached only when there is no item id, no request ids and no bulk entries, so
                // the input has to carry a TransferOrderId.
                connectedObjects = await _transferOrderService.LoadConnectedObjects(new [] {CurrentActionModel.TransferOrderId!.Value}, CurrentActionModel.Action);
                var resultActions = await _transferOrderActionManagerInitializer.InitializeOrder(CurrentActionModel.TransferOrderId.Value, CurrentActionModel.Action, connectedObjects, default);
                Actions = resultActions;
            }
        
        }
        finally
        {
            Wait(false);
        }

        // When options exist, the first one becomes the default choice and choosing is turned on.
        if (Actions != null && Actions.Count > 0)
        {
            SelectedAction = Actions.FirstOrDefault();
            CanChooseAction = true;
        }
        
        // For request inputs, objects are split by the info's allowing and blocking document
        // lists, unless every info is empty.
        if (transferConnectedObjectInfos.Any(x => !x.IsEmpty()))
        {
            ConnectedObjects = new ObservableRangeCollection<ConnectedObjectDto>(
                transferConnectedObjectInfos.SelectMany(x => x.AllowingDocuments));
            BlockedObjects = new ObservableRangeCollection<ConnectedObjectDto>(
                transferConnectedObjectInfos.SelectMany(x => x.BlockingDocuments));
        }

        // For item and order inputs, objects with HasError become blocked and disable Save through
        // CanSave. Only one source list is filled for any input, so this split and the one above
        // never both apply.
        if (connectedObjects?.Count > 0)
        {
            ConnectedObjects = new ObservableRangeCollection<ConnectedObjectDto>(
                connectedObjects.Where(x => !x.HasError).ToList());
            BlockedObjects = new ObservableRangeCollection<ConnectedObjectDto>(
                connectedObjects.Where(x => x.HasError).ToList());
        }

        if (Actions != null && Actions.Count > 0)
        {
            SelectedAction = Actions.FirstOrDefault();
        }

        // Validation and the property refresh run last, after every field has been set.
        Validate();
        RaisePropertiesChanged();
    }
}
