/*
 * Steps the user through one or more assembly order actions, one after another. InitData accepts a
 * single input model or a collection and stores it as InputActions. Each time an input becomes
 * current, InitCurrentModel loads its connected objects and the actions the user can choose,
 * either for one order item or for the whole order. It then splits the connected objects into
 * openable and blocking lists. Save turns the current input into an ActionModel and adds it to
 * _resolvedActions, then moves to the next input; after the last one the collected list goes into
 * ViewParams under "ActionsManagerResult" and the base save runs.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Managers.ActionManagerInitializers.Interfaces;
using OMS.Domain.Models.ActionsManager.AssemblyOrder;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Remote.Services.Orders;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.AssemblyOrder;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Extensions;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.AssemblyOrder.Edit.ActionsManager;

public class AssemblyOrderActionsManagerPanelViewModel : DetailedPanelViewModel<AssemblyOrderActionsManagerModel>
{
    #region Fields

    private readonly AssemblyOrderService _assemblyOrderService;
    private readonly ITransactionNavigationHelper _transactionNavigationHelper;
    private readonly IAssemblyOrderActionManagerInitializer _assemblyOrderActionManagerInitializer;

    /// <summary>
    /// The input shown right now. Save compares it with the last entry of InputActions to decide
    /// whether to finish or to advance.
    /// </summary>
    private AssemblyOrderActionManagerInputModel _currentActionModel;
    private string _warningMessage;
    private bool _canChooseAction;
    private bool _allowDecreaseItemReceipt;
    /// <summary>
    /// Holds one ActionModel per saved input, in the order they were saved, until the last input
    /// hands the list to ViewParams.
    /// </summary>
    private IList<ActionModel> _resolvedActions = new List<ActionModel>();

    #endregion Fields

    #region Constructors

    public AssemblyOrderActionsManagerPanelViewModel(IValidationManager validationManager,
        ViewParams viewParams,
        NavigationManager navigationManager,
        Messenger messenger,
        AssemblyOrderService assemblyOrderService,
        ITransactionNavigationHelper transactionNavigationHelper,
        IAssemblyOrderActionManagerInitializer assemblyOrderActionManagerInitializer)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
        _assemblyOrderService = assemblyOrderService;
        _transactionNavigationHelper = transactionNavigationHelper;
        _assemblyOrderActionManagerInitializer = assemblyOrderActionManagerInitializer;

        ConnectedObjects = new ObservableRangeCollection<ConnectedObjectDto>();
        BlockedObjects = new ObservableRangeCollection<ConnectedObjectDto>();
    }

    #endregion Constructors

    #region Public Properties

    /// <summary>
    /// Opens the transaction behind a connected object; CanOpen disables the command when no object
    /// is given.
    /// </summary>
    public DelegateCommand OpenCommand =>
        GetCommand<DelegateCommand, ConnectedObjectDto>(() => OpenCommand, Open, CanOpen);

    public AssemblyOrderActionManagerInputModel CurrentActionModel
    {
        get => _currentActionModel;
        set
        {
            SetValue(ref _currentActionModel, value);
            // Reloads the linked documents and choices for the new action without being awaited,
            // as the purchase order panel does.
            _ = InitCurrentModel();
        }
    }

    /// <summary>
    /// Kept on Model and limited to 5000 characters. InitCurrentModel clears it each time a new
    /// input becomes current, so every action gets its own reason.
    /// </summary>
    [StringLengthRule(5000, Order = 1)]
    public string Reason
    {
        get => Model.Reason;
        set => SetProperty(() => Reason, () => Model.Reason, Model, value);
    }

    /// <summary>
    /// The setter writes straight to Model without raising a change notification. InitCurrentModel
    /// ends with RaisePropertiesChanged after filling this list.
    /// </summary>
    public List<KeyValuePair<int, string>> Actions
    {
        get => Model.Actions;
        set => Model.Actions = value;
    }

    public KeyValuePair<int, string> SelectedAction
    {
        get => Model.SelectedAction;
        set => SetProperty(() => SelectedAction, () => Model.SelectedAction, Model, value);
    }

    public string WarningMessage
    {
        get => _warningMessage;
        set => SetValue(ref _warningMessage, value);
    }

    public bool CanChooseAction
    {
        get => _canChooseAction;
        set => SetValue(ref _canChooseAction, value);
    }

    public ObservableRangeCollection<ConnectedObjectDto> ConnectedObjects { get; set; }
    public ObservableRangeCollection<ConnectedObjectDto> BlockedObjects { get; set; }

    /// <summary>
    /// The ordered queue of inputs the panel walks through. Save locates the current input with
    /// Last() and IndexOf.
    /// </summary>
    protected IList<AssemblyOrderActionManagerInputModel> InputActions { get; set; }

    public bool AllowDecreaseItemReceipt
    {
        get => _allowDecreaseItemReceipt;
        set => SetValue(ref _allowDecreaseItemReceipt, value);
    }

    /// <summary>
    /// True when a receipt-decrease object may go ahead only with the user's consent. CanSave then
    /// also requires AllowDecreaseItemReceipt.
    /// </summary>
    public bool CanAllowDecreaseItemReceipt { get; set; }

    #endregion Public Properties

    #region Protected Methods

    /// <summary>
    /// Resets the on-screen state and the collected results. InputActions and CurrentActionModel
    /// are left as they are.
    /// </summary>
    protected override void ClearDataInternal()
    {
        ConnectedObjects = new ObservableRangeCollection<ConnectedObjectDto>();
        BlockedObjects = new ObservableRangeCollection<ConnectedObjectDto>();
        Reason = null;
        CanChooseAction = false;
        WarningMessage = null;
        Actions = new List<KeyValuePair<int, string>>();
        SelectedAction = new KeyValuePair<int, string>();
        _resolvedActions = new List<ActionModel>();
    }

    protected override Task InitData(object param)
    {
        // A panel that is already showing ignores new input, so a sequence in progress is not
        // replaced.
        if (IsVisiblePanel) return Task.CompletedTask;

        if (param is null) return Task.CompletedTask;

        // A single model is wrapped in a one-element list; a collection is copied into a new list
        // so later changes to the caller's collection do not affect it.
        if (param is AssemblyOrderActionManagerInputModel direct)
        {
            InputActions = new List<AssemblyOrderActionManagerInputModel> { direct };
        }
        else if (param is IEnumerable<AssemblyOrderActionManagerInputModel> coll)
        {
            InputActions = new List<AssemblyOrderActionManagerInputModel>(coll);
        }

        // Going through the property setter starts InitCurrentModel for the first input.
        CurrentActionModel = InputActions.FirstOrDefault();

        return Task.CompletedTask;
    }

    /// <summary>
    /// Saving needs an empty, non-null BlockedObjects list. For example, with no blocked objects
    /// and CanAllowDecreaseItemReceipt true, saving stays disabled until AllowDecreaseItemReceipt
    /// is ticked; with CanAllowDecreaseItemReceipt false, the checkbox does not matter.
    /// </summary>
    protected override bool CanSave() =>
        base.CanSave() && BlockedObjects?.Count == 0 && (!CanAllowDecreaseItemReceipt || AllowDecreaseItemReceipt);

    protected override async Task Save()
    {
        // The busy state is cleared in the finally block, so it is released even when a service
        // call throws.
        Wait(true);

        var action = new ActionModel();
        try
        {
        action = new ActionModel
        {
            Reason = Reason,
            NextAction = CurrentActionModel.NextAction
        };

        // The item-level kinds (ChangeWarehouse through Void) only build the model from
        // AssemblyOrderItemId and call no service here. The order-level kinds (close, void,
        // delete) use AssemblyOrderId and call the service at once. Each case reads .Value, so the
        // matching id must be set for its kind. Any other action type is added with only Reason
        // and NextAction filled.
        switch (CurrentActionModel.Action)
        {
            case ActionType.ChangeWarehouse:
                action.ObjectId = CurrentActionModel.AssemblyOrderItemId.Value;
                action.ActionType = SelectedAction.Key;
                action.Action = ActionType.ChangeWarehouse;
                break;

            case ActionType.ReceiptsDecreased:
                action.ObjectId = CurrentActionModel.AssemblyOrderItemId.Value;
                action.ActionType = SelectedAction.Key;
                action.Action = ActionType.ReceiptsDecreased;
                break;

            case ActionType.RemovingAssemblyOrderItem:
                action.ObjectId = CurrentActionModel.AssemblyOrderItemId.Value;
                action.ActionType = SelectedAction.Key;
                action.Action = ActionType.RemovingAssemblyOrderItem;
                break;

            case ActionType.IncreaseBuildQuantity:
                action.ObjectId = CurrentActionModel.AssemblyOrderItemId.Value;
                action.ActionType = SelectedAction.Key;
                action.Action = ActionType.IncreaseBuildQuantity;
                break;

            case ActionType.Delete:
                action.ObjectId = CurrentActionModel.AssemblyOrderItemId.Value;
                action.ActionType = SelectedAction.Key;
                action.Action = ActionType.Delete;
                break;

            case ActionType.Void:
                action.ObjectId = CurrentActionModel.AssemblyOrderItemId.Value;
                action.ActionType = SelectedAction.Key;
                action.Action = ActionType.Void;
                break;

            case ActionType.CloseOrder:
                action.Action = ActionType.CloseOrder;
                action.Reason = Reason;
                action.ObjectId = CurrentActionModel.AssemblyOrderId.Value;
                action.ActionType = SelectedAction.Key;
                await _assemblyOrderService.CloseOrder(action);
                break;

            case ActionType.VoidOrder:
                action.Action = ActionType.VoidOrder;
                action.Reason = Reason;
                action.ObjectId = CurrentActionModel.AssemblyOrderId.Value;
                action.ActionType = SelectedAction.Key;
                await _assemblyOrderService.VoidOrder(action);
                break;

            case ActionType.DeleteOrder:
                action.Action = ActionType.DeleteOrder;
                action.Reason = Reason;
                action.ObjectId = CurrentActionModel.AssemblyOrderId.Value;
                action.ActionType = SelectedAction.Key;
                await _assemblyOrderService.DeleteOrder(action);
                break;
        }

        // Reached only after any service call succeeds. If the call throws, the action is not
        // recorded and the exception leaves Save after Wait(false).
        _resolvedActions.Add(action);
        }
        finally
        {
            Wait(false);
        }

        // With three inputs, saving the first makes index 1 current and saving the second makes
        // index 2 current. Saving the third publishes all three actions and calls base.Save.
        if (InputActions.Last() == CurrentActionModel)
        {
            ViewParams["ActionsManagerResult"] = _resolvedActions;
            await base.Save();
        }
        else
        {
            var indexOfCurrentActionTyped = InputActions.IndexOf(CurrentActionModel);
            // Assigning through the setter reloads the panel for the next input.
            CurrentActionModel = InputActions[indexOfCurrentActionTyped + 1];
        }
    }

    #endregion Protected Methods

    #region Private Methods

    private void Open(ConnectedObjectDto model)
    {
        if (model is null) return;

        _transactionNavigationHelper.OpenTransaction(model.Type, model.Id);
    }

    private bool CanOpen(ConnectedObjectDto model) => model != null;

    /// <summary>
    /// Reloads everything that depends on the current input: clears the lists, actions and reason,
    /// loads the connected objects and choosable actions, preselects the first action, marks
    /// blocking objects, then validates.
    /// </summary>
    private async Task InitCurrentModel()
    {
        if (CurrentActionModel == null) return;

        ConnectedObjects = new ObservableRangeCollection<ConnectedObjectDto>();
        BlockedObjects = new ObservableRangeCollection<ConnectedObjectDto>();
        Actions = new List<KeyValuePair<int, string>>();
        Reason = null;

        ConnectedObjects = new ObservableRangeCollection<ConnectedObjectDto>();

        Wait(true);

        IList<ConnectedObjectDto> result = new List<ConnectedObjectDto>();

        // With an item id the load is item-level and passes both the order and item statuses.
        // Without one it falls back to the order-level load by AssemblyOrderId.
        if (CurrentActionModel.AssemblyOrderItemId.HasValue)
        {
            result = await _assemblyOrderService.LoadItemConnectedObjects(CurrentActionModel.AssemblyOrderItemId.Value, CurrentActionModel.Action);
            var actions = await _assemblyOrderActionManagerInitializer.InitializeOrderItems(CurrentActionModel.AssemblyOrderItemId.Value, CurrentActionModel.Action, result, CurrentActionModel.AssemblyOrderStatus, CurrentActionModel.AssemblyOrderItemStatus);
            Actions = actions;
        }
        else
        {
            result = await _assemblyOrderService.LoadConnectedObjects(CurrentActionModel.AssemblyOrderId.Value, CurrentActionModel.Action);
            var actions = await _assemblyOrderActionManagerInitializer.InitializeOrder(CurrentActionModel.AssemblyOrderId.Value, CurrentActionModel.Action, result, CurrentActionModel.AssemblyOrderStatus);
            Actions = actions;
        }

        Wait(false);

        // The first action is preselected. When the list is empty, CanChooseAction keeps whatever
        // value it already had.
        if (Actions != null && Actions.Count > 0)
        {
            SelectedAction = Actions.FirstOrDefault();
            CanChooseAction = true;
        }

        if (result != null)
        {
            // Both flags are reset on every load, so a consent given for one input does not carry
            // over to the next.
            CanAllowDecreaseItemReceipt = false;
            AllowDecreaseItemReceipt = false;
            if (CurrentActionModel.Action == ActionType.ReceiptsDecreased)
            {
                foreach (var connectedObject in result.Where(x => x.Type == Shared.Common.Enums.BusinessObjectType.ReceiptDecreased))
                {
                    // An object blocks when safe decrease is not allowed and the object is not
                    // forced non-blocking. For example, with CanSafeDecrease false,
                    // ForceNotBlocking false blocks the object, while ForceNotBlocking true lets
                    // it through but asks for consent. With CanSafeDecrease true, neither happens.
                    connectedObject.HasError = !CurrentActionModel.CanSafeDecrease && !connectedObject.ForceNotBlocking;

                    if (connectedObject.ForceNotBlocking && !CurrentActionModel.CanSafeDecrease)
                        CanAllowDecreaseItemReceipt = true;
                }
            }

            // Objects are split on HasError. For types other than ReceiptDecreased, the HasError
            // value comes from the loaded data unchanged.
            ConnectedObjects = new ObservableRangeCollection<ConnectedObjectDto>(result.Where(x => !x.HasError).ToList());
            BlockedObjects = new ObservableRangeCollection<ConnectedObjectDto>(result.Where(x => x.HasError).ToList());
        }

        // Validation runs before the property refresh so the view shows the new errors together
        // with the new data.
        Validate();
        RaisePropertiesChanged();
    }

    #endregion Private Methods
}
