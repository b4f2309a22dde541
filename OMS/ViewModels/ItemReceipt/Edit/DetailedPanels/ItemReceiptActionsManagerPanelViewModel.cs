/*
 * Runs an item receipt action dialog over a queue of inputs, each a discount or row deletion on
 * one receipt item, and collects one result per input. InitData takes one input or a sequence.
 * Setting CurrentActionModel loads that input's connected objects and selectable options. Each
 * Save records an ActionModel, optionally copies the chosen option to later discount inputs, then
 * moves to the next unresolved input. After the last input, the whole list is published under
 * ViewParams["ActionsManagerResult"] and the base save runs.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using OMS.Core.Managers.ActionManagerInitializers.Interfaces;
using OMS.Domain.Models.ActionsManager.ItemReceipt;
using OMS.Remote.Services.Orders.ItemReceipt;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Core.Managers.ActionManagerInitializers.Interfaces;
using OMS.Models.Shared;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.ItemReceipt.Edit.DetailedPanels;

namespace OMS.ViewModels.ItemReceipt.Edit.DetailedPanels
{
    
    public class ItemReceiptActionsManagerPanelViewModel : DetailedPanelViewModel<ItemReceiptActionsManagerModel>
    {
        #region Private Fields

        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly ItemReceiptItemService _itemReceiptItemService;
        private readonly IItemReceiptActionManagerInitializer _itemReceiptActionManagerInitializer;

        /// <summary>
        /// Results gathered across successive Save calls, one per input, plus copies made by
        /// apply-to-all. Cleared only by ClearDataInternal, so a reused panel starts empty.
        /// </summary>
        private IList<ActionModel> _resolvedActions = new List<ActionModel>();
        private bool _applyToAll;
        /// <summary>
        /// True only when apply-to-all is possible at all and the current input is a discount.
        /// Recomputed on every input change.
        /// </summary>
        private bool _currentActionCanApplyToAll;
        /// <summary>
        /// Input shown right now; its position in InputActions drives the walk in Save.
        /// </summary>
        private ItemReceiptActionManagerInputModel _currentActionModel;

        #endregion

        #region Constructors

        public ItemReceiptActionsManagerPanelViewModel(IValidationManager validationManager,
                                                       ViewParams viewParams,
                                                       NavigationManager navigationManager,
                                                       Messenger messenger,
                                                       ITransactionNavigationHelper transactionNavigationHelper,
                                                       ItemReceiptItemService itemReceiptItemService,
                                                       IItemReceiptActionManagerInitializer itemReceiptActionManagerInitializer)
            : base(validationManager,
                   viewParams,
                   navigationManager,
                   messenger)
        {
            _transactionNavigationHelper = transactionNavigationHelper;
            _itemReceiptItemService = itemReceiptItemService;
            _itemReceiptActionManagerInitializer = itemReceiptActionManagerInitializer;
        }

        #endregion

        #region Commands

        public DelegateCommand OpenCommand
        {
            get => GetCommand<DelegateCommand, ConnectedObjectDto>(() => OpenCommand, Open, CanOpen);
        }

        #endregion

        #region Public Properties

        public ItemReceiptActionManagerInputModel CurrentActionModel
        {
            get => _currentActionModel;
            // Setting this reloads the connected objects and options for the new input, so Save
            // moves on to the next input by assigning it.
            set
            {
                _currentActionModel = value;
                // The load is started and not awaited, so the setter returns before connected
                // objects and options are filled in. The panel updates when the load completes.
                _ = InitCurrentModel();
            }
        }

        /// <summary>
        /// Reason is limited to 5000 characters; validation runs after each input load.
        /// </summary>
        [StringLengthRule(5000, null, Order = 1)]
        public string Reason
        {
            get => Model.Reason;
            set => SetProperty(() => Reason, () => Model.Reason, Model, value);
        }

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

        /// <summary>
        /// True when the queue holds more than one discount input. A single discount has nothing to
        /// share its option with.
        /// </summary>
        public bool CanApplyToAll { get; set; }

        public bool ApplyToAll
        {
            get => _applyToAll;
            set => _applyToAll = value;
        }

        public bool CurrentActionCanApplyToAll
        {
            get => _currentActionCanApplyToAll;
            set => _currentActionCanApplyToAll = value;
        }

        /// <summary>
        /// Objects linked to the item that do not block the action; rows here can be opened through
        /// OpenCommand.
        /// </summary>
        public ObservableRangeCollection<ConnectedObjectDto> ConnectedObjects { get; set; }

        /// <summary>
        /// Linked objects flagged HasError. While any are present, CanSave stays false.
        /// </summary>
        public ObservableRangeCollection<ConnectedObjectDto> BlockedObjects { get; set; }

        #endregion

        #region Protected Properties

        /// <summary>
        /// The ordered queue of inputs. Order matters because apply-to-all and the next-input
        /// search only look forward from the current index.
        /// </summary>
        protected IList<ItemReceiptActionManagerInputModel> InputActions { get; set; }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Resets every piece of per-dialog state, including collected results and the apply-to-all
        /// flags. Nothing from a previous run then leaks into the next one.
        /// </summary>
        protected override void ClearDataInternal()
        {
            ConnectedObjects = new ObservableRangeCollection<ConnectedObjectDto>();
            BlockedObjects = new ObservableRangeCollection<ConnectedObjectDto>();
            Reason = null;

            Actions = new List<KeyValuePair<int, string>>();
            SelectedAction = new KeyValuePair<int, string>();

            _resolvedActions = new List<ActionModel>();

            CanApplyToAll = false;
            _currentActionCanApplyToAll = false;
            _applyToAll = false;
        }

        protected override Task InitData(object param)
        {
            // A panel that is already showing keeps its current queue rather than restarting from
            // the first input.
            if (IsVisiblePanel)
            {
                return Task.CompletedTask;
            }

            if (param == null)
            {
                return Task.CompletedTask;
            }

            var singleAction = param as ItemReceiptActionManagerInputModel;
            if (singleAction != null)
            {
                InputActions = new List<ItemReceiptActionManagerInputModel>() { singleAction };
            }
            else
            {
                var multipleActions = param as IEnumerable<ItemReceiptActionManagerInputModel>;
                if (multipleActions != null)
                {
                    InputActions = new List<ItemReceiptActionManagerInputModel>(multipleActions);
                }
            }

            // Example: inputs [discount, delete, discount] count two discounts, so CanApplyToAll
            // becomes true; [discount, delete] leaves it false.
            if (InputActions.Count(x => x.Action == ActionType.ApplyDiscount) > 1)
            {
                CanApplyToAll = true;
            }

            // Assigning here triggers the asynchronous load for the first input. An empty queue
            // sets null, and the loader returns at once.
            CurrentActionModel = InputActions.FirstOrDefault();

            return Task.CompletedTask;
        }

        protected override bool CanSave()
        {
            // BlockedObjects?.Count == 0 is false when the collection is null. Saving is off until
            // a load has produced an empty blocked list.
            return base.CanSave() && BlockedObjects?.Count == 0;
        }

        protected override async Task Save()
        {
            Wait(true);

            var resultModel = new ActionModel
            {
                Reason = Reason
            };

            // Discount and delete inputs need ItemReceiptItemId to have a value. Any other action
            // type yields a model carrying only the reason.
            switch (CurrentActionModel.Action)
            {
                case ActionType.ApplyDiscount:
                    resultModel.ObjectId = CurrentActionModel.ItemReceiptItemId.Value;
                    resultModel.ActionType = SelectedAction.Key;
                    resultModel.Action = ActionType.ApplyDiscount;
                    break;
                case ActionType.DeleteRow:
                    resultModel.ObjectId = CurrentActionModel.ItemReceiptItemId.Value;
                    resultModel.ActionType = SelectedAction.Key;
                    resultModel.Action = ActionType.DeleteRow;
                    break;
            }

            // Copies the chosen option and reason to every later discount input, not to earlier
            // ones. Those copies are what the search below uses to skip inputs the user never
            // sees.
            if (_applyToAll && InputActions.Last() != CurrentActionModel)
            {
                for (var index = InputActions.IndexOf(CurrentActionModel) + 1; index < InputActions.Count; index++)
                {
                    if (InputActions[index].Action == ActionType.ApplyDiscount)
                    {
                        var additionalAction = new ActionModel
                        {
                            ObjectId = InputActions[index].ItemReceiptItemId.Value,
                            Reason = resultModel.Reason,
                            ActionType = resultModel.ActionType,
                            Action = resultModel.Action
                        };

                        _resolvedActions.Add(additionalAction);
                    }
                }
            }

            // The current result goes in after its copies, so the list is not in input order when
            // apply-to-all is used.
            _resolvedActions.Add(resultModel);

            Wait(false);

            if (InputActions.Last() == CurrentActionModel)
            {
                ViewParams["ActionsManagerResult"] = _resolvedActions;
                await base.Save();
            }
            else
            {
                var currentIndex = InputActions.IndexOf(CurrentActionModel);
                // Finds the first later input with no result yet, matched by ObjectId against
                // ItemReceiptItemId. Example: inputs [D1, X, D2], with apply-to-all on D1, store
                // D2's copy and D1. The search stops at X. Saving X then finds D2 already
                // resolved, so the loop ends and the results are published.
                for (var index = currentIndex + 1; index < InputActions.Count; index++)
                {
                    if (_resolvedActions.FirstOrDefault(x => x.ObjectId == InputActions[index].ItemReceiptItemId) == null)
                    {
                        // Returning here keeps the dialog open on the next input instead of
                        // saving.
                        CurrentActionModel = InputActions[index];
                        return;
                    }
                }

                ViewParams["ActionsManagerResult"] = _resolvedActions;
                await base.Save();
            }
        }

        #endregion

        #region Private Methods

        private void Open(ConnectedObjectDto model)
        {
            if (model == null)
            {
                return;
            }

            _transactionNavigationHelper.OpenTransaction(
                                model.Type,
                                model.Id);
        }

        private bool CanOpen(ConnectedObjectDto model)
        {
            return model != null;
        }

        private async Task InitCurrentModel()
        {
            if (CurrentActionModel == null)
            {
                return;
            }

            // Clears the previous input's objects, options and reason before loading, so stale
            // rows are not shown during the wait.
            ConnectedObjects = new ObservableRangeCollection<ConnectedObjectDto>();
            BlockedObjects = new ObservableRangeCollection<ConnectedObjectDto>();

            Actions = new List<KeyValuePair<int, string>>();
            Reason = null;

            ConnectedObjects = new ObservableRangeCollection<ConnectedObjectDto>();
            Wait(true);

            IList<ConnectedObjectDto> objects = new List<ConnectedObjectDto>();

            // Without an item id, nothing is loaded: the option list stays empty and the objects
            // list stays empty.
            if (CurrentActionModel.ItemReceiptItemId.HasValue)
            {
                objects = await _itemReceiptItemService.LoadConnectedObjects(CurrentActionModel.ItemReceiptItemId.Value, CurrentActionModel.Action);
                Actions = _itemReceiptActionManagerInitializer.InitializeOrderItems(CurrentActionModel.ItemReceiptItemId.Value, CurrentActionModel.Action, objects);
            }

            Wait(false);
            
            CurrentActionCanApplyToAll = CanApplyToAll && CurrentActionModel.Action == ActionType.ApplyDiscount;

            // Preselects the first option so a save without user choice still carries a valid key.
            if (Actions != null && Actions.Count > 0)
            {
                SelectedAction = Actions.FirstOrDefault();
            }

            if (objects != null)
            {
                // Splits the loaded objects on HasError: clean ones can be opened, flagged ones
                // block saving.
                ConnectedObjects = new ObservableRangeCollection<ConnectedObjectDto>(objects.Where(x => !x.HasError).ToList());
                BlockedObjects = new ObservableRangeCollection<ConnectedObjectDto>(objects.Where(x => x.HasError).ToList());
            }

            Validate();
            // The collection and option properties are assigned without change notification, so
            // one bulk notification refreshes the bindings.
            RaisePropertiesChanged();
        }

        #endregion
    }
}
