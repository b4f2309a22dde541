/*
 * Saves edits to an already processed transfer order and hosts a few panel-opening helpers for the
 * same edit screen. The save compares each row's original and current quantity. For unprocessed
 * rows it records or updates quantity actions in the shared `_actions` list. For processed rows it
 * sends changes to an actions-manager panel for confirmation. If confirmation is needed, if the
 * company settings show open transfer requests, or if the pallet step returns null, the save stops
 * and returns false. Otherwise it sends the order, its actions and the ship/receive flags to the
 * transfer order service, then closes the window.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.VisualStudio.Threading;
using Nest;
using NLog;
using MireDex.Client.Commands;
using OMS.Client.Data.Repositories;
using OMS.Core.Base.Events;
using OMS.Core.Providers;
using OMS.Domain.Models;
using OMS.Domain.Models.ActionsManager.TransferOrder;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Schedule;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Domain.Models.TransferOrder;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries;
using OMS.Models.Shared.Dictionaries.Customer;
using OMS.Models.Shared.Dictionaries.Pallet;
using OMS.Models.Shared.Dictionaries.Zones;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.OrderAllocationInfo;
using OMS.Models.Shared.OrderAllocationInfo.Params;
using OMS.Models.Shared.Pallet;
using OMS.Models.Shared.TransferOrder;
using OMS.Models.Shared.Warehouse;
using OMS.Navigation;
using OMS.Remote.Services;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.TransferOrder;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using ActionType = OMS.Shared.Common.Enums.ActionsManager.ActionType;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.TransferOrder;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.TransferOrder.Edit.ActionsManager;
using OMS.ViewModels.TransferOrder.Edit.DetailedPanels;
using OMS.ViewModels.TransferOrder.Edit.DetailedPanels.Model;
using OMS.View.Core;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using System;
using DevExpress.Xpf.Core;

namespace OMS.ViewModels.TransferOrder.Edit
{
    using Dictionary = OMS.Resources.Dictionary;
    public partial class TransferOrderEditViewModel : BaseOrderViewModel<TransferOrderModel,
        TransferOrderItemModel, TransferOrderItemViewModel>, IContainsMarkerDetailedPanel, IHandleEscOrder, IAskAndQuickSaveViewModel<TransferOrderModel>, IQuickSaveOrderViewModel
    {
        #region Commands

        #endregion

        #region Order Details

        /// <summary>
        /// Returns true only after the update is sent and the window is closed. Every other exit
        /// returns false, because validation failed or another panel took over the flow.
        /// </summary>
        private async Task<bool> UpdateProcessedOrderInternal(BaseChildControl window, bool ignoreRequests = false, bool ship = false, bool receive = false)
        {
            if (!ValidateCanSave())
            {
                return false;
            }

            // Each return after this point calls `Wait(false)` first, so the busy state is cleared
            // on every exit from here on.
            Wait();
            
            ActionsManagerNextAction nextAction = ActionsManagerNextAction.SaveChanges;
            
            if (ship)
            {
                nextAction = ActionsManagerNextAction.Ship;
            }

            // Receive is checked after ship, so if both flags are set the next action is Receive.
            if (receive)
            {
                nextAction = ActionsManagerNextAction.Receive;
            }

            // Only rows with a recorded original quantity that differs from the current one count
            // as changed. For example, original 10 and current 7 is included. A row whose original
            // quantity is null is skipped.
            var toProcessed = OrderItems
                .Where(x => !x.IsEmptyItem && x.OriginalQty != null && x.OriginalQty != x.Qty).ToList();

            if (toProcessed.Count > 0)
            {
                var lstToUserCheck = new List<TransferOrderActionManagerInputModel>();
                foreach (var item in toProcessed)
                {
                    if (item.OriginalQty == null)
                    {
                        continue;
                    }

                    // An action already queued for this row is updated in place with the new
                    // direction and quantity, but only while the row is unprocessed. A processed
                    // row that already has an action is left unchanged.
                    var action = _actions.FirstOrDefault(x => x.ObjectId == item.Model.Id);
                    if (action != null && !item.IsProcessed)
                    {
                        // A null current quantity makes the lifted comparison false. So original 5
                        // with quantity null becomes IncreaseQty with `NewQty` 0.
                        action.Action = item.OriginalQty > item.Qty ? ActionType.DecreaseQty : ActionType.IncreaseQty;
                        action.NewQty = item.Qty ?? 0;
                    }
                    // Rows without a saved Id are never queued here. Unprocessed rows get a new
                    // action; processed rows need user confirmation instead.
                    if (item.Model.Id != null && action == null)
                    {
                        if (!item.IsProcessed)
                        {
                            var actionModel = new ActionModel
                            {
                                ObjectId = item.Model.Id!.Value,
                                Action = item.OriginalQty > item.Qty ? ActionType.DecreaseQty : ActionType.IncreaseQty,
                                NewQty = item.Qty ?? 0,
                                OriginalQty = item.OriginalQty ?? 0
                            };

                            _actions.Add(actionModel);
                        }
                        else
                        {
                            // Equal quantities were filtered out above, so anything that is not a
                            // decrease is treated as an increase.
                            if (item.OriginalQty > item.Qty)
                            {
                                lstToUserCheck.Add(new TransferOrderActionManagerInputModel
                                {
                                    TransferOrderId = Model.Id,
                                    TransferOrderItemId = item.Model.Id,
                                    Action = ActionType.DecreaseQty,
                                    OriginalQty = item.OriginalQty,
                                    Qty = item.Qty,
                                    ActionDisplayName = string.Format(Dictionary.t_decreaseOrderItemQtyActionManagerTitle, item.SelectedItem?.Name),
                                    NextAction = nextAction
                                });
                            }
                            else
                            {
                                lstToUserCheck.Add(new TransferOrderActionManagerInputModel
                                {
                                    TransferOrderId = Model.Id,
                                    TransferOrderItemId = item.Model.Id,
                                    Action = ActionType.IncreaseQty,
                                    OriginalQty = item.OriginalQty,
                                    Qty = item.Qty,
                                    ActionDisplayName = string.Format(Dictionary.t_increaseOrderItemQtyActionManagerTitle, item.SelectedItem?.Name),
                                    NextAction = nextAction
                                });
                            }
                        }
                    }
                }

                // When any processed row changed, the save stops and the actions-manager panel is
                // shown. `NextAction` lets that panel continue with save, ship or receive. Actions
                // added to `_actions` earlier in this call stay in the list.
                if (lstToUserCheck.Count > 0)
                {
                    Wait(false);
                    TransferOrderActionsManagerPanelViewModel.Show(lstToUserCheck);
                    return false;
                }
            }

            // The order's item list is rebuilt from the non-empty grid rows. This happens before
            // the request check and the service call, so both use the current rows.
            Model.Items = OrderItems.Where(x => !x.IsEmptyItem).Select(x => x.Model).ToList();

            var companySettings = await _companySettingsProvider.Get();
            // The requests check runs only when the company setting asks for it and the caller has
            // not chosen to ignore requests. Each item Id is checked once.
            if (companySettings.ShowTransferRequestsPanelOnSave && !ignoreRequests)
            {
                var itemIds = Model.Items
                    .Where(x => x.Item is { Id: not null })
                    .Select(x => x.Item.Id!.Value)
                    .Distinct()
                    .ToList();

                if (await HasOpenRequests(itemIds))
                {
                    Wait(false);
                    OpenTransferRequests(itemIds, nextAction);
                    return false;
                }
            }

            // A null result from the pallet step aborts the save without sending anything.
            var palletReassignmentDialogResult = await SavePalletFirst();
            if (palletReassignmentDialogResult == null)
            {
                Wait(false);
                return false;
            }

            // Decrease actions carry the row's pallet reassignments and skip-pallet flag to the
            // service. If no row matches the action, they get null and false.
            foreach (var action in _actions.Where(x => x.Action == ActionType.DecreaseQty))
            {
                var model = OrderItems.FirstOrDefault(x => x.Model.Id == action.ObjectId);

                action.PalletReassignments = model?.Model.PalletReassignments;
                action.SkipCreatePallets = model?.Model.SkipCreatePallets == true;
            }

            // The returned order Id drives both the update notification and the item receipt
            // lookup below.
            var orderId = await _transferOrderService.UpdateProcessed(Model, _actions, ship, receive);

            Messenger.Send(EventMessageTypes.OrderUpdatedFromEdit, orderId);

            // After a receive, the draft item receipt is opened if one exists, with its Id passed
            // through `ViewParams`.
            if (receive)
            {
                var itemReceiptId = await _transferOrderService.GetDraftItemReceiptId(orderId);
                if (itemReceiptId != null)
                {
                    ViewParams["Id"] = itemReceiptId;

                    _navigationExplorer.ShowItemReceipt();
                }
            }

            Wait(false);
            // The window passed in is closed if there is one; otherwise the owner of this view
            // model is closed.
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

        #endregion

        #region Events

        #endregion

        #region Methods

        /// <summary>
        /// An order with open pick orders cannot be saved. The user gets a warning and the caller
        /// gets false.
        /// </summary>
        private bool ValidateCanSave()
        {
            if (Model.HasOpenPickOrders)
            {
                _messageDialog.Show(Dictionary.m_canNotSaveSendToPickTransferOrder, MessageType.Warning, button: MessageBoxButton.OK);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Receiving by pallets needs a saved order, so the check is just whether the order has an
        /// Id.
        /// </summary>
        private bool CanReceiveByPallets()
        {
            return Model.Id != null;
        }

        private void ShowAllocation()
        {
            // An unsaved order has no allocation to show.
            if (!Model.Id.HasValue)
            {
                return;
            }

            // Only rows that have an Id are sent to the allocation panel.
            var itemList = OrderItems.Where(x => x.Id != null).ToList();
            var descriptionItems = itemList.Select(x => new LoadOrderAllocationInfoParamItemModel
            {
                Id = x.Id,
                Description =  x.Model.Item?.Description
            }).ToList();
            // The panel reads its input from `ViewParams`, so this must be set before `Show` is
            // called. `Merge` follows whether the order is new, and the item Ids are
            // de-duplicated.
            ViewParams["InputParameter"] = new LoadOrderAllocationInfoParam
            {
                Id = Model.Id!.Value,
                Merge = Model.IsNew,
                DescriptionItems = descriptionItems,
                Ids = new IdsModel()
                {
                    Ids = itemList.Where(x => x.Model.Id != null).Select(x => x.Model.Id!.Value).Distinct().ToList(),
                }
                
            };

            OrderAllocationPanelViewModel.Show();
        }

        private void OpenItemListDetailedPanel()
        {
            // The bulk item list is limited to carpets and rugs and uses this order's source and
            // destination warehouses.
            ItemListDetailedPanelViewModel.Show(new TransferBulkItemListDetailedPanelModel
            {
                ItemTypes = new List<ItemType>
                {
                    ItemType.Carpet,
                    ItemType.Rug,
                },
                WarehouseFrom = WarehouseFrom,
                WarehouseTo = WarehouseTo
            });
        }

        #endregion
    }
}
