/*
 * Keeps a ship order's packing entries (PackingItems, typed Pack, Case, Pallet or Empty and linked
 * through ParentPackingItem) in step with its order items, and prints case, carton and pallet
 * labels from them. CheckPackaging is the entry point: with no entries it rebuilds everything
 * through AutoCalculateCases, otherwise it prunes mix items and fills in entries for empty items
 * that lack them. AutoCalculateCases hands the calculation to the ship-order service and replaces
 * both PackingItems and PalletShipmentModel with the result. The label methods save and reload a
 * changed order before reading Model.PackingItems. CreatePackingItems builds an item's entry and
 * its cases locally and can rebalance them against the pallet quantities in PalletShipmentModel.
 */
using OMS.Domain.Models.Note;
using OMS.Domain.Models.SaleOrders;
using OMS.Domain.Models.ShipOrders;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Managers;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.FreightPacking;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.View.Core;
using OMS.View.Core.Extensions;
using OMS.View.Core.UserControls.Base;

namespace OMS.ViewModels.ShipOrders.Edit
{
    using OMS.Models.Shared.ShipOrder;
    using OMS.Models.Shared.Dictionaries.FreightPacking;
    using OMS.Models.Shared.Packing;
    using OMS.Shared.Common.Extensions;
    using DevExpress.Xpf.Core;
    using OMS.ViewModels.Core.Base.Order.OrderItem;
    using Microsoft.VisualStudio.Threading;
    using OMS.ECommerce.Models;
    using OMS.Models.Shared.Base;
    using OMS.Helpers.CartonLabelPrint;
    using OMS.Models.Shared.Reports.ShipOrder;
    using OMS.View.Core.Models;
    using OMS.Shared.Common.Enums.Item;

    public partial class ShipOrderViewModel
        : EditWithCustomDataViewModel<ShipOrderModel>,
            IOrderViewModel,
            IAskAndQuickSaveViewModel<ShipOrderModel>
    {
        /// <summary>
        /// Pallet ship quantities for each order item and pallet. AutoCalculateCases sends it to
        /// the service and then replaces it with the returned map, and CreatePackingItems reads and
        /// adjusts it through GetPalletQty, Increase and Decrease.
        /// </summary>
        public PalletShipmentModel PalletShipmentModel { get; set; }

        public async Task CheckPackaging()
        {
            // With no entries at all, every eligible item is recalculated from scratch without
            // recomputing pallets, and nothing below runs.
            if (PackingItems == null || PackingItems.Count == 0)
            {
                await AutoCalculateCases(null, false);
                return;
            }

            var itemsWithMixCases = ShipOrderItems.Where(x => x.IsMix).ToList();
            if (itemsWithMixCases.Any())
            {
                foreach (var item in itemsWithMixCases)
                {
                    var itemPackingItems = PackingItems.Where(x => x.OrderItemId == item.Model.Id).ToList();
                    // Acts only when the mix item has entries and every one of them uses a Case
                    // packing.
                    if (itemPackingItems.Any() && itemPackingItems.All(x =>
                                                   x.FreightPacking is { Type: FreightPackingType.Case }))
                    {
                        // The removal scans the whole PackingItems list, not just this item's
                        // entries, and drops each entry whose child, as judged by HasChild, is a
                        // Pack. The ToList snapshot lets entries be removed while iterating.
                        foreach (var packingItem in PackingItems
                                     .Where(x => x.HasChild(PackingItems, y =>
                                         y.FreightPacking != null &&
                                         y.FreightPacking.Type == FreightPackingType.Pack))
                                     .ToList())
                        {
                            PackingItems.Remove(packingItem);
                        }
                    }
                }
            }

            // Non-mix empty items get entries only if they have none yet. When all of them already
            // have entries, the method returns before loading any defaults.
            var emptyItemsForMixCases = ShipOrderItems.Where(x => !x.IsMix && x.IsEmptyItem).ToList();
            if (emptyItemsForMixCases.Any())
            {
                var emptyItems = emptyItemsForMixCases.Where(x =>
                        PackingItems.Count(y => y.OrderItemId == x.Model.Id) == 0)
                    .ToList();
                if (emptyItems.Count == 0)
                {
                    return;
                }

                // Defaults are loaded once for all empty items. FirstOrDefault yields null when no
                // Empty or Case packing exists.
                var freightPackings = await _freightPackingService.LoadDefaults();
                var itemFreightPacking = freightPackings.FirstOrDefault(x => x.Type == FreightPackingType.Empty);
                var caseFreightPacking = freightPackings.FirstOrDefault(x => x.Type == FreightPackingType.Case);
                foreach (var item in emptyItems)
                {
                    // skipInitInfo is true here, so InitPackingInfo is not called on this path.
                    await AutoCalculateCases(item, false, itemFreightPacking, caseFreightPacking, true);
                }
            }
        }

        /// <summary>
        /// Recalculates entries for one item, or for all eligible items when itemViewModel is null.
        /// The service receives the current entries and pallet map and returns replacements for
        /// both.
        /// </summary>
        public async Task AutoCalculateCases(ShipOrderItemViewModel itemViewModel,
                                             bool recalculatePallets,
                                             FreightPackingDto itemFreightPacking = null,
                                             FreightPackingDto caseFreightPacking = null,
                                             bool skipInitInfo = false)
        {
            var itemModels = new List<ShipOrderItemModel>();
            if (itemViewModel == null)
            {
                // Leaves out empty items, canceled items and group rows. Service items are left
                // out too unless ShowServiceItemOnPackingSlipPdfAndFreight is set or the item is a
                // header.
                itemModels = ShipOrderItems.ToList()
                    .Where(x =>
                        !x.IsEmptyItem &&
                        x.Model.Status != ShipOrderItemStatus.Canceled &&
                        (ShowServiceItemOnPackingSlipPdfAndFreight ||
                         !x.Model.ItemType.IsServiceType() ||
                         x.Model.IsHeader) &&
                        x is not ShipOrderGroupItemViewModel)
                    .Select(x => x.Model).ToList();
            }
            else
            {
                // A zero quantity leaves entries untouched. A null Qty does not equal 0, so such
                // an item still goes to the service.
                if (itemViewModel.Qty == 0)
                {
                    return;
                }

                itemModels = new List<ShipOrderItemModel> { itemViewModel.Model };
            }

            // A null PackingItems is sent as an empty list, so the service always gets a list.
            var result = await _shipOrderService.RecalculatePackingItemsAsync(PackingItems?.ToList() ?? new List<ShipOrderPackingItemDto>(),
                itemModels, PalletShipmentModel, recalculatePallets);
            PackingItems = result.PackingItems;
            // Rebuilds the pallet map from the service result, turning each value into
            // PalletItemShipmentModel pairs of pallet id and ship quantity.
            var palletShipment = new Dictionary<long, IList<PalletItemShipmentModel>>();
            foreach (var (key, value) in result.PalletShipment)
            {
                palletShipment.Add(key, value.Select(x => new PalletItemShipmentModel(x.PalletId, x.ShipQty)).ToList());
            }

            PalletShipmentModel = new PalletShipmentModel(palletShipment);
            // InitPackingInfo runs only after both PackingItems and PalletShipmentModel have been
            // replaced, so it sees a consistent pair.
            if (!skipInitInfo)
            {
                InitPackingInfo();
            }
        }



        /// <summary>
        /// Chooses grouped or per-item case labels based on HideCasesLabelsOnShipOrder. The print
        /// task is started and not awaited, so this returns before printing finishes.
        /// </summary>
        private void PrintCaseLabels(BaseChildControl window)
        {
            if (HideCasesLabelsOnShipOrder)
            {
                PrintGroupedCaseLabels(window);
            }
            else
            {
                PrintCaseLabelsInternal(window, false).Forget();
            }
        }

        private void PrintGroupedCaseLabels(BaseChildControl window)
        {
            PrintCaseLabelsInternal(window, true).Forget();
        }

        /// <summary>
        /// Pallet count is the sum of NumberOfPallets over non-empty items that have a value,
        /// rounded up. For example, 1.2 and 0.5 give 1.7, which becomes 2. Reserve labels always
        /// get a pallet count of 0.
        /// </summary>
        private BuildGenericLabelsReportModel GetGenericLabelReportModel(int labelsCount, bool isReserveLabel = false)
        {
            var palletCount = ShipOrderItems
                .Where(x =>
                    !x.IsEmptyItem &&
                    x.NumberOfPallets != null)
                .Sum(x => x.NumberOfPallets);
            return new BuildGenericLabelsReportModel
            {
                Count = labelsCount,
                PalletCount = !isReserveLabel && palletCount != null
                    ? (int)Math.Ceiling(palletCount.Value)
                    : 0,
                MainPhone = Model.Customer?.MainPhone,
                Memo = Model?.Notes?.FirstOrDefault(x =>
                    x.NoteReferenceType == NoteReferenceType.ShipOrableMemoForSignatureLabel)?.Text,
                CustomerName = Model.CustomerName,
                CustomerDisplayName = Model.Customer?.DisplayName,
                CustomerPONumber = Model.CustomerPONumber,
                SaleOrderNumber = Model.SaleOrderNumber,
                SaleOrderId = Model.SaleOrderId,
                LabelPrintSettings = Model.LabelPrintSettings,
                ShipOrderNumber = Model.ShipOrderNumber,
                Barcode = Model.Barcode,
                ShippingAddress = Model.ShippingAddress,
                ShippingMethodName = Model.ShippingInstructions,
            };
        }

        private void PrintCartons(BaseChildControl window)
        {
            // Like the other print helpers, this starts the carton print without awaiting it,
            // using the current Model.PackingItems.
            _shipOrderLabelPrintHelper.PrintCartonLabels(window, Model, GerOrderItems(false, true), Model.PackingItems).Forget();
        }

        private void PrintPallets(BaseChildControl window)
        {
            _shipOrderLabelPrintHelper.PrintPalletLabels(window, Model, Model.PackingItems).Forget();
        }

        /// <summary>
        /// Sorts physical items (not empty, misc or service) into those without pallets, those with
        /// pallets, and those with both CasePack and QtyCasePack above zero. The third group can
        /// overlap either of the first two.
        /// </summary>
        private async Task PrintCaseLabelsInternal(BaseChildControl window, bool groupByItems)
        {
            var itemsWithoutPalletQty = ShipOrderItems.Where(x =>
                !x.IsEmptyItem &&
                x.Model.Item?.IsMisc != true &&
                !x.Model.ItemType.IsServiceType() &&
                x.Model.NumberOfPallets.GetValueOrDefault() == 0).ToList();
            var itemsWithPalletQty = ShipOrderItems.Where(x =>
                !x.IsEmptyItem &&
                x.Model.Item?.IsMisc != true &&
                !x.Model.ItemType.IsServiceType() &&
                x.Model.NumberOfPallets > 0).ToList();
            var itemsWithCasePack = ShipOrderItems.Where(x =>
                !x.IsEmptyItem &&
                x.Model.Item?.IsMisc != true &&
                !x.Model.ItemType.IsServiceType() &&
                x.CasePack > 0 &&
                x.QtyCasePack > 0).ToList();
            
            // When none of the three groups has items, nothing is saved or printed.
            if (itemsWithoutPalletQty.Count > 0 || itemsWithPalletQty.Count > 0 || itemsWithCasePack.Count > 0)
            {
                // Saving and reloading makes Model.PackingItems reflect unsaved edits, or fills it
                // when it is empty, before it is read below.
                if (Changed || Model.PackingItems == null || Model.PackingItems.Count == 0)
                {
                    await SaveAndReload();
                }

                // The lead time defaults to now and is asked for only when some item has no
                // pallets. The pallet and case-pack sections below reuse whatever value ends up
                // here.
                var leadTime = DateTime.Now;
                if (itemsWithoutPalletQty.Count > 0)
                {
                    var leadTimeInput = new EditListItemViewModel<DateTime> { Name = "Lead Time", Value = leadTime };
                    // Any dialog result other than true ends the method, which also skips the
                    // pallet and case-pack sections.
                    if (_messageDialog.ShowEditList(new EditListRequestModel { Items = new List<EditListItemViewModel> { leadTimeInput } }) != true)
                    {
                        return;
                    }

                    leadTime = leadTimeInput.Value;
                    
                    // The template entry for the label is the first Pack entry of these items,
                    // then the first Case entry, then a blank DTO.
                    var firstPackingItem = Model.PackingItems.Where(x =>
                        itemsWithoutPalletQty.Any(y => y.Model.Id == x.OrderItemId) &&
                        x.FreightPacking is { Type: FreightPackingType.Pack }).ToList().FirstOrDefault();
                    if (firstPackingItem == null)
                    {
                        firstPackingItem = Model.PackingItems.Where(x =>
                            itemsWithoutPalletQty.Any(y => y.Model.Id == x.OrderItemId) &&
                            x.FreightPacking is { Type: FreightPackingType.Case }).ToList().FirstOrDefault();
                        if (firstPackingItem == null)
                        {
                            firstPackingItem = new ShipOrderPackingItemDto();
                        }
                    }

                    // With HideCasesLabelsOnShipOrder there is one label per item; otherwise the
                    // count is the total quantity. For example, items of qty 3 and 5 give 8
                    // labels. Qty.Value throws if an item's Qty is null.
                    var reportModelForPrint = GetGenericLabelReportModel(HideCasesLabelsOnShipOrder ? itemsWithoutPalletQty.Count : (int)itemsWithoutPalletQty.Sum(x => x.Qty.Value));
                    await new ShipOrdersSignatureCaseReportPrintConfiguration(reportModelForPrint, firstPackingItem, leadTime, groupByItems).PrintAsync(true);
                }
                if (itemsWithPalletQty.Count > 0)
                {
                    // When labels are hidden, only items with pallets are visited; otherwise every
                    // non-empty item is, including items without pallets.
                    foreach (var item in HideCasesLabelsOnShipOrder ? itemsWithPalletQty : ShipOrderItems.Where(x => !x.IsEmptyItem).ToList())
                    {
                        // Takes this item's Case entries that have a positive quantity or are
                        // reserve labels.
                        var model = Model.PackingItems.Where(x =>
                            x.FreightPacking is { Type: FreightPackingType.Case } && x.OrderItemId == item.Model.Id &&
                            (x.Qty > 0 || x.IsReserveLabel == true)).ToList();
                        if (model.Count > 0)
                        {
                            // Summary count is the number of entries, plus the pallet count
                            // truncated to int when labels are hidden. For example, 4 cases and 2
                            // pallets give 6.
                            var reportModel = GetGenericLabelReportModel(
                                HideCasesLabelsOnShipOrder
                                    ? model.Count + (int)item.NumberOfPallets.GetValueOrDefault()
                                    : model.Count);
                            // Each entry prints its own label with a count of 1 and grouping on.
                            foreach (var packingItem in model)
                            {
                                await new ShipOrdersSignatureCaseReportPrintConfiguration(
                                    GetGenericLabelReportModel(1, packingItem.IsReserveLabel == true), packingItem,
                                    leadTime, true).PrintAsync(true);
                            }

                            // When labels are hidden, the loop stops after the first item that had
                            // matching entries, so only that item prints in this section.
                            if (HideCasesLabelsOnShipOrder)
                            {
                                break;
                            }

                            // Prints one summary label for the item, then publishes a message
                            // telling listeners this item's case labels were printed.
                            await new ShipOrdersSignatureCaseReportPrintConfiguration(reportModel, item.Model, leadTime)
                                .PrintAsync(true);
                            Messenger.Publish(new ShipOrderCaseLabelsPrintMessage(item.Model));
                        }
                    }
                }
                if (itemsWithCasePack.Count > 0)
                {
                    // Same flow as the pallet section above, but over Pack entries, for items that
                    // have a case pack.
                    foreach (var item in HideCasesLabelsOnShipOrder ? itemsWithCasePack : ShipOrderItems.Where(x => !x.IsEmptyItem).ToList())
                    {
                        // Takes this item's Pack entries that have a positive quantity or are
                        // reserve labels.
                        var model = Model.PackingItems.Where(x =>
                            x.FreightPacking is { Type: FreightPackingType.Pack } && x.OrderItemId == item.Model.Id &&
                            (x.Qty > 0 || x.IsReserveLabel == true)).ToList();
                        if (model.Count > 0)
                        {
                            var reportModel = GetGenericLabelReportModel(
                                HideCasesLabelsOnShipOrder
                                    ? model.Count + (int)item.NumberOfPallets.GetValueOrDefault()
                                    : model.Count);
                            foreach (var packingItem in model)
                            {
                                await new ShipOrdersSignatureCaseReportPrintConfiguration(
                                    GetGenericLabelReportModel(1, packingItem.IsReserveLabel == true), packingItem,
                                    leadTime, true).PrintAsync(true);
                            }

                            if (HideCasesLabelsOnShipOrder)
                            {
                                break;
                            }

                            await new ShipOrdersSignatureCaseReportPrintConfiguration(reportModel, item.Model, leadTime)
                                .PrintAsync(true);
                            Messenger.Publish(new ShipOrderCaseLabelsPrintMessage(item.Model));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds one item-level entry with the item's whole quantity, then one child case entry per
        /// case. When recalculatePallets is set, it also moves entries under pallets and adjusts
        /// PalletShipmentModel to match.
        /// </summary>
        private void CreatePackingItems(
            ShipOrderItemViewModel item,
            FreightPackingDto itemFreightPacking,
            FreightPackingDto caseFreightPacking,
            bool recalculatePallets)
        {
            // Dimensions come from the selected carton rule, and weight is the carton weight times
            // CasePack. Any missing part leaves these null.
            var itemPackingItem = new ShipOrderPackingItemDto
            {
                UniqueIdentifier = Guid.NewGuid(),
                FreightPacking = itemFreightPacking,
                Qty = item.Qty,
                OrderItemId = item.Model.Id,
                Length = item.SelectedCartonCBMRule?.CartonLength,
                Width = item.SelectedCartonCBMRule?.CartonWidth,
                Height = item.SelectedCartonCBMRule?.CartonHeight,
                Weight = item.SelectedCartonCBMRule?.CartonWeight * item.CasePack
            };
            PackingItems.Add(itemPackingItem);

            // Cases are created only when both CasePack and QtyCasePack have values.
            if (item.CasePack.HasValue && item.QtyCasePack.HasValue)
            {
                // A cased UOM fills every case completely; otherwise the item quantity is spread
                // across the cases.
                var qty = item.IsCasedUom
                    ? item.CasePack.Value * item.QtyCasePack.Value
                    : item.Qty.Value;

                // Each case takes the lesser of QtyCasePack and what is left. For example, Qty 10,
                // QtyCasePack 4 and CasePack 3 give cases of 4, 4 and 2. Cases created after the
                // quantity runs out get 0, and CaseIndex counts from 1.
                for (var i = 0; i < item.CasePack; i++)
                {
                    var caseQty = qty > item.QtyCasePack.Value ? item.QtyCasePack!.Value : qty;

                    var packingCaseItem = new ShipOrderPackingItemDto
                    {
                        FreightPacking = caseFreightPacking,
                        UniqueIdentifier = Guid.NewGuid(),
                        Qty = caseQty,
                        ParentPackingItem = itemPackingItem,
                        OrderItemId = item.Model.Id,
                        CaseIndex = i + 1
                    };
                    qty -= caseQty;
                    PackingItems.Add(packingCaseItem);
                }
            }

            if (recalculatePallets)
            {
                var orderItemId = item.Model.Id;
                var palletItemPackingItems = new List<ShipOrderPackingItemDto>();
                var packingItemModelsForDel = new List<ShipOrderPackingItemDto>();
                // Loops over pallet entries that carry a packing Id. Each one gets this item's
                // quantity for that pallet, and the item's first entry with simple children is
                // attached to it.
                foreach (var packingItem in PackingItems.Where(x => x.FreightPacking?.Type == FreightPackingType.Pallet))
                {
                    if (packingItem.FreightPacking?.Id != null)
                    {
                        var pallet = PalletShipmentModel.GetPalletQty(item.Model.Id!.Value, packingItem.FreightPacking.Id!.Value);
                        var palletPackingItem = PackingItems.FirstOrDefault(x =>
                            x.OrderItemId == orderItemId && x.ChildItemsAreSimpleItems);
                        if (palletPackingItem != null)
                        {
                            // The pallet entry is set to the quantity this item ships on that
                            // pallet.
                            packingItem.Qty = pallet;
                            // When the entry holds more than fits on the pallet, it is split. A
                            // clone with a fresh identifier and no Id takes the pallet quantity
                            // under the pallet, and the original keeps the rest, being removed if
                            // nothing is left.
                            if (palletPackingItem.Qty > pallet)
                            {
                                var palletChildren = palletPackingItem.GetChildren(PackingItems);
                                var palletPackingItemModel = palletPackingItem.DeepClone()!;
                                palletPackingItemModel.ParentPackingItem = packingItem;
                                palletPackingItemModel.Qty = pallet;
                                palletPackingItemModel.UniqueIdentifier = Guid.NewGuid();
                                palletPackingItemModel.Id = null;
                                palletPackingItemModel.OrderItemId = orderItemId;
                                palletPackingItem.Qty = palletPackingItem.Qty - pallet;
                                if (palletPackingItem.Qty <= 0)
                                {
                                    packingItemModelsForDel.Add(palletPackingItem);
                                }

                                // Children are moved to the clone in order until their total
                                // reaches the pallet quantity. For example, with a pallet of 6 and
                                // cases of 4, 4 and 2, the first two cases move because 8 is at
                                // least 6.
                                var sum = 0m;
                                foreach (var child in palletChildren)
                                {
                                    child.ParentPackingItem = palletPackingItemModel;
                                    sum += child.Qty ?? 0;
                                    if (sum >= pallet)
                                    {
                                        break;
                                    }
                                }

                                palletItemPackingItems.Add(palletPackingItemModel);
                            }
                            else
                            {
                                // When everything fits, the whole entry is placed under the pallet
                                // without splitting.
                                palletPackingItem.ParentPackingItem = packingItem;
                            }
                        }
                    }
                }

                // Clones are added and empty originals removed only after the loop, because the
                // loop enumerates PackingItems lazily and changing it mid-loop would break that
                // enumeration.
                PackingItems.AddRange(palletItemPackingItems);
                foreach (var packingItemForDel in packingItemModelsForDel)
                {
                    PackingItems.Remove(packingItemForDel);
                }

                // Brings PalletShipmentModel in line with the cases actually placed under each
                // pallet, for this item's entries that have simple children.
                foreach (var caseParentItem in PackingItems.Where(x =>
                             x.OrderItemId == orderItemId && x.ChildItemsAreSimpleItems))
                {
                    var children = caseParentItem.GetChildren(PackingItems);
                    // Skips entries with no children or whose parent is not a pallet.
                    if (children.IsEmpty() || caseParentItem.ParentPackingItem?.FreightPacking?.Type !=
                        FreightPackingType.Pallet)
                    {
                        continue;
                    }

                    var palletPackingItemId = caseParentItem.ParentPackingItem.FreightPacking.Id!.Value;
                    var caseQty = children.Sum(x => x.Qty ?? 0);
                    var palletShipmentQty =
                        PalletShipmentModel.GetPalletQty(item.Model.Id!.Value, palletPackingItemId);
                    // Moves the stored pallet quantity by the difference so it equals the case
                    // total. For example, cases summing to 8 against a stored 6 increase it by 2.
                    if (caseQty > palletShipmentQty)
                    {
                        PalletShipmentModel.Increase(item.Model.Id!.Value, palletPackingItemId,
                            caseQty - palletShipmentQty);
                    }
                    else if (palletShipmentQty > caseQty)
                    {
                        PalletShipmentModel.Decrease(item.Model.Id!.Value, palletPackingItemId,
                            palletShipmentQty - caseQty);
                    }
                }
            }
        }
    }
}
