/*
 * Turns purchase order requests into lines on the open purchase order, and keeps the detail panels
 * and event handlers in step with the order being edited. ApplyFromRequests either passes every
 * request to ApplyRequests for plain insertion, or first asks the user through a radio-button
 * dialog how to merge. In the merge case it then calls the service once for each item, folding the
 * result into an existing line or adding new ones. Both paths load selling item details in one
 * batch, resolve line view models from the dependency container, and insert them after the last
 * line that has an item. SelectedItemChanged refreshes only the panels that are visible, and
 * AttachEvents adds its handlers after the base wiring.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Resources;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.UserControls.Dialogs;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Dialogs.Models;
using OMS.ViewModels.Item;
using OMS.ViewModels.Item.Warehouses.DetailedPanel.Models;
using OMS.ViewModels.PurchaseOrder.Edit.RequestsList;
using OMS.ViewModels.Vendor.DetailedPanels.Interfaces;

namespace OMS.ViewModels.PurchaseOrder.Edit
{
    using Dictionary = OMS.Resources.Dictionary;
    /// <summary>
    /// Represents view model for purchase order
    /// </summary>
    public partial class PurchaseOrderViewModel : BaseOrderWithCustomDataViewModel<PurchaseOrderModel, PurchaseOrderItemShortModel, PurchaseOrderItemViewModel>, IAddVendorItemsViewModel, IContainsMarkerDetailedPanel, IInvoiceDetailedPanelParent, IHandleEscOrder, IAskAndQuickSaveViewModel<PurchaseOrderModel>
    {
        /// <summary>
        ///     Apply purchase order requests
        /// </summary>
        public async Task ApplyFromRequests(PurchaseOrderRequestListItemShortViewModel[] requests, bool mergeItems)
        {
            // Without merging, every request becomes a new line and no dialog is shown.
            if (!mergeItems)
            {
                await ApplyRequests(requests);
                return;
            }

            // The radio-button dialog reads its options from ViewParams under this key, so the key
            // has to be set before the dialog is shown. Merge is preselected.
            ViewParams["InputParameter"] = new RadioButtonDialogInitEnumModel
            {
                EnumValues = new List<Enum>
                {
                    LinkPORequestToPOMethod.Merge,
                    LinkPORequestToPOMethod.MergeAndCombineQtyBelowSOQty
                },

                DefaultValue = LinkPORequestToPOMethod.Merge,
                Message = Dictionary.m_applyPORequestsMethodQuestion,
                ApplyButtonName = "Link"
            };

            var dialog = new DialogControl<Enum>(typeof(RadioButtonDialog));
            var result = await dialog.ShowDialog();

            // A null result means the dialog was dismissed; no server call has been made yet, so
            // the order is left unchanged.
            if (result == null)
                return;

            var selectedMethod = (LinkPORequestToPOMethod)result;

            // Requests without an item id are skipped, and duplicates are removed so that each
            // item's details are loaded only once.
            var ids = requests.Where(x => x.ItemId.HasValue).Select(c => c.ItemId.Value).Distinct().ToList();
            var items = await _itemService.LoadSellingItemsByIds(
                new LoadSellingItemsByIdsModel()
                {
                    Ids = ids,
                    UomType = default(UnitOfMeasureBusinessObjectType),
                    WarehouseId = SelectedWarehouse?.Id,
                    VendorId = SelectedVendor?.Id
                });

            // There is one server call per item id, and requests that share an item go together:
            // three requests for item 7 become one call carrying their three ids.
            foreach (var request in requests.GroupBy(x => x.ItemId))
            {
                // Only a top-level line that has an item can be a merge target; empty rows and
                // group sub-items are ignored.
                var item = OrderItems.FirstOrDefault(x =>
                    !x.IsEmptyItem && x.SelectedItem != null && !(x is PurchaseOrderGroupSubItemViewModel) &&
                    x.SelectedItem.Id == request.Key);

                var ids2 = request.Select(x => x.Id.Value).ToArray();
                // Passing the existing line's model along with the chosen method lets the service
                // combine the requests into that line. When no line exists, null is passed and new
                // lines come back.
                var serverResult =
                    await _purchaseOrderService.CreatePurchaseOrderItemsFromRequestAsync(Model.Id.Value, ids2, item?.Model, selectedMethod);

                if (item != null)
                {
                    // When merging into an existing line, only the first returned line is used. It
                    // is mapped over the existing line, its quantity is kept as NewPoRequestsQty,
                    // and the cases are recomputed from that quantity.
                    var newItem = serverResult.First();
                    await item.Map(newItem, item.SelectedItem);
                    item.NewPoRequestsQty = newItem.Qty;
                    item.CalculateCasesByQty();
                    // Once the order has left New status, a merged line is locked against quantity
                    // changes and other edits.
                    if (PurchaseOrderStatus != PurchaseOrderStatus.New)
                    {
                        item.CanChangeQty = false;
                        item.CanChange = false;
                    }
                }
                else
                {
                    // New lines are inserted after the last line that has an item, so trailing
                    // empty rows stay at the bottom. For example, with items at 0–4 and an empty
                    // row at 5, lines are inserted at 5, 6 and so on. With no such line, insertion
                    // starts at 0.
                    var index = 0;
                    var lastItem = OrderItems.LastOrDefault(c => c.SelectedItem != null);
                    if (lastItem != null)
                        index = OrderItems.IndexOf(lastItem) + 1;

                    foreach (var purchaseOrderItemShortModel in serverResult)
                    {
                        var emptyItem = DependencyLocatorBase.DependencyContainer.Resolve<PurchaseOrderItemViewModel>();
                        emptyItem.ParentViewModel = this;
                        await emptyItem.Initialize();
                        // Selling item details come from the batch loaded before the loop and are
                        // matched by item id.
                        await emptyItem.Map(purchaseOrderItemShortModel, items.First(c => c.Id == purchaseOrderItemShortModel.ItemId));

                        emptyItem.CanChangeQty = CanUpdate;
                        emptyItem.CanChange = CanUpdate;
                        emptyItem.ValidateGreaterThanReceivedQty = false;
                        OrderItems.Insert(index, emptyItem);

                        index++;
                    }
                }
            }

            // This is set once, after every item group has been handled, so the merged lines count
            // as unsaved changes.
            IsChanged = true;
        }

        /// <summary>
        /// Creates lines for all requests that have an id in a single server call, passing neither
        /// an existing line nor a merge method.
        /// </summary>
        private async Task ApplyRequests(PurchaseOrderRequestListItemShortViewModel[] requests)
        {
            var result = await _purchaseOrderService.CreatePurchaseOrderItemsFromRequestAsync(Model.Id.Value,
                requests.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToArray());

            // Item ids are taken from the lines the server returned, not from the requests.
            var ids = result.Where(x => x.ItemId.HasValue).Select(c => c.ItemId.Value).ToList();
            var items = await _itemService.LoadSellingItemsByIds(
                new LoadSellingItemsByIdsModel()
                {
                    Ids = ids,
                    UomType = default(UnitOfMeasureBusinessObjectType),
                    WarehouseId = SelectedWarehouse?.Id,
                    VendorId = SelectedVendor?.Id
                });

            // The insertion point follows the same rule as in ApplyFromRequests: right after the
            // last line that has an item, or 0 if there is none.
            var index = 0;
            var lastItem = OrderItems.LastOrDefault(c => c.SelectedItem != null);
            if (lastItem != null)
                index = OrderItems.IndexOf(lastItem) + 1;

            foreach (var purchaseOrderItemShortModel in result)
            {
                var emptyItem = DependencyLocatorBase.DependencyContainer.Resolve<PurchaseOrderItemViewModel>();
                emptyItem.ParentViewModel = this;
                await emptyItem.Initialize();
                var selectedItem =
                    items.First(c => c.Id == purchaseOrderItemShortModel.ItemId);

                await emptyItem.Map(purchaseOrderItemShortModel, selectedItem, false);
                emptyItem.CanChangeQty = CanUpdate;
                emptyItem.CanChange = CanUpdate;
                emptyItem.ValidateGreaterThanReceivedQty = false;
                OrderItems.Insert(index, emptyItem);

                index++;
            }

            MergeBeforeSave = false;

            // The total is recomputed once, after all the new lines are in place.
            UpdateTotal();
        }

        /// <summary>
        /// Called when selected item is changed
        /// </summary>
        protected override void SelectedItemChanged()
        {
            // Load vendor price history by selected
            if (PriceHistoryDetailedPanelViewModel.IsVisiblePanel)
            {
                // Price history is keyed by the selected line's item and unit of measure plus the
                // vendor. Each of these is null when no line or item is selected.
                var inputParams = new VendorPriceHistoryPanelInputParams
                {
                    ItemId = SelectedOrderItem?.SelectedItem?.Id,
                    VendorId = SelectedVendor?.Id,
                    UnitOfMeasureId = SelectedOrderItem?.SelectedUnitOfMeasure?.Id
                };

                PriceHistoryDetailedPanelViewModel.Refresh(inputParams);
            }

            // load item stock grid by selected
            if (ItemStockDetailedViewModel != null && ItemStockDetailedViewModel.IsVisiblePanel)
            {
                // The stock panel is refreshed on its current tab, filtered to the selected
                // warehouse, and given this order's id.
                var inputParams = new ItemStockPanelInputParams
                {
                    ItemId = SelectedOrderItem?.SelectedItem?.Id,
                    ItemName = SelectedOrderItem?.SelectedItem?.DisplayName,
                    UnitOfMeasureId = SelectedOrderItem?.SelectedUnitOfMeasure?.Id,
                    SelectedTab = ItemStockDetailedViewModel.SelectedTab,
                    WarehouserId = SelectedWarehouse?.Id,
                    SkipPurchaseOrderId = Model.Id
                };

                ItemStockDetailedViewModel.Refresh(inputParams);
            }

            // The warehouse info panel is updated only when the selected line's model has an item
            // id, because that id is read with Value.
            if (ItemWarehouseInfoDetailedViewModel.IsVisiblePanel && SelectedOrderItem?.Model?.Item?.Id != null)
            {
                var input = new ItemWarehouseInfoInputModel
                {
                    ItemId = SelectedOrderItem.Model.Item.Id.Value,
                    WarehouseId = SelectedWarehouse?.Id,
                };

                ItemWarehouseInfoDetailedViewModel.Show(input);
            }
        }

        /// <summary>
        ///     Attach events
        /// </summary>
        protected override void AttachEvents()
        {
            // The base handlers are attached first, and this class's subscriptions are added after
            // them.
            base.AttachEvents();

            ActionsManagerPanel.Saved.Add(ActionsManagerPanel_Saved);
            LandedCostInfoDetailedPanelViewModel.Saved.Add(LandedCostInfoDetailedPanelViewModel_Saved);
            // Connects display-name events from the form builder settings to the column selector.
            _formBuilderSettingsManager.FormBuilderSettingsViewModel.RaiseDisplayNameEvent.Add(ColumnSelector.RaiseDisplayNameEventHandler);

            // Group validation state changes are routed to GroupValidationStateChanged.
            ValidationManager.GroupHasErrorsStateChanged.Add(GroupValidationStateChanged);
        }

        /// <summary>
        ///     Event implementation to trigger if new contact card is selected
        /// </summary>
        private void SelectedContactCardChanged()
        {
            // Marks the order as changed and copies the current contact card selection into the
            // model as an array.
            IsChanged = true;

            Model.ContactCards = SelectedContactCard.ToArray();
        }
    }
}
