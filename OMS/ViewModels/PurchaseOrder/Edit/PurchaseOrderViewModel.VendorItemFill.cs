/*
 * Fills purchase order lines from vendor items picked without a detailed panel. Selling item data
 * for every requested id is loaded in one call. Each found item is put into an empty order line,
 * with one created when none is free, while property handling is suppressed. Costs and allocation
 * info for the added items are then fetched in batch and applied to every non-empty line, together
 * with notes from the source list. Channel info is refreshed afterwards and the wait state is
 * cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Mvvm;
using DevExpress.Utils;
using MireDex.Client.ViewModels;
using MoreLinq.Extensions;
using OMS.Client.Data;
using OMS.Core;
using OMS.Domain.Extensions;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.Schedule;
using OMS.Domain.Models.Schedule.Common.Interfaces;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Extensions;
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.PurchaseOrder;
using OMS.Remote;
using OMS.Remote.Services;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.View;
using OMS.View.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.PurchaseOrder.Edit.RequestsList;
using OMS.ViewModels.Vendor.DetailedPanels;
using OMS.ViewModels.Vendor.DetailedPanels.Interfaces;

namespace OMS.ViewModels.PurchaseOrder.Edit
{
    using Base = BaseOrderWithCustomDataViewModel<PurchaseOrderModel, PurchaseOrderItemShortModel, PurchaseOrderItemViewModel>;

    public partial class PurchaseOrderViewModel : Base, IAddVendorItemsViewModel
    {
        /// <summary>
        /// Returns true on every completed run; list entries whose id is missing from the service
        /// response are skipped without notice.
        /// </summary>
        public async Task<bool> WithItemsAndWithoutDetailedPanel(IList<VendorItemsListInfoViewModel> itemList)
        {
            Wait();

            var ids = itemList.Select(x => x.ItemId).ToList();

            var sellingItems = await this._itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel()
            {
                Ids = ids,
                UomType = UnitOfMeasureBusinessObjectType.PurchaseOrder,
                WarehouseId = SelectedWarehouse?.Id,
                VendorId = SelectedVendor?.Id
            });

            var sellItemUomsWithCosts = new List<ItemUomParamDto>();
            var sellItemUomsForAllocationsInfo = new List<ShortSaleOrderItemTypeModel>();

            // Stays suppressed until the loop has filled all lines; each line is refreshed later
            // through RaisePropertiesChanged.
            this.ChangeSuppressProperty(true);

            foreach (var listItem in itemList)
            {
                var item = sellingItems.FirstOrDefault(x => x.Id == listItem.ItemId);

                if (item == null)
                {
                    continue;
                }

                // Reuses the first free line. If none exists, CheckAddNewEmptyOrderItem must add
                // one, or First throws.
                var emptyItem = this.OrderItems.FirstOrDefault(x => x.IsEmptyItem);

                if (emptyItem == null)
                {
                    CheckAddNewEmptyOrderItem();

                    emptyItem = this.OrderItems.First(x => x.IsEmptyItem);
                }

                // A list entry without OrderQty gets a quantity of 1.
                await emptyItem.SetItemAsync(item, true, true, qty: listItem.OrderQty ?? 1);

                // The same item and unit pair is collected twice, once in the shape each later
                // service call takes.
                sellItemUomsWithCosts.Add(new ItemUomParamDto
                {
                    ItemId = item.Id!.Value,
                    UnitOfMeasureId = item.UnitOfMeasureId
                });

                sellItemUomsForAllocationsInfo.Add(new ShortSaleOrderItemTypeModel
                {
                    ItemId = item.Id!.Value,
                    UnitOfMeasureId = item.UnitOfMeasureId
                });
            }

            this.ChangeSuppressProperty(false);

            var costResponse = await this._itemService.LoadItemCosts(sellItemUomsWithCosts, SelectedVendor?.Id);

            var allocationsResponse = await this._allocationManagerService.LoadSaleOrderAllocationInfo(
                    sellItemUomsForAllocationsInfo, SelectedWarehouse?.Id, null, false, Model.Id);

            // Covers every non-empty line, so lines that were already on the order are refreshed
            // too, not only the new ones.
            var filteredItems = OrderItems.Where(x => !x.IsEmptyItem).ToList();

            foreach (var purchaseOrderItemViewModel in filteredItems)
            {
                var cost = costResponse.FirstOrDefault(x => x.Id == purchaseOrderItemViewModel.SelectedItem?.Id);

                // When the cost response has no entry for the item, the selling item's own cost is
                // kept.
                purchaseOrderItemViewModel.ItemCost =
                    cost?.ItemCost ?? purchaseOrderItemViewModel.SelectedItem?.ItemCost;

                var allocations = allocationsResponse.FirstOrDefault(x =>
                    x.Id == purchaseOrderItemViewModel.SelectedItem?.Id);

                if (allocations != null)
                {
                    // The allocation's incoming quantity goes to QuantityOnPurchaseOrders, and its
                    // QuantityOnPurchaseOrders goes to the total field.
                    purchaseOrderItemViewModel.Model.QuantityOnPurchaseOrders = allocations.QuantityIncoming;
                    purchaseOrderItemViewModel.Model.TotalQuantityOnPurchaseOrders =
                        allocations.QuantityOnPurchaseOrders;
                }

                // Lines with no matching list entry get an empty note list.
                var notes = itemList.FirstOrDefault(x => x.ItemId == purchaseOrderItemViewModel.SelectedItem?.Id)
                                ?.Notes
                            ?? new List<OrderNoteModel>();

                // Changes the entity type on the note objects taken from the source list, so the
                // caller's items see the change.
                notes.ForEach(x => x.EntityType = BusinessObjectType.PurchaseOrderItemNote);

                purchaseOrderItemViewModel.TryCreateNotes(notes);

                purchaseOrderItemViewModel.RaisePropertiesChanged();
            }

            // Runs once after all lines have their costs and allocations.
            await UpdateChannelsInfo();

            Wait(false);

            return true;
        }
    }
}
