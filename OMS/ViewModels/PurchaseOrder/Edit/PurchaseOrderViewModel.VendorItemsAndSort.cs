/*
 * Adds vendor list items to the purchase order and sorts its item grid. AddVendorItems loads the
 * chosen items in one call and writes each into an empty order row while property notifications
 * are suppressed. It then loads costs and allocation figures for the added items and applies them,
 * along with per-item notes, to every non-empty row. RefreshLabels reloads the label list from the
 * ids on the model, and CheckNumberUnique shows a dialog when the service reports a number clash.
 * SortItems rebuilds the view's sort descriptions so that empty rows always come after filled
 * rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Commands;
using MoreLinq.Extensions;
using NLog;
using OMS.Domain.Base;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Label;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.PurchaseOrder.ProfitAndLoss;
using OMS.Models.Shared.SaleOrder;
using OMS.Models.Shared.SaleOrder.ProfitAndLoss;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Vendor;
using OMS.Models.Shared.Warehouse;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Models;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.UserControls.Dialogs;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Groups;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Vendor.DetailedPanels;
using OMS.ViewModels.Vendor.DetailedPanels.Interfaces;
using OMS.View.Core;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.UserControls;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Extensions;
using OMS.Controls.NoteOrder;
using TransactionPanelViewModel = OMS.ViewModels.TransactionPanel.TransactionPanelViewModel;
using OMS.Models.Shared.Base.Filter;
using System.ComponentModel.DataAnnotations;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.TransactionPanel;
using OMS.Quoting.Models;
using OMS.ECommerce.Models;
using OMS.Measurements.Models;
using OMS.Controls;
using OMS.Models.Schedule;
using OMS.Remote.Services;
using System.Collections.Concurrent;
using OMS.Models.Shared;

namespace OMS.ViewModels.PurchaseOrder.Edit
{
    using Dictionary = OMS.Resources.Dictionary;
    public partial class PurchaseOrderViewModel : BaseOrderWithCustomDataViewModel<
            PurchaseOrderModel,
            PurchaseOrderItemShortModel,
            PurchaseOrderItemViewModel>,
        IAddVendorItemsViewModel, IHandleEscOrder, IAskAndQuickSaveViewModel<PurchaseOrderModel>
    {
        /// <summary>
        /// Always returns true once it reaches the end. Items the service does not return are
        /// skipped without notice, and the other entries are still added.
        /// </summary>
        public async Task<bool> AddVendorItems(IList<VendorItemsListInfoViewModel> itemList)
        {
            // The busy state set here is cleared only at the end of the method, after all the
            // awaited loads.
            Wait(true);
            var ids = itemList.Select(x => x.ItemId).ToList();
            // Loads every requested item in a single call, using the selected warehouse and vendor
            // when they are set and passing null when they are not.
            var items = await _itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel
            {
                Ids = ids,
                UomType = UnitOfMeasureBusinessObjectType.UnitOfSale,
                WarehouseId = SelectedWarehouse?.Id,
                VendorId = SelectedVendor?.Id
            });

            // The two lists start as the same item and unit-of-measure pairs, built together in
            // the loop, and feed the cost query and the allocation query.
            var itemCosts = new List<ItemUomParamDto>();
            var idModels = new List<ShortSaleOrderItemTypeModel>();

            // Property-change handling stays suppressed while rows are filled and is switched back
            // on before costs are applied.
            ChangeSuppressProperty(true);

            foreach (var listItem in itemList)
            {
                var purchaseItemModel = items.FirstOrDefault(x => x.Id == listItem.ItemId);

                if (purchaseItemModel != null)
                {
                    // Each item reuses an existing empty row if there is one. Otherwise a new
                    // empty row is requested first, and First then picks it up.
                    var orderItem = OrderItems.FirstOrDefault(x => x.IsEmptyItem);

                    if (orderItem == null)
                    {
                        CheckAddNewEmptyOrderItem();
                        orderItem = OrderItems.First(x => x.IsEmptyItem);
                    }

                    // Quantity falls back to 1 when the list entry gives none, so an entry with a
                    // null OrderQty becomes a row with Qty 1.
                    await orderItem.SetItemAsync(purchaseItemModel, true, true, false, null, listItem.OrderQty ?? 1);
                    itemCosts.Add(new ItemUomParamDto
                    {
                        ItemId = purchaseItemModel.Id.Value,
                        UnitOfMeasureId = purchaseItemModel.UnitOfMeasureId
                    });

                    idModels.Add(new ShortSaleOrderItemTypeModel
                    {
                        ItemId = purchaseItemModel.Id.Value,
                        UnitOfMeasureId = purchaseItemModel.UnitOfMeasureId
                    });
                }
            }

            ChangeSuppressProperty(false);

            // Costs are loaded once for all added pairs, after the rows exist, instead of one
            // request per row.
            var costs = await _itemService.LoadItemCosts(itemCosts, SelectedVendor?.Id);

            var allocationInfo = await _allocationManagerService.LoadSaleOrderAllocationInfo(idModels,
                SelectedWarehouse?.Id, null, false, Model.Id);

            // This pass covers every filled row, including rows that were on the order before this
            // call, not only the rows added above. The ToList snapshot keeps the loop independent
            // of later changes to OrderItems.
            foreach (var purchaseOrderItemViewModel in OrderItems.Where(x => !x.IsEmptyItem).ToList())
            {
                // A row whose item has no loaded cost keeps its item's own ItemCost. For example,
                // if costs returns no entry for that id, cost is null and the fallback is used.
                var cost = costs.FirstOrDefault(x => x?.Id == purchaseOrderItemViewModel.SelectedItem?.Id);
                purchaseOrderItemViewModel.ItemCost = cost?.ItemCost ?? purchaseOrderItemViewModel.SelectedItem?.ItemCost;

                var itemAllocationModel = allocationInfo.FirstOrDefault(x => x.Id == purchaseOrderItemViewModel.SelectedItem?.Id);

                if (itemAllocationModel != null)
                {
                    // The row's QuantityOnPurchaseOrders takes the allocation's QuantityIncoming,
                    // and TotalQuantityOnPurchaseOrders takes its QuantityOnPurchaseOrders.
                    purchaseOrderItemViewModel.Model.QuantityOnPurchaseOrders =
                        itemAllocationModel.QuantityIncoming;

                    purchaseOrderItemViewModel.Model.TotalQuantityOnPurchaseOrders =
                        itemAllocationModel.QuantityOnPurchaseOrders;
                }

                // Notes come from the first list entry with the same item id. A row that matches
                // no entry gets an empty list.
                var notes = itemList.FirstOrDefault(x =>
                            x.ItemId == purchaseOrderItemViewModel.SelectedItem?.Id
                        )
                        ?.Notes
                    ?? new List<OrderNoteModel>();

                // Notes are tagged as purchase order item notes before they are handed to the row.
                notes.ForEach(x => x.EntityType = BusinessObjectType.PurchaseOrderItem);

                purchaseOrderItemViewModel.TryCreateNotes(notes);

                purchaseOrderItemViewModel.RaisePropertiesChanged();
            }

            // Runs after every row has its cost and notes.
            await UpdateChannelsInfo();

            Wait(false);

            return true;
        }
        #region Commands
        #endregion
        #region Navigation
        #region Related Orders
        #endregion Related Orders
        #endregion Navigation
        #region Load Data
        #endregion
        #region Validation


        #endregion

        #region Labels
        /// <summary>
        /// Skip 0 and Take int.MaxValue ask for all matching labels in one page. Only labels whose
        /// Id has a value are included in the filter.
        /// </summary>
        private async Task RefreshLabels()
        {
            var labels = _labelService.Search(new LabelFilter
            {
                LabelIds = Model.Labels?.Where(x => x.Id.HasValue)?.Select(x => x.Id.Value)?.ToArray(),
                Skip = 0,
                Take = int.MaxValue
            });

            // The collection is replaced rather than changed in place, so bindings receive a new
            // instance.
            Labels = new ObservableCollection<LabelDto>(await labels);
        }
        #endregion


        private async Task CheckNumberUnique(string value)
        {
            // The order's own id is sent along with the number being checked.
            var isPurchaseOrderUnique = await _purchaseOrderService.IsPurchaseOrderNumberUnique(value, Model.Id);

            if (!isPurchaseOrderUnique)
            {
                // These view parameters are set before the dialog is created, so they are in place
                // when it opens.
                ViewParams["Number"] = value;
                ViewParams["OrderType"] = BusinessObjectType.SaleOrder;

                var dialog = new DialogControl<object>(typeof(OrderNumberIsNotUniqueDialog));
                await dialog.ShowDialog<object>();
            }
        }

        /// <summary>
        /// A null model leaves the current sort unchanged.
        /// </summary>
        private void SortItems(SortModel model)
        {
            if (model is null)
            {
                return;
            }

            // Sorting is refused while group header rows are present, and the user is shown an
            // info message.
            if (OrderItems.Any(x => x is IGroupHeaderItem))
            {
                _messageDialog.Show(Dictionary.m_CantSortWithGroupItems, MessageType.Info);
                return;
            }

            // Clearing the selection before adding descriptions keeps no stale row selected while
            // the view re-sorts.
            IsSorted = true;
            OrderItemsView.SortDescriptions.Clear();
            SelectedOrderItem = null;
            // This ascending key always comes first. Since false sorts before true, filled rows
            // stay above empty rows whatever direction the user picks.
            OrderItemsView.SortDescriptions.Add(new SortDescription("IsEmptyItem", ListSortDirection.Ascending));

            // Any direction other than Ascending is treated as Descending.
            var direction = model.OrderDirection == OrderDirection.Ascending
                ? ListSortDirection.Ascending
                : ListSortDirection.Descending;

            // Each known OrderBy key adds one secondary sort. An unknown key leaves only the
            // empty-row key, which keeps the existing order among filled rows.
            if (model.OrderBy.Equals("LineNumberSort"))
            {
                OrderItemsView.SortDescriptions.Add(new SortDescription("RowOrderNumber", direction));
            }

            if (model.OrderBy.Equals("ItemNameSort"))
            {
                OrderItemsView.SortDescriptions.Add(new SortDescription(nameof(PurchaseOrderItemViewModel.ItemNameString), direction));
            }

            if (model.OrderBy.Equals("DescriptionSort"))
            {
                OrderItemsView.SortDescriptions.Add(new SortDescription("Description", direction));
            }

            if (model.OrderBy.Equals("QtySort"))
            {
                OrderItemsView.SortDescriptions.Add(new SortDescription(nameof(PurchaseOrderItemViewModel.Qty), direction));
            }

            if (model.OrderBy.Equals("RateSort"))
            {
                OrderItemsView.SortDescriptions.Add(new SortDescription(nameof(PurchaseOrderItemViewModel.ItemCost), direction));
            }
        }
    }
}
