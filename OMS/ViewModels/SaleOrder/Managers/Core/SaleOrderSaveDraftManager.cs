/*
 * Saves a sale order from its view model. It checks the customer and the customer PO, packs
 * payments and expense quantity changes into the model, sends the order to the sale order service,
 * and then reloads the order, closes the window or sends messages. SaveQuote and QuickSaveQuote
 * both go through SaveQuoteInternal, which returns false after showing a refusal, and both stop
 * when it does. SaveQuote and SaveOnHold mark a shared command tag as running, so the CanSave
 * checks report false until that save finishes. Initialize must run first, because it sets the
 * view model that GetViewModel returns and hands it to the helper managers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Utils;
using OMS.Domain.Models.SaleOrders;
using OMS.Helpers.Report;
using OMS.Helpers.Report.Models;
using OMS.Measurements.Services;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.SaleOrder.Expense;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.Utils.Exceptions;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.SaleOrder.Edit;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Expenses;
using OMS.Navigation;

namespace OMS.ViewModels.SaleOrder.Managers.Core;
using Dictionary = OMS.Resources.Dictionary;

public partial class SaleOrderSaveDraftManager : BaseViewModelManager<SaleOrderViewModel>
{
    private readonly NavigationExplorer _navigationExplorer;
    private readonly SaleOrderAcknowledgeManager _saleOrderAcknowledgeManager;
    private readonly SaleOrderUtilsManager _saleOrderUtilsManager;
    private readonly SaleOrderService _saleOrderService;
    private readonly Messenger _messenger;
    private readonly SaleOrderInitManager _saleOrderInitManager;
    private readonly SaleOrderQuotingManager _saleOrderQuotingManager;
    private readonly MeasurementService _measurementService;
    private readonly SaleOrderHoldOnManager _saleOrderHoldOnManager;
    private readonly PaymentsPrintService _paymentsPrintService;
    private readonly CommandExecutionManager _commandExecutionManager;
    private readonly SaleOrderPrintService _saleOrderPrintService;
    private readonly MessageDialog _messageDialog;
    private readonly ViewParams _viewParams;
    /// <summary>
    /// Tag checked by both CanSave methods and set to running or finished by SaveQuote and
    /// SaveOnHold, so while one of those saves runs, the save commands cannot execute.
    /// </summary>
    private string _saveCommandTag = "SaveCommandTag";

    public SaleOrderSaveDraftManager(
        SaleOrderAcknowledgeManager saleOrderAcknowledgeManager,
        SaleOrderUtilsManager saleOrderUtilsManager,
        NavigationExplorer navigationExplorer,
        SaleOrderService saleOrderService,
        Messenger messenger,
        SaleOrderInitManager saleOrderInitManager,
        SaleOrderQuotingManager saleOrderQuotingManager,
        MeasurementService measurementService,
        SaleOrderHoldOnManager saleOrderHoldOnManager,
        PaymentsPrintService paymentsPrintService,
        CommandExecutionManager commandExecutionManager,
        SaleOrderPrintService saleOrderPrintService,
        MessageDialog messageDialog,
        ViewParams viewParams)
    {
        _saleOrderAcknowledgeManager = saleOrderAcknowledgeManager;
        _saleOrderUtilsManager = saleOrderUtilsManager;
        _navigationExplorer = navigationExplorer;
        _saleOrderService = saleOrderService;
        _messenger = messenger;
        _saleOrderInitManager = saleOrderInitManager;
        _saleOrderQuotingManager = saleOrderQuotingManager;
        _measurementService = measurementService;
        _saleOrderHoldOnManager = saleOrderHoldOnManager;
        _paymentsPrintService = paymentsPrintService;
        _commandExecutionManager = commandExecutionManager;
        _saleOrderPrintService = saleOrderPrintService;
        _messageDialog = messageDialog;
        _viewParams = viewParams;
    }

    /// <summary>
    /// Must run before any other member, since every method reads the view model set here. The
    /// acknowledge, utils, quoting and hold-on managers get the same view model, so they all act on
    /// one order.
    /// </summary>
    public void Initialize(SaleOrderViewModel viewModel)
    {
        SetViewModel(viewModel);

        _saleOrderAcknowledgeManager.Initialize(viewModel);
        _saleOrderUtilsManager.Initialize(viewModel);
        _saleOrderQuotingManager.Initialize(viewModel);
        _saleOrderHoldOnManager.Initialize(viewModel);
    }

    /// <summary>
    /// Returns false while a save under the tag is running. Otherwise it needs an initialized view
    /// model with a customer selected.
    /// </summary>
    public bool CanSaveQuote(BaseChildControl window)
    {
        if (!string.IsNullOrEmpty(_saveCommandTag) && !_commandExecutionManager.CheckCommandCanExecute(_saveCommandTag))
            return false;

        var model = GetViewModel();

        return model.IsInitialized && model.SelectedCustomer != null;
    }

    /// <summary>
    /// Same running-save check as CanSaveQuote, but it needs only an initialized view model and no
    /// customer.
    /// </summary>
    public bool CanSaveQuoteWithoutValidation(BaseChildControl window)
    {
        if (!string.IsNullOrEmpty(_saveCommandTag) && !_commandExecutionManager.CheckCommandCanExecute(_saveCommandTag))
            return false;

        return GetViewModel().IsInitialized;
    }

    /// <summary>
    /// Saves with update set to true, which skips the status message and the door measurement step,
    /// then reloads the order from the server by its id. The deep clone keeps a separate copy of
    /// the lines taken before the save. RestoreOrderItemsAllocationInfo uses that copy to put
    /// allocation info back onto the reloaded lines.
    /// </summary>
    public async Task<bool> QuickSaveQuote(BaseChildControl window, bool skipEmailPayment = false, bool skipRefreshPayment = false)
    {
        var viewModel = GetViewModel();

        // The PO check runs before any busy state or server call. A missing PO only shows the
        // error and returns false.
        if (!IsValidCustomerPo())
            return false;

        try
        {
            viewModel.UpdateItemIndexes();

            // Keep a copy of itemModels from viewModel
            var originalSaleOrderItems = _saleOrderUtilsManager.GetItemModels();
            originalSaleOrderItems = originalSaleOrderItems.DeepClone();

            // Any refused save stops the quick save before the reload.
            if (!await SaveQuoteInternal(true, skipEmailPayment: skipEmailPayment))
                return false;

            // Reloads by the id that SaveQuoteInternal has just written into Model.Id.
            await _saleOrderInitManager.Init(viewModel, viewModel.Model.Id, null, skipRefreshPayment);
            viewModel.RestoreOrderItemsAllocationInfo(originalSaleOrderItems);
        }
        finally
        {
            // Clears the busy state on every exit from the try block, including exceptions thrown
            // by Init after SaveQuoteInternal has finished.
            viewModel.Wait(false);
        }

        return true;
    }

    /// <summary>
    /// Asks for a hold note first and returns false if EditNote refuses. The finally block clears
    /// the busy state and the running tag on every path, including that early return.
    /// </summary>
    public async Task<bool> SaveOnHold(BaseChildControl window)
    {
        _commandExecutionManager.SetCommandRunning(_saveCommandTag);
        var viewModel = GetViewModel();

        try
        {
            if (!viewModel.EditNote())
                return false;

            viewModel.Wait(true);

            return await _saleOrderHoldOnManager.SaveOnHold(window, _saleOrderUtilsManager.GetItemModels(), true);
        }
        finally
        {
            viewModel.Wait(false);
            _commandExecutionManager.SetCommandFinished(_saveCommandTag);
        }
    }

    /// <summary>
    /// Also returns false, after showing the required-customer error, when no view model is set.
    /// </summary>
    public bool IsValidSelectedCustomer()
    {
        var viewModel = GetViewModel();

        if (viewModel?.SelectedCustomer != null)
            return true;

        _messageDialog.Show(Dictionary.CustomerFieldIsRequired, MessageType.Error);
        return false;
    }

    /// <summary>
    /// Passes when the customer does not require a PO or the PO has non-whitespace text. For
    /// example, a required PO of "  " fails and shows the error.
    /// </summary>
    public bool IsValidCustomerPo()
    {
        var viewModel = GetViewModel();

        if (!viewModel.CustomerPoRequiredByCustomer || !string.IsNullOrWhiteSpace(viewModel.CustomerPO))
            return true;

        _messageDialog.Show("Customer PO is required for this customer. Please enter a PO number before saving.", MessageType.Error);
        return false;
    }

    public async Task SaveQuote(
        BaseChildControl window,
        bool readyToProcess = false,
        SaleOrderRequestedSubStatus saleOrderRequestedSubStatus = SaleOrderRequestedSubStatus.None)
    {
        _commandExecutionManager.SetCommandRunning(_saveCommandTag);

        var viewModel = GetViewModel();

        try
        {
            // A placed order needs the acknowledgement email step first. A false result aborts
            // before anything is saved.
            if (viewModel.SalesOrderStatus == SaleOrderStatus.OrderPlaced)
            {
                if (!await _saleOrderAcknowledgeManager.SendEmail(false, true))
                    return;
            }

            viewModel.UpdateItemIndexes(); //Update all item indexes

            // The status is set on the model before the save, so the server receives
            // ReadyToProcess.
            if (readyToProcess)
                viewModel.Model.Status = SaleOrderStatus.ReadyToProcess;

            // Any refused save aborts here, before the quote-request step and the window close.
            if (!await SaveQuoteInternal(false, OrderHoldOnReason.None, saleOrderRequestedSubStatus))
                return;

            //Save quote request if needed
            if (_saleOrderUtilsManager.HasQuotedItems())
            {
                // Changed lines are saved first, so new lines get their server ids before the
                // second save and the quote request.
                await UpdateChangedItems();

                if (!await SaveQuoteInternal(true))
                    return;

                if (!await _saleOrderQuotingManager.CreateQuoteRequest())
                    return;
            }

            // Runs only after every save step has succeeded, as does the window close that
            // follows.
            _messenger.Send(EventMessageTypes.RefreshStockSaleOrders, viewModel.Model.Id);

            _navigationExplorer.CloseWindow(window, _saleOrderUtilsManager.GetSuccessCloseParam());
        }
        finally
        {
            // Releases the tag even on early returns and exceptions, so the save commands can
            // execute again.
            _commandExecutionManager.SetCommandFinished(_saveCommandTag);
        }
    }

    /// <summary>
    /// Returns false after showing a message when the contract lock check fails, either before the
    /// call or in the server response, or when the server refuses because a PO is required. When
    /// update is false, it also sends the status message or saves door measurements for split
    /// orders.
    /// </summary>
    public async Task<bool> SaveQuoteInternal(
        bool update,
        OrderHoldOnReason holdOnReason = OrderHoldOnReason.None,
        SaleOrderRequestedSubStatus saleOrderRequestedSubStatus = SaleOrderRequestedSubStatus.None,
        bool skipEmailPayment = false)
    {
        var viewModel = GetViewModel();

        viewModel.UpdateItemIndexes(); //Update all item indexes
        var saleOrderItems = _saleOrderUtilsManager.GetItemModels(); //Take all items

        //Validate & Save Payments & Gift cards
        viewModel.Model.ReceivePayment = viewModel.PaymentPanel.PaymentViewModel.GetModel();

        // Turns changed expense quantities into actions and can open action dialogs. It runs
        // before Wait(true).
        SaveExpenses(viewModel);

        //Check if order has validation errors related with validation warnings (process can still be used to reload payments)
        var processValidationErrors = viewModel.HasProcessValidationErrors;

        // A lock found on the client stops the save before any server call. Wait has not been set
        // yet, so there is nothing to clear.
        var lockMessage = viewModel.GetContractLockValidationMessage();
        if (!string.IsNullOrEmpty(lockMessage))
        {
            _messageDialog.Show(lockMessage, MessageType.Error);
            return false;
        }

        viewModel.Wait(true);

        SaveSaleOrderResultModel responseModel;
        try
        {
            // Only a RequestException carrying the CustomerPoRequired error is handled as a
            // refusal here. Any other exception clears Wait and is rethrown.
            responseModel = await _saleOrderService.SaveQuote(
                viewModel.Model,
                saleOrderItems,
                viewModel.Model.ReceivePayment,
                holdOnReason,
                saleOrderRequestedSubStatus,
                false,
                false,
                null,
                true,
                false,
                processValidationErrors);
        }
        catch (RequestException ex) when (ex.HasError("CustomerPoRequired"))
        {
            // Customer requires a PO but user left CustomerPO blank.
            viewModel.Wait(false);
            // Wait is already cleared above, so the dialog shows over a screen that is not busy.
            _messageDialog.Show(ex.Message, MessageType.Error);
            return false;
        }
        catch
        {
            // Clears the busy state before rethrowing, so a failed call does not leave the screen
            // busy.
            viewModel.Wait(false);
            throw;
        }

        if (responseModel?.ContractLockBlocked == true)
        {
            viewModel.Wait(false);
            // Shows the first server error when there is one. Otherwise it shows the resource text
            // for a locked order.
            _messageDialog.Show(responseModel.Errors?.FirstOrDefault()
                                ?? Resources.Dictionary.t_contractLockedOrder,
                MessageType.Error);
            return false;
        }

        // Backend sets OrderNotSaved + ErrorKey when the order can't be saved due to known,
        // user-recoverable conditions (e.g. missing PO on a PO-required customer).
        if (responseModel?.OrderNotSaved == true && responseModel.ErrorKey == "CustomerPoRequired")
        {
            viewModel.Wait(false);
            _messageDialog.Show(responseModel.Errors?.FirstOrDefault() ??
                               "Customer PO is required for this customer. Please enter a PO number before saving.",
                MessageType.Error);
            return false;
        }

        // Writes the returned id into both the model and the view model. A null response leaves
        // both null. The email name, the status message and the measurements below all use this
        // id.
        viewModel.Model.Id = viewModel.Id = responseModel?.SaleOrderId;

        //Send mail with receipt payment
        if (!skipEmailPayment)
        {
            var printParams = new SaleOrderReportParam { Items = saleOrderItems, Model = viewModel.Model, Path = string.Empty };
            var paymentModel = viewModel.Model.ReceivePayment;

            if (paymentModel != null)
            {
                // The report is saved even when no payment line asks for email. The email goes out
                // only when at least one card, cash or check line has SendEmail set.
                var tempPath = await _saleOrderPrintService.SaveReport(printParams, ignoreShowDialog: true);

                if (paymentModel.ByCards.Any(x => x.SendEmail) ||
                    paymentModel.InCash.Any(x => x.SendEmail) ||
                    paymentModel.WithChecks.Any(x => x.SendEmail))
                {
                    await _paymentsPrintService.EmailReport(paymentModel, viewModel.PaymentPanel.OwnerId, [tempPath],
                        [new NameDto { Id = viewModel.Model.Id, BusinessObjectType = BusinessObjectType.SaleOrder, Name = viewModel.Number }]);
                }
            }
        }

        // Skipped for update saves, such as QuickSaveQuote and the second save in SaveQuote.
        if (!update)
        {
            if (!viewModel.SplittedSaleOrder)
            {
                _messenger.Send(EventMessageTypes.UpdateSaleOrderStatus, viewModel.Model.Id);
            }
            else
            {
                //Create new window for each individual sale order
                if (viewModel.SplittedRequirements?.Count > 0)
                {
                    // Split orders save their door measurements under the id written above, but
                    // only when there are requirements.
                    await _measurementService.SaveDoorMeasurements(viewModel.Id!.Value, viewModel.SplittedRequirements, true);
                }
            }
        }

        // Reached only on success. Each earlier refusal clears Wait itself.
        viewModel.Wait(false);

        return true;
    }

    /// <summary>
    /// Saves every non-empty line, including deleted ones, through the tree view models. It always
    /// returns true, and exceptions from the service propagate to the caller.
    /// </summary>
    public async Task<bool> SaveSaleOrderItems()
    {
        var saleOrderItems = GetViewModel().OrderItems.Where(x => !x.IsEmptyItem)
            .ToList(); //Take all items
        var itemModels = _saleOrderUtilsManager.GetModelsInTreeView(saleOrderItems); //Get models in list including deleted items

        await SaveSaleOrderItems(itemModels);
        return true;
    }

    /// <summary>
    /// Works only on orders whose status is processed. It takes expenses that have a saved id, a
    /// changeable quantity and both quantities set, whose ordered quantity differs from the
    /// original, and that are themselves processed. The actions collected here are added to
    /// vm.Actions at the end, and the expense models are then copied into the order model if the
    /// allocation re-check passes.
    /// </summary>
    public void SaveExpenses(SaleOrderViewModel vm)
    {
        var addActions = new List<ActionModel>();

        if (!vm.SalesOrderStatus.IsNotProcessed())
        {
            foreach (var expense in vm.Expenses.Where(x => !x.IsEmptyItem && x.Model.Id > 0 && x is { CanChangeQty: true, OriginalQty: not null, Ordered: not null } && x.OriginalQty != x.Ordered))
            {
                if (!expense.IsProcessed)
                    continue;

                // For example, OriginalQty 5 and Ordered 3 take this decrease path, while Ordered
                // 8 takes the increase path below.
                if (expense.Ordered < expense.OriginalQty)
                {
                    var managerActions = new SaleOrderActionManagerInputModel
                    {
                        SaleOrderId = vm.Model.Id,
                        SaleOrderStatus = vm.SalesOrderStatus == null ? SaleOrderStatus.Quote : vm.SalesOrderStatus.Value,
                        SaleOrderItemId = expense.Model.Id,
                        SaleOrderItemStatus = expense.Status,
                        Qty = Convert.ToDecimal(expense.Ordered),
                        Action = ActionType.DecreaseQty
                    };

                    // The dialog takes its input from _viewParams and its result is stored under
                    // SOActionOutputModel. That result is read after the branches.
                    _viewParams["SaleOrderActionManagerInputModel"] = managerActions;

                    var title = string.Format(Resources.Dictionary.t_decreaseOrderItemQtyActionManagerTitle, expense.SelectedItem?.Name);
                    _viewParams["SOActionOutputModel"] = _navigationExplorer.ShowSaleOrderActionsManagerDialog(title).GetOutputResult<ActionModel>();
                }
                else
                {
                    SaleOrderActionManagerInputModel managerActions;
                    if (vm.Actions != null)
                    {
                        //Check if item has a QtyChange applied.
                        if (vm.Actions.Count(x => x.Action == ActionType.IncreaseQty) > 0 && expense.ExpenseAllocations != null)
                        {
                            if (expense.ExpenseAllocations == null)
                            {
                                expense.Model.ExpenseAllocations = new List<SaleOrderExpenseAllocationQtyModel>();
                            }

                            var linkedSaleOrderItemIds = expense.ExpenseAllocations
                                .Where(x => x.Id != null).Select(x => x.Id.Value).ToList();
                            var actionItemToReplace = vm.Actions.FirstOrDefault(x =>
                                linkedSaleOrderItemIds.Contains(x.ObjectId) && (x.AllocationType == AllocationType.ChangeStock || x.AllocationType == AllocationType.Expense));

                            if (actionItemToReplace != null)
                            {
                                // Copies the matched action's reason, types and keep flag onto a
                                // new action for this expense, using zero for a null id or
                                // quantity. It is added to vm.Actions directly and skips the
                                // dialog, so it is not collected in addActions.
                                var newModel = new ActionModel
                                {
                                    ObjectId = expense.Id == null ? 0 : expense.Id.Value,
                                    Reason = actionItemToReplace.Reason,
                                    OriginalQty = expense.OriginalQty == null ? 0 : expense.OriginalQty.Value,
                                    NewQty = expense.Ordered == null ? 0 : expense.Ordered.Value,
                                    AllocationType = actionItemToReplace.AllocationType,
                                    ActionType = actionItemToReplace.ActionType,
                                    Action = ActionType.IncreaseQty,
                                    InternalUniqueId = expense.Model.InternalUniqueId,
                                    KeepItemInOrder = actionItemToReplace.KeepItemInOrder,
                                    ReApplyExpenseLandedCost = true
                                };


                                vm.Actions.Add(newModel);
                                continue;
                            }
                        }
                    }

                    managerActions = new SaleOrderActionManagerInputModel
                    {
                        SaleOrderId = vm.Model.Id,
                        SaleOrderStatus = vm.SalesOrderStatus == null ? SaleOrderStatus.Quote : vm.SalesOrderStatus.Value,
                        SaleOrderItemId = expense.Model.Id,
                        SaleOrderItemStatus = expense.Status,
                        Qty = Convert.ToDecimal(expense.Ordered),
                        IncreasedQty = Convert.ToDecimal(expense.Ordered) - Convert.ToDecimal(expense.OriginalQty),
                        Action = ActionType.IncreaseQty
                    };

                    // With the AllocateToBranch setting, Expense is forced and also written onto
                    // the expense. Otherwise a Manufacture item gets ManufacturedItem and every
                    // other item gets Expense.
                    if (vm.DefaultAllocationType == CompanySettingsAllocationType.AllocateToBranch)
                        managerActions.AllocationType = expense.AllocationType = AllocationType.Expense;
                    else
                        managerActions.AllocationType = (expense.SelectedItem?.Type == ItemType.Manufacture
                            ? AllocationType.ManufacturedItem
                            : AllocationType.Expense);

                    _viewParams["SaleOrderActionManagerIncreaseQty"] = managerActions.IncreasedQty;

                    _viewParams["SaleOrderActionManagerInputModel"] = managerActions;

                    if (!vm.SalesOrderStatus.IsNotProcessed())
                    {
                        vm.CheckAllocationInfoExpenses(true, expense);
                    }
                    else
                    {
                        var title = string.Format(Resources.Dictionary.t_increaseOrderItemQtyActionManagerTitle, expense.SelectedItem?.Name);
                        _viewParams["SOActionOutputModel"] = _navigationExplorer.ShowSaleOrderActionsManagerDialog(title).GetOutputResult<ActionModel>();
                    }
                }

                // A null result from the output slot skips the expense without adding an action.
                var result = _viewParams.Get<ActionModel>("SOActionOutputModel");
                if (result == null)
                    continue;

                result.IsExpenseAction = true;
                // The landed cost is re-applied only when the quantity change came from the main
                // item.
                result.ReApplyExpenseLandedCost = expense.OrderedChangedByMainItem;
                addActions.Add(result);
            }
        }


        // Collected actions are appended after the loop, so the IncreaseQty count above sees only
        // earlier actions and those added directly inside the loop.
        vm.Actions.AddRange(addActions);

        //Update Model (re-check allocations)
        if (vm.CheckAllocationInfoExpenses(false))
        {
            //Update model
            vm.Model.Expenses = vm.Expenses.Where(x => !x.IsEmptyItem).Select(x => x.Model).ToList();
        }
    }

    /// <summary>
    /// Saves the lines changed on screen: new lines and lines whose quantity or rate differs from
    /// the stored one. The ids the server gives back are put on the new lines.
    /// </summary>
    public async Task UpdateChangedItems()
    {
    var viewModel = GetViewModel();
    // New lines are always included. A saved line is included when its quantity or rate has
    // changed. For example, Ordered 4 with OriginalQty 4, and Rate 10 with OriginalRate 12, is
    // included.
    var changedItems = viewModel.OrderItems
        .Where(x => !x.IsEmptyItem && (x.Model.Id == null || x.Ordered != x.OriginalQty || x.Rate != x.OriginalRate))
        .ToList();

    // Nothing has changed, so no server call is made.
    if (changedItems.Count == 0)
    {
        return;
    }

    await SaveSaleOrderItems(_saleOrderUtilsManager.GetModelsInTreeView(changedItems));
    }

    /// <summary>
    /// Sends the given line models of the order to the server; lines that had no id take the id
    /// the server gave them.
    /// </summary>
    private async Task SaveSaleOrderItems(IList<SaleOrderItemModel> itemModels)
    {
    var viewModel = GetViewModel();
    var savedItems = await _saleOrderService.SaveSaleOrderItems(viewModel.Model, itemModels.ToList());

    // A null response is treated as no saved lines.
    foreach (var savedItem in savedItems ?? new List<SaleOrderItemModel>())
    {
        // Lines are matched by InternalUniqueId because new lines have no id yet. Only lines
        // without an id take the returned id, so existing ids stay unchanged.
        var line = viewModel.OrderItems.FirstOrDefault(x => x.Model.InternalUniqueId == savedItem.InternalUniqueId);
        if (line != null && line.Model.Id == null)
        {
            line.Model.Id = savedItem.Id;
        }
    }
    }
}
