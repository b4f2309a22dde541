/*
 * Applies the result of an actions manager step to the open purchase order. It reads the returned
 * actions from the view parameters and, for each action, voids, removes or requantifies the
 * matching order item, recording the handled action in Actions. It then recomputes group amounts
 * and runs the follow-up named by the first action. Item changes are made before any save,
 * convert, receipt or split, so those steps see the updated items.
 */
using OMS.Domain.Models.PurchaseOrders;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Vendor.DetailedPanels.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ActionModel = OMS.Models.Shared.ActionModel;

namespace OMS.ViewModels.PurchaseOrder.Edit
{
    public partial class PurchaseOrderViewModel: OMS.ViewModels.Core.Base.Order.BaseOrderWithCustomDataViewModel<PurchaseOrderModel, PurchaseOrderItemShortModel, PurchaseOrderItemViewModel>, IAddVendorItemsViewModel
    {
        #region Methods

        private async Task ApplyActionsManagerResult()
        {
            // The result is taken from the "ActionsManagerResult" view parameter; when it holds no
            // actions the method returns without touching any item or state.
            var actionsResult = this.ViewParams.Get<IEnumerable<ActionModel>>("ActionsManagerResult");
            // An array result is reused as is, so the sequence is enumerated only once; the Length
            // check and the First call below both use this materialized copy.
            var actions = actionsResult as ActionModel[] ?? actionsResult.ToArray();
            if (actions.Length == 0)
            {
                return;
            }

            foreach (var action in actions.ToList())
            {
                // Actions whose ObjectId matches no item's Model.Id are skipped, including items
                // already removed by an earlier action in the same list.
                var item = this.OrderItems.FirstOrDefault(x => x.Model.Id == action.ObjectId);
                if (item == null)
                {
                    continue;
                }

                if (action.Action == ActionType.VoidOrderItem)
                {
                    this.Actions.Add(action);
                    // Voiding puts the quantity back to the original, locks it against editing and
                    // marks the item canceled.
                    item.Qty = item.OriginalQty;
                    item.CanChangeQty = false;
                    item.PurchaseOrderItemStatus = PurchaseOrderItemStatus.Canceled;
                    if (item is PurchaseOrderGroupSubItemViewModel subItem)
                    {
                        // The group header is canceled only when every sub item sharing its
                        // GroupId is canceled. For example, if a group has three sub items and two
                        // are already canceled, voiding the third cancels the group, while any one
                        // active sub item keeps it editable.
                        var groupItem = this.OrderItems.SingleOrDefault(x => x.Id == subItem.GroupId);
                        if (groupItem != null
                            && this.OrderItems
                                .Where(x => x is PurchaseOrderGroupSubItemViewModel groupSubItem && groupSubItem.GroupId == subItem.GroupId)
                                .ToList()
                                .All(x => x.PurchaseOrderItemStatus == PurchaseOrderItemStatus.Canceled))
                        {
                            groupItem.CanChangeQty = false;
                            groupItem.PurchaseOrderItemStatus = PurchaseOrderItemStatus.Canceled;
                        }
                    }
                    this.IsChanged = true;
                }

                if (action.Action == ActionType.DeleteDraftItem)
                {
                    this.Actions.Add(action);
                    this.DeleteOrderItemInternal(new List<PurchaseOrderItemViewModel> { item });
                }

                // A VoidOrderItem without KeepItemInOrder goes through the void branch above and then
                // this one, so the action is added to Actions twice and the item is also removed.
                if (action.Action == ActionType.VoidOrderItem && !action.KeepItemInOrder)
                {
                    this.Actions.Add(action);
                    this.DeleteOrderItemInternal(new List<PurchaseOrderItemViewModel> { item });
                }

                if (action.Action == ActionType.ChangeQty || action.Action == ActionType.Acknowledge)
                {
                    // This lookup always succeeds, because the item was found above and neither
                    // delete branch runs for these action types.
                    var changedItem = this.OrderItems.First(x => x.Model.Id == action.ObjectId);
                    // A quantity edited by the user wins. Otherwise an acknowledged available
                    // quantity is adopted: with OriginalQty 10, Qty 10 and AvailableQty 8, NewQty
                    // becomes 8, OriginalQty stays 10 and Qty becomes 8. A null OriginalQty is
                    // reported as the new quantity.
                    if (changedItem.OriginalQty != changedItem.Qty)
                    {
                        action.NewQty = changedItem.Qty.Value;
                        action.OriginalQty = changedItem.OriginalQty ?? changedItem.Qty.Value;
                    }
                    else if (changedItem.AvailableQty.HasValue
                             && changedItem.OriginalQty != changedItem.AvailableQty
                             && !changedItem.NotAcknowledgement)
                    {
                        action.NewQty = changedItem.AvailableQty.Value;
                        action.OriginalQty = changedItem.OriginalQty ?? changedItem.AvailableQty.Value;
                        changedItem.Qty = changedItem.AvailableQty;
                    }
                    // Original, available and current quantities now all equal the applied Qty, so
                    // a later pass finds no pending difference for this item.
                    changedItem.OriginalQty = changedItem.AvailableQty = changedItem.Qty;
                    this.Actions.Add(action);
                }
            }

            // Group totals are recomputed only after every action has been applied, so the sums
            // reflect canceled, removed and changed sub items.
            foreach (var groupItem in this.OrderItems.Where(x => x is PurchaseOrderGroupItemViewModel).ToList())
            {
                (groupItem as PurchaseOrderGroupItemViewModel)?.UpdateGroupAmount();
            }

            // Only the first action's NextAction chooses the follow-up. The earlier length check
            // guarantees that First finds an element.
            var nextAction = actions.First()?.NextAction;
            if (nextAction == ActionsManagerNextAction.CloseWindow)
            {
                this._navigationExplorer.CloseOwnerByViewModel(this, null);
            }
            if (nextAction == ActionsManagerNextAction.Refresh || nextAction == ActionsManagerNextAction.Reload)
            {
                // The refresh is awaited so that the status and total updates below run on the
                // reloaded data.
                await this.RefreshData();
            }
            // The save, convert, receipt and split paths return early, so the status, total and
            // PurchaseOrderChanged updates below are skipped for them. CloseWindow and Refresh still
            // fall through to those updates.
            if (nextAction == ActionsManagerNextAction.Save)
            {
                // Save and SaveAndSend differ only in whether the second or the third flag is set;
                // both pass Save as the next action.
                await this.SaveInternal(false, true, false, ActionsManagerNextAction.Save, false);
                return;
            }
            if (nextAction == ActionsManagerNextAction.SaveAndSend)
            {
                await this.SaveInternal(false, false, true, ActionsManagerNextAction.Save, false);
                return;
            }
            if (nextAction == ActionsManagerNextAction.CreateSaleOrder)
            {
                await this.CreateSaleOrder(null);
                return;
            }
            if (nextAction == ActionsManagerNextAction.Receipt)
            {
                await this.SaveAndReceipt(null);
                return;
            }
            if (nextAction == ActionsManagerNextAction.DropShipReceipt)
            {
                await this.SaveAndDropShipReceipt(null);
                return;
            }
            if (nextAction == ActionsManagerNextAction.Split)
            {
                this.Split();
                return;
            }

            this.UpdateActionsStatuses();
            this.UpdateTotal();
            this.Messenger.Send<long?>(EventMessageTypes.PurchaseOrderChanged, this.Model.Id);
        }

        #endregion
    }
}
