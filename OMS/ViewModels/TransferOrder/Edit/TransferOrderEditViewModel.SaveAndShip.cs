/*
 * Saves the transfer order, optionally shipping or receiving it, in stages that can stop and hand
 * control to another panel. Quantity changes become either pending actions in _actions or inputs
 * for the actions manager panel. After that come the open transfer request check and the pallet
 * save, then UpdateProcessed and navigation. _actions persists across calls, so a retried save
 * reuses entries recorded on an earlier attempt. Early exits after Wait() clear the busy state
 * with Wait(false) before returning false.
 */
using OMS.Domain.Models.ActionsManager.TransferOrder;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Domain.Models.TransferOrder;
using OMS.Models.Shared;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Pallet;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.TransferOrder;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Order;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.ViewModels.Core.Base.Interfaces.Order;

namespace OMS.ViewModels.TransferOrder.Edit;
using Dictionary = OMS.Resources.Dictionary;

public partial class TransferOrderEditViewModel
    : BaseOrderViewModel<TransferOrderModel, TransferOrderItemModel, TransferOrderItemViewModel>,
      IContainsMarkerDetailedPanel,
      IHandleEscOrder,
      IAskAndQuickSaveViewModel<TransferOrderModel>,
      IQuickSaveOrderViewModel
{
    /// <summary>
    /// Returns true only when the order was saved and its window closed; false means validation
    /// failed or another panel or the pallet step stopped the save.
    /// </summary>
    private async Task<bool> SaveAsync(bool ship, bool receive, bool ignoreRequests, BaseChildControl window)
    {
        if (!ValidateCanSave())
        {
            return false;
        }

        Wait();

        var nextAction = ActionsManagerNextAction.CloseOrder;
        if (ship)
        {
            nextAction = ActionsManagerNextAction.Ship;
        }

        // Receive takes precedence: with ship and receive both true, nextAction ends up Receive.
        if (receive)
        {
            nextAction = ActionsManagerNextAction.Receive;
        }

        // A row counts as changed only if it is not the empty row, has an original quantity and
        // now differs, e.g. OriginalQty 10, Qty 7.
        var changedItem = OrderItems.Where(x => !x.IsEmptyItem && x.OriginalQty != null && x.OriginalQty != x.Qty)
           .ToList();
        if (changedItem.Count > 0)
        {
            var actionsToCheck = new List<TransferOrderActionManagerInputModel>();
            foreach (var item in changedItem)
            {
                // A row without a model Id cannot be matched to an action and is skipped.
                if (item.OriginalQty == null || item.Model.Id == null)
                {
                    continue;
                }

                // One pending action per order item: a row already recorded in _actions is not added
                // again on a later save attempt; an unprocessed row's action takes its current quantity.
                var addedAction = _actions.FirstOrDefault(x => x.ObjectId == item.Model.Id);
                if (addedAction != null)
                {
                    if (!item.IsProcessed)
                    {
                        addedAction.Action = item.OriginalQty > item.Qty ? ActionType.DecreaseQty : ActionType.IncreaseQty;
                        addedAction.NewQty = item.Qty.GetValueOrDefault();
                    }

                    continue;
                }

                // Unprocessed rows are queued in _actions and sent with the save. Processed rows
                // instead become requests that the actions manager panel must handle first.
                if (!item.IsProcessed)
                {
                    _actions.Add(new ActionModel
                    {
                        ObjectId = item.Model.Id!.Value,
                        Action = item.OriginalQty > item.Qty
                            ? ActionType.DecreaseQty
                            : ActionType.IncreaseQty,
                        NewQty = item.Qty.GetValueOrDefault(),
                        OriginalQty = item.OriginalQty.GetValueOrDefault()
                    });
                }
                else
                {
                    // Equal quantities were filtered out above, so the else branch is always an
                    // increase, e.g. OriginalQty 5, Qty 8.
                    if (item.OriginalQty > item.Qty)
                    {
                        actionsToCheck.Add(new TransferOrderActionManagerInputModel
                        {
                            TransferOrderId = Model.Id,
                            TransferOrderItemId = item.Model.Id,
                            Action = ActionType.DecreaseQty,
                            OriginalQty = item.OriginalQty,
                            Qty = item.Qty,
                            ActionDisplayName = string.Format(
                                Dictionary.t_decreaseOrderItemQtyActionManagerTitle,
                                item.SelectedItem?.Name),
                            NextAction = nextAction
                        });
                    }
                    else
                    {
                        actionsToCheck.Add(new TransferOrderActionManagerInputModel
                        {
                            TransferOrderId = Model.Id,
                            TransferOrderItemId = item.Model.Id,
                            Action = ActionType.IncreaseQty,
                            OriginalQty = item.OriginalQty,
                            Qty = item.Qty,
                            ActionDisplayName = string.Format(
                                Dictionary.t_increaseOrderItemQtyActionManagerTitle,
                                item.SelectedItem?.Name),
                            NextAction = nextAction
                        });
                    }
                }
            }

            // Any processed change stops the save and opens the actions manager panel. Entries
            // added to _actions in this pass stay for the next attempt.
            if (actionsToCheck.Count > 0)
            {
                Wait(false);
                TransferOrderActionsManagerPanelViewModel.Show(actionsToCheck);
                return false;
            }
        }

        // Model.Items is rebuilt from the non-empty rows before the request check and the save, so
        // neither sees the empty row.
        Model.Items = OrderItems
           .Where(x => !x.IsEmptyItem)
           .Select(x => x.Model)
           .ToList();

        var useTransferRequest = await _companySettingsProvider.Get();
        List<long>? itemsWithOpenRequests = null;
        // Company settings decide whether open transfer requests are checked; ignoreRequests lets
        // the caller skip the check.
        if (useTransferRequest.ShowTransferRequestsPanelOnSave && !ignoreRequests)
        {
            var items = Model.Items.Where(x => x.Item?.Id != null);

            // Distinct ids mean two rows for the same item produce a single lookup entry.
            itemsWithOpenRequests = items
               .Select(x => x.Item!.Id!.Value)
               .Distinct()
               .ToList();
            var hasOpenRequests = await HasOpenRequests(itemsWithOpenRequests);
            if (hasOpenRequests)
            {
                Wait(false);
                OpenTransferRequests(itemsWithOpenRequests, nextAction);

                return false;
            }
            
            itemsWithOpenRequests = null;
        }

        var assignPallets = await SavePalletFirst();
        // A null result from the pallet step aborts the save after the busy state is cleared.
        if (assignPallets == null)
        {
            Wait(false);
            return false;
        }

        // Each decrease action copies pallet reassignments and SkipCreatePallets from its row; if
        // no row matches, these become null and false.
        foreach (var action in _actions.Where(x => x.Action == ActionType.DecreaseQty))
        {
            var orderItemViewModel = OrderItems.FirstOrDefault(x => x.Model.Id == action.ObjectId);
            action.PalletReassignments = orderItemViewModel?.Model.PalletReassignments;
            action.SkipCreatePallets = orderItemViewModel?.Model.SkipCreatePallets ?? false;
        }

        // The returned id is used both for the processed notification and for the item receipt
        // lookup.
        var id = await _transferOrderService.UpdateProcessed(Model, _actions, ship, receive);
        Messenger.Send(EventMessageTypes.SetTransferOrderAsProcessed, id);

        if (receive)
        {
            var itemReceiptId = await _transferOrderService.GetDraftItemReceiptId(id);
            // The draft receipt id is stored in ViewParams before ShowItemReceipt is called; with
            // no draft, nothing is opened.
            if (itemReceiptId != null)
            {
                ViewParams["Id"] = itemReceiptId;
                _navigationExplorer.ShowItemReceipt();
            }
        }

        Wait(false);

        // Closes the window passed in if there is one, otherwise the owner bound to this view
        // model.
        if (window != null)
        {
            _navigationExplorer.CloseWindow(window);
        }
        else
        {
            _navigationExplorer.CloseOwnerByViewModel(this);
        }

        return true;
    }
}
