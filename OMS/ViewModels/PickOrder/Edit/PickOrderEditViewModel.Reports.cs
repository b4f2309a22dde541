/*
 * Backs the pick order edit screen with pre-close checks, report and label commands, and handlers
 * that run after child panels save. Close runs CheckPickQty, then CheckChangedItemLocations, then
 * copies the item models into Model.Items and calls SaveBase with Closed. When the order has no Id
 * or has new lines, report and label commands first call SaveAndReload so they work on stored
 * data. Each panel Saved handler refreshes, clears its matching flags on SaveAndProcessResult,
 * then reads "ResultModel" from ViewParams and turns the next action into a SaveBase call with a
 * status and option flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.PickOrder.Enums;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Utils;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Managers.CustomOrderData;
using OMS.ViewModels.SaleOrder.List.UnreserveSaleOrderItems.Models;
using PickOrderStatus = OMS.Shared.Common.Enums.PickOrder.PickOrderStatus;

namespace OMS.ViewModels.PickOrder.Edit
{
    using Dictionary = OMS.Resources.Dictionary;

    public partial class PickOrderEditViewModel :
        EditWithCustomDataViewModel<OMS.Domain.Models.PickOrder.PickOrderModel>
    {
        #region Private methods 
        /// <summary>
        /// Returns false when the pick cannot go ahead. When preCheck is true it shows no dialog
        /// and changes no quantity: it returns true at the first over-picked line that could be
        /// split. It still returns false for an over-picked line that cannot be split. When
        /// preCheck is false it may move surplus picked quantity from an over-picked line onto
        /// sibling lines.
        /// </summary>
        private bool CheckPickQty(bool preCheck = false)
        {
            // Any serialized line without a scanned serial blocks the pick, but only on a real
            // check, not a precheck.
            if (Items.Where(x => x.Serialized).Any(x => !x.SerializedItemScanned) && !preCheck)
            {
                _messageDialog.Show("Take care, Serial # are not filled for some items. Please fill in the Serial # to Pick item (s).", MessageType.Warning);
                return false;
            }

            // The split logic runs only when splitting is suggested and over-picking is not
            // allowed; in every other combination the quantities are accepted as entered.
            if (!PickOrderSuggestSplitOrderedQtyForOverPicking || PickOrderAllowPickMoreThanOrderQty)
            {
                return true;
            }

            // Holds the user's answer so the question is asked at most once per call; later
            // over-picked lines reuse the first Yes.
            MessageBoxResult? result = null;

            foreach (var item in Items.Where(x => !x.IsEmptyItem))
            {
                if (item.PickedQty != null && item.Qty != null)
                {
                    if (item.PickedQty.Value > item.Qty)
                    {
                        // Siblings are other non-empty lines for the same selected item whose Qty
                        // and PickedQty are both set and whose Qty is at least their PickedQty.
                        var listPlItems = Items
                            .Where(x => !x.IsEmptyItem && x.PickedQty != null && x.Qty != null && x.Qty >= x.PickedQty && x != item && x.SelectedItem?.Id == item.SelectedItem?.Id)
                            .ToList();

                        // The item's own Qty plus the Qty of every sibling is the most that can be
                        // spread across these lines.
                        decimal totalAvailableQuantity = listPlItems.Sum(x => x.Qty.Value) + item.Qty.Value;

                        // A split happens only when the picked amount equals that total exactly.
                        // For example, a line with Qty 5 and PickedQty 12, with siblings of Qty 3
                        // and 4, gives a total of 12 and qualifies; a PickedQty of 11 or 13 falls
                        // to the else branch.
                        if (listPlItems.Count > 0 && item.PickedQty == totalAvailableQuantity)
                        {
                            if (preCheck)
                            {
                                return true;
                            }

                            result = result ?? _messageDialog.Show(Dictionary.m_PickOrderSuggestSplitOrderedQtyForOverPicking, MessageType.Question, MessageBoxButton.YesNo);

                            if (result == MessageBoxResult.No)
                            {
                                return false;
                            }

                            // Surplus is what was picked beyond this line's Qty. In the example
                            // above it is 12 - 5 = 7.
                            decimal rest = item.PickedQty.Value - item.Qty.Value;

                            // Siblings are filled in list order, each up to its Qty. Each
                            // sibling's previous PickedQty is replaced. With surplus 7 and
                            // siblings of Qty 3 then 4: the first gets 3 and the item drops to 9;
                            // the second gets 4 and the item drops to 5, leaving a surplus of 0.
                            foreach (var poi in listPlItems)
                            {
                                var splitValue = Math.Min(rest, poi.Qty.Value);
                                item.PickedQty -= splitValue;
                                poi.PickedQty = splitValue;
                                rest -= splitValue;

                                if (rest == 0)
                                {
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // An over-picked line that siblings cannot absorb exactly stops the
                            // whole check; no message is shown here.
                            return false;
                        }
                    }
                }
            }

            return true;
        }


        /// <summary>
        /// Asks for confirmation when a real line whose order is already invoiced is picked below
        /// its suggested quantity. Returns false unless the user answers Yes, and returns true when
        /// no such line exists.
        /// </summary>
        private bool CheckProcessedInvoiceItems()
        {
            bool needToWarn = Items
                .Where(x => !x.IsEmptyItem && !x.IsHeader)
                .Any(x => x.Model.HasProcessedInvoice && x.PickedQty.HasValue && x.PickedQty.Value < x.SuggestedQty);


            if (!needToWarn)
            {
                return true;
            }

            var result = _messageDialog.Show(Dictionary.m_ShoHasProcessedInvoiceWarning, MessageType.Question, MessageBoxButton.YesNo);

            if (result != MessageBoxResult.Yes)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The order of steps matters: CheckPickQty may rewrite PickedQty values through the split,
        /// and those values must be settled before the item models are copied into Model.Items and
        /// saved as Closed.
        /// </summary>
        private async void Close(BaseChildControl window)
        {
            if (!CheckPickQty())
            {
                return;
            }

            if (!await CheckChangedItemLocations())
            {
                return;
            }

            var resListViewModels = Items.ToList();
            Model.Items = resListViewModels.Select(x => x.Model).ToList();

            await SaveBase(window, PickOrderStatus.Closed, PickOrderSubStatus.None);
        }

        /// <summary>
        /// Needs a confirmed Yes and a stored order, because Model.Id.Value is read. The screen is
        /// reloaded afterwards so it shows the draft state the service returns.
        /// </summary>
        private async Task ConvertToDraft()
        {
            if (_messageDialog.Show(Dictionary.m_convertToDraft, MessageType.Question, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
            {
                return;
            }

            await _service.ConvertToDraft(Model.Id.Value);

            await RefreshDataInternal(false);
        }

        /// <summary>
        /// Shows the busy state, then copies each line's custom order data into its model. It saves
        /// with the order's current status, writes the returned id to both Model.Id and Id, and
        /// reloads. It returns true once the reload finishes.
        /// </summary>
        private async Task<bool> SaveAndReload()
        {
            Wait(true);

            var resListViewModels = Items.ToList();
            var itemModels = new List<OMS.Domain.Models.PickOrder.PickOrderItemModel>();

            foreach (var item in resListViewModels)
            {
                OMS.Domain.Models.PickOrder.PickOrderItemModel model = item.Model;

                CustomOrderDataManager.MapCustomOrderDataToModel(model, item);

                itemModels.Add(model);
            }

            Model.Items = itemModels;

            var id = await _service.Save(Model, Model.Status, true);
            Model.Id = Id = id;

            await RefreshInternal();

            Wait(false);

            return true;
        }

        /// <summary>
        /// Paged warehouse search. A Skip of 0 starts a new collection, and later pages are
        /// appended. Returns true when this page brought any results.
        /// </summary>
        private async Task<bool> SearchWarehouses(SearchFilterModel filter)
        {
            var orders = await _warehouseService.SearchByName(filter.GetNameFilter(), false);

            if (filter.Skip == 0)
            {
                Warehouses = new ObservableRangeCollection<NameDto>(orders);
            }
            else
            {
                Warehouses.AddRange(orders);
            }

            return orders.Any();
        }

        /// <summary>
        /// Ship orders open in a quick-view panel; every other business object type goes through
        /// the transaction navigation helper.
        /// </summary>
        private void OpenRelatedOrder(NameDto dto)
        {
            if (dto.BusinessObjectType != BusinessObjectType.ShipOrder)
            {
                _transactionNavigationHelper.OpenTransaction(dto.BusinessObjectType, dto.Id);
            }
            else
            {
                ShipOrderQuickViewDetailedPanel.Show(dto.Id);
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Reports are allowed only once items are loaded and no line has validation errors.
        /// </summary>
        private bool CanCreateReports(BaseChildControl window)
        {
            return Items != null && Items.All(x => !x.HasErrors);
        }

        private void SaveReport(BaseChildControl window)
        {
            SaveReportInternal(window, false);
        }

        private void QuickSaveReport(BaseChildControl window)
        {
            SaveReportInternal(window, true);
        }

        /// <summary>
        /// An unsaved order or a new line is saved and reloaded first, so the report is built from
        /// stored data. A failed CheckNewItems cancels the report. Currency printing is off here;
        /// quickSave is passed through.
        /// </summary>
        private async void SaveReportInternal(BaseChildControl window, bool quickSave)
        {
            if (!Model.Id.HasValue || Items.Any(x => x.IsNewItem))
            {
                if (!CheckNewItems())
                {
                    return;
                }

                await SaveAndReload();
            }

            var param = GetReportParamModel(false, quickSave);

            await _pickOrderPrintService.SaveReport(param);
        }

        /// <summary>
        /// Lines are taken in the order the screen shows them, so the report rows follow the
        /// on-screen order.
        /// </summary>
        private Core.Report.BaseOrderReportParam<OMS.Domain.Models.PickOrder.PickOrderModel, OMS.Domain.Models.PickOrder.PickOrderItemModel> GetReportParamModel(bool printCurrency, bool quickSave)
        {
            var models = GetItemsInViewOrder()
                .Select(x => x.Model)
                .ToList();

            return new Core.Report.BaseOrderReportParam<OMS.Domain.Models.PickOrder.PickOrderModel, OMS.Domain.Models.PickOrder.PickOrderItemModel>
            {
                Model = Model,
                Items = models,
                PrintCurrency = printCurrency,
                QuickSave = quickSave
            };
        }

        /// <summary>
        /// Like the report commands, it saves and reloads first when the order or any line is new.
        /// </summary>
        private async void PrintGroupedLabels(BaseChildControl window)
        {
            if (!Model.Id.HasValue || Items.Any(x => x.IsNewItem))
            {
                if (!CheckNewItems())
                {
                    return;
                }

                await SaveAndReload();
            }

            IList<PickOrderItemViewModel> listFinal = GetItemsInViewOrder();

            var models = listFinal
                .Where(x => x.Selected)
                .Select(x => x.Model)
                .ToList();

            // When no line is selected, labels are printed for every line.
            if (models.Count == 0)
            {
                models = listFinal.Select(x => x.Model).ToList();
            }

            // At least one chosen line needs both CasePack and QtyCasePack. The warning uses the
            // form-builder display names of these fields so it matches the labels the user sees.
            if (models.Count(x => x.CasePack.HasValue && x.QtyCasePack.HasValue) == 0)
            {
                var unitPerCaseLabel = _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item.UnitsPerCase.DisplayName;
                var numberOfCasesLabel = _formBuilderSettingsManager.FormBuilderSettingsViewModel.Item.NumOfCases.DisplayName;
                var message = string.Format(Dictionary.m_EnterUnitPerCaseAndNumberOfCases, unitPerCaseLabel, numberOfCasesLabel);

                _messageDialog.Show(message, MessageType.Warning);
                return;
            }

            await _pickOrderPrintService.PrintGroupedCaseLabels(Model, models);
        }

        private void PrintReport(BaseChildControl window)
        {
            PrintReportInternal(window, false);
        }

        private void QuickPrintReport(BaseChildControl window)
        {
            PrintReportInternal(window, true);
        }

        #endregion

        #region Task Handlers

        /// <summary>
        /// The refresh runs first so that IsNotReservedItem reflects the panel's changes. The
        /// decrease-item flags are cleared so the same issue is not raised again.
        /// </summary>
        private async void UnreserveOrderItemsPanelViewModel_Saved(object sender, EventArgs e)
        {
            await RefreshInternal();

            if (SaveAndProcessResult != null)
            {
                SaveAndProcessResult.NeedToResolveDecreaseItems = false;
                SaveAndProcessResult.DecreaseItemsErrorAction = null;
            }

            if (ViewParams.HasValue<UnreserveSaleOrderItemsResult>("ResultModel"))
            {
                var result = ViewParams.Get<UnreserveSaleOrderItemsResult>("ResultModel");

                // The result is acted on only when it belongs to this pick order.
                if (result != null && result.PickOrderId == Model.Id)
                {
                    // When marking items not reserved leaves no not-reserved line, the order is
                    // dispatched with pallet assignment and nothing further runs.
                    if (result.ActionsManagerNextAction == ActionsManagerNextAction.MarkPickOrderItemsNotReserved)
                    {
                        if (!Items.Any(s => s.IsNotReservedItem))
                        {
                            await SaveBase(null, PickOrderStatus.Dispatched, PickOrderSubStatus.None, assignPallets: true);
                            return;
                        }
                    }

                    // Unless ForceSave is set, remaining not-reserved lines reopen the items view
                    // and stop here. A MarkPickOrderItemsNotReserved result that reaches the chain
                    // below has no branch there, so nothing is saved.
                    if (!result.ForceSave)
                    {
                        if (Items.Any(s => s.IsNotReservedItem))
                        {
                            ViewItemsInternal(result.ActionsManagerNextAction, true, result.UnreservedOrderItems, true);
                            return;
                        }
                    }

                    // Unlike the other two handlers, a re-pick of ship order items here also
                    // passes forceClosePickOrder.
                    if (result.ActionsManagerNextAction == ActionsManagerNextAction.RePickShipOrderItems)
                    {
                        await SaveBase(null, PickOrderStatus.Dispatched, PickOrderSubStatus.None, forceClosePickOrder: true);
                    }
                    else if (result.ActionsManagerNextAction == ActionsManagerNextAction.ClosePickOrder)
                    {
                        await SaveBase(null, PickOrderStatus.Closed, PickOrderSubStatus.None);
                    }
                    else if (result.ActionsManagerNextAction == ActionsManagerNextAction.ReprocessPickOrder)
                    {
                        await SaveBase(null, PickOrderStatus.Dispatched, PickOrderSubStatus.None, shipShipOrders: true);
                    }
                    else if (result.ActionsManagerNextAction == ActionsManagerNextAction.RepickPickOrder)
                    {
                        await SaveBase(null, PickOrderStatus.Dispatched, PickOrderSubStatus.None, splitShipOrder: true);
                    }
                }
            }
        }

        /// <summary>
        /// Here the "ResultModel" value is the next action itself. It maps to a save in the same
        /// way as in the other handlers, but first the increase-item flags are cleared.
        /// </summary>
        private async void BulkIncreasePickOrderItemsPanel_Saved(object sender, EventArgs e)
        {
            await RefreshInternal();

            if (SaveAndProcessResult != null)
            {
                SaveAndProcessResult.NeedToResolveIncreasedItems = false;
                SaveAndProcessResult.IncreaseItemsErrorAction = null;
            }

            if (ViewParams.HasValue<ActionsManagerNextAction>("ResultModel"))
            {
                var result = ViewParams.Get<ActionsManagerNextAction>("ResultModel");

                if (result == ActionsManagerNextAction.MarkPickOrderItemsNotReserved)
                {
                    await SaveBase(null, PickOrderStatus.Dispatched, PickOrderSubStatus.None, assignPallets: true);
                }
                else if (result == ActionsManagerNextAction.RePickShipOrderItems)
                {
                    await SaveBase(null, PickOrderStatus.Dispatched, PickOrderSubStatus.None);
                }
                else if (result == ActionsManagerNextAction.ClosePickOrder)
                {
                    await SaveBase(null, PickOrderStatus.Closed, PickOrderSubStatus.None);
                }
                else if (result == ActionsManagerNextAction.ReprocessPickOrder)
                {
                    await SaveBase(null, PickOrderStatus.Dispatched, PickOrderSubStatus.None, shipShipOrders: true);
                }
                else if (result == ActionsManagerNextAction.RepickPickOrder)
                {
                    await SaveBase(null, PickOrderStatus.Dispatched, PickOrderSubStatus.None, splitShipOrder: true);
                }
            }
        }

        /// <summary>
        /// Only reloads; the flip-lots panel leaves no follow-up action.
        /// </summary>
        private async void PickOrderFlipLotsPanelViewModel_Saved(object sender, EventArgs e)
        {
            await RefreshInternal();
        }

        /// <summary>
        /// Besides clearing the not-processed flags, it sets SkipValidateNotReservedItems, and only
        /// when SaveAndProcessResult exists.
        /// </summary>
        private async void SaleOrderListViewItemsPanelViewModel_Saved(object sender, EventArgs e)
        {
            await RefreshInternal();

            if (SaveAndProcessResult != null)
            {
                SaveAndProcessResult.NeedToResolveNotProcessedItems = false;
                SaveAndProcessResult.NotProcessedItemsErrorAction = null;
                SkipValidateNotReservedItems = true;
            }

            if (ViewParams.HasValue<ActionsManagerNextAction>("ResultModel"))
            {
                var result = ViewParams.Get<ActionsManagerNextAction>("ResultModel");

                if (result == ActionsManagerNextAction.MarkPickOrderItemsNotReserved)
                {
                    await SaveBase(null, PickOrderStatus.Dispatched, PickOrderSubStatus.None, assignPallets: true);
                }
                else if (result == ActionsManagerNextAction.RePickShipOrderItems)
                {
                    await SaveBase(null, PickOrderStatus.Dispatched, PickOrderSubStatus.None);
                }
                else if (result == ActionsManagerNextAction.ClosePickOrder)
                {
                    await SaveBase(null, PickOrderStatus.Closed, PickOrderSubStatus.None);
                }
                else if (result == ActionsManagerNextAction.ReprocessPickOrder)
                {
                    await SaveBase(null, PickOrderStatus.Dispatched, PickOrderSubStatus.None, shipShipOrders: true);
                }
                else if (result == ActionsManagerNextAction.RepickPickOrder)
                {
                    await SaveBase(null, PickOrderStatus.Dispatched, PickOrderSubStatus.None, splitShipOrder: true);
                }
            }
        }

        #endregion

        /// <summary>
        /// Deleting needs a selected line whose model reports CanChange.
        /// </summary>
        private bool CanDeleteItem() => SelectedItem != null && SelectedItem.Model.CanChange;
    }
}
