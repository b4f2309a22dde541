/*
 * Applies the results of an actions-manager dialog to the sale order's items and applies a
 * confirmed price and cost comparison. HandleOrderAction reads the action list from ViewParams and
 * changes each matching item's status and permission flags by action type. It records most actions
 * in Actions, deletes the items queued for removal, then uses the first action's NextAction to
 * close, save, refresh or recompute in place. ApplyComparePrices stores the comparison as JSON on
 * the model and pushes it into the items. It then saves the changed items as a draft, may save a
 * quote request, and refreshes the transaction panel behind a wait indicator.
 */
#region using directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using Newtonsoft.Json;
using OMS.Core.Base;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Models.Shared;
using OMS.Quoting.Models.CustomerPrice;
using OMS.Quoting.Models.Enums;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.SaleOrder.Base;

#endregion

namespace OMS.ViewModels.SaleOrder.Edit;

public partial class SaleOrderViewModel :
        BaseOrderWithCustomDataViewModel<SaleOrderModel,
                                             SaleOrderItemModel,
                                             SaleOrderItemViewModel>,
        ICustomerPaymentBasedViewModel,
        IPaymentBasedViewModel,
        IDiscountableOrderModel,
        IDiscountableOrder,
        IDiscountable,
        ICanAttachFileViewModel,
        ISaleOrderViewModel,
        IBaseViewModel,
        ICustomerHoldOrder,
        IContainsMarkerDetailedPanel,
        ISyncEntityViewModel,
        IIdModel,
        ICalculateOrderTotal,
        IInvoiceDetailedPanelParent,
        IAddFreightParentViewModel,
        IHandleEscOrder,
        IAskAndQuickSaveViewModel<SaleOrderModel>
{
    #region Private fields


    #endregion

    public async Task HandleOrderAction()
    {
        // The result is materialized once with ToList, because it is both looped over and read
        // again with First() for the next step.
        var actionModels = ViewParams.Get<IEnumerable<ActionModel>>("ActionsManagerResult")?.ToList();

        if (actionModels is not null && actionModels.Any())
        {
            // Pick-order state is reloaded from the service only for a saved order; an order
            // without an Id keeps its current HasPickOrders value.
            if (Id.HasValue)
            {
                HasPickOrders = await _saleOrderService.SaleOrderHasPickOrders(Id.Value);
            }

            // The order is marked changed for any non-empty result, even if no action below
            // matches an item.
            IsChanged = true;

            var itemsForDelete = new List<SaleOrderItemViewModel>();

            foreach (var action in actionModels)
            {
                // The branches below use item without a null check, so each action's ObjectId is
                // expected to match the Id of an item's model.
                var item = OrderItems.FirstOrDefault(x => x.Model.Id == action.ObjectId);

                // A completed item gets its ordered quantity reset to OriginalQty, and its
                // quantity, rate, void and reject are locked. Deletion stays allowed.
                if (action.Action == ActionType.CompleteAsIs)
                {
                    Actions.Add(action);

                    item.Ordered = item.OriginalQty;

                    item.CanVoidItem    = false;
                    item.CanRejectItem  = false;
                    item.CanChangeQty   = false;
                    item.Status         = SaleOrderItemStatus.Complete;
                    item.SubStatus      = SaleOrderItemSubStatus.Undefined;

                    item.CanDeleteItem  = true;
                    item.CanChangeRate  = false;

                    ((SaleOrderItemModel) item.Model).AllocatedLots = new List<string>();

                    // Lots are rebuilt right after AllocatedLots is replaced with an empty list,
                    // so the item's lots start from no allocation.
                    item.InitLots();

                    // A group header is completed only when every sibling in its group is
                    // Complete. For example, with three group items, only the action that
                    // completes the third one locks the header.
                    if (item is SaleOrderGroupSubItemViewModel { HeaderItem: { } } groupSubItemViewModel)
                    {
                        if (groupSubItemViewModel.HeaderItem.GroupItems.All(x => x.Status == SaleOrderItemStatus.Complete))
                        {
                            groupSubItemViewModel.HeaderItem.CanChangeQty = false;
                            groupSubItemViewModel.HeaderItem.CanVoidItem = false;
                            groupSubItemViewModel.HeaderItem.CanRejectItem = false;
                            groupSubItemViewModel.HeaderItem.Status = SaleOrderItemStatus.Complete;
                            groupSubItemViewModel.HeaderItem.UpdateFooterAndHeaderAmount();
                        }
                    }
                }

                // This matches the complete-as-is branch, except for the status it sets; allocated
                // lots and lots are left untouched here.
                if (action.Action == ActionType.CompleteAsPickedUp)
                {
                    Actions.Add(action);

                    item.Ordered = item.OriginalQty;

                    item.CanVoidItem = false;
                    item.CanRejectItem = false;
                    item.CanChangeQty = false;
                    item.Status = SaleOrderItemStatus.CompletedAsPickedUp;
                    item.SubStatus = SaleOrderItemSubStatus.Undefined;

                    item.CanDeleteItem = true;
                    item.CanChangeRate = false;
                    if (item is SaleOrderGroupSubItemViewModel { HeaderItem: { } } groupSubItemViewModel2)
                    {
                        // The header is set to Complete, not CompletedAsPickedUp, once all
                        // siblings are picked up. A group that mixes Complete and
                        // CompletedAsPickedUp siblings passes neither header check.
                        if (groupSubItemViewModel2.HeaderItem.GroupItems.All(x => x.Status == SaleOrderItemStatus.CompletedAsPickedUp))
                        {
                            groupSubItemViewModel2.HeaderItem.CanChangeQty = false;
                            groupSubItemViewModel2.HeaderItem.CanVoidItem = false;
                            groupSubItemViewModel2.HeaderItem.CanRejectItem = false;
                            groupSubItemViewModel2.HeaderItem.Status = SaleOrderItemStatus.Complete;
                            groupSubItemViewModel2.HeaderItem.UpdateFooterAndHeaderAmount();
                        }
                    }
                }

                if (action.Action == ActionType.VoidBackOrder)
                {
                    // An item that has already shipped something stays voidable, with variable
                    // allocation and a NonFulfilled/Shipped status.
                    if (item.ShippedQty > 0)
                    {
                        item.CanVoidItem = true;

                        item.AllocationType = AllocationType.Variable;

                        item.Status = SaleOrderItemStatus.NonFulfilled;
                        item.SubStatus = SaleOrderItemSubStatus.Shipped;
                    }
                    else
                    {
                        // With nothing shipped, processing, drop-ship and allocated lots are
                        // reset, and the new status depends on the item type.
                        item.CanVoidItem = false;
                        item.Model.IsProcessed = false;

                        item.AllocationType = AllocationType.None;

                        item.Model.IsDropShip = false;
                        ((SaleOrderItemModel) item.Model).AllocatedLots = new List<string>();

                        // An item with no selected short model is treated as ItemType.Undefined
                        // and goes through the same type checks.
                        var currentItemType = item.SelectedItemShortModel?.Type ?? ItemType.Undefined;

                        if (currentItemType.IsInventoryOrAssembly())
                        {
                            item.Status = SaleOrderItemStatus.InProcess;
                        }
                        else if (currentItemType.IsServiceType() || currentItemType == ItemType.Labor)
                        {
                            // Service and labor items become Reserved and Open, while inventory
                            // and assembly items keep allocation None with InProcess. Every other
                            // type goes to InPurchase.
                            item.AllocationType = AllocationType.Reserved;
                            item.Status = SaleOrderItemStatus.Open;
                        }
                        else
                        {
                            item.Status = SaleOrderItemStatus.InPurchase;
                        }

                        item.SubStatus = SaleOrderItemSubStatus.Undefined;
                    }

                    // These resets apply to both the shipped and the unshipped branch.
                    item.Model.NegativeInventorySubStatus = NegativeInventorySubStatus.None;
                    item.CanChange = false;
                    item.NotReserveAllocationSubType = NotReserveAllocationSubType.PartiallyAccepted;

                    // Lots, status and available quantity are recalculated only after all the
                    // fields above are set.
                    item.InitLots();
                    item.UpdateStatus();
                    item.UpdateAvailableQty();

                    Actions.Add(action);
                }

                // A quantity-change action is recorded and its item is queued for deletion. No
                // item field is changed here.
                if (action.Action == ActionType.ChangeQuantity)
                {
                    Actions.Add(action);

                    itemsForDelete.Add(item);
                }

                // A complete-as-is item is removed unless KeepItemInOrder is set, but its status
                // changes above are still applied first.
                if (action.Action == ActionType.CompleteAsIs && !action.KeepItemInOrder)
                {
                    itemsForDelete.Add(item);
                }

                // A drop-ship action is only recorded. Action types not handled above leave their
                // item unchanged.
                if (action.Action == ActionType.SetDropShip)
                {
                    Actions.Add(action);
                }
            }

            // Deletion waits until after the loop, so later actions in the same result can still
            // find their item in OrderItems.
            if (itemsForDelete.Count > 0)
            {
                // Delete items if it's needed by business logic
                await _saleOrderItemActionsManager.DeleteItem(this, itemsForDelete, false);
            }

            // Actions
            switch (actionModels.First()?.NextAction)
            {
                // Only the first action's NextAction chooses what happens next; the NextAction of
                // the other actions is ignored.
                case ActionsManagerNextAction.CloseWindow:
                    _navigationExplorer.CloseOwnerByViewModel(ParentViewModel, null);
                    break;
                case ActionsManagerNextAction.RequestToSaveSaleOrder:
                    // The save runs fire-and-forget, so HandleOrderAction returns before it
                    // finishes.
                    Save(null).Forget();
                    break;
                case ActionsManagerNextAction.RefreshSaleOrder:
                    SaveAndRefresh(null).Forget();
                    break;
                case ActionsManagerNextAction.SaveSaleOrderToRefreshModel:
                    {
                        // Unlike the RefreshSaleOrder case, the save and refresh is awaited here,
                        // so the draft purchase order is created only after it completes.
                        await SaveAndRefresh(null);
                        CreateDraftPurchaseOrder().Forget();

                        break;
                    }
                case ActionsManagerNextAction.RequestToRefreshSaleOrder:
                    await RefreshData();
                    break;
                default:
                    // With no recognized next step, the order is recomputed in memory instead of
                    // being reloaded.
                    SelectionChanged();
                    UpdateItemIndexes();
                    UpdateUom();
                    UpdateCanSplitItemsByAvailability();
                    CalculateTotalAmount();
                    UpdateSaleOrderItemStatuses();

                    var actualItems =
                        OrderItems.Where(x => !x.IsEmptyItem)
                                .ToList();
                    // Empty rows are excluded. The store can change only when the order has no
                    // route and no real item is processed or has pick orders; an order with only
                    // empty rows allows it.
                    CanChangeStore = !Model.HasRoute && actualItems.All(x => !x.IsProcessed) && actualItems.All(x => !x.HasPickOrders);
                    Messenger.Send(EventMessageTypes.OrderChanged, Model.Id);
                    break;
            }
        }
    }

    /// <summary>
    /// Returns without changes when there is no SaveModel or no item is selected. An empty Items
    /// list also returns, because All is true for it.
    /// </summary>
    public async Task ApplyComparePrices(CheckPriceCostModel model)
    {
        if (model.SaveModel is null || model.SaveModel.Items.All(x => !x.IsSelected))
            return;

        // The compare-prices panel is hidden by setting the backing field and raising the change
        // by hand with the old and new values.
        _isSaleOrderComparePricesShowing = false;
        RaisePropertyChanged("IsSaleOrderComparePricesShowing", false, true);

        // The JSON and the acknowledgment flag are stored before the CanSaveQuote check, so they
        // stay on the model even when saving is refused.
        Model.CheckPriceCostJson = JsonConvert.SerializeObject(model);
        RequireCustomerAcknowledgment = model.RequireCustomerAcknowledgment;

        if (!_saleOrderSaveManager.CanSaveQuote(null))
            return;

        // Items are updated from the comparison before the wait indicator is shown; only the draft
        // save and the refresh run under it.
        await _saleOrderComparePriceManager.UpdateSoItems(model);

        SaveModel = model;
        Wait(true);

        await _saleOrderSaveDraftManager.UpdateChangedItems();

        // A quote request for a purchase order is saved only when the comparison type is
        // RequestQuote.
        if (model.CheckPriceCostType == CheckPriceCostType.RequestQuote)
        {
            await _saleOrderQuoteRequestManager.SaveQuoteRequestForPoAsync(model.SaveModel);
        }

        await TransactionPanel.RefreshData(false);
        Wait(false);
    }
}
