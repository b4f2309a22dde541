/*
 * Saves and deletes an item receipt or item credit from its edit screen. A save first gathers the
 * screen's rows into models and, for a non-draft receive, asks the item receipt service whether it
 * may be saved. It then sends the save and, on success, broadcasts messenger events so other
 * screens refresh, runs follow-up prompts for labels, landed costs and location tags, passes the
 * response action to the shared provider and closes the window. When the server asks for a
 * receive-date or extra-receipt confirmation, a dialog collects the answer and SaveInternal runs
 * again with it, so one save can pass through several dialogs. Each dialog's input is placed in
 * the shared ViewParams entry "InputModel" just before the dialog opens.
 */
#nullable enable
using MireDex.Client.Utils;
using OMS.Domain.Extensions;
using MoreLinq;
using OMS.Domain.Models.ItemReceipt;
using OMS.Managers.ResponseActions;
using OMS.Models.Shared;
using OMS.Models.Shared.Dictionaries.LocationTag;
using OMS.Models.Shared.Enums.ItemReceipt;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.ItemReceipt;
using OMS.Remote.Services.Orders.TransferOrder;
using OMS.Resources;
using OMS.Server.ApiResponse.Shared.Models;
using OMS.Server.ApiResponse.Shared.Models.ItemReceipt;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ItemReceipt;
using OMS.UserControls.ItemReceipt.Dialogs;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Managers.CustomOrderData;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.ItemReceipt.Edit.Actions;
using OMS.ViewModels.ItemReceipt.Edit.Dialogs;
using OMS.ViewModels.ItemReceipt.Edit.Dialogs.Enums;
using OMS.ViewModels.ItemReceipt.Edit.Dialogs.Models;
using OMS.Core.Providers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using OMS.Core.Base.Security;
using OMS.Models.Shared.Interfaces;
using OMS.Models.Shared.Settings;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Models;

namespace OMS.ViewModels.ItemReceipt.Edit.Managers
{
    /// <summary>
    /// Apart from the ViewParams entry written before each confirmation dialog, the manager keeps
    /// no per-save state. Everything a save needs travels through the view model and the parameters
    /// of SaveInternal.
    /// </summary>
    public class ItemReceiptSaveManager
    {
        private readonly NavigationExplorer _navigationExplorer;
        private readonly MessageDialog _messageDialog;
        private readonly ItemReceiptService _itemReceiptService;
        private readonly ResponseActionsProvider _responseActionsProvider;
        private readonly Messenger _messenger;
        private readonly NavigationManager _navigationManager;
        private readonly SecurityManager _securityManager;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly TransferOrderItemService _transferOrderItemService;
        /// <summary>
        /// Shared parameter bag; the confirmation helpers store the dialog input under "InputModel"
        /// here right before showing the dialog.
        /// </summary>
        private readonly ViewParams _viewParams;
        private readonly CommandExecutionManager _commandExecutionManager;
        private readonly ITransactionNavigationHelper _transactionNavigationHelper;
        private readonly TimeZoneHelper _timeZoneHelper;
        private readonly LocationTagService _locationTagService;
        private readonly string _saveTag = "SaveTag";

        public ItemReceiptSaveManager(MessageDialog messageDialog, NavigationExplorer navigationExplorer,
            ItemReceiptService itemReceiptService,
            Messenger messenger, ResponseActionsProvider responseActionsProvider, SaveItemReceiptResponseAction saveItemReceiptResponseAction,
            NavigationManager navigationManager, SecurityManager securityManager,
            CompanySettingsProvider companySettingsProvider, TransferOrderItemService transferOrderItemService, ViewParams viewParams,
            CommandExecutionManager commandExecutionManager, ITransactionNavigationHelper transactionNavigationHelper,
            TimeZoneHelper timeZoneHelper, LocationTagService locationTagService)
        {
            _messageDialog = messageDialog;
            _itemReceiptService = itemReceiptService;
            _messenger = messenger;
            _navigationExplorer = navigationExplorer;
            _navigationManager = navigationManager;
            _securityManager = securityManager;
            _companySettingsProvider = companySettingsProvider;
            _responseActionsProvider = responseActionsProvider;
            _transferOrderItemService = transferOrderItemService;
            _viewParams = viewParams;
            _commandExecutionManager = commandExecutionManager;
            _transactionNavigationHelper = transactionNavigationHelper;
            _timeZoneHelper = timeZoneHelper;
            _locationTagService = locationTagService;

            // Registers the save response action with the shared provider under the save response
            // type; SaveInternal later hands each save's response action to this provider's
            // Invoke.
            _responseActionsProvider.AddAction<SaveItemReceiptResponseModel>(saveItemReceiptResponseAction);
        }

        /// <summary>
        /// Deletes the receipt shown in the window, tells the other screens and closes the window;
        /// false when the window shows no saved receipt or the server refuses.
        /// </summary>
        public async Task<bool> Delete(BaseChildControl window)
        {
            // A missing view model and an unsaved receipt with no Id both end here without any
            // server call.
            if (window?.DataContext is not ItemReceiptViewModel vm || vm.Model?.Id == null)
            {
                return false;
            }

            var id = vm.Model.Id.Value;
            var deleted = await _itemReceiptService.Delete(id);

            if (deleted)
            {
                // The deleted Id goes to listeners before the window closes. When the server
                // refuses, nothing is sent and the window stays open.
                _messenger.Send(EventMessageTypes.DeletedItemReceipt, id);
                _navigationExplorer.CloseWindow(window);
            }

            return deleted;
        }

        /// <summary>
        /// Saves the receipt of the given screen as a draft without closing it, so the screen can
        /// go on with the saved lines; returns the receipt's Id as Save does.
        /// </summary>
        public Task<long?> Save(ItemReceiptViewModel afterSaveCallback)
        {
            // Passes no window and forceClose false, so after the save neither CloseWindow nor
            // CloseOwnerByViewModel runs.
            return Save(null, afterSaveCallback, true, false);
        }

        /// <summary>
        /// Starts a save and returns the stored receipt's Id, or null when a check, a cancelled
        /// dialog or a server error stopped it. A non-draft receive is saved with attention, which
        /// asks for an attention user before sending; credits and drafts skip that step. When a
        /// window is given, it is closed after saving; without one, forceClose decides whether the
        /// owner of the view model is closed.
        /// </summary>
        public async Task<long?> Save(BaseChildControl window, ItemReceiptViewModel vm, bool isDraft = false,
            bool forceClose = true)
        {
            // Shows the busy state at once; SaveInternal sets it again and clears it in its
            // finally block.
            vm.Wait(true);

            // IsReceive true with isDraft false gives true; a draft receive or any credit gives
            // false.
            var saveWithAttention = vm.IsReceive && !isDraft;

            var result = saveWithAttention
                ? await SaveInternal(window, vm, isDraft, true, forceClose,
                    confirmedReceiveDate: null, confirmedExtraReceiptReason: null)
                : await SaveInternal(window, vm, isDraft, false, forceClose, confirmedReceiveDate: null,
                    confirmedExtraReceiptReason: null);

            // Every stop path returns a null model, which gives a null Id here.
            return result?.Id;
        }

        /// <summary>
        /// Shows the extra-receipt dialog with the server's title, message and confirm label, then
        /// saves again as a non-draft with the given reason and the receive date already confirmed.
        /// An empty or blank reason is taken as a cancel and ends the save with null.
        /// </summary>
        private async Task<ItemReceiptModel?> ConfirmExtraReceiptAndRetry(BaseChildControl window, ItemReceiptViewModel vm,
            bool saveWithAttention, bool forceClose, DateTime? confirmedReceiveDate, ItemReceiptExtraReceiptConfirmationInput input)
        {
            _viewParams["InputModel"] = input;

            var confirmedReason = await new DialogControl<string>(typeof(ItemReceiptExtraReceiptConfirmationDialog))
                .ShowDialog<object>();
            if (string.IsNullOrWhiteSpace(confirmedReason))
            {
                return null;
            }

            return await SaveInternal(window, vm, false, saveWithAttention, forceClose,
                confirmedReceiveDate, confirmedReason);
        }

        /// <summary>
        /// Asks whether to keep the receive date on the screen or move it to today, then saves
        /// again as a non-draft. Keeping it sends the screen's date back as the confirmed receive
        /// date. Changing it writes today into the view model and sends no confirmed date. With no
        /// date on the screen, or with any other dialog result, the save ends with null.
        /// </summary>
        private async Task<ItemReceiptModel?> ConfirmReceiveDateAndRetry(BaseChildControl window, ItemReceiptViewModel vm,
            bool saveWithAttention, bool forceClose)
        {
            var existingReceiveDate = vm.ReceiptReturnDate;
            if (existingReceiveDate == null)
            {
                return null;
            }

            // Local date in the time zone from TimeZoneHelper with the time cut off; a UTC instant
            // that falls on the evening of one local day gives that local day at midnight.
            var today = _timeZoneHelper.GetLocalTime(DateTime.UtcNow).Date;
            _viewParams["InputModel"] = new ItemReceiptReceiveDateConfirmationInput
            {
                ExistingReceiveDate = existingReceiveDate.Value,
                Today = today
            };

            var action = await new DialogControl<ItemReceiptReceiveDateConfirmationAction>(typeof(ItemReceiptReceiveDateConfirmationDialog))
                .ShowDialog<object>();

            if (action == ItemReceiptReceiveDateConfirmationAction.KeepExistingDate)
            {
                return await SaveInternal(window, vm, false, saveWithAttention, forceClose,
                    confirmedReceiveDate: vm.ReceiptReturnDate, confirmedExtraReceiptReason: null);
            }

            if (action == ItemReceiptReceiveDateConfirmationAction.ChangeToToday)
            {
                vm.ReceiptReturnDate = today;

                return await SaveInternal(window, vm, false, saveWithAttention, forceClose,
                    confirmedReceiveDate: null, confirmedExtraReceiptReason: null);
            }

            return null;
        }

        /// <summary>
        /// Runs one attempt at saving and returns the saved model, or null when it stops. Each
        /// confirmation path calls back into this method with the user's answer, and the production
        /// over-receive path calls it again as a draft. The result of the last attempt is therefore
        /// what reaches Save. The extra-receipt check on the save response is skipped once a reason
        /// has been given, so the user is not asked for the same reason twice.
        /// </summary>
        private async Task<ItemReceiptModel?> SaveInternal(BaseChildControl window, ItemReceiptViewModel vm, bool isDraft, bool saveWithAttention,
            bool forceClose, DateTime? confirmedReceiveDate = null, string? confirmedExtraReceiptReason = null)
        {
            vm.Wait(true);

            // Read before saving because the Id is overwritten with the saved one below; only a
            // new receipt uploads its queued attachments.
            var isCreate = vm.Id == null;
            try
            {
                // The lines sent are built from the screen's rows, so lines added after opening
                // (searched, pasted or bulk-created) are stored with the loaded ones.
                vm.Model.Items = GetItems(vm);

                // Only a non-draft receive is checked before saving; drafts and credits go
                // straight to the save.
                if (vm.IsReceive && !isDraft)
                {
                    var canReceive = await _itemReceiptService.CanReceive(vm.Model, vm.Model.Items, saveWithAttention,
                        confirmedReceiveDate, confirmedExtraReceiptReason);

                    // The flags are tried in order: receive-date confirmation, extra-receipt
                    // confirmation, error text, then production over-receive. The first one that
                    // applies decides the outcome.
                    if (!canReceive.CanSave)
                    {
                        if (canReceive.RequiresReceiveDateConfirmation)
                        {
                            var retriedModel = await ConfirmReceiveDateAndRetry(window, vm, saveWithAttention, forceClose);
                            return retriedModel;
                        }

                        if (canReceive.RequiresExtraReceiptConfirmation)
                        {
                            // The receive date confirmed earlier in this attempt is passed along,
                            // so answering the extra-receipt dialog does not drop it.
                            var retriedModel = await ConfirmExtraReceiptAndRetry(window, vm, saveWithAttention, forceClose, confirmedReceiveDate,
                                new ItemReceiptExtraReceiptConfirmationInput
                                {
                                    Title = canReceive.ExtraReceiptTitle,
                                    Message = canReceive.ExtraReceiptMessage,
                                    ConfirmLabel = canReceive.ExtraReceiptConfirmLabel
                                });
                            return retriedModel;
                        }

                        if (!string.IsNullOrEmpty(canReceive.ErrorMessage))
                        {
                            _messageDialog.Show(canReceive.ErrorMessage, MessageType.Error);
                            return null;
                        }

                        if (canReceive.OverreceiveProduction)
                        {
                            // Yes saves the same rows as a draft without attention. The draft path
                            // skips CanReceive, so this retry is not checked again.
                            if (_messageDialog.Show("The Received QTY is greater than the Workorder Ordered QTY. Such a value cannot be received. Do you want to save the order as a Draft?", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                            {
                                var retriedModel = await SaveInternal(window, vm, true, false, forceClose,
                                    confirmedReceiveDate: null, confirmedExtraReceiptReason: null);
                                return retriedModel;
                            }

                            return null;
                        }

                        // Reached when CanSave is false and no flag above matched. The window
                        // stays open and nothing is saved.
                        return null;
                    }
                }

                // Settings are read once here and reused for the vendor prompt, label printing and
                // the landed-cost and location-tag follow-ups.
                var companySettings = await _companySettingsProvider.Get();

                long? attentionUserId = null;
                if (saveWithAttention)
                {
                    // The dialog's Result is read right away. A cancel, a false result or the lack
                    // of a long? output ends the save before anything is sent.
                    var dialogResult = _navigationExplorer.AttentionItemReceiptUserDialog();

                    var result = dialogResult.Result;
                    if (result == true && dialogResult.HasOutputResult<long?>())
                    {
                        attentionUserId = dialogResult.GetOutputResult<long?>();
                    }
                    else
                    {
                        return null;
                    }
                }

                // A missing parameter model means no bill is requested.
                var needCreateBill = vm.ItemReceiptParamModel?.ItemReceiptNeedCreateBill ?? false;

                // Actions, custom dictionaries and custom fields are copied from the screen into
                // the model just before sending, so edits made after opening are included.
                vm.Model.Actions = vm.Actions;
                vm.Model.CustomDictionaries = vm.CustomDictionaries.Select(x => x.Model).ToList();
                vm.Model.CustomFields = vm.CustomFields.Select(x => x.Model).ToList();

                // Asked after the attention dialog, so a cancelled attention never shows this
                // question.
                var needCheckAssignVendorItems = CheckAssignVendorItems(companySettings);

                var response = await _itemReceiptService.Save(vm.Model, vm.Model.Items, needCreateBill,
                    isDraft, saveWithAttention, needCheckAssignVendorItems, attentionUserId,
                    confirmedReceiveDate, confirmedExtraReceiptReason);
                // The save response can ask for the same confirmations as CanReceive. The
                // receive-date request is followed every time; the extra-receipt request is
                // followed only while no reason has been given yet.
                if (response.ResponseAction?.RequiresReceiveDateConfirmation == true)
                {
                    var retriedModel = await ConfirmReceiveDateAndRetry(window, vm, saveWithAttention, forceClose);
                    return retriedModel;
                }

                if (response.ResponseAction?.RequiresExtraReceiptConfirmation == true && string.IsNullOrEmpty(confirmedExtraReceiptReason))
                {
                    var retriedModel = await ConfirmExtraReceiptAndRetry(window, vm, saveWithAttention, forceClose, confirmedReceiveDate,
                        new ItemReceiptExtraReceiptConfirmationInput
                        {
                            Title = response.ResponseAction.ExtraReceiptTitle,
                            Message = response.ResponseAction.ExtraReceiptMessage,
                            ConfirmLabel = response.ResponseAction.ExtraReceiptConfirmLabel
                        });
                    return retriedModel;
                }

                // An error text ends the save with a message. Setting the Id, sending events and
                // closing are all skipped, so the screen keeps its state.
                if (response.ResponseAction != null && !string.IsNullOrEmpty(response.ResponseAction.ErrorMessage))
                {
                    _messageDialog.Show(response.ResponseAction.ErrorMessage, MessageType.Error);
                    return null;
                }

                // A null response model leaves Id null, and the later steps that need an Id are
                // skipped. The editor's Id, which its reload reads, takes the saved id too.
                vm.Model.Id = vm.Id = response.Model?.Id;
                // The item receipts list reloads on the saved receipt or credit.
                _messenger.Send(vm.IsReceive ? EventMessageTypes.AddedItemReceipt : EventMessageTypes.AddedItemCredit, vm.Model.Id);

                if (isCreate)
                {
                    // Attachments queued while the receipt had no Id are uploaded under the new
                    // Id.
                    await vm.UploadAttachedQueue(vm.Model.Id);
                }

                if (vm.IsReceive)
                {
                    // Rows from purchase orders 7, 7 and 9 give [7, 7, 9]; the list is not made
                    // distinct before it is sent.
                    var orderIds = vm.Model.Items.Where(x => x.PurchaseOrderId != null).Select(x => x.PurchaseOrderId!.Value)
                        .ToList();
                    if (orderIds.Any())
                    {
                        _messenger.Send(EventMessageTypes.RefreshPOOpenQty, orderIds);
                    }

                    _messenger.Send(EventMessageTypes.RefreshStockSerialItemsCount, vm.Model.Id);

                    if (response.ResponseAction?.TransferOrderIds != null)
                    {
                        foreach (var transferOrderId in response.ResponseAction.TransferOrderIds)
                        {
                            _messenger.Send(EventMessageTypes.RefreshTransferOrderOpenQty, transferOrderId);
                        }
                    }

                    if (response.ResponseAction?.PromptPrintLabel == true)
                    {
                        // Runs only when the server's response asks for it; the company's label
                        // print type chooses how the label is printed.
                        await vm.PrintLabel(companySettings.ItemReceiptLabelPrintType, vm.Model, isFromSave: true);
                    }

                    // Drafts and receipts without an Id skip this step. When the user agrees, each
                    // linked sale order whose expenses differ in cost is opened.
                    if (!isDraft && companySettings.UseExpensesForCustomerFlowOrders && vm.Model.Id != null)
                    {
                        var landedCostList = await _itemReceiptService.GetLinkedSaleOrderExpensesWithDifferentCost(vm.Model.Id.Value);

                        if (landedCostList != null && landedCostList.Count > 0)
                        {
                            var boolean = _messageDialog.Show(OMS.Resources.Dictionary.m_askUpdateLandedCostOnTheLinkedSaleOrder,
                                MessageType.Question, MessageBoxButton.YesNo);

                            if (boolean == MessageBoxResult.Yes)
                            {
                                foreach (var landedCost in landedCostList)
                                {
                                    _transactionNavigationHelper.OpenTransaction(BusinessObjectType.SaleOrder, landedCost.Id);
                                }
                            }
                        }
                    }

                    if (!isDraft && companySettings.EnableLocationTagsOnOrderFlow && vm.Model.Id != null)
                    {
                        var locationTagsInfo =
                            await _locationTagService.LoadItemReceiptLocationTags((long)vm.Model.Id);

                        // The prompt appears only when at least one section exists, so Sections is
                        // non-null inside, which the ! below relies on.
                        if (locationTagsInfo != null &&
                            (locationTagsInfo.Sections?.Count ?? 0) > 0 &&
                            _messageDialog.Show(OMS.Resources.Dictionary.m_wantOpenRelatedSaleOrders, MessageType.Question,
                                MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            foreach (var section in locationTagsInfo.Sections!)
                            {
                                _transactionNavigationHelper.OpenTransaction(BusinessObjectType.SaleOrder,
                                    section.SaleOrderId);
                            }
                        }
                    }
                }
                else
                {
                    // Credits only refresh the transfer stock serial counts; the purchase order,
                    // transfer order, label and sale order steps belong to receives.
                    _messenger.Send(EventMessageTypes.RefreshTransferStockSerialItemsCount, vm.Model.Id);
                }

                // Called after all the events above are sent and before the window is closed.
                _responseActionsProvider.Invoke(response.ResponseAction);

                // A given window is closed even when forceClose is false. forceClose only matters
                // when no window is passed, as in the draft Save overload.
                if (window != null)
                {
                    _navigationExplorer.CloseWindow(window);
                }
                else if (forceClose)
                {
                    _navigationManager.CloseOwnerByViewModel(vm);
                }

                return response.Model;
            }
            finally
            {
                // Clears the busy state on every exit, including the early returns and exceptions.
                // Nested retries clear it as well, and then this outer call clears it again.
                vm.Wait(false);
            }
        }

        /// <summary>
        /// Turns the screen's rows into item models for saving, in display order, and numbers them.
        /// Empty rows, rows with no selected item and group footers are dropped, and group sub-rows
        /// are taken only through their group. With checkQty, receive sub-rows need a received
        /// quantity above zero, and credit rows and sub-rows need a return quantity above zero;
        /// with checkQty false every filled row is kept. The returned models are the rows' own
        /// Model objects, updated in place.
        /// </summary>
        public List<ItemReceiptItemModel> GetItems(ItemReceiptViewModel orderVm, bool checkQty = true)
        {
            var sourceItems = orderVm.Items
                .Where(x => !x.IsEmptyItem && x.SelectedItem != null && x is not ItemReceiptGroupFooterItemViewModel)
                .ToList();

            var result = new List<ItemReceiptItemModel>();

            foreach (var orderItem in sourceItems)
            {
                // Sub-rows also appear in the screen's row list. Skipping them here keeps each one
                // from being added twice, once alone and once under its group.
                if (orderItem is ItemReceiptGroupSubItemViewModel)
                {
                    continue;
                }

                orderVm.CheckItemLocationsInfo(orderItem);

                if (orderItem is ItemReceiptGroupItemViewModel groupVm)
                {
                    var groupSubItems = groupVm.GroupItems.Where(x => !x.IsEmptyItem && x.SelectedItem != null);
                    if (orderVm.IsReceive)
                    {
                        // The pattern is false for null, so a sub-row with no received quantity is
                        // dropped; for example, quantities 3, 0 and null keep only the first.
                        groupSubItems = groupSubItems.Where(x => !checkQty || x.ReceivedQty is > 0);
                    }
                    else
                    {
                        groupSubItems = groupSubItems.Where(x => !checkQty || x.ReturnQty is > 0);
                    }

                    var groupModel = groupVm.Model;
                    groupModel.ImageId = groupVm.SelectedItem.ImageId;
                    groupModel.Tags = groupVm.Tags;
                    groupModel.ChildItems = new List<ItemReceiptItemModel>();

                    CustomOrderDataManager.MapCustomOrderDataToModel(groupModel, groupVm);

                    foreach (var orderSubVm in groupSubItems)
                    {
                        orderVm.CheckItemLocationsInfo(orderSubVm);

                        orderSubVm.Model.ItemName = orderSubVm.SelectedItem?.Name;
                        orderSubVm.Model.ImageId = orderSubVm.SelectedItem?.ImageId;

                        CustomOrderDataManager.MapCustomOrderDataToModel(orderSubVm.Model, orderSubVm);

                        groupModel.ChildItems.Add(orderSubVm.Model);
                    }

                    // A group with no sub-row left is dropped entirely, its header row included.
                    if (groupModel.ChildItems.Count > 0)
                    {
                        result.Add(groupModel);
                    }
                }
                else
                {
                    orderItem.Model.ItemName = orderItem.SelectedItem?.Name;
                    orderItem.Model.ImageId = orderItem.SelectedItem?.ImageId;
                    orderItem.Model.Tags = orderItem.Tags;

                    CustomOrderDataManager.MapCustomOrderDataToModel(orderItem.Model, orderItem);

                    // Top-level receive rows are kept whatever their quantity; only credits filter
                    // them here.
                    if (orderVm.IsReceive)
                    {
                        orderItem.Model.IsHeader = orderItem.IsHeader;
                        result.Add(orderItem.Model);
                    }
                    else
                    {
                        // A credit row whose return quantity is null, zero or negative is left out
                        // when quantities are checked.
                        if (checkQty && orderItem.ReturnQty is null or <= 0)
                        {
                            continue;
                        }

                        orderItem.Model.IsHeader = orderItem.IsHeader;
                        result.Add(orderItem.Model);
                    }
                }
            }

            AssignIndexes(result);

            return result;
        }

        /// <summary>
        /// Shows the vendor-link question only when the setting asks for it. With the setting off
        /// the result is false and no prompt appears.
        /// </summary>
        private bool CheckAssignVendorItems(CompanySettingsDto settings)
        {
            return !settings.ShowMessageToLinkItemsToVendor
                ? false
                : _messageDialog.Show(OMS.Resources.Dictionary.m_youWantToAssignItemsToVendor, MessageType.Question,
                      MessageBoxButton.YesNo) == MessageBoxResult.Yes;
        }

        /// <summary>
        /// Numbers the models depth-first from zero across groups and their children. Example: a
        /// plain row, then a group with two children, then another plain row get 0; 1, 2, 3; 4.
        /// </summary>
        private void AssignIndexes(List<ItemReceiptItemModel> target)
        {
            var idx = 0;
            foreach (var item in target)
            {
                item.Index = idx++;
                if (item.ChildItems == null || !item.ChildItems.Any())
                {
                    continue;
                }

                item.ChildItems.ForEach(s => { s.Index = idx++; });
            }
        }

        /// <summary>
        /// True only for an Items-type receipt whose model items carry assembly order quantities
        /// and where at least one screen row's received quantity differs from its assembly order
        /// quantity. The third check reads Model.Items while the last one reads the screen rows.
        /// </summary>
        private bool NeedShowActionsManager(ItemReceiptViewModel vm)
        {
            if (vm.Type != ItemReceiptType.Items)
            {
                return false;
            }

            if (vm.Items == null)
            {
                return false;
            }

            if (vm.Model.Items.All(x => x.AssemblyOrderQty == null))
            {
                return false;
            }

            return vm.Items.Any(x => x.AssemblyOrderQty != null && x.ReceivedQty != x.AssemblyOrderQty);
        }

        /// <summary>
        /// Returns true as soon as one filled row linked to a purchase order line is marked as
        /// over-received.
        /// </summary>
        private bool IsOverReceive(ItemReceiptViewModel vm)
        {
            var orderItems =
                vm.Items.Where(x => !x.IsEmptyItem && x.PurchaseOrderItemId != null).ToList();

            foreach (var orderItem in orderItems)
            {
                if (orderItem.IsOverReceive)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Marks, on each filled row linked to a purchase order line, whether its allocation needs
        /// resolving, and returns true when any row is marked. It returns false without marking
        /// anything when the receipt is not of the Items type, has no rows, has no purchase order
        /// line in its model items, or has a partial-receive action other than DoNothing.
        /// </summary>
        private async Task<bool> IsNeedResolveAllocation(ItemReceiptViewModel vm)
        {
            if (vm.Type != ItemReceiptType.Items)
            {
                return false;
            }

            if (vm.Items == null)
            {
                return false;
            }

            if (!vm.Model.Items.Any(x => x.PurchaseOrderItemId != null))
            {
                return false;
            }

            if (vm.Model.PartialReceiveActionType != ItemReceiptPartialReceiveActionType.DoNothing)
            {
                return false;
            }

            var settings = await _companySettingsProvider.Get();

            var itemsWithPurchaseOrder =
                vm.Items.Where(x => !x.IsEmptyItem && x.PurchaseOrderItemId != null).ToList();

            // Rules are tried in order and the first match decides. Header rows are never marked,
            // and neither are damaged-not-short rows when the damage setting is on. Partial
            // receives are marked, and over-receives are marked when that setting is on. Full or
            // over receives are marked when partially received to stock, and any other row is
            // cleared.
            foreach (var orderItem in itemsWithPurchaseOrder)
            {
                if (orderItem.IsHeader)
                {
                    orderItem.Model.NeedResolveAllocation = false;
                    continue;
                }

                if (settings.ItemReceiptDamageAlwaysCreateReplacementPoDraft && orderItem.IsDamagedNotShort)
                {
                    orderItem.Model.NeedResolveAllocation = false;
                    continue;
                }

                if (orderItem.IsPartiallyReceive || orderItem.IsPartiallyReceiveRequests)
                {
                    orderItem.Model.NeedResolveAllocation = true;
                    continue;
                }

                if (settings.ShowActionsManagerOnItemReceiptIncrease && orderItem.IsOverReceive)
                {
                    orderItem.Model.NeedResolveAllocation = true;
                    continue;
                }

                if (orderItem.IsOverReceive || orderItem.IsFullyReceive)
                {
                    if (orderItem.IsPartiallyReceiveToStock)
                    {
                        orderItem.Model.NeedResolveAllocation = true;
                        continue;
                    }
                }

                orderItem.Model.NeedResolveAllocation = false;
            }

            // Checks every screen row. Rows without a purchase order line keep whatever flag their
            // model already had.
            return vm.Items.Any(x => x.Model.NeedResolveAllocation);
        }
    }
}
