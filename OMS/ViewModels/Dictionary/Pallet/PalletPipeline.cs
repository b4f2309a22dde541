/*
 * Tracks how pallet item quantities are split between rows already placed on pallets and rows
 * still waiting, and moves quantity from one side to the other. The DTO constructor builds both
 * sides once; Assign then returns a new pipeline over new lists, so callers keep replacing their
 * instance with the result. The row objects themselves are shared between old and new pipelines
 * and changed in place, so an earlier instance sees the new quantities too. Assigned, Unassigned
 * and All hand out the stored lists directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OMS.Models.Shared.Dictionaries.Pallet.BulkAssign;
using OMS.Models.Shared.Pallet;
using OMS.Shared.Common.Helpers;
using OMS.ViewModels.Dictionary.Pallet.Interfaces;

namespace OMS.ViewModels.Dictionary.Pallet
{
    public class PalletPipeline : IPalletPipeline
    {
        /// <summary>
        /// Rows already on a pallet; Assign looks them up by ItemId together with PalletId.
        /// </summary>
        private readonly IList<BulkAssignPalletItemModel> _assigned;
        /// <summary>
        /// Rows still to place; Assign looks them up by ItemId only and drops one once it has no
        /// quantity left.
        /// </summary>
        private readonly IList<BulkAssignPalletItemModel> _unAssigned;

        public PalletPipeline(IList<BulkAssignPalletItemDto> palletItems)
        {
            // Only rows with AssignedQty above zero go to the assigned side, and only rows with
            // NotAssignedQty above zero go to the unassigned side. A row that is partly assigned
            // therefore appears in both lists.
            _assigned = this.MapAssigned(palletItems.Where(x => x.AssignedQty > 0).OrderBy(x => x.ShipOrderId).ToList());
            _unAssigned = this.MapUnassigned(palletItems.Where(x => x.NotAssignedQty > 0).OrderBy(x => x.ShipOrderId).ToList());
        }

        /// <summary>
        /// Used by Assign to wrap the updated lists; the lists are stored as given, not copied.
        /// </summary>
        public PalletPipeline(IList<BulkAssignPalletItemModel> assigned, IList<BulkAssignPalletItemModel> unAssigned)
        {
            _assigned = assigned;
            _unAssigned = unAssigned;
        }

        public IPalletPipeline Assign(long itemId, long palletId, decimal qty)
        {
            // A zero quantity does nothing and returns this same instance rather than a new
            // pipeline.
            if (qty == 0)
            {
                return this;
            }

            // Only the first unassigned row with this ItemId is used, even if several ship order
            // items share the item; an item with no unassigned row leaves the pipeline unchanged.
            var unassignedItem = _unAssigned.FirstOrDefault(x => x.ItemId == itemId);

            if (unassignedItem == null)
            {
                return this;
            }

            var assigned = _assigned.FirstOrDefault(x => x.ItemId == itemId && x.PalletId == palletId);

            // No row yet for this item on this pallet: start one at zero cases and zero total,
            // copying the unassigned row's identity and display fields but giving it its own
            // InternalId.
            if (assigned == null)
            {
                assigned = new BulkAssignPalletItemModel
                {
                    InternalId = Guid.NewGuid(),
                    ItemId = unassignedItem.ItemId,
                    ImageId = unassignedItem.ImageId,
                    ShipOrderItemId = unassignedItem.ShipOrderItemId,
                    ShipOrderId = unassignedItem.ShipOrderId,
                    ShipOrderNumber = unassignedItem.ShipOrderNumber,
                    CustomerId = unassignedItem.CustomerId,
                    CustomerName = unassignedItem.CustomerName,
                    ItemName = unassignedItem.ItemName,
                    ItemDescription = unassignedItem.ItemDescription,
                    SkuBarcode = unassignedItem.SkuBarcode,
                    UpcBarcode = unassignedItem.UpcBarcode,
                    BarcodeForPrint = unassignedItem.BarcodeForPrint,
                    ManufacturerPartNumber = unassignedItem.ManufacturerPartNumber,
                    CasesQty = 0,
                    TotalQty = 0,
                    UnitPerCase = unassignedItem?.UnitPerCase,
                    PalletId = palletId,
                    Brand = unassignedItem.Brand,
                    Tags = unassignedItem.Tags
                };
            }

            // Increase and Decrease receive the same qty for the pallet row and the unassigned row
            // and change those objects in place, so the previous pipeline, which holds the same
            // objects, sees the change as well.
            assigned.Increase(false, qty);
            unassignedItem.Decrease(false, qty);

            // The assigned list is copied so the previous pipeline's list keeps its contents; a
            // newly created row is appended, while a row found earlier is already in the copy.
            var newAssigned = new List<BulkAssignPalletItemModel>(_assigned);
            if (!newAssigned.Contains(assigned))
            {
                newAssigned.Add(assigned);
            }

            // While the unassigned row still has quantity the same list instance is reused; once
            // IsZeroQty is true a filtered copy without that row, matched by InternalId, is used
            // instead.
            var newUnassigned = !unassignedItem.IsZeroQty()
                ? _unAssigned
                : _unAssigned.Where(x => x.InternalId != unassignedItem.InternalId).ToList();

            return new PalletPipeline((IList<BulkAssignPalletItemModel>)newAssigned, newUnassigned);
        }
        /// <summary>
        /// Union removes items it treats as equal, so a row object present in both lists appears
        /// once.
        /// </summary>
        public IList<BulkAssignPalletItemModel> All() => _assigned.Union(_unAssigned).ToList();

        public IList<BulkAssignPalletItemModel> Assigned() => _assigned;

        public IList<BulkAssignPalletItemModel> Unassigned() => _unAssigned;

        /// <summary>
        /// Builds one pallet row per DTO with a new InternalId, CasesQty from AssignedQty and
        /// UnitPerCase through DivideIfNotNullOrZero, and Brand as the brand names joined with a
        /// comma and space.
        /// </summary>
        private IList<BulkAssignPalletItemModel> MapAssigned(IList<BulkAssignPalletItemDto> palletItems)
        {
            return palletItems
                    .Where(x => x.AssignedQty > 0)
                    .Select(x => new BulkAssignPalletItemModel
                    {
                        InternalId = Guid.NewGuid(),
                        ItemId = x.ItemId,
                        ItemName = x.ItemName,
                        ImageId = x.ImageId,
                        ItemDescription = x.ItemDescription,
                        CasesQty = x.AssignedQty.DivideIfNotNullOrZero(x.UnitPerCase),
                        UnitPerCase = x.UnitPerCase,
                        PalletId = x.PalletId,
                        CustomerId = x.CustomerId,
                        CustomerName = x.CustomerName,
                        ShipOrderItemId = x.ShipOrderItemId,
                        ShipOrderId = x.ShipOrderId,
                        ShipOrderNumber = x.ShipOrderNumber,
                        TotalQty = x.TotalQty,
                        Amount = x.Amount,
                        SkuBarcode = x.SkuBarcode,
                        UpcBarcode = x.UpcBarcode,
                        BarcodeForPrint = x.BarcodeForPrint,
                        ManufacturerPartNumber = x.ManufacturerPartNumber,
                        Tags = x.Tags,
                        Brand = string.Join(", ", x.Brands.Select(b => b.Name))
                    })
                    .ToList();
        }

        /// <summary>
        /// Merges DTO rows whose key fields compare equal into one waiting row, summing
        /// NotAssignedQty into TotalQty and deriving CasesQty from that sum; Amount and Tags come
        /// from the first row of the group. For example, if two rows fall into one group with
        /// NotAssignedQty 3 and 5, the merged row gets TotalQty 8.
        /// </summary>
        private IList<BulkAssignPalletItemModel> MapUnassigned(IList<BulkAssignPalletItemDto> palletItems)
        {
            return palletItems
                    .Where(x => x.NotAssignedQty > 0)
                    .GroupBy(x => new
                    {
                        x.ItemId,
                        x.ShipOrderItemId,
                        x.ShipOrderId,
                        x.ShipOrderNumber,
                        x.CustomerId,
                        x.CustomerName,
                        x.ImageId,
                        x.ItemName,
                        x.ItemDescription,
                        x.SkuBarcode,
                        x.UpcBarcode,
                        x.BarcodeForPrint,
                        x.ManufacturerPartNumber,
                        x.UnitOfMeasureId,
                        x.UnitPerCase,
                        x.Brands
                    })
                    .Select(x => new BulkAssignPalletItemModel
                    {
                        InternalId = Guid.NewGuid(),
                        ItemId = x.Key.ItemId,
                        ImageId = x.Key.ImageId,
                        ShipOrderItemId = x.Key.ShipOrderItemId,
                        ShipOrderId = x.Key.ShipOrderId,
                        ShipOrderNumber = x.Key.ShipOrderNumber,
                        CustomerId = x.Key.CustomerId,
                        CustomerName = x.Key.CustomerName,
                        ItemName = x.Key.ItemName,
                        ItemDescription = x.Key.ItemDescription,
                        UnitPerCase = x.Key.UnitPerCase,
                        Amount = x.FirstOrDefault()?.Amount ?? 0.0m,
                        SkuBarcode = x.Key.SkuBarcode,
                        UpcBarcode = x.Key.UpcBarcode,
                        BarcodeForPrint = x.Key.BarcodeForPrint,
                        ManufacturerPartNumber = x.Key.ManufacturerPartNumber,
                        CasesQty = x.Sum(c => c.NotAssignedQty).DivideIfNotNullOrZero(x.Key.UnitPerCase),
                        TotalQty = x.Sum(c => c.NotAssignedQty),
                        Brand = string.Join(", ", x.Key.Brands.Select(a => a.Name)),
                        Tags = x.FirstOrDefault()?.Tags
                    })
                    .ToList();
        }
    }
}
