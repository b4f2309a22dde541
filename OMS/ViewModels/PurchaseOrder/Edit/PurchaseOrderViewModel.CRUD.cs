/*
 * Handles deleting and voiding purchase order lines, checks which lines can be deleted or voided,
 * and turns changed line quantities into pending actions. Each command takes the rows checked in
 * OrderItemsView, or the focused SelectedOrderItem when none are checked, then drops the rows its
 * status rules exclude. Lines with no saved id, or that Actions already marks for removal, leave
 * OrderItems at once. Saved lines instead become PurchaseOrderActionManagerInputModel entries
 * shown together in ActionsManagerPanel, and nothing changes for them until the panel raises Saved
 * and ApplyActionsManagerResult runs. CheckResolveChangedQty works the same way, returning false
 * whenever it has opened the panel.
 */
using DevExpress.Xpf.Core;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Extensions;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.PurchaseOrder;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using ActionsManagerEnums = OMS.Shared.Common.Enums.ActionsManager;

namespace OMS.ViewModels.PurchaseOrder.Edit
{
    using Dictionary = OMS.Resources.Dictionary;
    public partial class PurchaseOrderViewModel
    {
        /// <summary>
        /// When orderItems is null the checked grid rows are used. After the removals, focus moves
        /// to the row just above the first line handled, and totals, counts, row numbers and action
        /// states are recomputed.
        /// </summary>
        private void DeleteOrderItemInternal(IList<PurchaseOrderItemViewModel> orderItems = null)
        {

            // Rows are read through OrderItemsView, so only rows the view exposes can be picked up
            // by their Selected flag.
            IList<PurchaseOrderItemViewModel> items = orderItems ?? OrderItemsView.OfType<PurchaseOrderItemViewModel>()
                .Where(x => x.Selected && !x.IsEmptyItem).ToList();
            // The focused row stands in only when nothing is checked, so a lone focused row can
            // still be deleted without ticking it.
            if (items.Count == 0 && SelectedOrderItem != null && !SelectedOrderItem.IsEmptyItem)
            {
                items.Add(SelectedOrderItem);
            }

            // Group header and footer rows, and lines already partly or fully processed by the
            // supplier or receiving, are silently left out rather than blocking the whole delete.
            items = items.Where(x =>
                                    x is not PurchaseOrderGroupFooterItemViewModel
                                    && x is not PurchaseOrderGroupItemViewModel
                                    && x.PurchaseOrderItemStatus != PurchaseOrderItemStatus.Partial
                                    && x.PurchaseOrderItemStatus != PurchaseOrderItemStatus.ChangeDate
                                    && x.PurchaseOrderItemStatus != PurchaseOrderItemStatus.BackOrder
                                    && x.PurchaseOrderItemStatus != PurchaseOrderItemStatus.Closed
                                    && x.PurchaseOrderItemStatus != PurchaseOrderItemStatus.ReceivedWithDiscrepancy
                                    && x.PurchaseOrderItemStatus != PurchaseOrderItemStatus.PostponedUntilFutureDate).ToList();

            var purchaseOrderActionManagerInputModels = new List<PurchaseOrderActionManagerInputModel>();

            // Focus target is one row above the first line being handled, measured in OrderItems
            // before anything is removed. For example, a first line at index 5 gives 4, and a
            // first line at index 0 gives -1, which is raised to 0 further down.
            var focusedItemNextIndex = items.FirstOrDefault() != null
                                           ? OrderItems.IndexOf(items.FirstOrDefault()) - 1
                                           : 0;

            foreach (var selectedItem in items)
            {
                // True when the line is saved and Actions already holds either a DeleteDraftItem
                // action for it or a VoidOrderItem action that does not keep it in the order. Such
                // a line can leave the grid now without another trip through the panel.
                var isAllowWithActions = Actions?.Count > 0
                                         && selectedItem.Model.Id.HasValue
                                         && ((Actions.Count(x => x.Action == ActionsManagerEnums.ActionType.DeleteDraftItem && x.ObjectId == selectedItem.Model.Id) > 0)
                                            || (Actions.Count(x => x.Action == ActionsManagerEnums.ActionType.VoidOrderItem && x.ObjectId == selectedItem.Model.Id && !x.KeepItemInOrder)) > 0);

                // Lines of a canceled order that are new or unsaved are removed straight away, and
                // so are lines already cleared by a recorded action. The continue at the end of
                // this block keeps them out of the action-manager path.
                if (((IsNew || !selectedItem.Model.Id.HasValue) && PurchaseOrderStatus == PurchaseOrderStatus.Canceled) || isAllowWithActions)
                {
                    if (selectedItem is PurchaseOrderGroupItemViewModel groupItemViewModel)
                    {
                        // A header row brings its sub-items and its footer along, so the whole
                        // group leaves OrderItems in a single RemoveRange.
                        var footerItem = groupItemViewModel.FooterItem;
                        var itemsToDelete = groupItemViewModel.GroupItems.Cast<PurchaseOrderItemViewModel>().ToList();
                        itemsToDelete.Add(selectedItem);
                        itemsToDelete.Add(footerItem);
                        OrderItems.RemoveRange(itemsToDelete);
                    }
                    else if (selectedItem is PurchaseOrderGroupSubItemViewModel groupSubItem)
                    {
                        var groupItems = groupSubItem.HeaderItem.GroupItems;
                        var headerItem = groupSubItem.HeaderItem;
                        //Видаляємо цілу групу
                        if (groupItems.Count == 1)
                        {
                            // When the sub-item is the last one in its group, the header goes too.
                            // The footer is added only when the sub-item is not an assembly child.
                            var itemsToDelete = new List<PurchaseOrderItemViewModel> { headerItem, selectedItem };
                            if (selectedItem.IsAssemblyItemChild == false)
                            {
                                itemsToDelete.Add(headerItem.FooterItem);
                            }

                            OrderItems.RemoveRange(itemsToDelete);
                        }
                        else
                        {
                            // With other sub-items left, only this row goes. The header's
                            // GroupItems is trimmed and its quantity and amount are recomputed, so
                            // the group rows stay consistent with what remains.
                            OrderItems.Remove(selectedItem);
                            headerItem.GroupItems.Remove(groupSubItem);
                            headerItem.UpdateGroupItemsQty();
                            headerItem.UpdateGroupAmount();
                        }
                    }
                    else
                    {
                        OrderItems.Remove(selectedItem);
                        UpdateTotal();
                        UpdateCounts();
                    }

                    continue;
                }

                // A saved line is not removed here. It becomes a DeleteDraftItem request, and the
                // panel's result decides what happens to it.
                if (selectedItem.Model.Id.HasValue)
                {
                    var actionManagerNewInputModel = new PurchaseOrderActionManagerInputModel
                    {
                        PurchaseOrderId = Model.Id,
                        PurchaseOrderStatus = PurchaseOrderStatus,
                        PurchaseOrderItemId = selectedItem.Model.Id,
                        PurchaseOrderItemStatus = selectedItem.PurchaseOrderItemStatus,
                        ItemName = selectedItem.SelectedItem?.Name,
                        Description = selectedItem.Descriptions?.Where(x => x.ShowAsDefault).FirstOrDefault()?.Text,
                        Action = ActionsManagerEnums.ActionType.DeleteDraftItem,
                        ActionDisplayName = string.Format(Dictionary.t_deletePOItemActionManagerTitle, selectedItem.SelectedItem?.Name),
                        DropShip = IsDropShip
                    };
                    purchaseOrderActionManagerInputModels.Add(actionManagerNewInputModel);
                }
                else
                {
                    // An unsaved line of an order that is not canceled has nothing to undo on the
                    // server, so it is dropped directly.
                    OrderItems.Remove(selectedItem);
                    UpdateTotal();
                    UpdateCounts();
                }
            }

            if (purchaseOrderActionManagerInputModels.Count > 0)
            {
                // Every delete request gathered in the loop is shown in one panel rather than one
                // panel per line.
                ActionsManagerPanel.Show(purchaseOrderActionManagerInputModels);
            }

            // The order is flagged as changed even when every line only went to the panel.
            IsChanged = true;

            // The index is kept within the grid as it is after the removals.
            focusedItemNextIndex = Math.Min(focusedItemNextIndex, OrderItems.Count - 1);

            // Only -1 reaches this point, the case where the first handled line was at index 0,
            // and it becomes 0 so the first remaining row is focused.
            if (focusedItemNextIndex == -1)
            {
                focusedItemNextIndex++;
            }

            SelectedOrderItem = OrderItems[focusedItemNextIndex];
            UpdateRowNumbers();
            // Action states, totals, counts, the HasUom binding and the visible columns are
            // refreshed because the rows they depend on may have changed.
            UpdateActionsStatuses();
            UpdateTotal();
            UpdateCounts();
            RaisePropertyChanged(nameof(HasUom));
            ColumnSelector.Refresh();
        }

        /// <summary>
        /// The delete command always works on the current grid selection, since it passes no
        /// explicit list.
        /// </summary>
        private void DeleteOrderItem()
            => DeleteOrderItemInternal();

        private void VoidOrderItem()
        {
            // Same selection rule as delete: checked rows first, then the focused row as a
            // fallback.
            var items = OrderItemsView.OfType<PurchaseOrderItemViewModel>()
                .Where(x => x.Selected && !x.IsEmptyItem).ToList();

            if (items.Count == 0 && SelectedOrderItem != null && !SelectedOrderItem.IsEmptyItem)
            {
                items.Add(SelectedOrderItem);
            }

            // Group header and footer rows are dropped, along with lines already voided, closed or
            // received with discrepancy. Partial or back-ordered lines stay eligible, unlike in
            // delete.
            items = items.Where(x =>
                            x is not PurchaseOrderGroupFooterItemViewModel
                            && x is not PurchaseOrderGroupItemViewModel
                            && x.PurchaseOrderItemStatus != PurchaseOrderItemStatus.Void
                            && x.PurchaseOrderItemStatus != PurchaseOrderItemStatus.Closed
                            && x.PurchaseOrderItemStatus != PurchaseOrderItemStatus.ReceivedWithDiscrepancy).ToList();

            VoidOrderItems(items);
        }

        /// <summary>
        /// Saved lines go to the actions manager as one Void action each, shown together in one
        /// panel; its result is applied when the panel saves. Unsaved lines have nothing to void.
        /// </summary>
        private void VoidOrderItems(IList<PurchaseOrderItemViewModel> items)
        {
            var inputModels = items
                .Where(x => x.Model.Id.HasValue)
                .Select(x => new PurchaseOrderActionManagerInputModel
                {
                    PurchaseOrderId = Model.Id,
                    PurchaseOrderStatus = PurchaseOrderStatus,
                    PurchaseOrderItemId = x.Model.Id,
                    PurchaseOrderItemStatus = x.PurchaseOrderItemStatus,
                    ItemName = x.SelectedItem?.Name,
                    Description = x.Descriptions?.Where(d => d.ShowAsDefault).FirstOrDefault()?.Text,
                    Action = ActionsManagerEnums.ActionType.VoidOrderItem,
                    ActionDisplayName = string.Format(Dictionary.t_voidPOItemActionManagerTitle, x.SelectedItem?.Name),
                    DropShip = IsDropShip
                })
                .ToList();

            // The panel opens only when at least one saved line remains to void.
            if (inputModels.Count > 0)
            {
                ActionsManagerPanel.Show(inputModels);
            }
        }

        /// <summary>
        /// Unlike DeleteOrderItemInternal, which filters excluded rows out, this returns false as
        /// soon as any one selected row has a blocked type or status. One received line in a
        /// multi-selection therefore disables Delete.
        /// </summary>
        private bool CanDeleteItem()
        {
            if (OrderItems == null || OrderItems.Count == 0 || OrderItemsView == null || !CanDeleteItems)
            {
                return false;
            }

            var items = OrderItemsView.OfType<PurchaseOrderItemViewModel>()
                .Where(x => x.Selected && !x.IsEmptyItem).ToList();
            if (items.Count == 0 && SelectedOrderItem != null && !SelectedOrderItem.IsEmptyItem)
            {
                items.Add(SelectedOrderItem);
            }

            if (items.Count == 0)
            {
                return false;
            }

            return items.All(x =>
                             x is not PurchaseOrderGroupFooterItemViewModel
                             && x is not PurchaseOrderGroupItemViewModel
                             && x.PurchaseOrderItemStatus != PurchaseOrderItemStatus.Partial
                             && x.PurchaseOrderItemStatus != PurchaseOrderItemStatus.ChangeDate
                             && x.PurchaseOrderItemStatus != PurchaseOrderItemStatus.Closed
                             && x.PurchaseOrderItemStatus != PurchaseOrderItemStatus.BackOrder
                             && x.PurchaseOrderItemStatus != PurchaseOrderItemStatus.ReceivedWithDiscrepancy
                             && x.PurchaseOrderItemStatus != PurchaseOrderItemStatus.PostponedUntilFutureDate);
        }

        /// <summary>
        /// Also false while the order is on hold. Only line statuses are checked here; group header
        /// and footer rows are dropped later by VoidOrderItem.
        /// </summary>
        private bool CanVoidItem()
        {
            if (OrderItems == null || OrderItems.Count == 0 || OrderItemsView == null || !CanVoidItems || IsOnHold)
            {
                return false;
            }

            var items = OrderItemsView.OfType<PurchaseOrderItemViewModel>()
                .Where(x => x.Selected && !x.IsEmptyItem).ToList();
            if (items.Count == 0 && SelectedOrderItem != null && !SelectedOrderItem.IsEmptyItem)
            {
                items.Add(SelectedOrderItem);
            }

            if (items.Count == 0)
            {
                return false;
            }

            return items.All(x =>
                             x.PurchaseOrderItemStatus != PurchaseOrderItemStatus.Void
                             && x.PurchaseOrderItemStatus != PurchaseOrderItemStatus.Closed
                             && x.PurchaseOrderItemStatus != PurchaseOrderItemStatus.ReceivedWithDiscrepancy);
        }

        /// <summary>
        /// Picks saved lines that are not canceled or void and whose Qty differs from OriginalQty.
        /// It also picks lines where a reported AvailableQty differs from OriginalQty, the line is
        /// acknowledged and NewPoRequestsQty is below Qty. Each picked line gets an increase or
        /// decrease request carrying nextAction.
        /// </summary>
        private bool CheckResolveChangedQty(ActionsManagerEnums.ActionsManagerNextAction nextAction)
        {
            var orderItems = OrderItems.Where(x => !x.IsEmptyItem
                                                   && x.Id.HasValue
                                                   && (x.Qty != x.OriginalQty
                                                       || (x.AvailableQty != x.OriginalQty
                                                           && x.AvailableQty != null
                                                           && !x.NotAcknowledgement
                                                           && x.NewPoRequestsQty < x.Qty))
                                                   && x.PurchaseOrderItemStatus != PurchaseOrderItemStatus.Canceled
                                                   && x.PurchaseOrderItemStatus != PurchaseOrderItemStatus.Void).ToList();
            var poActionManagerInputModels = new List<PurchaseOrderActionManagerInputModel>();
            foreach (var item in orderItems)
            {
                var purchaseOrderActionManagerInputModel = new PurchaseOrderActionManagerInputModel()
                {
                    PurchaseOrderId = Model.Id,
                    PurchaseOrderStatus = PurchaseOrderStatus,
                    PurchaseOrderItemId = item.Id,
                    PurchaseOrderItemStatus = item.PurchaseOrderItemStatus,
                    OriginalQty = item.OriginalQty,
                    Warehouse = SelectedWarehouse,
                    UnitOfMeasure = item.SelectedUnitOfMeasure,
                    ItemName = item.SelectedItem?.Name,
                    Description = item.Descriptions?.Where(x => x.ShowAsDefault).FirstOrDefault()?.Text,
                    Qty = item.Qty,
                    NextAction = nextAction,
                    DropShip = IsDropShip
                };

                // Direction comes from comparing OriginalQty with Qty. OriginalQty 10 and Qty 7
                // gives DecreaseQty, and 10 against 12 gives IncreaseQty. Equal values, which can
                // occur when the AvailableQty condition selected the line, also give IncreaseQty,
                // as does a null OriginalQty, because the lifted comparison is then false.
                if (item.OriginalQty > item.Qty)
                {
                    purchaseOrderActionManagerInputModel.Action = ActionsManagerEnums.ActionType.DecreaseQty;
                    purchaseOrderActionManagerInputModel.ActionDisplayName =
                        string.Format(Dictionary.t_decreasePOItemQtyActionManagerTitle, item.SelectedItem?.Name);
                }
                else
                {
                    purchaseOrderActionManagerInputModel.Action = ActionsManagerEnums.ActionType.IncreaseQty;
                    purchaseOrderActionManagerInputModel.ActionDisplayName =
                        string.Format(Dictionary.t_increasePOItemQtyActionManagerTitle, item.SelectedItem?.Name);
                }
                // Assembly items skip the panel and are written straight into Actions, with
                // OriginalQty falling back to the current Qty when unset.
                if (item.SelectedItem?.Type == ItemType.AssemblyItem)
                {
                    var actionModel = new ActionModel()
                    {
                        Action = purchaseOrderActionManagerInputModel.Action,
                        ObjectId = item.Id.Value,
                        OriginalQty = item.OriginalQty ?? item.Qty.Value,
                        NewQty = item.Qty.Value,
                        Reason = "Change group qty"
                    };
                    Actions.Add(actionModel);
                    continue;
                }

                poActionManagerInputModels.Add(purchaseOrderActionManagerInputModel);
            }

            // False means the panel is open and the caller's next step waits for its result. True
            // means no line needs the panel, even if assembly changes were added to Actions.
            if (poActionManagerInputModels.Count > 0)
            {
                ActionsManagerPanel.Show(poActionManagerInputModels);
                return false;
            }

            return true;
        }

        /// <summary>
        /// ApplyActionsManagerResult runs asynchronously and Forget discards its task, so this
        /// handler returns before the result has been applied.
        /// </summary>
        private void ActionsManagerPanel_Saved(object sender, EventArgs e) => ApplyActionsManagerResult().Forget();

        #region BulkAdd

        /// <summary>
        /// True when at least one checked, non-empty row has a typed NewItemName but no ItemId yet.
        /// These are lines that name an item not yet created.
        /// </summary>
        private bool CanBulkCreate()
        {
            if (OrderItems == null)
            {
                return false;
            }

            return OrderItems.Any(x =>
                                      x.Selected
                                      && x.Model.ItemId == null
                                      && !string.IsNullOrEmpty(x.NewItemName)
                                      && !x.IsEmptyItem);
        }

        #endregion
    }
}
