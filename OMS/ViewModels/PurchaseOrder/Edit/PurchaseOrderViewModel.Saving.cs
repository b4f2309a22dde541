/*
 * Saves a purchase order from its editor and runs the steps tied to saving: asking before print or
 * email, quick save, save with receipt behind an order checklist, creating a sale order, vendor
 * approval and hold override. Drafts go through DraftSaveAsync and other orders through
 * SaveInternal, which passes the model with its lines and expenses to the nested actions manager
 * to create or update it on the server. For a newly created order, SaveInternal then polls the
 * server by a motion id for the quantities the save moved, keeps them in PollServerManager under
 * one topic, and reports retailered or out-of-stock lines. Wait() and Wait(false) bracket the long
 * calls, and skipLoading lets a caller that already holds the busy state keep it.
 */
using DevExpress.XtraReports.UI;
using MireDex.Client.ViewModels;
using Nest;
using NLog;
using OMS.Core.Base;
using OMS.Core.Base.Security;
using OMS.Domain.Models;
using OMS.Domain.Models.Bill;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Item;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.Storage;
using OMS.Domain.Models.Vendor;
using OMS.Measurements;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Dictionaries.OrderChecklist;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.PurchaseOrder.Motion;
using OMS.Models.Shared.Storage;
using OMS.Navigation;
using OMS.Quoting.Models;
using OMS.Remote.Services;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Resources;
using OMS.Server.ApiResponse.Shared;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Customer.CustomerAccountVerification;
using OMS.ViewModels.Dictionary.OrderChecklist;
using OMS.ViewModels.Dictionary.OrderChecklist.Managers;
using OMS.ViewModels.TransactionPanel;
using OMS.ViewModels.Vendor.DetailedPanels.Interfaces;
using SimpleInjector;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Input;
using ZXing.QrCode.Internal;
using OMS.Models.Shared.Vendor;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using Microsoft.VisualStudio.Threading;
using OMS.Utils.Helpers.Messenger;
using LogManager = NLog.LogManager;

namespace OMS.ViewModels.PurchaseOrder.Edit
{
    using Dictionary = OMS.Resources.Dictionary;
    public partial class PurchaseOrderViewModel : BaseOrderWithCustomDataViewModel<PurchaseOrderModel, PurchaseOrderItemShortModel, PurchaseOrderItemViewModel>,
                                          IAddVendorItemsViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<PurchaseOrderModel>
    {
        /// <summary>
        /// Decides whether printing or emailing may go on: true lets it proceed, false cancels.
        /// Users without the creator role for the order's state get fresh data and no prompt;
        /// otherwise unsaved changes, including notes and descriptions, are offered for saving
        /// first.
        /// </summary>
        private async Task<bool> AskToSaveOrder()
        {
            // A draft needs the accounts payable creator role to be saved here; without it the
            // latest server data is loaded and the print or email goes ahead unsaved.
            if(!_securityManager.CurrentUser.Roles.Contains(UserRoles.AccountsPayableOrderCreator) && PurchaseOrderStatus == PurchaseOrderStatus.Draft)
            {
                await RefreshData();
                return true;
            }

            // Likewise, a non-draft order needs the order creator role.
            if(!_securityManager.CurrentUser.Roles.Contains(UserRoles.OrderCreator) && PurchaseOrderStatus != PurchaseOrderStatus.Draft )
            {
                await RefreshData();
                return true;
            }

            
            // With this setting off, nothing is asked and unsaved edits stay as they are.
            if(!AskAboutAutoSaveBeforeEmailAndPrintPurchaseOrder) return true;
            
            
            // Updates IsChangedNotesAndDescriptions so that edits made only to notes and
            // descriptions also count as changes below.
            CheckIsChangedByNotesAndDescriptions();
            if (IsChanged || IsChangedNotesAndDescriptions)
            {
                // Yes saves and proceeds, No proceeds without saving, and Cancel or closing the
                // box returns false.
                var dialogResult = _messageDialog.Show(Dictionary.m_DoYouWantToSaveOrderBeforePrintingEmailing,MessageType.Question, MessageBoxButton.YesNoCancel);
            
                if (dialogResult == MessageBoxResult.Yes)
                {
                    if (PurchaseOrderStatus == PurchaseOrderStatus.Draft)
                    {
                        // Draft save with no window; RefreshData follows to reload the editor
                        // after it.
                        await DraftSaveAsync(null, false,false);
                        await RefreshData();
                    }
                    else
                    {
                        // Keeps the tab open and refreshes after the save.
                        await SaveInternal(false, false,true);
                    }
                 
                    IsChanged = false;
                    return true;
                }
            
                if (dialogResult == MessageBoxResult.No)
                {
                    return true;
                }

                return false;
            }

            return true;
        }

        
        protected override async Task<bool> Save(BaseChildControl window)
        {
            // A window may carry its own saving method under WindowSavingMethod; when it does,
            // that delegate replaces the whole default save and its result is returned.
            if (window?.Parameters.ContainsKey(Constants.WindowSavingMethod) == true)
            {
                var action = (Func<BaseChildControl, Task<bool>>) window.Parameters[Constants.WindowSavingMethod];
                return await action(window);
            }


            if (PurchaseOrderStatus == PurchaseOrderStatus.Draft)
            {
                // Drafts are saved through the draft path and then reloaded with RefreshInternal.
                await DraftSaveAsync(window, false,true);
                await RefreshInternal();
                return true;
            }
            
            // A non-draft order is saved with closeWindow true, so the tab closes on success, and
            // without a refresh, since the editor goes away.
            return await SaveInternal(false, true,false);
        }
        
        /// <summary>
        /// Saves without closing the tab and shows a notice with the order number when the save
        /// reports true.
        /// </summary>
        private async Task<bool> QuickSaveOrder(BaseChildControl window)
        {
            try
            {
                // The busy state is held here for the whole save, so SaveInternal is called with
                // skipLoading true and leaves it alone; the finally clears it even when a save
                // throws.
                Wait();

                bool result;
                if (PurchaseOrderStatus == PurchaseOrderStatus.Draft)
                {
                    await DraftSaveAsync(window, true, false);
                    await RefreshInternal();
                    result = true;
                }
                else
                {
                    // skipClt false, closeWindow false and needRefresh true, with QuickSaveOrder
                    // as the next action.
                    result =  await SaveInternal(false, false, true, ActionsManagerNextAction.QuickSaveOrder,true);
                }

                if (result)
                {
                    _sendNotificationManager.Success(Number + " was saved");
                }

                return result;
            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// Saves and receipts the order, first requiring the order checklist when one applies to
        /// its brands and item categories; returns false when the checklist is left without an
        /// answer.
        /// </summary>
        private async Task<bool> SaveAndReceipt(BaseChildControl window)
        {
            

            // Categories of the non-empty lines, each taken once; lines with no categories add
            // nothing.
            var uniqueCategories = OrderItems
                                   .Where(x => !x.IsEmptyItem && x.SelectedCategories?.Count > 0)
                                   .SelectMany(x => x.SelectedCategories)
                                   .Distinct()
                                   .ToList();

            
            
            var isChecklistExist = await _orderChecklistManager.IsChecklistExist(BusinessObjectType.PurchaseOrder, SelectedBrands, uniqueCategories);

            // When no checklist applies and none is attached, the order is saved and receipted
            // straight away.
            if (!isChecklistExist && Model.OrderChecklist?.Id is null)
            {
                await SaveAndReceiptInternal(window);
                return true;
            }
            
                        
            // Starts empty so that, when no checklist is opened, nothing is logged after the save.
            var log = new SaveOrderChecklistLogModel { IsEmpty = true };

            // The checklist is opened unless it is marked for receipt only and is already attached
            // to the order; it is offered only for Draft or Approved orders, and other statuses go
            // on to save with an empty log.
            if (!Model.ChecklistOnlyForReceipt || Model.OrderChecklist is null)
            {
                if (Model.Status == PurchaseOrderStatus.Draft || Model.Status == PurchaseOrderStatus.Approved)
                {
                    Wait();
                    log = await _orderChecklistManager.OpenForType(new (Model.Id, Model.Number, BusinessObjectType.PurchaseOrder), SelectedBrands, uniqueCategories, Model.OrderChecklist);
                    Wait(false);

                    // Closing the checklist or leaving it empty stops the save and receipt.
                    if (log is null || log.IsEmpty)
                        return false;
                }
            }

            await SaveAndReceiptInternal(window);

            // The log is saved only when the order has an id after the save and a checklist was
            // actually filled; the call is not awaited, so it neither holds up nor fails this
            // method.
            if (Model.Id.HasValue && !log.IsEmpty)
            {
                log.OrderId = Model.Id.Value;
                _orderChecklistManager.SaveLog(log).Forget();
            }
            
            return true;
        }

        /// <summary>
        /// Saves the order, then asks the server to build a sale order from it and opens the sale
        /// order editor with the result passed through ViewParams "InputModel".
        /// </summary>
        private async Task<bool> CreateSaleOrder(BaseChildControl window)
        {
            // SaveInternal ends its own busy state before the second Wait below starts.
            await SaveInternal(false, false, true, ActionsManagerNextAction.CreateSaleOrder);
            Wait();
            // Model.Id is read after the save, so a new order has its server id by then.
            var result = await _saleOrderService.CreateFromPurchaseOrders(Model.Id.Value);
            ViewParams["InputModel"] = result;
            _navigationExplorer.ShowSaleOrder();
            Wait(false);
            return true;
        }

        /// <summary>
        /// skipClt goes to Model.SkipCLT on updates only; closeWindow closes the tab after success;
        /// needRefresh reloads once a create's moved quantities arrive and allows the retailered
        /// message; skipLoading leaves the busy state to the caller. Returns false when the create
        /// or update fails.
        /// </summary>
        private async Task<bool> SaveInternal(bool skipClt, bool closeWindow, bool needRefresh, ActionsManagerNextAction nextAction = ActionsManagerNextAction.Save, bool skipLoading = false)
        {
            try
            {
                // Set only when a new order is created; whether it is set decides later whether
                // moved quantities are polled.
                string motionId = null;

                if (!skipLoading)
                {
                    Wait();
                }

                var logs = new List<ActionsManagerLogModel>();
                // Only an existing order transfers shared products; its message is kept so it can
                // be shown with any update error.
                var messageLog = await TransferCommonProduct();
                if (messageLog!= null && !string.IsNullOrWhiteSpace(messageLog.Message))
                {
                    logs.Add(messageLog);
                }
                // EstimateFiles rebuilds view models from Model.EstimateFiles, so this writes them
                // back to the model through the mapper resolved from the container.
                Model.EstimateFiles = EstimateFiles.Select(x => x.Map<EstimateFileViewModel, EstimateFileModel>(OMS.ViewModels.Core.Locators.DependencyLocatorBase.DependencyContainer.Resolve<IMapper<EstimateFileViewModel, EstimateFileModel>>())).ToList();

                Model.ExpectedDate = ExpectedDate;
                // Taken before the server call so that only quantities moved since this save
                // started are counted below.
                var startTimeStamp = DateTime.UtcNow;
                if (!Model.Id.HasValue)
                {
                    
                    // A create failure returns false with no message; the finally still clears the
                    // busy state.
                    var createResponse = await _actionsManager.CreateObject(Model);

                    if(createResponse == null || !createResponse.Success)
                    {
                        return false;
                    }

                    Model.Id = createResponse.SourceId;
                    // The create timestamp, as text, serves as the motion id and is registered
                    // with PollServerManager under the moved-to-purchase-orders topic before
                    // polling starts.
                    motionId = createResponse.UpdatedAt.ToString();
                    PollServerManager.AddMessage(motionId,OrderMovedToPurchaseOrders);
                }
                else
                {
                    Model.SkipCLT = skipClt;
                    var updateResponse = await _actionsManager.UpdateObject(Model , nextAction);

                    // On an update failure the transfer message and the update's errors are shown
                    // together in one error box; a null response returns false with no message.
                    if(updateResponse == null || !updateResponse.Success)
                    {
                        if(updateResponse != null)
                        {
                            logs.Add(updateResponse);
                            _messageDialog.Show(string.Join(Environment.NewLine, logs.Select(x => x.Message)), MessageType.Error);
                        }                        

                        return false;
                    }
                }
                var messages = new List<string>
                {
                    string.Format(Dictionary.m_PurchaseOrderSuccessfullySavedFormat1, Number)
                };

                messages.AddRange(logs.Select(x => x.Message));
                // Shown for both create and update once the server call has succeeded.
                _messageDialog.Show(
                    string.Format(Dictionary.m_PurchaseOrderSuccessfullySavedFormat1, Number)
                    , Dictionary.l_PurchaseOrder + Dictionary.l_Save
                    , MessageType.Question, MessageBoxButton.OK);

                // Only a newly created order is polled; an update goes straight to the messages
                // below.
                if(motionId != null) {
                    // Captured now so that both callbacks use the id from the create.
                    var updatedId = Model.Id.GetValueOrDefault();
                    await WaitForResponse(motionId, async () => {
                        
                        // Server totals for this order; the second is split by matrix and limited
                        // to changes since the save started.
                        var updatedTotal = await _purchaseOrderService.GetQuantityByIds(new List<long> { updatedId }, false);
                        var updatedTotalByMatrix = await _purchaseOrderService.GetQuantityByMatrix(updatedId, startTimeStamp, false);
                        
                        // Puts the created id on the model and the view model before the refresh
                        // below reads it.
                        await GetIdBy(updatedId);
                        
                        
                        // Quantities PollServerManager recorded for this order under the topic
                        // since the save started, stored by WaitForResponse just before this
                        // callback runs.
                        var movedTotalResult = MovedTotalByIdsAndAfterTimestamp(OrderMovedToPurchaseOrders, new[] { updatedId.ToString() }, startTimeStamp);
                        var movedTotalByMatrixResult = MovedTotalByIdMatrixAfterTimestamp(OrderMovedToPurchaseOrders, updatedId.ToString(), startTimeStamp);
                        
                        // Example: 3 units moved plus a server total of 2 gives 5, which adds the
                        // retailered message when needRefresh is true; any quantity moved at all
                        // marks the order as retailered.
                        var differenceQuantity = movedTotalResult.GetValueOrDefault(updatedId) + updatedTotal.GetValueOrDefault(updatedId);
                        var retaillered = movedTotalResult.GetValueOrDefault(updatedId) > 0;
                        var messages = new List<string>();

                        if (differenceQuantity > 0 && needRefresh)
                        {
                            messages.Add(Dictionary.m_OrderWasRetailered);
                        }
                            
                        
                        // Adds the server matrix totals to the moved matrix quantities; a line
                        // whose sum is below zero is reported as out of stock and makes the
                        // message box show.
                        var matrixs = (updatedTotalByMatrix.Total + movedTotalByMatrixResult.Matrix);
                        
                        if (matrixs.Any(x => x.Amount < 0))
                        {
                            foreach (var matrix in matrixs.Where(x => x.Amount < 0))
                            {
                                
                                if (motionId == null)
                                {
                                    messages.Add(string.Format(Dictionary.m_ItemWasRetailered, matrix.TextMatrix, matrix.Description));
                                    retaillered = true;

                                    continue;
                                }
                                if (matrix.Amount > 0)
                                {
                                    continue;
                                }
                                messages.Add($"<b><u><i>{matrix.TextMatrix}</i> {matrix.Description}</u></b> - <i>{Dictionary.m_ItemOutOfStock}</i>");
                                retaillered = true;
                            }
                        }

                        // Reloads before the message box, so the editor already shows the server's
                        // lines when it appears.
                        if (needRefresh)
                        {
                            await RefreshData();
                        }

                        
                        if(retaillered)
                        {
                            // Duplicate messages are dropped; the box appears only when something
                            // was moved or a matrix line went below zero.
                            _messageDialog.Show(
                                string.Join(Environment.NewLine, messages.Distinct()),
                                "", MessageType.Info, MessageBoxButton.OK);
                        }

                        
                    }, async () => { await GetIdBy(updatedId); });
                }

                // Reached after any successful save, including when polling timed out, so the
                // order is marked unchanged and listeners are told it changed.
                IsChanged = false;
                Messenger.Send(EventMessageTypes.OrderChanged, new MessageWrapper<BusinessObjectType>(BusinessObjectType.PurchaseOrder));
                Messenger.Send<long?>(EventMessageTypes.PurchaseOrderUpdated, Model.Id);

                if(closeWindow)
                {
                    Messenger.Send(EventMessageTypes.CloseCurrentTab);
                }
                return true;
            }
            finally
            {
                if (!skipLoading)
                {
                    Wait(false);
                }
            }
        }

        /// <summary>
        /// Asks for the vendor's answer on the order and sends it: true when approved, false when
        /// rejected, null when the dialog is cancelled or closed without saving.
        /// </summary>
        private async Task<bool?> ShowApproval()
        {
            var result = default(bool?);
            var inputParameter = new AcknowledgementEditNavigationModel
            {
                SaveButtonText       = Dictionary.l_Approve,
                Label                = Dictionary.m_PleaseHowVendorApprove,
                BusinessObjectType   = BusinessObjectType.PurchaseOrder,
                CanReject            = true,
                ConfrimationNumber   = VendorPONumber,
            };
            ViewParams["InputParameter"] = inputParameter;
            // The dialog reads its input from ViewParams "InputParameter", so that entry must be
            // set first.
            var dialogResult       = _navigationExplorer.ShowAcknowledgementEditDialog(Dictionary.t_SelfApprovePurchaseOrder);
            if (dialogResult.Result.HasValue == true)
            {
                if(dialogResult.Result.Value)
                {
                    Wait();
                    var                            reason = dialogResult.GetOutputResult<AcknowledgementEditResultModel>();
                    
                    // Each attached file is tied to this order, sized from disk and uploaded
                    // before the answer is sent, and takes back the storage id.
                    if(reason.AttachmentFiles != null)
                    {
                        foreach (var fileModel in reason.AttachmentFiles)
                        {
                            fileModel.SourceId = Model.Id;
                            fileModel.SourceType = StorageSourceType.PurchaseOrder;
                            fileModel.FileSize = new FileInfo(fileModel.FilePath).Length;
                            var fileStreamModel = new FileStreamModel
                                {
                                    FileInfo = fileModel
                                };

                                // The stream is disposed at the end of each loop pass, after its
                                // upload has finished.
                                using var stream = new FileStream(fileStreamModel.FileInfo.FilePath, FileMode.Open, FileAccess.Read);
                                fileStreamModel.File = stream;

                                var fileStorageId = await _fileStorageService.Save(fileStreamModel);
                                fileModel.Id = fileStorageId;
                        }
                    }

                    if(reason.IsReject)
                    {
                        // The answer's text is sent as the rejection reason.
                        await _purchaseOrderService.RejectOrder(Model.Id.Value, reason.Text);
                        result = false;
                    }
                    else
                    {
                        var model = new ApprovePurchaseOrderModel
                        {
                            Message = reason.Text,
                            OrderId = Model.Id.Value,
                            ConfirmationNumber = reason.ConfirmationNumber,
                            ExpectedDate = reason.ExpectedDate
                        };

                        await _purchaseOrderService.ApproveOrder(model);
                        
                        result = true;
                    }
                    Wait(false);

                    Messenger.Send(EventMessageTypes.OrderChanged, Model.Id);
                }
            }

            return result;
        }

        /// <summary>
        /// Opens customer account verification for the held order and, when an admin override comes
        /// back, applies it on the server and marks the order Override and Paid locally. Returns
        /// false only when the dialog confirms but gives no result; a cancel returns true.
        /// </summary>
        private async Task<bool> Override(BaseChildControl window)
        {
            Wait();
            ViewParams["InputParameter"] = new CustomerAccountVerificationInputModel
            {
                CustomerId = TransactionPanel.TransactionTransactionsInfo.CustomerHoldOnInfo.Id.GetValueOrDefault(),
                OrderId = Model.Id,
                OrderNumber = Number,
                Type = BusinessObjectType.PurchaseOrder
            };
            var accountVerificationResult = _navigationExplorer.ShowCustomerAccountVerificationDialog();
            // Hold info is reloaded after the dialog whatever its outcome, so the transaction
            // panel shows the server's current state.
            TransactionPanel.TransactionTransactionsInfo.CustomerHoldOnInfo = await _purchaseOrderService.GetCustomerHoldOnInfo(Model.Id.Value);
            if (accountVerificationResult.Result.HasValue)
            {
                if(accountVerificationResult.Result.Value)
                {
                    // The dialog's output is itself a DialogResult that wraps the override
                    // details.
                    var accountVerificationViewResult = accountVerificationResult.GetOutputResult<DialogResult>();
                    if (accountVerificationViewResult == null)
                    {
                        Wait(false);
                        return false;
                    }

                    var modifyModel = accountVerificationViewResult.GetOutputResult<HoldedOrderAdminOverrideInfoDto>();
                    if (modifyModel != null)
                    {
                        modifyModel.Id = Model.Id.Value;
                        await _purchaseOrderService.Override(modifyModel);
                        Messenger.Send(EventMessageTypes.OrderChanged, Model.Id);
                        // Local state follows the server override without a reload;
                        // RaisePropertiesChanged and UpdateActionsStatuses bring the bindings and
                        // the available actions in line.
                        HoldOnStatus = HoldOnStatus.Override;
                        PurchaseOrderStatus = PurchaseOrderStatus.Paid;
                        RaisePropertiesChanged();
                        UpdateActionsStatuses();
                    }
                }
            }
            Wait(false);

            return true;
        }

        /// <summary>
        /// Topic under which the server reports quantities moved to purchase orders after a save.
        /// </summary>
        private const string OrderMovedToPurchaseOrders = "OrderMovedToPurchaseOrders";

        /// <summary>
        /// Created on first use by _actionsManager and kept for the life of the view model.
        /// </summary>
        private PurchaseOrderActionsManager _actionsManagerInstance;

        /// <summary>
        /// Creates and updates this order on the server; made for this view model on first use.
        /// </summary>
        private PurchaseOrderActionsManager _actionsManager => _actionsManagerInstance ??= new PurchaseOrderActionsManager(this);

        /// <summary>
        /// The order's estimate files, from the model.
        /// </summary>
        public IList<EstimateFileViewModel> EstimateFiles =>
            (Model.EstimateFiles ?? new List<EstimateFileModel>()).Select(x => new EstimateFileViewModel(x)).ToList();

        /// <summary>
        /// Moves the order's products shared with other orders before the save; a new order has
        /// none yet, so nothing is logged for it.
        /// </summary>
        private async Task<ActionsManagerLogModel> TransferCommonProduct()
        {
            if (Model.Id == null)
            {
                return null;
            }

            return await _purchaseOrderService.TransferCommonProduct(Model.Id);
        }

        /// <summary>
        /// Takes the id the save gave the order.
        /// </summary>
        private Task GetIdBy(long id)
        {
            // Sets both Model.Id and the view model's Id; it returns a completed task so it can
            // serve as the async timeout callback.
            Model.Id = id;
            Id = id;

            return Task.CompletedTask;
        }

        /// <summary>
        /// Asks the server every half second, up to 20 times, whether the work the save started
        /// has finished; when it has, what it moved is kept and onResponse runs, otherwise
        /// onTimeout.
        /// </summary>
        private async Task WaitForResponse(string motionId, Func<Task> onResponse, Func<Task> onTimeout)
        {
            // The total wait is about 20 × 500 ms = 10 seconds plus call time; a delay also
            // follows the last attempt before onTimeout runs.
            for (var attempt = 0; attempt < 20; attempt++)
            {
                var result = await _purchaseOrderService.GetMotionResult(motionId);

                // A null result counts as not yet processed.
                if (result?.Processed == true)
                {
                    // Moved quantities are stored before onResponse runs, since the callback reads
                    // them through the MovedTotal methods.
                    PollServerManager.Complete(motionId, result.Moved);
                    await onResponse();
                    return;
                }

                await Task.Delay(500);
            }

            await onTimeout();
        }

        /// <summary>
        /// The quantity moved under the topic since the given time, by order id.
        /// </summary>
        private Dictionary<long, decimal> MovedTotalByIdsAndAfterTimestamp(string topic, string[] ids, DateTime since)
        {
            // Ids must be numeric text. Example: records (7, 2) and (7, 3) give {7: 5}; an id with
            // no records is absent from the dictionary, which callers read as 0 through
            // GetValueOrDefault.
            var orderIds = ids.Select(long.Parse).ToList();

            return PollServerManager.GetMoved(topic, orderIds, since)
                .GroupBy(x => x.OrderId)
                .ToDictionary(x => x.Key, x => x.Sum(y => y.Qty));
        }

        /// <summary>
        /// The matrix quantities moved under the topic for the order since the given time.
        /// </summary>
        private MovedMatrixTotalDto MovedTotalByIdMatrixAfterTimestamp(string topic, string id, DateTime since)
        {
            // The matrix lists of all matching records are joined into one; records with no matrix
            // add nothing.
            var moved = PollServerManager.GetMoved(topic, new[] { long.Parse(id) }, since);

            return new MovedMatrixTotalDto
            {
                Matrix = new MatrixQuantityList(moved.SelectMany(x => x.Matrix ?? new MatrixQuantityList()))
            };
        }

        /// <summary>
        /// Creates a new order and updates a saved one on the server, with the editor's current
        /// lines, expenses and pending line actions.
        /// </summary>
        private class PurchaseOrderActionsManager
        {
            private readonly PurchaseOrderViewModel _viewModel;

            public PurchaseOrderActionsManager(PurchaseOrderViewModel viewModel)
            {
                _viewModel = viewModel;
            }

            /// <summary>
            /// Creates the order with the editor's lines, expenses and draft orders to merge under
            /// the company settings; success means a non-null result, whose id becomes SourceId,
            /// and UpdatedAt is the time the caller uses as the motion id.
            /// </summary>
            public async Task<ActionsManagerLogModel> CreateObject(PurchaseOrderModel model)
            {
                var settings = await _viewModel._companySettingsProvider.Get();
                var result = await _viewModel._purchaseOrderService.SaveAndProcess(model, _viewModel.GerOrderItems(), _viewModel.GetExpenses(),
                    _viewModel.DraftPurchaseOrdersToMergeIds, false, settings.AutomateLinkingItemDescriptionToVendor,
                    _viewModel.CheckAssignVendorItems(settings));

                return new ActionsManagerLogModel
                {
                    Success = result != null,
                    SourceId = result?.Id,
                    UpdatedAt = DateTime.UtcNow
                };
            }

            /// <summary>
            /// Updates an order that isn't closed with its lines, expenses, pending line Actions
            /// and drafts to merge; success needs a non-null result with no errors, and any errors
            /// become Message, joined by new lines, for the caller to show.
            /// </summary>
            public async Task<ActionsManagerLogModel> UpdateObject(PurchaseOrderModel model, ActionsManagerNextAction nextAction)
            {
                var settings = await _viewModel._companySettingsProvider.Get();
                var result = await _viewModel._purchaseOrderService.UpdateNotClosedPurchaseOrder(model, _viewModel.GerOrderItems(), _viewModel.GetExpenses(),
                    _viewModel.Actions, _viewModel.DraftPurchaseOrdersToMergeIds, _viewModel.CheckAssignVendorItems(settings));

                // The next action is carried out by the caller once the update succeeded.
                var errors = result?.Errors;

                // SourceId keeps the model's id, since an update doesn't assign one.
                return new ActionsManagerLogModel
                {
                    Success = result != null && (errors == null || errors.Count == 0),
                    Message = errors != null ? string.Join(Environment.NewLine, errors) : null,
                    SourceId = model.Id,
                    UpdatedAt = DateTime.UtcNow
                };
            }
        }
    }
}
