/*
 * Handles the bill editor's commands and panel callbacks: landed-cost panels, line deletion
 * (including grouped lines), purchase orders and vendor credits created from the bill,
 * attention-needed entries, cost refreshes and the actions-manager result. Data passes between
 * screens through ViewParams: a key is set before a _navigationExplorer call, and results are read
 * back from "OutputParameter" or "ActionsManagerResult" in the Saved handlers. Most async handlers
 * call Wait(true) before their work and Wait(false) in a finally block. Deleting a line queues its
 * persisted model in DeletedItems and then recomputes row numbers, totals and counts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using Flurl.Http;
using Microsoft.VisualStudio.Threading;
using NLog;
using OMS.Controls.NoteOrder;
using OMS.Domain.Base;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models;
using OMS.Domain.Models.Bill;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Dictionary;
using OMS.Domain.Models.DocumentTags;
using OMS.Domain.Models.Email;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.VendorCredit;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Inventory;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.VendorCredit;
using OMS.Quoting.Models;
using OMS.Reports;
using OMS.Reports.Client;
using OMS.Resources;
using OMS.Server.ApiResponse.Shared;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models;
using OMS.Utils;
using OMS.Utils.Helpers;
using OMS.Utils.Helpers.Messenger;
using OMS.View;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.LandedCost.DetailedPanels;
using OMS.ViewModels.Core.LandedCost.DetailedPanels.Models;
using OMS.ViewModels.Core.Payments;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Customer;
using OMS.ViewModels.Item;
using OMS.ViewModels.Schedule;
using OMS.ViewModels.UnitOfMeasure;

namespace OMS.ViewModels.Bill.Edit
{
    using Dictionary = OMS.Resources.Dictionary;
    /// <summary>
    /// BillViewModel
    /// </summary>
	public partial class BillViewModel : BaseOrderWithCustomDataViewModel<BillModel, BillItemModel, BillItemViewModel>, ISyncEntityViewModel, IIdModel, IHandleEscOrder, IAskAndQuickSaveViewModel<BillModel>, IPaymentBasedViewModel
	{

        /// <summary>
        /// Runs the base wiring first, then subscribes to the Saved events of both landed-cost
        /// panels so that what they return updates this bill.
        /// </summary>
        protected override void AttachEvents()
        {
            base.AttachEvents();
            LandedCostInfoDetailedPanelViewModel.Saved.Add(new EventHandler<EventArgs>(LandedCostInfoDetailedPanelViewModel_Saved));
            BillLandedCostLinkedDetailedPanelViewModel.Saved.Add(new EventHandler<EventArgs>(BillLandedCostLinkedDetailedPanelViewModel_Saved));
        }

        private void LandedCostInfoDetailedPanelViewModel_Saved(object sender, EventArgs e)
        {
            // Both panels write to the same "OutputParameter" key, so the type check is what
            // separates this panel's single-model result from the other panel's list.
            if (ViewParams.HasValue<LandedCostInfoDetailedPanelModel>("OutputParameter"))
            {
                var result = ViewParams.Get<LandedCostInfoDetailedPanelModel>("OutputParameter");

                // The result is matched to a line by its Id; if no line matches, the result is
                // dropped.
                var item = OrderItems.FirstOrDefault(x => x.Model.Id == result?.Id);
                item?.UpdateLandedCostDocuments(result.LinkedLandedCostDocuments);
            }
        }

        private void BillLandedCostLinkedDetailedPanelViewModel_Saved(object sender, EventArgs e)
        {
            if (ViewParams.HasValue<IList<LandedCostOrderLinkedDocumentModel>>("OutputParameter"))
            {
                var result = ViewParams.Get<IList<LandedCostOrderLinkedDocumentModel>>("OutputParameter");

                // A shorter list than before means at least one link was removed. For example, 3
                // links before and 2 returned sets the flag. If the old list is null, the
                // comparison is false. The flag is only set here, never cleared.
                if (Model.LandedOrderLinkedToDocuments?.Count > result.Count)
                {
                    HasUnlinkedLandedCost = true;
                }
                // The model's list is replaced and the change is announced under the view model's
                // LandedOrderLinkedToDocuments property.
                Model.LandedOrderLinkedToDocuments = result;
                RaisePropertyChanged(() => LandedOrderLinkedToDocuments);
            }
        }

        private async void OpenLandedCostWindow(BaseChildControl window)
        {
            try
            {
                // An unsaved bill has nothing to apply yet.
                if (Model.Id is null)
                {
                    return;
                }

                // The landed-cost screen reads its input from ViewParams, so the bill is passed as
                // the source order before the screen is opened.
                ViewParams["InputParameter"] = new LandedCostInputParameter
                {
                    SourceOrders = new List<NameDto>
                    {
                        new NameDto { Id = Model.Id, Name = Number, BusinessObjectType = BusinessObjectType.Bill }
                    }
                };
                _navigationExplorer.ShowLandedCost();
                await Task.CompletedTask;
            }
            finally
            {
                // Clears the busy state on every path, including when the bill is not saved.
                Wait(false);
            }
        }

        private async void SaveBillNumber()
        {
            try
            {
                Wait(true);

                // Only the number is saved, not the whole bill. A null Model.Id is passed on as
                // is and the server rejects it, which ends in the message below.
                await _billService.SaveBillNumber(Model.Id, Model.Number);
            }
            catch (Exception ex)
            {
                _logger.Error(ex);
                _messageDialog.Show(Dictionary.m_couldNotSaveBillNumber, MessageType.Error);
            }
            finally
            {
                Wait(false);
            }
        }

        /// <summary>
        /// The bill number can be saved on its own only when a validation manager exists, Number
        /// has no validation errors, and the bill is proforma.
        /// </summary>
        private bool CanSaveBillNumber()
        {
            return ValidationManager is not null
                   && !ValidationManager.CheckErrors(() => Number)
                   && IsProforma;
        }

        /// <summary>
        /// A selected line linked to consignment blocks the whole delete: only a message is shown
        /// and nothing is removed or recounted.
        /// </summary>
        private void DeleteOrderItems()
        {
            if (SelectedOrderItem is { LinkedToConsignment: true })
            {
                _messageDialog.Show(Dictionary.m_youCannotDeleteBecauseOfConsignmentItem, MessageType.Info);

                return;
            }

            switch (SelectedOrderItem)
            {
                // Deleting a group header removes its sub-items, its footer and itself from the
                // grid in one call. Only the header's model is queued in DeletedItems, and only if
                // it has an Id.
                case BillGroupItemViewModel bgivm:
                    {
                        var itemsToDelete = new List<BillItemViewModel>();

                        itemsToDelete.AddRange(bgivm.GroupItems);
                        itemsToDelete.Add(bgivm.FooterItem);
                        itemsToDelete.Add(bgivm);

                        if (bgivm.Model.Id.HasValue)
                        {
                            DeletedItems.Add(bgivm.Model);
                        }

                        OrderItems.RemoveRange(itemsToDelete);

                        break;
                    }
                // Deleting a sub-item queues its model if it was saved, then branches on whether
                // it is the group's last child.
                case BillGroupSubItemViewModel bgsivm:
                    {
                        if (SelectedOrderItem?.Model?.Id.HasValue ?? false)
                        {
                            DeletedItems.Add(SelectedOrderItem.Model);
                        }

                        // When the last child goes, the header and footer go with it, so no empty
                        // group is left. With more children, the child is detached from the
                        // header's list and the grid, and the header recalculates its group
                        // quantity.
                        if (bgsivm.HeaderItem.GroupItems.Count == 1)
                        {
                            var itemsToDelete = new List<BillItemViewModel>()
                                {
                                    bgsivm.HeaderItem,
                                    bgsivm.HeaderItem.FooterItem,
                                    SelectedOrderItem
                                };

                            OrderItems.RemoveRange(itemsToDelete);
                        }
                        else
                        {
                            bgsivm.HeaderItem.GroupItems.Remove(bgsivm);

                            OrderItems.Remove(SelectedOrderItem);

                            bgsivm.HeaderItem.UpdateGroupItemsQty();
                        }

                        break;
                    }
                // Plain lines are removed directly; a line with no Id was never saved, so it is
                // not queued for server deletion.
                default:
                    {
                        if (SelectedOrderItem?.Model?.Id.HasValue ?? false)
                        {
                            DeletedItems.Add(SelectedOrderItem.Model);
                        }

                        OrderItems.Remove(SelectedOrderItem);

                        break;
                    }
            }

            // These recalculations run after every branch except the consignment early return, so
            // numbering and totals match the lines that remain.
            UpdateRowNumbers();
            UpdateTotal();
            UpdateCounts();
        }

        private async Task CreatePurchaseOrderByBill()
        {
            try
            {
                Wait(true);

                // The server builds the purchase order from the bill's Id. A non-null response is
                // the new order's Id, which is stored under "PurchaseOrderId" before the purchase
                // order screen opens.
                var response = await _purchaseOrderService.CreatePurchaseOrderByBill(Model.Id);

                if (response != null)
                {
                    ViewParams["PurchaseOrderId"] = response;
                    _navigationExplorer.ShowPurchaseOrder();
                }
            }
            finally
            {
                Wait(false);
            }
        }

        private async Task CreateVendorCreditByBill()
        {
            if (Model.Id is null)
            {
                return;
            }

            try
            {
                Wait(true);

                // Only selected, non-empty lines take part.
                var items = OrderItems
                    .Where(x => !x.IsEmptyItem && x.Selected)
                    .ToList();

                var selectedItemIds = items
                    .Where(x => x.Model.Id.HasValue && x.Model.MergedItems.IsEmpty())
                    .Select(x => x.Model.Id.Value)
                    .ToList();

                var mergedItemIds = items
                    .Where(x => x.Model.MergedItems.IsNotEmpty())
                    .SelectMany(x => x.Model.MergedItems)
                    .Where(x => x.Id.HasValue)
                    .Select(x => x.Id.Value)
                    .ToList();

                // Union also drops any Id that appears in both lists.
                var billItemIds = selectedItemIds.Union(mergedItemIds).ToList();

                var response = await _vendorCreditService.CreateVendorCreditByBill(Model.Id.Value, billItemIds);

                // On success, the credit is passed as the dialog's input with a null Id and the
                // CreatedFromBill flag, and the bill is reloaded after the dialog call. Otherwise
                // the server's reason is shown as a warning.
                if (response.VendorCredit != null)
                {
                    ViewParams["Id"] = null;
                    ViewParams["InputModel"] = response.VendorCredit;
                    ViewParams["CreatedFromBill"] = true;

                    _navigationExplorer.ShowVendorCreditDialog();

                    await RefreshDataInternal(false);
                }
                else
                {
                    _messageDialog.Show(response.ErrorReason, MessageType.Warning);
                }
            }
            finally
            {
                Wait(false);
            }
        }

        private List<AttentionNeededEntryModel> BuildAttentionEntries()
        {
            // Combines the bill-level attention fields with every non-empty line, tagging entries
            // as Bill or BillItem so the dialog can tell header entries from line entries.
            return AttentionNeededEntryBuilder.Build(
                HasAttentionNeededReason,
                Model.Id,
                Model.AttentionNeededReasonName,
                Model.AttentionNeededReasonDescription,
                Model.AttentionNeededCreatedDate,
                Model.AttentionNeededUserName,
                OrderItems.Where(x => !x.IsEmptyItem),
                OMS.Shared.Common.Enums.BusinessObjectType.Bill,
                OMS.Shared.Common.Enums.BusinessObjectType.BillItem);
        }

        private async Task OpenAttentionNeededDialog()
        {
            var removed = await _tagAttentionController.OpenAttentionNeededDialog(
                BuildAttentionEntries(),
                OMS.Shared.Common.Enums.BusinessObjectType.Bill);

            // A null or empty result means the user removed nothing, so no state or notification
            // changes.
            if (removed == null || removed.Count == 0)
            {
                return;
            }

            ApplyRemovedAttentionEntries(removed);
        }

        private void ApplyRemovedAttentionEntries(IList<AttentionNeededEntryModel> removed)
        {
            foreach (var entry in removed)
            {
                // A whole-bill entry clears all five header attention fields on the model and then
                // resets the selected reason.
                if (entry.IsWholeBill)
                {
                    Model.AttentionNeededReasonId = null;
                    Model.AttentionNeededReasonName = null;
                    Model.AttentionNeededReasonDescription = null;
                    Model.AttentionNeededCreatedDate = null;
                    Model.AttentionNeededUserName = null;
                    // The flag is raised only while SelectedAttentionNeededReason is set to null.
                    // The finally block lowers it even if that assignment throws.
                    _suppressAttentionNeededReasonAssign = true;
                    try
                    {
                        SelectedAttentionNeededReason = null;
                    }
                    finally
                    {
                        _suppressAttentionNeededReasonAssign = false;
                    }
                    RaisePropertyChanged(() => AttentionNeededReasonId, false, true);
                    RaisePropertyChanged(() => AttentionNeededReasonName, false, true);
                    RaisePropertyChanged(() => AttentionNeededReasonDescription, false, true);
                    RaisePropertyChanged(() => HasAttentionNeededReason, false, true);
                }
                else
                {
                    // A line entry is matched by EntityId to a line's model Id; entries whose line
                    // is no longer in the grid are skipped.
                    var lineItem = OrderItems.FirstOrDefault(x => x.Model?.Id == entry.EntityId);
                    if (lineItem != null)
                    {
                        lineItem.AttentionNeededReason = null;
                    }
                }
            }

            // The count refresh and the BillAttentionNeededChanged message are sent once, after
            // all removed entries are applied.
            RaisePropertyChanged(() => AttentionEntriesCount, false, true);
            Messenger.Send(EventMessageTypes.BillAttentionNeededChanged, Model);
        }

        private async void SetItemListCost()
        {
            try
            {
                Wait(true);

                if (OrderItems is not null)
                {
                    // Every selected line with an item takes the item's list cost for this vendor;
                    // lines without a returned cost keep theirs.
                    foreach (var item in OrderItems.Where(x => x.SelectedItem?.Id != null && x.Selected).ToList())
                    {
                        // One service call is awaited per line, in sequence. The query is copied
                        // with ToList first, so the loop walks that copy while costs are assigned.
                        var cost = (await _itemService.LoadListCost(new OMS.Models.Shared.Item.VendorItemsDto { VendorId = SelectedVendor?.Id, ItemIds = new List<long> { item.SelectedItem.Id.Value } })).FirstOrDefault()?.ItemCost;
                        if (cost != null) item.ItemCost = cost;
                    }
                }
            }
            finally
            {
                Wait(false);
            }
        }

        private async void SetItemLastCost()
        {
            try
            {
                Wait(true);

                if (OrderItems is not null)
                {
                    // Every selected line with an item takes the item's last cost for this vendor;
                    // lines without a returned cost keep theirs.
                    foreach (var item in OrderItems.Where(x => x.SelectedItem?.Id != null && x.Selected).ToList())
                    {
                        // Same per-line, sequential pattern as the list-cost refresh, but asking
                        // for the last cost instead.
                        var cost = (await _itemService.LoadLastCost(new OMS.Models.Shared.Item.VendorItemsDto { VendorId = SelectedVendor?.Id, ItemIds = new List<long> { item.SelectedItem.Id.Value } })).FirstOrDefault()?.ItemCost;
                        if (cost != null) item.ItemCost = cost;
                    }
                }
            }
            finally
            {
                Wait(false);
            }
        }

        private async Task BillActionsManagerPanelSaved()
        {
            // With no result under "ActionsManagerResult", the handler only clears the wait state
            // and returns.
            var actionManagerResult = ViewParams.Get<ActionModel>("ActionsManagerResult");
            if (actionManagerResult is null)
            {
                Wait(false);

                return;
            }

            Wait(true);

            var skipClose = false;

            // Any requested print or email output, or an explicit SkipClose, keeps the editor open
            // after saving.
            if (actionManagerResult.OutputAction != ActionsManagerNextActionOutput.None || actionManagerResult.SkipClose)
            {
                skipClose = true;
            }

            var saveSuccess = true;

            // Save and SaveAndSend differ only in the second argument passed to SaveInternal. Any
            // other NextAction skips saving and leaves saveSuccess true, so output and messaging
            // still run.
            if (actionManagerResult.NextAction == ActionsManagerNextAction.Save)
            {
                saveSuccess = await SaveInternal(null, false, true, actionManagerResult.Reason, actionManagerResult.DeleteLinkedFreightItems, skipClose: skipClose);
            }
            else if (actionManagerResult.NextAction == ActionsManagerNextAction.SaveAndSend)
            {
                saveSuccess = await SaveInternal(null, true, true, actionManagerResult.Reason, actionManagerResult.DeleteLinkedFreightItems, skipClose: skipClose);
            }

            // A failed save stops here: no print, email, BillEdited message or close.
            if (saveSuccess == false)
            {
                Wait(false);

                return;
            }

            // Print runs before email, and both can run. For example, NextAction Save with
            // OutputAction Print saves with skipClose set, prints, and leaves the window open.
            if (actionManagerResult.OutputAction == ActionsManagerNextActionOutput.Print)
            {
                await PrintReport(null);
            }

            if (actionManagerResult.OutputAction == ActionsManagerNextActionOutput.Email)
            {
                await EmailReport(null);
            }

            Messenger.Send(EventMessageTypes.BillEdited, Model);

            Wait(false);

            // Cancel starts a refresh without awaiting it, instead of closing. Otherwise the
            // owning window closes unless skipClose was set.
            if (actionManagerResult.NextAction == ActionsManagerNextAction.Cancel)
            {
                // refresh
                RefreshDataInternal(false).Forget();
            }
            else if (!skipClose)
            {
                _navigationExplorer.CloseOwnerByViewModel(this);
            }
        }

        /// <summary>
        /// The actions manager applies only to a saved, non-recurring bill that has pending line
        /// changes: deletions, quantity edits or new lines.
        /// </summary>
        private bool CanShowActionsManager()
        {
            if (!Model.Id.HasValue)
            {
                return false;
            }

            if (Model.RecurringTemplate)
            {
                return false;
            }

            if (DeletedItems.Any())
            {
                return true;
            }

            var otemp = OrderItems.Where(x => !x.IsEmptyItem).ToList();
            // Only lines with a recorded OriginalQty can count as a quantity change; lines without
            // one never do.
            if (otemp.Any(x =>
            {
                if (x.OriginalQty.HasValue)
                {
                    return x.OriginalQty != x.Qty;
                }
                return false;
            }))
            {
                return true;
            }

            // A non-empty line without an Id is new and still unsaved, which also counts as a
            // pending change.
            if (otemp.Where(x => !x.Id.HasValue).Count() > 0)
            {
                return true;
            }

            return false;
        }

        private bool CanBulkRoundUp()
        {
            // If OrderItems is null, oi is null, the comparison is false, and the command is
            // disabled.
            var oi = OrderItems?.Where(x => !x.IsEmptyItem && x.Selected).ToList();

            return UseCartons
                && oi?.Any() == true;
        }
	}
}
