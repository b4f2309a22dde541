/*
 * Applies the result of an actions-manager panel to the sale order being edited. It reads the
 * ActionModel list stored in ViewParams under "ActionsManagerResult" and updates the status and
 * edit flags of each matching line item or expense. It records the applied actions in Actions,
 * deletes the items gathered for removal, and then follows the NextAction of the first result:
 * close, save, refresh, create a draft PO, or recalculate locally. Items and expenses are handled
 * by two parallel methods that share Actions and IsChanged. CanDeleteItem and CanVoidItem decide
 * whether delete and void apply to the current selection, which is the checked rows or else the
 * single SelectedOrderItem.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Models.Shared;
using OMS.Models.Shared.Item.Item.Params;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.SaleOrder.SaleOrderAdditionalItemInfo.Expenses;

namespace OMS.ViewModels.SaleOrder.Edit
{
    /// <summary>
    /// SaleOrderViewModel class
    /// </summary>
    public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel, SaleOrderItemViewModel>, ICustomerPaymentBasedViewModel, ISaleOrderViewModel, ICanAttachFileViewModel, ICustomerHoldOrder, IContainsMarkerDetailedPanel, ISyncEntityViewModel, ICalculateOrderTotal, IDiscountableOrderModel, IInvoiceDetailedPanelParent, IAddFreightParentViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<SaleOrderModel>
    {
        /// <summary>
        /// Handles the saved result for order lines: it updates each targeted item, may set the
        /// group header too, deletes the queued items and then runs the requested next step.
        /// </summary>
        private async Task SaleOrderActionsManagerPanelSaved()
        {
            // A missing or empty result list returns early, so the order is not marked changed.
            var resultActions = ViewParams.Get<IEnumerable<ActionModel>>("ActionsManagerResult")?.ToList();
            if (resultActions == null || !resultActions.Any()) return;

            List<SaleOrderItemViewModel> itemsNeedToDelete;

            // Only an order that already has an Id is asked whether pick orders exist, so
            // HasPickOrders is current before the actions are applied.
            if (Id.HasValue)
            {
                var hasPickOrder = await _saleOrderService.SaleOrderHasPickOrders(Id.Value);
                HasPickOrders = hasPickOrder;
            }
            IsChanged = true;

            itemsNeedToDelete = new List<SaleOrderItemViewModel>();
            // Each action is tested against independent if blocks rather than an else chain. A
            // VoidOrderItem action therefore runs the close block and, when KeepItemInOrder is
            // false, is also queued for deletion.
            foreach (var action in resultActions.ToList())
            {
                var item = OrderItems.FirstOrDefault(x => x.Model.Id == action.ObjectId);

                //Close PO
                if (action.Action == ActionType.VoidOrderItem)
                {
                    Actions.Add(action);

                    // Closing resets Ordered to OriginalQty and locks quantity, rate, void and
                    // reject, but still allows the closed line to be deleted.
                    item.Ordered = item.OriginalQty;
                    item.CanVoidItem = false;
                    item.CanRejectItem = false;
                    item.CanChangeQty = false;
                    item.Status = SaleOrderItemStatus.Closed;
                    item.SubStatus = SaleOrderItemSubStatus.None;
                    item.CanDeleteItem = true;
                    item.CanChangeRate = false;

                    // AllocatedLots is cleared before InitLots so the lot list is rebuilt with no
                    // lots allocated.
                    item.Model.AllocatedLots = new List<string>();
                    item.InitLots();
                    // The group header is closed only once every sibling is Closed. For example,
                    // in a group of three sub items where two are already closed, closing the
                    // third also closes the header and recalculates its footer and header amounts.
                    if (item is SaleOrderGroupSubItemViewModel closedGroupItem && closedGroupItem.HeaderItem != null
                        && closedGroupItem.HeaderItem.GroupItems.All(x => x.Status == SaleOrderItemStatus.Closed))
                    {
                        closedGroupItem.HeaderItem.CanChangeQty = false;
                        closedGroupItem.HeaderItem.CanVoidItem = false;
                        closedGroupItem.HeaderItem.CanRejectItem = false;
                        closedGroupItem.HeaderItem.Status = SaleOrderItemStatus.Closed;
                        closedGroupItem.HeaderItem.UpdateFooterAndHeaderAmount();
                    }
                }

                //Close Sub PO
                if (action.Action == ActionType.CloseSubPurchaseOrder)
                {
                    Actions.Add(action);

                    item.Ordered = item.OriginalQty;
                    item.CanVoidItem = false;
                    item.CanRejectItem = false;
                    item.CanChangeQty = false;
                    item.Status = SaleOrderItemStatus.ClosedSub;
                    item.SubStatus = SaleOrderItemSubStatus.None;
                    item.CanDeleteItem = true;
                    item.CanChangeRate = false;
                    // Siblings are checked for ClosedSub, but the header itself is given the
                    // Closed status.
                    if (item is SaleOrderGroupSubItemViewModel closedSubGroupItem && closedSubGroupItem.HeaderItem != null
                        && closedSubGroupItem.HeaderItem.GroupItems.All(x => x.Status == SaleOrderItemStatus.ClosedSub))
                    {
                        closedSubGroupItem.HeaderItem.CanChangeQty = false;
                        closedSubGroupItem.HeaderItem.CanVoidItem = false;
                        closedSubGroupItem.HeaderItem.CanRejectItem = false;
                        closedSubGroupItem.HeaderItem.Status = SaleOrderItemStatus.Closed;
                        closedSubGroupItem.HeaderItem.UpdateFooterAndHeaderAmount();
                    }
                }

                //Ship item
                if (action.Action == ActionType.ShipItem)
                {
                    // A line with some shipped quantity stays voidable and is marked Shipped.
                    // Otherwise it is reverted to an unreserved, unprocessed, non-drop-ship state
                    // with no lots.
                    if (item.ShippedQty > 0)
                    {
                        item.CanVoidItem = true;
                        item.AllocationType = AllocationType.Shipped;
                        item.Status = SaleOrderItemStatus.Shipped;
                        item.SubStatus = SaleOrderItemSubStatus.Shipped;
                    }
                    else
                    {
                        item.CanVoidItem = false;
                        item.Model.IsProcessed = false;
                        item.AllocationType = AllocationType.NotReserve;
                        item.Model.IsDropShip = false;
                        item.Model.AllocatedLots = new List<string>();

                        // The status follows the item type: inventory or assembly gives
                        // InventoryImpact, and service or None gives a Service allocation with
                        // System status. A null type matches neither test, because null ==
                        // ItemType.None is false, so it falls to NotReserved.
                        var itemType = item.SelectedItemShortModel?.Type;
                        if (itemType?.IsInventoryOrAssembly() == true)
                        {
                            item.Status = SaleOrderItemStatus.InventoryImpact;
                        }
                        else if (itemType?.IsServiceType() == true || itemType == ItemType.None)
                        {
                            item.AllocationType = AllocationType.Service;
                            item.Status = SaleOrderItemStatus.System;
                        }
                        else
                        {
                            item.Status = SaleOrderItemStatus.NotReserved;
                        }
                        item.SubStatus = SaleOrderItemSubStatus.None;
                    }
                    // Both shipping outcomes then clear the negative-inventory sub status, lock
                    // CanChange and mark allocation as Manual, before lots, status and available
                    // quantity are recalculated.
                    item.Model.NegativeInventorySubStatus = NegativeInventorySubStatus.None;
                    item.CanChange = false;
                    item.NotReserveAllocationSubType = NotReserveAllocationSubType.Manual;
                    item.InitLots();
                    item.UpdateStatus(false);
                    item.UpdateAvailableQty(false);
                    Actions.Add(action);
                }

                //Select Purchase Items
                if (action.Action == ActionType.DeleteOrderItem)
                {
                    // Deletion is queued rather than done here, so OrderItems keeps every item
                    // while later actions are still being looked up.
                    Actions.Add(action);
                    itemsNeedToDelete.Add(item);
                }

                //Delete item
                if (action.Action == ActionType.VoidOrderItem && !action.KeepItemInOrder)
                {
                    // This action is not added to Actions again, because the void block above has
                    // already recorded it.
                    itemsNeedToDelete.Add(item);
                }

                //Edit Item
                if (action.Action == ActionType.EditItem)
                {
                    // Edits need no change to the item here; they are only recorded.
                    Actions.Add(action);
                }

            }
            // Queued items are deleted in a single awaited batch after all actions have been
            // applied.
            if (itemsNeedToDelete.Count > 0)
                await _saleOrderItemActionsManager.DeleteItem(this, itemsNeedToDelete, false);
            // Only the first action's NextAction is used. First() is safe here because the guard
            // above rules out an empty list.
            var nextAction = resultActions.First()?.NextAction;
            if (nextAction == ActionsManagerNextAction.Close)
            {
                _navigationExplorer.CloseOwnerByViewModel(ParentViewModel, null);
            }
            else if (nextAction == ActionsManagerNextAction.SaveSaleOrderAfterEdit)
            {
                // Save is started without being awaited, so this method returns before saving
                // finishes.
                Save(null).Forget();
            }
            else if (nextAction == ActionsManagerNextAction.SaveAndRefreshSaleOrderAfterEdit)
                SaveAndRefresh(null).Forget();
            else if (nextAction == ActionsManagerNextAction.CreateDraftPO)
            {
                //draftPO
                await SaveAndRefresh(null);

                // The draft purchase order is started only after the save and refresh have
                // completed, so it works from the saved order. Its own completion is not awaited.
                CreateDraftPurchaseOrder().Forget();
            }
            else if (nextAction is ActionsManagerNextAction.RefreshSaleOrderAfterEdit or ActionsManagerNextAction.Save or ActionsManagerNextAction.RefreshOrder or ActionsManagerNextAction.Void)
            {
                // These next actions reload the order from its source instead of recalculating it
                // locally.
                await RefreshData();
            }
            else
            {
                // Any other next action keeps the current data and recomputes selection, indexes,
                // units of measure, split availability, totals and line statuses.
                SelectionChanged();
                UpdateItemIndexes();
                UpdateUom();
                UpdateCanSplitItemsByAvailability();
                CalculateTotalAmount();
                UpdateSaleOrderItemStatuses();
                var items = OrderItems.Where(x => !x.IsEmptyItem).ToList();

                // The store can be changed only when the order has no route and no non-empty line
                // is processed or has pick orders.
                CanChangeStore = !Model.HasRoute && items.All(x => !x.IsProcessed) && items.All(x => !x.HasPickOrders);

                Messenger.Send(EventMessageTypes.FilesListForSaleOrderHasUploaded, Model.Id);
            }

        }
        /// <summary>
        /// This is the expense counterpart of the item handler. It has no group header handling,
        /// and only Close and the refreshing next actions have their own next-action branches; every
        /// other next action falls through to a local recalculation.
        /// </summary>
        private void SaleOrderActionsManagerPanelSavedExpenses()
        {
            // Same guard as for items: no result means no change and no IsChanged flag.
            var resultActions = ViewParams.Get<IEnumerable<ActionModel>>("ActionsManagerResult")?.ToList();
            if (resultActions == null || !resultActions.Any()) return;

            IsChanged = true;
            List<SaleOrderItemExpenseItemViewModel> itemsNeedToDelete = new();

            foreach (var action in resultActions.ToList())
            {
                // Expenses are matched by Model.Id against the action's ObjectId, in the same way
                // as order lines.
                var item = Expenses.FirstOrDefault(x => x.Model.Id == action.ObjectId);

                //Close PO
                if (action.Action == ActionType.VoidOrderItem)
                {
                    // Closing an expense changes fewer flags than closing an item. Quantity, rate
                    // and reject permissions are left as they are.
                    Actions.Add(action);

                    item.Ordered = item.OriginalQty;
                    item.CanVoidItem = false;
                    item.Status = SaleOrderItemStatus.Closed;
                    item.CanDeleteItem = true;
                }

                //Ship item
                if (action.Action == ActionType.ShipItem)
                {
                    // Unlike items, a shipped expense is always reverted to NotReserve, whatever
                    // quantity has already been shipped.
                    item.CanVoidItem = false;
                    item.Model.IsProcessed = false;
                    item.AllocationType = AllocationType.NotReserve;

                    item.UpdateStatus();
                    item.UpdateAvailableQty(false);

                    Actions.Add(action);
                }

                //Select Purchase Items
                if (action.Action == ActionType.DeleteOrderItem)
                {
                    Actions.Add(action);
                    itemsNeedToDelete.Add(item);
                }

                // Delete item
                if (action.Action == ActionType.VoidOrderItem && !action.KeepItemInOrder)
                {
                    itemsNeedToDelete.Add(item);
                }
            }

            if (itemsNeedToDelete.Count > 0)
                _saleOrderItemActionsManager.DeleteExpense(this, itemsNeedToDelete);

            var nextAction = resultActions.First()?.NextAction;

            if (nextAction == ActionsManagerNextAction.Close)
            {
                _navigationExplorer.CloseOwnerByViewModel(ParentViewModel, null);
            }
            else if (nextAction is ActionsManagerNextAction.RefreshSaleOrderAfterEdit or ActionsManagerNextAction.Save or ActionsManagerNextAction.RefreshOrder or ActionsManagerNextAction.Void)
            {
                // The refresh is started without being awaited, because this method cannot await.
                RefreshData().Forget();
            }
            else
            {
                SelectionChanged();
                UpdateItemIndexes();
                UpdateUom();
                UpdateCanSplitItemsByAvailability();
                CalculateTotalAmount();

                Messenger.Send(EventMessageTypes.FilesListForSaleOrderHasUploaded, Model.Id);
            }
        }

        #region Delete
        /// <summary>
        /// Delete is allowed only when every targeted item allows it and each one is either a group
        /// sub item or has an editable quantity.
        /// </summary>
        private bool CanDeleteItem()
        {
            if (OrderItems == null || OrderItems.Count == 0 || OrderItemsView == null)
            {
                return false;
            }

            // Checked rows are read from OrderItemsView. When none are checked, the focused
            // SelectedOrderItem becomes the single target.
            List<SaleOrderItemViewModel> items = OrderItemsView.Cast<SaleOrderItemViewModel>().Where(x => x.Selected)
                .ToList();
            if (items.Count == 0 && SelectedOrderItem != null)
            {
                items.Add(SelectedOrderItem);
            }

            if (items.Count > 0)
            {
                return items.All(x => x.CanDeleteItem && (x is SaleOrderGroupSubItemViewModel || x.CanEditQty));
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Void is allowed when at least one remaining target can be voided and has an editable
        /// quantity.
        /// </summary>
        private bool CanVoidItem()
        {
            if (OrderItems == null || OrderItems.Count == 0 || OrderItemsView == null)
            {
                return false;
            }

            // OfType skips rows of any other type instead of failing on them.
            var items = OrderItemsView.OfType<SaleOrderItemViewModel>().Where(x => x.Selected).ToList();
            if (items.Count == 0 && SelectedOrderItem != null)
            {
                items.Add(SelectedOrderItem);
            }

            var itemsNoAssemblyChild = new List<SaleOrderItemViewModel>();

            // An assembly child whose header is also selected is dropped from the check, so the
            // header decides for the whole group.
            foreach (var assemblyItemSub in items.Where(x => x.IsAssemblyItemChild && x is SaleOrderGroupSubItemViewModel))
            {
                var groupItem = (SaleOrderGroupSubItemViewModel)assemblyItemSub;
                if (items.Contains(groupItem.HeaderItem))
                {
                    itemsNoAssemblyChild.Add(assemblyItemSub);
                }
            }

            if (itemsNoAssemblyChild.Any())
                items = items.Except(itemsNoAssemblyChild).ToList();

            if (items.Count > 0)
            {
                // This uses Any, whereas delete uses All. For example, with two selected lines
                // where only one is voidable and editable, void is still allowed.
                return items.Any(x => x.CanVoidItem && x.CanEditQty);
            }

            return false;
        }
    }
}
