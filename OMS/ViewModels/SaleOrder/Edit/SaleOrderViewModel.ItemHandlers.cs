/*
 * Item-line handlers for the sale order editor: they decide whether unvoid, reject and unreserve
 * can run on the current grid selection, and they carry out unvoid, unreserve, quantity round-up,
 * split-ship by percent and adding lines from a customer's sales history. Most handlers take the
 * checked rows of OrderItemsView and fall back to SelectedOrderItem when none are checked. They
 * share OrderItems, OrderItemsView, the Actions list and the Wait busy flag. Unreserve goes
 * through a lazily built panel whose Saved event reloads the order. Adding lines inserts each
 * group as a block, then recomputes indexes, view, units, statuses and totals once at the end.
 */
using DevExpress.Xpf.Grid;
using MireDex.Client.ViewModels;
using OMS.Controls;
using OMS.Controls.Helpers;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.Schedule;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Models.Shared;
using OMS.Models.Shared.CashRegister;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Extensions.SaleOrder;
using OMS.Shared.Common.Helpers;
using OMS.UnitOfMeasure.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Payments;
using OMS.ViewModels.SaleOrder.Base;
using OMS.ViewModels.SaleOrder.ItemSummary;
using OMS.ViewModels.SaleOrder.List;
using SimpleInjector;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Models.Shared.Customer;
using OMS.Remote.Services.ECommerce;
using OMS.Shared.Common;
using OMS.UnitOfMeasure;
using OMS.Remote.Helpers;
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.Domain.Base.Interfaces;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.SaleOrder.List.UnreserveSaleOrderItems;
using OMS.ViewModels.SaleOrder.List.UnreserveSaleOrderItems.Models;
using OMS.ViewModels.Core.Locators;
using Microsoft.VisualStudio.Threading;

namespace OMS.ViewModels.SaleOrder.Edit
{
    public partial class SaleOrderViewModel : BaseOrderWithCustomDataViewModel<SaleOrderModel, SaleOrderItemModel, SaleOrderItemViewModel>, ICustomerPaymentBasedViewModel, ICanAttachFileViewModel,
        ISaleOrderViewModel, ICustomerHoldOrder, IContainsMarkerDetailedPanel, ISyncEntityViewModel, ICalculateOrderTotal, IInvoiceDetailedPanelParent, IAddFreightParentViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<SaleOrderModel>
    {
        #region Visual items handlers

        /// <summary>
        /// True only when some selected row is Void and has no Void entry in Actions. Example:
        /// Actions holds a Void for id 7, and rows 7 (Void) and 9 (Open) are checked; row 7 is
        /// filtered out, row 9 is not Void, so the result is false.
        /// </summary>
        private bool CanUnVoidItem()
        {
            // Without rows or a view there is nothing to test, so the command stays disabled.
            if (OrderItems == null || OrderItems.Count == 0 || OrderItemsView == null)
                return false;

            // Checked rows win; the focused row is used only when nothing is checked.
            var items = OrderItemsView.OfType<SaleOrderItemViewModel>().Where(x => x.Selected).ToList();
            if (items.Count == 0 && SelectedOrderItem != null)
                items.Add(SelectedOrderItem);

            var voidedActionItemIds = new List<long>();

            // Collects the object ids of every Void action recorded in Actions.
            if (Actions != null && Actions.Count > 0)
                voidedActionItemIds = Actions.Where(x => x.Action == ActionType.Void).Select(x => x.ObjectId).ToList();

            // This filter runs only when such ids exist, and it then also drops unsaved rows,
            // which have no Id.
            if (voidedActionItemIds.Count > 0)
                items = items.Where(x => x.Id.HasValue && !voidedActionItemIds.Contains(x.Id.Value)).ToList();

            if (items.Count > 0)
                return items.Any(x => x.Status == SaleOrderItemStatus.Void);

            return false;
        }

        /// <summary>
        /// Every remaining selected row must allow both reject and quantity edit; a single row that
        /// does not disables the command.
        /// </summary>
        private bool CanRejectOrderItem()
        {
            if (OrderItems == null || OrderItems.Count == 0 || OrderItemsView == null)
                return false;

            var items = OrderItemsView.OfType<SaleOrderItemViewModel>().Where(x => x.Selected).ToList();
            if (items.Count == 0 && SelectedOrderItem != null)
                items.Add(SelectedOrderItem);

            var dependentItems = new List<SaleOrderItemViewModel>();
            // Assembly child rows that are group sub-rows are left out of the check when their
            // header row is selected too. Example: header H and its sub-row S are both checked and
            // S cannot be rejected; S is removed, so the result rests on H alone.
            foreach (var item in items.Where(x => x.IsAssemblyItemChild && x is SaleOrderGroupSubItemViewModel))
            {
                var subItem = item as SaleOrderGroupSubItemViewModel;
                if (items.Contains(subItem.HeaderItem))
                    dependentItems.Add(item);
            }

            if (dependentItems.Any())
                items = items.Except(dependentItems).ToList();

            if (items.Count > 0)
                return items.All(x => x.CanRejectItem && x.CanEditQty);

            return false;
        }

        /// <summary>
        /// Passes the selection to UnReserveItemInternal, which opens the panel with
        /// NextStepNotification as its follow-up.
        /// </summary>
        private void UnReserveItem()
        {
            var items = OrderItemsView.OfType<SaleOrderItemViewModel>().Where(x => x.Selected).ToList();

            if (items.Count == 0 && SelectedOrderItem != null)
                items.Add(SelectedOrderItem);

            UnReserveItemInternal(items, ActionsManagerNextAction.NextStepNotification);
        }

        /// <summary>
        /// Takes one of two paths. When CanUpdate is true, the lines are reopened in memory only.
        /// Otherwise the saved ids are sent to the service and the order is reloaded.
        /// </summary>
        private async void UnVoidSelectedOrderItem()
        {
            var items = OrderItemsView.OfType<SaleOrderItemViewModel>().Where(x => x.Selected).ToList();

            if (items.Count == 0 && SelectedOrderItem != null)
                items.Add(SelectedOrderItem);

            if (CanUpdate)
            {
                // ToList takes a copy, so changing Status inside the loop does not disturb the
                // filtered sequence.
                foreach (var saleOrderItem in items.Where(x => x.Status == SaleOrderItemStatus.Void).ToList())
                {
                    // Rows with a Void action in Actions are skipped, matching the filter in
                    // CanUnVoidItem.
                    if (Actions?.Where(x => x.Action == ActionType.Void && x.ObjectId == saleOrderItem.Id)?.FirstOrDefault() == null)
                    {
                        // Restores the edit rights of the line and resets it to Open, unprocessed
                        // and unallocated. It then recomputes available quantity and status and
                        // raises change notifications so the grid redraws.
                        saleOrderItem.CanChange = true;
                        saleOrderItem.CanChangeQty = true;
                        saleOrderItem.CanChangeRate = true;
                        saleOrderItem.CanEditSettings = true;
                        saleOrderItem.CanVoidItem = true;
                        saleOrderItem.Model.IsProcessed = false;
                        saleOrderItem.Status = SaleOrderItemStatus.Open;
                        saleOrderItem.AllocationType = AllocationType.NoAlloc;
                        saleOrderItem.UpdateAvailableQty(true, false);
                        saleOrderItem.UpdateStatus(false);
                        saleOrderItem.RaisePropertiesChanged();
                    }
                }
                
                // Totals are recomputed once, after all rows have changed.
                CalculateTotalAmount();
            }
            else
            {
                // The finally block clears the busy indicator even if the service call or the
                // refresh throws.
                Wait(true);
                try
                {
                    // Only saved rows are sent, each id once.
                    await _saleOrderItemService.UnvoidOrderItems(items.Where(x => x.Id.HasValue).Select(x => x.Id.Value).Distinct().ToList());
                    await RefreshAsync();
                }
                finally
                {
                    Wait(false);
                }
            }
        }

        /// <summary>
        /// Group header rows are excluded from the checked rows, but the fallback SelectedOrderItem
        /// is taken as is. Because &amp;&amp; binds tighter than ||, a row qualifies when it is
        /// non-empty, processed, not Void and quantity-editable, or when CanUnReserveProduction
        /// alone is true.
        /// </summary>
        private bool CanUnReserveItem()
        {
            if (OrderItems == null || OrderItems.Count == 0 || OrderItemsView == null)
                return false;

            var items = OrderItemsView.OfType<SaleOrderItemViewModel>().Where(x => x.Selected && !(x is SaleOrderGroupItemViewModel)).ToList();
            if (items.Count == 0 && SelectedOrderItem != null)
                items.Add(SelectedOrderItem);

            if (items.Count > 0)
                return items.Any(x => !x.IsEmptyItem && x.IsProcessed && x.Status != SaleOrderItemStatus.Void && x.CanEditQty || x.CanUnReserveProduction);

            return false;
        }

        private void BulkRoundUp()
        {
            // Rounds every quantity-editable, non-empty line. The list is copied first so the
            // rounding works on a fixed set.
            foreach (var item in OrderItems.Where(x => x.CanChangeQty && !x.IsEmptyItem).ToList())
                item.Roundup();
        }

        /// <summary>
        /// The "Round up item" button: rounds the chosen line as the bulk round up rounds each line.
        /// </summary>
        private void RoundUpSelectedItem(SaleOrderItemViewModel item)
        {
            // The property pattern also rejects a null item.
            if (item is { CanChangeQty: true, IsEmptyItem: false })
            {
                item.Roundup();
            }
        }

        /// <summary>
        /// Returns false only when LostFocusHelper reports an incorrect editor lost-focus.
        /// Otherwise it returns true, whether or not rounding ran. When all the flags allow it, the
        /// line is rounded after a 750 ms delay.
        /// </summary>
        private async Task<bool> RoundUpItem(SaleOrderItemViewModel item)
        {
            if (LostFocusHelper.IsNotCorrectTextEditLostFocus())
                return false;

            if (UseCases && IsEditingEnabledWithLinkedPickOrders && AutomaticallyRoundUpQty && item.CanChangeQty && !item.IsEmptyItem)
            {
                await Task.Delay(750);
                item.Roundup();
            }

            return true;
        }

        #endregion

        private void ShowLastCustomerSold()
        {
            // With no customer selected, null id and name are passed to the panel.
            ItemSummaryPanel.CustomerId = SelectedCustomer?.Id;
            ItemSummaryPanel.CustomerName = SelectedCustomer?.Name;
            ItemSummaryPanel.Show();
        }

        /// <summary>
        /// Adds history lines grouped by OtherDimensionsGroup. Each group's view models are built
        /// and filled in turn, then inserted together at the position of the first empty row. With
        /// addWithDimensionsInfo, each group also gets a header line and a subtotal row.
        /// </summary>
        public async Task AddFromLastSold(IList<ShortAddSaleOrderItemModel> items, bool skipPriceLeveInfoUpdate = true, bool skipDuplicates = false, bool addWithDimensionsInfo = false, IList<SellingItemModel> sellingItems = null)
        {
            Wait(true);

            var viewModels = new List<SaleOrderItemViewModel>();
            // firstNotEmptyItem holds the first row whose IsEmptyItem is set, and its index is the
            // insert position.
            var firstNotEmptyItem = OrderItems.FirstOrDefault(x => x.IsEmptyItem);
            var index = OrderItems.IndexOf(firstNotEmptyItem);
            var groups = items.GroupBy(x => x.OtherDimensionsGroup);

            foreach (var resultGroup in groups)
            {
                var vms = new List<SaleOrderItemViewModel>();

                foreach (var item in resultGroup)
                {
                    // The vms list is passed to SetItemAsync, so duplicates are judged against
                    // rows built for this group. Duplicates are skipped only when skipDuplicates
                    // is set and dimension info is not being added.
                    var vm = AddNewEmptyOrderItem(false);
                    vms.Add(vm);

                    // SetItemAsync may return a view model that replaces the local reference.
                    vm = await vm.SetItemAsync(item.Item, skipPriceLeveInfoUpdate, !addWithDimensionsInfo && skipDuplicates, vms);

                    await vm.MapByAddInfo(item, viewModels);

                    vm.IsDimensionGroupItem = addWithDimensionsInfo;

                    // Assembly rows reset the insert position to the empty row's current
                    // index, because adding them can shift rows in OrderItems; their rate from the
                    // customer's history is not applied.
                    if (item.Item.Type == ItemType.AssemblyItem)
                        index = OrderItems.IndexOf(firstNotEmptyItem);
                    else
                    {
                        // The historical rate overrides the price only when the line has a rate
                        // and price level info was found.
                        var isPricelevelExist = await vm.LoadSellingItemAdditionalInfo();
                        if (item.Rate.HasValue && isPricelevelExist)
                            vm.Rate = item.Rate.Value;
                    }

                    if (item.RelatedItems?.Count > 0)
                    {
                        foreach (var relatedItem in item.RelatedItems)
                        {
                            var relatedVm = AddNewEmptyOrderItem(false);
                            vms.Add(relatedVm);

                            // A related item is filled in only when a selling item with its id is
                            // present in sellingItems.
                            var sellingItem = sellingItems?.FirstOrDefault(x => x.Id == relatedItem.RelatedItemId);
                            if (sellingItem != null)
                            {
                                // Related rows always skip duplicates, whatever skipDuplicates is.
                                relatedVm = await relatedVm.SetItemAsync(sellingItem, skipPriceLeveInfoUpdate, true, vms);

                                var relatedVmItem = new ShortAddSaleOrderItemModel()
                                {
                                    Item = sellingItem,
                                    UnitOfMeasure = relatedItem.UnitOfMeasure
                                };

                                await relatedVm.MapByAddInfo(relatedVmItem, viewModels);

                                if (sellingItem.Type == ItemType.AssemblyItem)
                                    index = OrderItems.IndexOf(firstNotEmptyItem);
                                else
                                {
                                    var isPricelevelExist = await relatedVm.LoadSellingItemAdditionalInfo();
                                    // Related rows take their rate from ItemCost, on the same
                                    // price level condition as the main line.
                                    if (relatedItem.ItemCost.HasValue && isPricelevelExist)
                                        relatedVm.Rate = relatedItem.ItemCost.Value;
                                }
                            }
                        }
                    }
                }

                // The whole group goes in as one block at the current insert position.
                OrderItems.InsertRange(vms, index);

                if (addWithDimensionsInfo)
                {
                    var firstItem = vms.FirstOrDefault();
                    if (firstItem != null)
                    {
                        // Inserts a header line for the group key. The last row that is a group
                        // header or is not a sub-row is then marked as the subtotal, and subtotals
                        // are recalculated.
                        await InsertHeaderLine(firstItem, resultGroup.Key);

                        vms.Last(x => x is SaleOrderGroupItemViewModel ||
                                      !(x is SaleOrderGroupSubItemViewModel)).IsSubtotal = true;

                        CalculateSubtotalAmount();
                    }
                }
            }

            // Index, view, unit, split-availability, status and total updates run once for all
            // groups rather than per row.
            UpdateItemIndexes();
            OrderItemsView.Refresh();
            UpdateUom();
            UpdateCanSplitItemsByAvailability();
            UpdateSaleOrderItemStatuses();
            CalculateTotalAmount();

            Wait(false);
        }

        private void SplitByPercent()
        {
            // Does nothing unless split shipping is on.
            if (!SplitShipping)
                return;

            var result = _navigationExplorer.ShowPercentSelectorDialog("Split Ship Qty by Percent");
            var output = result?.OutputResult;

            // Any output other than a decimal, such as a closed dialog, leaves all lines
            // untouched.
            if (output is decimal)
            {
                var percentage = (decimal)output;
                var itemViewModels = OrderItemsView.OfType<SaleOrderItemViewModel>().Where(x => x.Selected).ToList();

                // With no rows checked, the percentage applies to every row in the view.
                if (itemViewModels.Count == 0)
                    itemViewModels = OrderItemsView.OfType<SaleOrderItemViewModel>().ToList();

                foreach (var itemViewModel in itemViewModels)
                {
                    // Void lines, shipped lines and lines with nothing left to ship are skipped.
                    if (itemViewModel.Status != SaleOrderItemStatus.Void &&
                        itemViewModel.Status.IsNotShipped() && itemViewModel.RemainingShipOrderItemQty != 0)
                    {
                        // Example: remaining 10 at 25 percent gives 2.5, which RoundTotal then
                        // rounds with midpoints away from zero.
                        itemViewModel.SplitShipQTY = (itemViewModel.RemainingShipOrderItemQty *
                                                      (percentage / 100)).RoundTotal(MidpointRounding.AwayFromZero);

                        // Each new split quantity is validated right after it is set.
                        itemViewModel.ValidateSplitShipQTY();
                    }
                }
            }
        }

        private UnreserveOrderItemsPanelViewModel _unreserveOrderItemsPanel;

        /// <summary>
        /// The panel in which saved lines give back their reservation; made on first use.
        /// </summary>
        public UnreserveOrderItemsPanelViewModel UnreserveOrderItemsPanel
        {
            get => _unreserveOrderItemsPanel;
            private set => SetProperty(() => UnreserveOrderItemsPanel, ref _unreserveOrderItemsPanel, value);
        }

        /// <summary>
        /// Opens the unreserve panel on the saved lines among items; the order is reloaded once the
        /// panel has saved.
        /// </summary>
        private void UnReserveItemInternal(IList<SaleOrderItemViewModel> items, ActionsManagerNextAction nextAction)
        {
            // Only saved lines are listed, each id once. Unsaved rows are ignored, and if no saved
            // rows remain the panel is not opened.
            var panelItems = items
                .Where(x => x.Id.HasValue)
                .Select(x => x.Id.Value)
                .Distinct()
                .Select(id => new UnreserveOrderItemsPanelItemModel { SaleOrderItemId = id })
                .ToList();

            if (panelItems.Count == 0)
                return;

            // The panel is resolved from the container once. Initialize runs without being
            // awaited, and the Saved handler is attached only here, so later opens do not add it
            // again.
            if (UnreserveOrderItemsPanel == null)
            {
                UnreserveOrderItemsPanel = DependencyLocatorBase.DependencyContainer.Resolve<UnreserveOrderItemsPanelViewModel>();
                UnreserveOrderItemsPanel.Initialize().Forget();
                UnreserveOrderItemsPanel.Saved.Add(UnreserveOrderItemsPanel_Saved);
            }

            // Each open passes the current ids and the follow-up action to the panel.
            UnreserveOrderItemsPanel.Show(new UnreserveOrderItemsPanelModel
            {
                Items = panelItems,
                ActionsManagerNextAction = nextAction
            });
        }

        /// <summary>
        /// After the panel saves, the order is reloaded without awaiting the refresh.
        /// </summary>
        private void UnreserveOrderItemsPanel_Saved(object sender, EventArgs e)
        {
            RefreshAsync().Forget();
        }
    }
}
