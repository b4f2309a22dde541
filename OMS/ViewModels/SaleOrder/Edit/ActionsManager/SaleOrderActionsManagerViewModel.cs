/*
 * A dialog for one sale order item: it loads the objects linked to that item and the follow-up
 * actions the user may choose from, then returns the chosen action and a reason as an ActionModel
 * when the window closes. The input arrives through ViewParams and is cached on first read.
 * InitializeInternal fills Actions and ConnectedObjects, and Save reads them back together with
 * the input fields. CanSave blocks saving while any linked object reports an error, and
 * OpenCommand opens a linked transaction by its type and id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Managers.ActionManagerInitializers.Interfaces;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared;
using OMS.Navigation;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;

namespace OMS.ViewModels.SaleOrder.Edit.ActionsManager
{
    public class SaleOrderActionsManagerViewModel : EditViewModel
    {
        private readonly NavigationExplorer _navigationExplorer;
        private readonly SaleOrderItemService _saleOrderItemService;
        private readonly ISaleOrderActionManagerInitializer _saleOrderActionManagerInitializer;

        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private SaleOrderActionManagerInputModel _inputModel;
        private string _reason;
        private List<KeyValuePair<int, string>> _actions;
        private KeyValuePair<int, string> _selectedAction;
        private bool _canChooseAction;
        private bool _showWarning;
        private bool _keepItemInOrder;
        private string _transferOrderWarningMessage;

        public SaleOrderActionsManagerViewModel(IValidationManager validationManager, ViewParams viewParams,
            NavigationExplorer navigationExplorer, NavigationManager navigationManager,
            SaleOrderItemService saleOrderItemService, Messenger messenger,
            ISaleOrderActionManagerInitializer saleOrderActionManagerInitializer, ITransactionNavigationHelper transactionNavigationHelper) : base(validationManager,
                viewParams, navigationManager, messenger)
        {
            _saleOrderItemService = saleOrderItemService;
            _saleOrderActionManagerInitializer = saleOrderActionManagerInitializer;
            _navigationExplorer = navigationExplorer;
            _transactionNavigationHelper = transactionNavigationHelper;
            // Created here so the bound list is not null before InitializeInternal runs.
            ConnectedObjects = new ObservableRangeCollection<ConnectedObjectDto>();
        }

        /// <summary>
        /// The command passes the clicked ConnectedObjectDto into Open.
        /// </summary>
        public DelegateCommand OpenCommand => GetCommand<DelegateCommand, ConnectedObjectDto>(() => OpenCommand, Open);

        public SaleOrderActionManagerInputModel InputModel
        {
            get
            {
                // Once found, the input model is cached. Until then, each read queries ViewParams
                // again, and the getter returns null while the key is absent.
                if (_inputModel != null)
                {
                    return _inputModel;
                }

                var inputModel = ViewParams.Get<SaleOrderActionManagerInputModel>("SaleOrderActionManagerInputModel");
                if (inputModel != null)
                {
                    _inputModel = inputModel;
                }

                return _inputModel;
            }
        }

        /// <summary>
        /// Validation caps Reason at 5000 characters.
        /// </summary>
        [StringLengthRule(5000, Order = 1)]
        public string Reason { get => _reason; set => SetProperty(() => Reason, ref _reason, value); }

        public ObservableRangeCollection<ConnectedObjectDto> ConnectedObjects { get; set; }

        public bool CanChooseAction { get => _canChooseAction; set { _canChooseAction = value; RaisePropertyChanged(() => CanChooseAction); } }

        /// <summary>
        /// There is no setter, so InitializeInternal writes the field and raises the change
        /// notification itself.
        /// </summary>
        public bool ShowWarning => _showWarning;

        public bool KeepItemInOrder { get => _keepItemInOrder; set { _keepItemInOrder = value; RaisePropertyChanged(() => KeepItemInOrder); } }

        public string TransferOrderWarningMessage { get => _transferOrderWarningMessage; set { _transferOrderWarningMessage = value; RaisePropertyChanged(() => TransferOrderWarningMessage); } }

        public List<KeyValuePair<int, string>> Actions { get => _actions; set { _actions = value; RaisePropertyChanged(() => Actions); } }

        public KeyValuePair<int, string> SelectedAction { get => _selectedAction; set { _selectedAction = value; RaisePropertyChanged(() => SelectedAction); } }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            // A fresh collection on each initialization, so running it again does not append
            // duplicates to the old list.
            ConnectedObjects = new ObservableRangeCollection<ConnectedObjectDto>();

            Wait(true);
            // This empty default means AddRange below still gets a sequence when there is no item
            // id.
            IEnumerable<ConnectedObjectDto> connectedObjects = new List<ConnectedObjectDto>();
            // Without an item id, nothing is loaded, and Actions keeps its earlier value, which is
            // null on a first run.
            if (InputModel.SaleOrderItemId != null)
            {
                connectedObjects = await _saleOrderItemService.LoadConnectedObjects(InputModel.SaleOrderItemId.Value, InputModel.Action);

                // SaleOrderItemStatus must have a value here, because .Value is read.
                var actions = await _saleOrderActionManagerInitializer.InitializeOrderItems
                            (InputModel.SaleOrderItemId.Value, InputModel.Action, connectedObjects, InputModel.SaleOrderStatus, InputModel.SaleOrderItemStatus.Value);
                Actions = actions;
                _showWarning = false;
                RaisePropertyChanged(() => ShowWarning);
                // Each initialization defaults to keeping the item in the order.
                KeepItemInOrder = true;

                // The message is set only if at least one linked object is a transfer order or a
                // multi-location transfer request. Otherwise it keeps its previous value.
                if (connectedObjects.Count(x => x.Type == BusinessObjectType.SOTransferOrder || x.Type == BusinessObjectType.SOMultiLocationTransferRequest) > 0)
                {
                    TransferOrderWarningMessage = "Transfer orders will be unlinked automatically.";
                }

            }
            
            Wait(false);
            
            // The first action is preselected; for example, Actions [(1,"A"),(2,"B")] gives
            // SelectedAction (1,"A"). CanChooseAction is only ever switched on here, never off.
            if (Actions != null && Actions.Count > 0)
            {
                SelectedAction = Actions.FirstOrDefault();
                CanChooseAction = true;
            }

            ConnectedObjects.AddRange(connectedObjects);
            return true;
        }

        /// <summary>
        /// Only ChangeSaleOrderItemQty and ChangeAllocationType build a result and close the
        /// window. For any other action, the method just toggles the busy state and returns true.
        /// </summary>
        protected override Task<bool> Save(BaseChildControl window)
        {
            Wait(true);

            // Every result carries Reason and KeepItemInOrder.
            var result = new ActionModel
            {
                Reason = Reason,
                KeepItemInOrder = KeepItemInOrder
            };

            if (InputModel.Action == ActionType.ChangeSaleOrderItemQty)
            {
                // SaleOrderItemId must be set here, because .Value is read.
                result.ObjectId = InputModel.SaleOrderItemId.Value;
                // This is the int key of the chosen entry in Actions. If nothing was selected, the
                // default pair gives 0.
                result.ActionType = SelectedAction.Key;
                result.Action = ActionType.ChangeSaleOrderItemQty;
                result.AllocationType = InputModel.AllocationType;
                result.NotReserveAllocationSubType = InputModel.NotReserveAllocationSubType;
                // A null Qty or OriginalQty becomes 0.
                result.NewQty = InputModel.Qty ?? default;
                result.InStockReservationInfo = InputModel.InStockReservations;
                result.TransferRequestReservationInfo = InputModel.TransferRequestReservationInfo;
                result.PurchaseOrderReservationInfo = InputModel.PurchaseOrderReservationInfo;
                result.ProductionLineRequestReservationInfo = InputModel.ProductionLineRequestReservationInfo;
                result.OriginalQty = InputModel.OriginalQty ?? default;
                result.AddIntoExistingPurchaseOrder = InputModel.AddIntoExistingPurchaseOrder;
                CloseWindow(result, window);
            }
            else if (InputModel.Action == ActionType.ChangeAllocationType)
            {
                // An allocation change carries fewer fields than a quantity change: no reservation
                // info, no sub type and no AddIntoExistingPurchaseOrder flag.
                result.ObjectId = InputModel.SaleOrderItemId.Value;
                result.ActionType = SelectedAction.Key;
                result.Action = ActionType.ChangeAllocationType;
                result.AllocationType = InputModel.AllocationType;
                result.NewQty = InputModel.Qty ?? default;
                result.OriginalQty = InputModel.OriginalQty ?? default;
                CloseWindow(result, window);
            }

            // Runs after CloseWindow, so the busy state is cleared even though the window has
            // closed.
            Wait(false);
            return Task.FromResult(true);
        }

        protected override bool CanSave(BaseChildControl window)
        {
            if (base.CanSave(window))
            {
                // Even when base validation passes, a single linked object with HasError blocks
                // saving.
                return ConnectedObjects.Count(x => x.HasError) == 0;
            }

            return false;
        }

        private void Open(ConnectedObjectDto model)
        {
            // A null row is ignored.
            if (model == null)
            {
                return;
            }

            _transactionNavigationHelper.OpenTransaction(model.Type, model.Id);
        }

        private void CloseWindow(ActionModel result, BaseChildControl window)
        {
            // The result is stored both in ViewParams under "SOActionOutputModel" and as
            // CloseParameter.Result, so the caller can read it from either place.
            ViewParams["SOActionOutputModel"] = result;
            var closeParameter = new CloseParameter
            {
                IsCancel = false,
                Result = result
            };
            _navigationExplorer.CloseWindow(window, closeParameter);
        }
    }
}
