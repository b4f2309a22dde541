/*
 * Coordinates every save path of the sale-order editor by wrapping the draft, acknowledge,
 * save-and-close, hold and utility managers, which all share one SaleOrderViewModel. Initialize
 * must run first, because it hands the view model to this class and to each helper manager. Most
 * public save methods set the view model's wait state, delegate to one helper, publish an update
 * for the order through the order hub, and clear the wait state in a finally block. The three
 * AfterValidation entry points run through a SaveExecutionGuard under one tag, and the
 * CanStart-based checks ask the guard about that same tag, so the availability checks and the
 * guarded runs refer to one key.
 */
using OMS.Domain.Enums.SaleOrder;
using OMS.Domain.Models.SaleOrders;
using OMS.Models.Shared;
using OMS.Models.Shared.Hubs;
using OMS.Remote.Hubs.Interfaces;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.UserControls;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.SaleOrder.Edit;
using OMS.ViewModels.SaleOrder.Managers.Helpers;
using Resources=OMS.Resources.Dictionary;

namespace OMS.ViewModels.SaleOrder.Managers.Core
{
    public class SaleOrderSaveManager : BaseViewModelManager<SaleOrderViewModel>
    {
        /// <summary>
        /// Both ExecuteSaveOnce and CanStartSave pass this key, so the guarded quick save, quote
        /// save and save-and-close, and the checks that ask whether a save may start, all share one
        /// key in the guard.
        /// </summary>
        private const string SaveExecutionTag = "SaleOrderSaveExecution";

        private readonly SaleOrderSaveDraftManager _saleOrderSaveDraftManager;
        private readonly SaleOrderAcknowledgeManager _saleOrderAcknowledgeManager;
        private readonly SaleOrderSaveAndCloseManager _saleOrderSaveAndCloseManager;
        private readonly SaleOrderHoldOnManager _saleOrderHoldOnManager;
        private readonly SaleOrderUtilsManager _saleOrderUtilsManager;
        private readonly ISendNotificationManager _sendNotificationManager;
        private readonly IUpdateOrderHub _updateOrderHub;
        private readonly SaveExecutionGuard _saveExecutionGuard;

        public SaleOrderSaveManager(
            SaleOrderSaveDraftManager saleOrderSaveDraftManager,
            SaleOrderAcknowledgeManager saleOrderAcknowledgeManager,
            SaleOrderSaveAndCloseManager saleOrderSaveAndCloseManager,
            SaleOrderHoldOnManager saleOrderHoldOnManager,
            SaleOrderUtilsManager saleOrderUtilsManager,
            IUpdateOrderHub updateOrderHub,
            ISendNotificationManager sendNotificationManager,
            SaveExecutionGuard saveExecutionGuard)
        {
            _saleOrderSaveDraftManager = saleOrderSaveDraftManager;
            _saleOrderAcknowledgeManager = saleOrderAcknowledgeManager;
            _saleOrderSaveAndCloseManager = saleOrderSaveAndCloseManager;
            _saleOrderHoldOnManager = saleOrderHoldOnManager;
            _saleOrderUtilsManager = saleOrderUtilsManager;
            _updateOrderHub = updateOrderHub;
            _sendNotificationManager = sendNotificationManager;
            _saveExecutionGuard = saveExecutionGuard;
        }

        /// <summary>
        /// Funnels the three public AfterValidation methods into the guard's RunOnce under the
        /// shared tag. Whatever the guard returns for that key becomes the method's result.
        /// </summary>
        private async Task<bool> ExecuteSaveOnce(Func<Task<bool>> save)
        {
            return await _saveExecutionGuard.RunOnce(SaveExecutionTag, save);
        }

        /// <summary>
        /// Used by CanQuickSaveWithoutValidation, CanSaveQuoteWithoutValidation and
        /// CanSaveAndCloseWithoutValidate, so each reports false while the guard says the shared
        /// tag cannot start.
        /// </summary>
        private bool CanStartSave()
        {
            return _saveExecutionGuard.CanStart(SaveExecutionTag);
        }

        /// <summary>
        /// Must be called before any save method, because every method reads the view model through
        /// GetViewModel. The same instance is passed to all five helper managers, so they work on
        /// the order state that this class marks busy and reports as updated.
        /// </summary>
        public void Initialize(SaleOrderViewModel viewModel)
        {
            SetViewModel(viewModel);

            _saleOrderSaveDraftManager.Initialize(viewModel);
            _saleOrderAcknowledgeManager.Initialize(viewModel);
            _saleOrderSaveAndCloseManager.Initialize(viewModel);
            _saleOrderHoldOnManager.Initialize(viewModel);
            _saleOrderUtilsManager.Initialize(viewModel);
        }

        /// <summary>
        /// Saves through the draft manager with its default arguments, then publishes an update.
        /// The method returns true whenever SaveQuote completes without throwing. An exception
        /// still propagates after the finally block clears the wait state.
        /// </summary>
        public async Task<bool> SaveQuote(BaseChildControl window)
        {
            var viewModel = GetViewModel();

            try
            {
                viewModel.Wait(true);
                await _saleOrderSaveDraftManager.SaveQuote(window);

                await OrderUpdated(viewModel);
            }
            finally
            {
                viewModel.Wait(false);
            }

            return true;
        }  

        public async Task<bool> QuickSaveAfterValidation(BaseChildControl window)
        {
            return await ExecuteSaveOnce(() => QuickSaveAfterValidationInternal(window));
        }

        /// <summary>
        /// Branches on IsNotProcessed. An order that is not yet processed goes through the customer
        /// and PO checks and is then saved as a quick draft. A processed order is validated and
        /// then saved with CreatePickOrder as the next action. A successful save in either branch
        /// shows a success notification and publishes an update. This method already runs inside
        /// ExecuteSaveOnce, so it calls SaveQuoteAfterValidationInternal directly rather than the
        /// public guarded wrapper.
        /// </summary>
        private async Task<bool> QuickSaveAfterValidationInternal(BaseChildControl window)
        {
            var viewModel = GetViewModel();
            var saveResult = false;

            try
            {
                viewModel.Wait(true);

                if (viewModel.IsNotProcessed)
                {
                    // Item indexes are renumbered before the snapshot is taken, so the copy
                    // carries the current indexes.
                    viewModel.UpdateItemIndexes();
                    
                    var originalSaleOrderItems = _saleOrderUtilsManager.GetItemModels(false, false);

                    // The snapshot is deep-cloned so it stays independent of the live item models,
                    // which may change during the save and Refresh. After a successful save and
                    // reload, RestoreOrderItemsAllocationInfo applies allocation details from this
                    // copy to the view model's items.
                    originalSaleOrderItems = originalSaleOrderItems.DeepClone();

                    // Passes SaveQuickAsDraft as the action. The customer check runs first, then
                    // the customer PO check (isRequest is false), and only after both pass is the
                    // order stamped as Draft and saved.
                    saveResult = await SaveQuoteAfterValidationInternal(SaveQuickAsDraft, window);

                    if (saveResult)
                    {
                        // The reload by model id happens only when the draft save reported
                        // success.
                        await viewModel.Refresh(viewModel.Model.Id);

                        viewModel.RestoreOrderItemsAllocationInfo(originalSaleOrderItems);
                    }
                }
                else
                {
                    // A true result ends the quick save with false before any validation or save
                    // takes place.
                    if (viewModel.CheckOnAllShipOrderPrinted(false))
                    {
                        return false;
                    }
                    
                    // When IsCanSave fails, the view model's messages are collected, the
                    // at-least-one-item message is added when needed, and they are shown in a
                    // ValidationInfoDialog before the method returns false. All returns true for
                    // an empty OrderItems list as well, so an order with no rows also gets that
                    // message. If IsCanSave fails but no message is collected, execution falls
                    // through to the save.
                    if (!viewModel.IsCanSave(window))
                    {
                        var errorMessages = viewModel.GetValidationErrorMessages();

                        if (viewModel.OrderItems.All(x => x.IsEmptyItem))
                        {
                            errorMessages.Add(Resources.Dictionary.m_atleastOneItemMustBeAddedErrorMessage);
                        }

                        if (errorMessages.Count > 0)
                        {
                            var header = Resources.Dictionary.t_Attention;

                            var dialog = new DialogControl<object>(typeof(ValidationInfoDialog));

                            await dialog.ShowDialog<object>(errorMessages, header);

                            return false;
                        }
                    }
                    
                    // The window is null here and closeWindow is true. Save publishes an update
                    // itself, and a successful result triggers a second OrderUpdated below.
                    saveResult = await Save(null, SaveSaleOrderNextAction.CreatePickOrder, true);
                }
                
                if (saveResult)
                {
                    // The message text uses the order Number as it stands after the save, and in
                    // the draft branch after Refresh.
                    _sendNotificationManager.Success($"{viewModel.Number} was saved");

                    await OrderUpdated(viewModel);
                }
            }
            finally
            {
                viewModel.Wait(false);
            }

            // This returns the result of the save. The early validation exits return false.
            return saveResult;
        }  

        public async Task<bool> SaveQuoteAfterValidation(Func<BaseChildControl, Task<bool>> action, BaseChildControl window, bool isRequest = false)
        {
            return await ExecuteSaveOnce(() => SaveQuoteAfterValidationInternal(action, window, isRequest));
        }

        /// <summary>
        /// Gatekeeper shared by the guarded quote save and the quick-save draft branch. The
        /// selected customer must be valid, and unless isRequest is true the customer PO must also
        /// be valid. Only then is the supplied action invoked with window, and its result is
        /// returned. Example: with isRequest true the PO check is skipped, so
        /// IsValidSelectedCustomer alone decides whether the action runs.
        /// </summary>
        private async Task<bool> SaveQuoteAfterValidationInternal(Func<BaseChildControl, Task<bool>> action, BaseChildControl window, bool isRequest = false)
        {
            if (!_saleOrderSaveDraftManager.IsValidSelectedCustomer())
            {
                return false;
            }
            
            if (!isRequest && !_saleOrderSaveDraftManager.IsValidCustomerPo())
            {
                return false;
            }

            return await action(window);
        }

        /// <summary>
        /// Follows the same flow as SaveQuote, except that the draft manager receives false as its
        /// second argument and AwaitingApproval as the requested sub-status. Returns true whenever
        /// the call completes.
        /// </summary>
        public async Task<bool> SaveRequest(BaseChildControl window)
        {
            var viewModel = GetViewModel();

            try
            {
                viewModel.Wait(true);
                await _saleOrderSaveDraftManager.SaveQuote(window, false, SaleOrderRequestedSubStatus.AwaitingApproval);

                await OrderUpdated(viewModel);
            }
            finally
            {
                viewModel.Wait(false);
            }

            return true;
        } 

        /// <summary>
        /// Unlike SaveQuote, this honours the draft manager's result. On false it returns false
        /// without publishing an update, and the finally block still clears the wait state.
        /// </summary>
        public async Task<bool> QuickSaveQuote(BaseChildControl window)
        {
            var viewModel = GetViewModel();

            try
            {
                viewModel.Wait(true);
                var result = await _saleOrderSaveDraftManager.QuickSaveQuote(window);

                if (!result)
                {
                    return false;
                }
                
                await OrderUpdated(viewModel);
            }
            finally
            {
                viewModel.Wait(false);
            }

            return true;
        }

        /// <summary>
        /// Stamps the order as Draft and sets SalesOrderDate to now before saving. ShipmentDate is
        /// created if missing, and a missing or past date is moved to today. Example: a shipment
        /// date two days ago becomes today's date, with DateFrom set to the current time. A date
        /// three days ahead is left as it is, and its DateFrom is untouched.
        /// </summary>
        public async Task<bool> SaveAsDraft(BaseChildControl window)
        {
            var viewModel = GetViewModel();

            try
            {
                viewModel.Wait(true);

                var nowDate = DateTime.Now;

                viewModel.SalesOrderDate = nowDate;
                viewModel.Model.Status = SaleOrderStatus.Draft;

                viewModel.ShipmentDate ??= new OrderDateModel();
                
                if (viewModel.ShipmentDate.Date == null || viewModel.ShipmentDate.Date < nowDate.Date)
                {
                    viewModel.ShipmentDate.Date = nowDate.Date;
                    viewModel.ShipmentDate.DateFrom = nowDate;
                }
                
                await _saleOrderSaveDraftManager.SaveQuote(window);

                await OrderUpdated(viewModel);
            }
            finally
            {
                viewModel.Wait(false);
            }

            return true;
        }

        /// <summary>
        /// Applies the same status and order-date stamping as SaveAsDraft but leaves ShipmentDate
        /// as it is, even when it is null or in the past. This is the action used by the quick-save
        /// draft branch.
        /// </summary>
        public async Task<bool> SaveQuickAsDraft(BaseChildControl window)
        {
            var viewModel = GetViewModel();

            try
            {
                viewModel.Wait(true);

                var nowDate = DateTime.Now;
                
                viewModel.SalesOrderDate = nowDate;
                viewModel.Model.Status = SaleOrderStatus.Draft;
                           
                await _saleOrderSaveDraftManager.SaveQuote(window);

                await OrderUpdated(viewModel);
            }
            finally
            {
                viewModel.Wait(false);
            }

            return true;
        }
        
        /// <summary>
        /// Uses the same shipment-date handling as SaveAsDraft, but sets the status to
        /// ReadyToProcess and passes true as the draft manager's second argument.
        /// </summary>
        public async Task<bool> SaveReadyToProcess(BaseChildControl window)
        {
            var viewModel = GetViewModel();

            try
            {
                viewModel.Wait(true);

                var nowDate = DateTime.Now;

                viewModel.SalesOrderDate = nowDate;
                viewModel.Model.Status = SaleOrderStatus.ReadyToProcess;

                viewModel.ShipmentDate ??= new OrderDateModel();

                if (viewModel.ShipmentDate.Date == null || viewModel.ShipmentDate.Date < nowDate.Date)
                {
                    viewModel.ShipmentDate.Date = nowDate.Date;
                    viewModel.ShipmentDate.DateFrom = nowDate;
                }
                
                await _saleOrderSaveDraftManager.SaveQuote(window, true);

                await OrderUpdated(viewModel);
            }
            finally
            {
                viewModel.Wait(false);
            }

            return true;
        }   
        
        /// <summary>
        /// Follows the same flow as SaveQuote, but window may be omitted, in which case null is
        /// passed on to the draft manager.
        /// </summary>
        public async Task<bool> SaveQuoteAsync(BaseChildControl window = null)
        {
            var viewModel = GetViewModel();

            try
            {
                viewModel.Wait(true);
                await _saleOrderSaveDraftManager.SaveQuote(window);

                await OrderUpdated(viewModel);
            }
            finally
            {
                viewModel.Wait(false);
            }

            return true;
        }  
        
        /// <summary>
        /// Runs a quick save with no window, passing the two skip flags straight to the draft
        /// manager by name. A false result returns false and skips the hub update.
        /// </summary>
        public async Task<bool> QuickSaveQuoteAsync(bool skipEmailPayment = false, bool skipRefreshPayment = false)
        {
            var viewModel = GetViewModel();

            try
            {
                viewModel.Wait(true);
                var result = await _saleOrderSaveDraftManager.QuickSaveQuote(null, skipEmailPayment: skipEmailPayment, skipRefreshPayment: skipRefreshPayment);
                
                if (!result)
                {
                    return false;
                }

                await OrderUpdated(viewModel);
            }
            finally
            {
                viewModel.Wait(false);
            }

            return true;
        } 
        
        public bool CanSaveQuote(BaseChildControl window = null)
        {
            return _saleOrderSaveDraftManager.CanSaveQuote(window);
        }

        /// <summary>
        /// Mirrors the branching of QuickSaveAfterValidationInternal. An order that is not yet
        /// processed asks whether a draft save can run without validation, and any other order asks
        /// the save-and-close check. Both paths return false while the shared tag cannot start, and
        /// the second path checks this twice because CanSaveAndCloseWithoutValidate also calls
        /// CanStartSave.
        /// </summary>
        public bool CanQuickSaveWithoutValidation(BaseChildControl window)
        {
            if (!CanStartSave())
            {
                return false;
            }

            if (GetViewModel().IsNotProcessed)
            {
                return _saleOrderSaveDraftManager.CanSaveQuoteWithoutValidation(window);
            }

            return CanSaveAndCloseWithoutValidate(window);
        }
        
        public bool CanSaveQuoteWithoutValidation(BaseChildControl window)
        {
            return CanStartSave() &&
                _saleOrderSaveDraftManager.CanSaveQuoteWithoutValidation(window);
        }
        
        public async Task<bool> SaveCustomerAcknowledge(BaseChildControl window)
        {
            return await _saleOrderAcknowledgeManager.SaveCustomerAcknowledge(window);
        }

        public bool CanSaveAndClose(BaseChildControl window = null)
        {
            return _saleOrderSaveAndCloseManager.CanSaveAndClose(window);
        }
        
        public bool IsOrderValid(BaseChildControl window = null)
        {
            return _saleOrderSaveAndCloseManager.IsOrderValid(window);
        }
        
        /// <summary>
        /// Builds the same message list as the save paths, including the at-least-one-item message
        /// when every item is empty or there are no items. Returns false without showing anything
        /// when the list is empty. Otherwise it awaits the ValidationInfoDialog and returns true.
        /// </summary>
        public async Task<bool> ShowValidationErrorsAsync()
        {
            var saleOrderViewModel = GetViewModel();

            var errorMessages = saleOrderViewModel.GetValidationErrorMessages();

            if (saleOrderViewModel.OrderItems.All(x => x.IsEmptyItem))
            {
                errorMessages.Add(Resources.Dictionary.m_atleastOneItemMustBeAddedErrorMessage);
            }

            if (errorMessages.Count == 0)
            {
                return false;
            }

            var header = Resources.Dictionary.t_Attention;

            var dialog = new DialogControl<object>(typeof(ValidationInfoDialog));

            await dialog.ShowDialog<object>(errorMessages, header);

            return true;
        }

        /// <summary>
        /// True only when the shared tag can start and the save-and-close manager allows saving
        /// without validation.
        /// </summary>
        public bool CanSaveAndCloseWithoutValidate(BaseChildControl window)
        {
            return CanStartSave() && _saleOrderSaveAndCloseManager.CanSaveAndCloseWithoutValidate();
        }
        
        public async Task<bool> SaveAndCloseAfterValidation(Func<BaseChildControl, Task<bool>> action, BaseChildControl window)
        {
            return await ExecuteSaveOnce(() => SaveAndCloseAfterValidationInternal(action, window));
        }

        /// <summary>
        /// Runs inside the guard and does not set the wait state. If validation fails with
        /// messages, the dialog is shown and the method returns false; otherwise the supplied
        /// action decides the result. As in the quick-save path, a failed IsCanSave with an empty
        /// message list still runs the action.
        /// </summary>
        private async Task<bool> SaveAndCloseAfterValidationInternal(Func<BaseChildControl, Task<bool>> action, BaseChildControl window)
        {
            var viewModel = GetViewModel();

            if (!viewModel.IsCanSave(window))
            {
                var errorMessages = viewModel.GetValidationErrorMessages();

                if (viewModel.OrderItems.All(x => x.IsEmptyItem))
                {
                    errorMessages.Add(Resources.Dictionary.m_atleastOneItemMustBeAddedErrorMessage);
                }

                if (errorMessages.Count > 0)
                {
                    var header = Resources.Dictionary.t_Attention;

                    var dialog = new DialogControl<object>(typeof(ValidationInfoDialog));

                    await dialog.ShowDialog<object>(errorMessages, header);

                    return false;
                }
            }

            return await action(window);
        }
        
        /// <summary>
        /// The deletion check runs before the wait state is set. An order queued for deletion
        /// returns true without saving, and the finally block still calls Wait(false). Otherwise
        /// the order is saved and closed with a pick order requested, and the method returns true
        /// whenever that call completes, whatever SaveAndClose returns.
        /// </summary>
        public async Task<bool> SaveAndCloseAndCreatePickOrder(BaseChildControl window)
        {
            var viewModel = GetViewModel();
            
            try
            {
                if (await OrderIsQueuedForDeletion(viewModel.Id))
                {
                    return true;
                }

                viewModel.Wait(true);
                await _saleOrderSaveAndCloseManager.SaveAndClose(window, createPickOrderAfterSave: true);

                await OrderUpdated(viewModel);
            }
            finally
            {
                viewModel.Wait(false);
            }

            return true;
        } 
        
        /// <summary>
        /// Returns the result of SaveAndClose and publishes an update only when that result is
        /// true. An order queued for deletion returns true without saving.
        /// </summary>
        public async Task<bool> SaveAndClose(BaseChildControl window)
        {
            var viewModel = GetViewModel();
            
            try
            {
                if (await OrderIsQueuedForDeletion(viewModel.Id))
                {
                    return true;
                }

                viewModel.Wait(true);
                var result = await _saleOrderSaveAndCloseManager.SaveAndClose(window, createPickOrderAfterSave: false);

                if (result)
                {
                    await OrderUpdated(viewModel);
                }

                return result;
            }
            finally
            {
                viewModel.Wait(false);
            }
        } 
        
        /// <summary>
        /// Works like SaveAndClose but keeps the window open, and an order queued for deletion
        /// returns false rather than true.
        /// </summary>
        public async Task<bool> SaveAndProcessKeepingOpen(BaseChildControl window)
        {
            var viewModel = GetViewModel();
            
            try
            {
                if (await OrderIsQueuedForDeletion(viewModel.Id))
                {
                    return false;
                }

                viewModel.Wait(true);
                var result = await _saleOrderSaveAndCloseManager.SaveAndClose(window, createPickOrderAfterSave: false,
                    shouldCloseWindow: false);

                if (result)
                {
                    await OrderUpdated(viewModel);
                }
                
                return result;
            }
            finally
            {
                viewModel.Wait(false);
            }
        }
        
        /// <summary>
        /// Sets no wait state and runs no deletion check. The update is published whether or not
        /// the save succeeded, and the save result is returned. The view model is read only after
        /// the save.
        /// </summary>
        public async Task<bool> SaveAndCloseAsync(BaseChildControl window = null)
        {
            var result = await _saleOrderSaveAndCloseManager.SaveAndClose(window);
            
            await OrderUpdated(GetViewModel());

            return result;
        } 
        
        /// <summary>
        /// Saves and closes with isNotReserved set, publishes an update afterwards, and returns
        /// true whenever the call completes.
        /// </summary>
        public async Task<bool> ProcessAndNotReserve(BaseChildControl window)
        {
            var viewModel = GetViewModel();

            try
            {
                viewModel.Wait(true);
                await _saleOrderSaveAndCloseManager.SaveAndClose(window, isNotReserved: true);

                await OrderUpdated(viewModel);
            }
            finally
            {
                viewModel.Wait(false);
            }

            return true;
        } 
        
        /// <summary>
        /// Works like ProcessAndNotReserve, with isBackOrder also set.
        /// </summary>
        public async Task<bool> ProcessAndBackorderCommand(BaseChildControl window)
        {
            var viewModel = GetViewModel();

            try
            {
                viewModel.Wait(true);
                await _saleOrderSaveAndCloseManager.SaveAndClose(window, isNotReserved: true, isBackOrder: true);

                await OrderUpdated(viewModel);
            }
            finally
            {
                viewModel.Wait(false);
            }

            return true;
        }

        /// <summary>
        /// The note editor runs first, before the wait state is set. If EditNote returns false, the
        /// method returns false and nothing is saved. Otherwise the current item models from the
        /// utils manager are passed to the hold manager together with true.
        /// </summary>
        public async Task<bool> SaveOnHold(BaseChildControl window)
        {
            var viewModel = GetViewModel();

            try
            {
                if (!viewModel.EditNote())
                {
                    return false;
                }
              
                viewModel.Wait(true);
                await _saleOrderHoldOnManager.SaveOnHold(window, _saleOrderUtilsManager.GetItemModels(), true);

                await OrderUpdated(viewModel);
            }
            finally
            {
                viewModel.Wait(false);
            }

            return true;
        } 

        public async Task<bool> ProcessCustomerAccountVerification(BaseChildControl window)
        {
            return await _saleOrderSaveAndCloseManager.ProcessCustomerAccountVerification(window);
        }

        /// <summary>
        /// General save with a chosen next action. The hub update is published even when the result
        /// is false, and then the manager's result is returned. QuickSaveAfterValidationInternal
        /// calls this with a null window.
        /// </summary>
        public async Task<bool> Save(BaseChildControl? window, SaveSaleOrderNextAction nextAction, bool closeWindow = true)
        {
            var viewModel = GetViewModel();

            try
            {
                viewModel.Wait(true);
                var result = await _saleOrderSaveAndCloseManager.Save(window, 
                    nextAction: nextAction, closeWindow: closeWindow);

                await OrderUpdated(viewModel);

                return result;
            }
            finally
            {
                viewModel.Wait(false);
            }
        }
        
        /// <summary>
        /// Works like Save with pick-order creation requested, leaving closeWindow to the manager's
        /// default.
        /// </summary>
        public async Task<bool> SaveAndCreatePickOrder(BaseChildControl window, SaveSaleOrderNextAction nextAction = SaveSaleOrderNextAction.None)
        {
            var viewModel = GetViewModel();

            try
            {
                viewModel.Wait(true);
                var result = await _saleOrderSaveAndCloseManager.Save(window, nextAction: nextAction, 
                    createPickOrderAfterSave: true);

                await OrderUpdated(viewModel);

                return result;
            }
            finally
            {
                viewModel.Wait(false);
            }
        }
        
        /// <summary>
        /// Passes true as the second positional argument of the manager's Save, along with the
        /// given next action. The result is returned after the update is published.
        /// </summary>
        public async Task<bool> SaveAndNotReserved(BaseChildControl window, SaveSaleOrderNextAction nextAction = SaveSaleOrderNextAction.None)
        {
            var viewModel = GetViewModel();

            try
            {
                viewModel.Wait(true);
                var result = await _saleOrderSaveAndCloseManager.Save(window, true, nextAction: nextAction);

                await OrderUpdated(viewModel);

                return result;
            }
            finally
            {
                viewModel.Wait(false);
            }
        }
        
        /// <summary>
        /// Works like SaveAndNotReserved, with isBackOrder also set.
        /// </summary>
        public async Task<bool> SaveAndBackOrder(BaseChildControl window, SaveSaleOrderNextAction nextAction = SaveSaleOrderNextAction.None)
        {
            var viewModel = GetViewModel();

            try
            {
                viewModel.Wait(true);
                var result = await _saleOrderSaveAndCloseManager.Save(window, true, isBackOrder: true, nextAction: nextAction);

                await OrderUpdated(viewModel);

                return result;
            }
            finally
            {
                viewModel.Wait(false);
            }
        }

        public async Task<bool> CheckCustomerOnHold(BaseChildControl window = null, HoldedOrderAdminOverrideInfoDto adminOverrideInfoModel = null)
        {
            return await _saleOrderSaveAndCloseManager.CheckCustomerOnHold(window, adminOverrideInfoModel);
        }

        /// <summary>
        /// An order without an Id gets a completed task and no notification. Otherwise the hub
        /// receives the id, the SaleOrder business-object type and the Updated action. The returned
        /// task is the hub call itself, so callers that await this method wait for the
        /// notification.
        /// </summary>
        public Task OrderUpdated(SaleOrderViewModel viewModel)
        {
            if (viewModel.Id == null)
            {
                return Task.CompletedTask;
            }

            return _updateOrderHub.OrderUpdated(new UpdateOrderHubModel
            {
                OrderId = viewModel.Id.GetValueOrDefault(),
                OrderType = BusinessObjectType.SaleOrder,
                Action = OrderUpdateAction.Updated
            });
        }

        /// <summary>
        /// Delegates to the save-and-close manager. The three save-and-close entry points call this
        /// before setting the wait state.
        /// </summary>
        public async Task<bool> OrderIsQueuedForDeletion(long? saleOrderId)
        {
            return await _saleOrderSaveAndCloseManager.OrderIsQueuedForDeletion(saleOrderId);
        }
    }
}
