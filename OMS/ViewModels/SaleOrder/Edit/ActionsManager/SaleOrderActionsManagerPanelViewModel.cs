/*
 * Runs a queue of sale order or sale order item actions through one panel, one input at a time.
 * InitData takes a single SaleOrderActionManagerInputModel or a sequence of them and makes the
 * first one current. Setting CurrentActionModel starts InitCurrentModel, which loads the connected
 * objects and the offered choices and splits the objects into connected and blocked lists. Save
 * may first ask the RelatedOrderPrompt to confirm, then builds an ActionModel. Order-level actions
 * call SaleOrderService at once, while item-level ones are only filled in. After the last input,
 * the collected models go into ViewParams["ActionsManagerResult"] and the base save runs; before
 * that, Save moves on to the next input.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.ViewModels;
using OMS.Core.Managers.ActionManagerInitializers.Interfaces;
using OMS.Core.Providers;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.SaleOrder.Managers;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.SaleOrders;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.SaleOrder;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows;
using OMS.Resources;

namespace OMS.ViewModels.SaleOrder.Edit.ActionsManager
{
    public class SaleOrderActionsManagerPanelViewModel : DetailedPanelViewModel<SaleOrderActionsManagerModel>
    {
        #region Fields

        private readonly SaleOrderService _saleOrderService;
        private readonly SaleOrderItemService _saleOrderItemService;
        private readonly ISaleOrderActionManagerInitializer _saleOrderActionManagerInitializer;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly MessageDialog _messageDialog;
        /// <summary>
        /// Asks for confirmation before close, void or delete unless the input says a related order
        /// warning already covered it.
        /// </summary>
        private readonly RelatedOrderPrompt _relatedOrderPrompt;

        /// <summary>
        /// Holds one ActionModel per processed input, in input order. ClearDataInternal resets it,
        /// and Save publishes it after the last input.
        /// </summary>
        private IList<ActionModel> _resolvedActions = new List<ActionModel>();
        /// <summary>
        /// Backing field only; assign through CurrentActionModel so the panel reloads.
        /// </summary>
        private SaleOrderActionManagerInputModel _currentActionModel;
        private string _warningMessage;
        private string _transferOrderWarningMessage;
        private string _inTransitMessage;
        /// <summary>
        /// Turns true once a load offers at least one choice.
        /// </summary>
        private bool _canChooseAction;

        #endregion Fields

        #region Constructors

        public SaleOrderActionsManagerPanelViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationManager navigationManager, SaleOrderService saleOrderService, SaleOrderItemService saleOrderItemService,
            Messenger messenger, ISaleOrderActionManagerInitializer saleOrderActionManagerInitializer, ITransactionNavigationHelper transactionNavigationHelper, CompanySettingsProvider companySettingsProvider,
            MessageDialog messageDialog, RelatedOrderPrompt relatedOrderPrompt)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _saleOrderService = saleOrderService;
            _saleOrderItemService = saleOrderItemService;
            _saleOrderActionManagerInitializer = saleOrderActionManagerInitializer;
            _transactionNavigationHelper = transactionNavigationHelper;
            _companySettingsProvider = companySettingsProvider;
            _messageDialog = messageDialog;
            _relatedOrderPrompt = relatedOrderPrompt;
            ConnectedObjects = new ObservableRangeCollection<ConnectedObjectDto>();
            BlockedObjects = new ObservableRangeCollection<ConnectedObjectDto>();
        }

        #endregion Constructors

        #region Properties

        public DelegateCommand OpenCommand => GetCommand(() => OpenCommand, Open, CanOpen);

        /// <summary>
        /// The setter starts InitCurrentModel without awaiting it, so the caller continues before
        /// the connected objects and choices are loaded.
        /// </summary>
        public SaleOrderActionManagerInputModel
            CurrentActionModel { get => _currentActionModel; set { _currentActionModel = value; _ = InitCurrentModel(); } }

        /// <summary>
        /// Reads and writes Model.Reason and is limited to 5000 characters by the rule. It reads
        /// null when there is no model.
        /// </summary>
        [StringLengthRule(5000, Order = 1)] public string Reason { get => Model?.Reason; set => SetProperty(() => Reason, () => Model.Reason, Model, value); }

        /// <summary>
        /// Each key is an int code and the value is its label. Save maps the selected key per
        /// action type. With no model it reads an empty list and ignores writes.
        /// </summary>
        public List<KeyValuePair<int, string>> Actions { get => Model?.Actions ?? []; set { if (Model != null) Model.Actions = value; } }

        /// <summary>
        /// With no model this is the default pair: key 0 and a null label.
        /// </summary>
        public KeyValuePair<int, string> SelectedAction { get => Model?.SelectedAction ?? default; set { if (Model != null) SetProperty(() => SelectedAction, () => Model.SelectedAction, Model, value); } }

        public bool KeepItemInOrder { get => Model?.KeepItemInOrder ?? false; set { if (Model != null) Model.KeepItemInOrder = value; } }

        /// <summary>
        /// WarningMessage, InTransitMessage and CanChooseAction raise no change notice themselves.
        /// The view sees them through RaisePropertiesChanged at the end of InitCurrentModel.
        /// </summary>
        public string WarningMessage { get => _warningMessage; set => _warningMessage = value; }

        public string TransferOrderWarningMessage => _transferOrderWarningMessage;

        public string InTransitMessage { get => _inTransitMessage; set => _inTransitMessage = value; }

        public bool CanChooseAction { get => _canChooseAction; set => _canChooseAction = value; }

        /// <summary>
        /// The lists are replaced rather than cleared, so the view picks up the new instances only
        /// when properties are raised.
        /// </summary>
        public ObservableRangeCollection<ConnectedObjectDto> ConnectedObjects { get; set; }

        public ObservableRangeCollection<ConnectedObjectDto> BlockedObjects { get; set; }


        /// <summary>
        /// The queue Save walks through, set by InitData.
        /// </summary>
        protected IList<SaleOrderActionManagerInputModel> InputActions { get; set; }

        #endregion Properties

        /// <summary>
        /// Resets the panel state but leaves InputActions and CurrentActionModel as they are.
        /// </summary>
        protected override void ClearDataInternal()
        {
            ConnectedObjects = new ObservableRangeCollection<ConnectedObjectDto>();
            BlockedObjects = new ObservableRangeCollection<ConnectedObjectDto>();
            Reason = null;
            KeepItemInOrder = true;
            CanChooseAction = false;
            WarningMessage = null;
            InTransitMessage = null;
            Actions = [];
            SelectedAction = default;
            _resolvedActions = new List<ActionModel>();
        }

        /// <summary>
        /// Does nothing while the panel is already visible or when param is null, so a running
        /// queue is not restarted.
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

            if (param is SaleOrderActionManagerInputModel singleAction)
            {
                InputActions = new List<SaleOrderActionManagerInputModel> { singleAction };
                // Only the single-input form copies a reason into the model; a list keeps whatever
                // reason the model already has.
                Model.Reason = singleAction.Reason;
            }
            else if (param is IEnumerable<SaleOrderActionManagerInputModel> actions)
            {
                InputActions = new List<SaleOrderActionManagerInputModel>(actions);
            }
            // An empty list makes this null, and InitCurrentModel then returns without loading.
            CurrentActionModel = InputActions.FirstOrDefault();

            return Task.CompletedTask;
        }

        /// <summary>
        /// Any blocked object prevents saving. A null BlockedObjects also fails, because null
        /// compared with 0 is false.
        /// </summary>
        protected override bool CanSave()
        {
            return base.CanSave() && BlockedObjects?.Count == 0;
        }

        /// <summary>
        /// Returns true without a prompt when there is no current input, when the input is marked
        /// as explained by a related order warning, or when its action is not close, void or
        /// delete. Otherwise it returns the prompt's answer.
        /// </summary>
        private async Task<bool> ConfirmSystemToSystemLifecycleAction()
        {
            if (CurrentActionModel == null || CurrentActionModel.ExplainedByRelatedOrderWarning)
            {
                return true;
            }

            // The nullable cast lets the fallback arm yield null for any other action type.
            var action = CurrentActionModel.Action switch
            {
                ActionType.Close => SaleOrderLifecycleUserAction.Close,
                ActionType.Void => SaleOrderLifecycleUserAction.Void,
                ActionType.Delete => SaleOrderLifecycleUserAction.Delete,
                _ => (SaleOrderLifecycleUserAction?)null
            };

            if (action == null)
            {
                return true;
            }

            return await _relatedOrderPrompt.ConfirmLifecycleAction(CurrentActionModel.SaleOrderId, action.Value);
        }

        protected override async Task Save()
        {
            // When the user declines, the current input stays current and nothing is recorded.
            if (!await ConfirmSystemToSystemLifecycleAction())
            {
                return;
            }
            Wait(true);
            var actionModel = new ActionModel
            {
                Reason = Reason,
                NextAction = CurrentActionModel.NextAction
            };
            // Delete, close, void and convert to draft call the service now. The item-level cases
            // only fill the model, and the caller receives them in the result list.
            switch (CurrentActionModel.Action)
            {
                case ActionType.Delete:
                    actionModel.Action = ActionType.Delete;
                    actionModel.Reason = Reason;
                    actionModel.ObjectId = CurrentActionModel.SaleOrderId.Value;
                    // Key 1 maps to 1 and any other key maps to 0, so key 2 sends 0.
                    actionModel.ActionType = (SelectedAction.Key == 1) ? 1 : 0;
                    await _saleOrderService.DeleteOrder(actionModel);
                    break;
                case ActionType.Close:
                    actionModel.ObjectId = CurrentActionModel.SaleOrderId.Value;
                    actionModel.Reason = Reason;
                    actionModel.Action = ActionType.Close;
                    actionModel.ActionType = SelectedAction.Key;
                    await _saleOrderService.CloseOrder(actionModel);
                    break;
                case ActionType.Void:
                    actionModel.ObjectId = CurrentActionModel.SaleOrderId.Value;
                    actionModel.Action = ActionType.Void;
                    actionModel.ActionType = SelectedAction.Key;
                    await _saleOrderService.VoidOrder(actionModel);
                    break;
                case ActionType.ConvertToDraft:
                    actionModel.Action = ActionType.ConvertToDraft;
                    actionModel.Reason = Reason;
                    actionModel.ObjectId = CurrentActionModel.SaleOrderId.Value;
                    actionModel.ActionType = SelectedAction.Key;
                    // HasRelatedFiles is checked first, so the dialog appears only for orders with
                    // related files. Answering No leaves SaveRelatedFiles false.
                    if(await _saleOrderService.HasRelatedFiles(CurrentActionModel.SaleOrderId) && 
                       _messageDialog.ShowMessageWindow("This order contains attachments and signatures on related documents (Sales Order, Pick Order, Ship Order, Invoice).\nDo you want to keep them and restore automatically after reprocessing?", null, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        actionModel.SaveRelatedFiles = true;
                    }
                    await _saleOrderService.ConvertOrderToDraft(actionModel);
                    break;
                case ActionType.VoidOrderItem:
                    actionModel.Action = ActionType.VoidOrderItem;
                    // Key 2 maps to 1 and any other key maps to 2, so key 1 sends 2.
                    actionModel.ActionType = (SelectedAction.Key == 2) ? 1 : 2;
                    actionModel.ObjectId = CurrentActionModel.SaleOrderItemId.Value;
                    actionModel.KeepItemInOrder = KeepItemInOrder;
                    break;
                case ActionType.UnreserveItem:
                    actionModel.Action = ActionType.UnreserveItem;
                    actionModel.ObjectId = CurrentActionModel.SaleOrderItemId.Value;
                    // Unreserve always keeps the item, whatever the KeepItemInOrder setting.
                    actionModel.KeepItemInOrder = true;
                    break;
                case ActionType.DeleteOrderItem:
                    actionModel.ObjectId = CurrentActionModel.SaleOrderItemId.Value;
                    // Key 1 maps to 2 and any other key maps to 1.
                    actionModel.ActionType = SelectedAction.Key == 1 ? 2 : 1;
                    actionModel.Action = ActionType.DeleteOrderItem;
                    actionModel.DeleteLinkedBillItems = CurrentActionModel.DeleteLinkedBillItem;
                    break;
                case ActionType.CancelRemainingQuantity:
                    actionModel.ObjectId = CurrentActionModel.SaleOrderItemId.Value;
                    actionModel.ActionType = SelectedAction.Key;
                    actionModel.Action = ActionType.CancelRemainingQuantity;
                    break;
                case ActionType.ChangeQty:
                    actionModel.ObjectId = CurrentActionModel.SaleOrderItemId.Value;
                    actionModel.ActionType = SelectedAction.Key;
                    actionModel.Action = ActionType.ChangeQty;
                    actionModel.AllocationType = CurrentActionModel.AllocationType;
                    // A missing quantity is sent as 0.
                    actionModel.NewQty = CurrentActionModel.Qty.GetValueOrDefault();
                    actionModel.OriginalQty = CurrentActionModel.OriginalQty.GetValueOrDefault();
                    break;
                // These cases add a model that carries only Reason and NextAction.
                case ActionType.RemoveBillingLine:
                    break;
                case ActionType.InsertLine:
                    break;
                case ActionType.DuplicateLine:
                    break;
                case ActionType.AttachToPO:
                    break;
            }

            // A model is recorded for every input that gets past the confirmation, including the
            // cases above.
            _resolvedActions.Add(actionModel);
            Wait(false);
            // When the current input is the last one, the results are published and the base save
            // runs. Otherwise the next input becomes current, which reloads the panel through the
            // setter.
            if (InputActions.Last() == CurrentActionModel)
            {
                ViewParams["ActionsManagerResult"] = _resolvedActions;
                await base.Save();
            }
            else
            {
                // IndexOf returns the first match.
                var currentActionIndex = InputActions.IndexOf(CurrentActionModel);
                CurrentActionModel = InputActions[currentActionIndex + 1];
            }
        }

        /// <summary>
        /// Opens the transaction by its type and id and ignores a null row.
        /// </summary>
        private void Open(ConnectedObjectDto model)
        {
            if (model == null)
            {
                return;
            }
            _transactionNavigationHelper.OpenTransaction(model.Type, model.Id);
        }

        /// <summary>
        /// Sale order rows cannot be opened from here, so the command is disabled for them.
        /// </summary>
        private bool CanOpen(ConnectedObjectDto model)
        {
            return model != null && model.Type != BusinessObjectType.SaleOrder;
        }

        /// <summary>
        /// Loads state for the current input and is called from the CurrentActionModel setter.
        /// </summary>
        private async Task InitCurrentModel()
        {
            if(CurrentActionModel == null)
            {
                return;
            }

            // Clears the previous input's lists, choices and warning before the load, so they do
            // not show while waiting.
            ConnectedObjects = new ObservableRangeCollection<ConnectedObjectDto>();
            BlockedObjects = new ObservableRangeCollection<ConnectedObjectDto>();
            Actions = [];
            // Reassigns the model's own reason, so text entered for one input carries over to the
            // next.
            Reason = Model.Reason;
            KeepItemInOrder = true;
            WarningMessage = string.Empty;
            ConnectedObjects = new ObservableRangeCollection<ConnectedObjectDto>();

            Wait(true);
            IEnumerable<ConnectedObjectDto> result = new List<ConnectedObjectDto>();
            List<KeyValuePair<int, string>> actions;
            // An item id takes precedence over an order id. With neither one, nothing loads and
            // the lists and choices stay empty.
            if (CurrentActionModel.SaleOrderItemId.HasValue)
            {
                result = await _saleOrderItemService.LoadConnectedObjects(CurrentActionModel.SaleOrderItemId.Value, CurrentActionModel.Action);
                // An item-level input must carry SaleOrderItemStatus, since .Value throws when it
                // is null.
                actions = await _saleOrderActionManagerInitializer.InitializeOrderItems(CurrentActionModel.SaleOrderItemId.Value, CurrentActionModel.Action, result,
                    CurrentActionModel.SaleOrderStatus, CurrentActionModel.SaleOrderItemStatus.Value);
                Actions = actions;
                KeepItemInOrder = true;
            }
            else if (CurrentActionModel.SaleOrderId.HasValue)
            {
                result = await _saleOrderService.LoadConnectedObjects(new List<long> { CurrentActionModel.SaleOrderId.Value }, CurrentActionModel.Action);
                actions = await _saleOrderActionManagerInitializer.InitializeOrder(CurrentActionModel.SaleOrderId.Value, CurrentActionModel.Action, result, CurrentActionModel.SaleOrderStatus);
                Actions = actions;
            }
            Wait(false);

            if (Actions is { Count: > 0 })
            {
                // The first offered choice is preselected.
                SelectedAction = Actions.FirstOrDefault();
                // When the input closes an order and any connected purchase order has sub status
                // 2, a company default of Bill moves the selection to key 3, but only if key 3 is
                // offered.
                if (result.Any(x => x.Type == BusinessObjectType.PurchaseOrder && x.ObjectSubStatus.GetValueOrDefault() == 2))
                {
                    if (CurrentActionModel.SaleOrderId.HasValue && CurrentActionModel.Action == ActionType.Close)
                    {
                        var company = await _companySettingsProvider.Get();
                        var defaultAction = company.CloseAdvanceBillingSaleOrderDefaultAction;
                        if (defaultAction == CloseAdvanceBillingSaleOrderDefaultAction.Bill && Actions.Count(x => x.Key == 3) > 0)
                        {
                            SelectedAction = Actions.FirstOrDefault(x => x.Key == 3);
                        }
                    }
                }
                // Only ClearDataInternal sets this back to false, so it stays true for later
                // inputs that offer no choices.
                CanChooseAction = true;
            }
            
            if (CurrentActionModel.Action == ActionType.ConvertToDraft)
            {
                // Convert to draft shows one of two warnings, depending on whether any
                // back-to-back purchase, drop ship purchase or transfer order is connected.
                if (result.Count(x => x.Type is BusinessObjectType.BackToBackPurchaseOrder or BusinessObjectType.TransferOrder or BusinessObjectType.DropShipPurchaseOrder) > 0)
                {
                    WarningMessage = Resources.Dictionary.m_ConvertSOToDraftLinkedPurchaseOrTransferOrderMessage;
                }
                else
                {
                    WarningMessage = Resources.Dictionary.m_ConvertSOToDraftLinkedNoPurchaseAndTransferOrderMessage;
                }
            }
            // The draft pick order warning is appended to any convert to draft warning instead of
            // replacing it, separated by a line break.
            if (result.Count(x => x.Type is BusinessObjectType.LSOPickOrder) > 0)
            {
                WarningMessage = string.IsNullOrEmpty(WarningMessage)
                    ? Resources.Dictionary.m_soActionWithLinkedDraftPickOrderMessage
                    : WarningMessage + "\r\n" + Resources.Dictionary.m_soActionWithLinkedDraftPickOrderMessage;
            }

            // HasError splits the result, so each object lands in exactly one of the two lists.
            ConnectedObjects = new ObservableRangeCollection<ConnectedObjectDto>(result.Where(x => !x.HasError).ToList());
            BlockedObjects = new ObservableRangeCollection<ConnectedObjectDto>(result.Where(x => x.HasError).ToList());


            // Reset on every load; only a close with a blocked ship order sets it. A missing order
            // number is formatted as an empty string.
            InTransitMessage = null;
            if (CurrentActionModel.Action == ActionType.Close)
            {
                if (BlockedObjects.Any(x => x.Type == BusinessObjectType.ShipOrder))
                {
                    InTransitMessage = String.Format(Resources.Dictionary.m_SaleOrderInTransitCannotClose,  String.IsNullOrEmpty(CurrentActionModel.SaleOrderNumber) ? string.Empty : CurrentActionModel.SaleOrderNumber);
                }
            }
            // Validate runs first so the raised properties reflect the new validation state.
            Validate();
            RaisePropertiesChanged();
        }
    }
}
