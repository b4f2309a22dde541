using System;
using System.Collections.Generic;
using System.Linq;
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.Packing
{
    public class ShipOrderPackingItemDto : PackingItemBase
    {
        public ShipOrderPackingItemDto()
        {
        }

        /// <summary>
        /// A copy of another packing line, so a packing screen can edit lines without touching the
        /// order's own list until it hands them back.
        /// </summary>
        public ShipOrderPackingItemDto(ShipOrderPackingItemDto source)
        {
            Id = source.Id;
            RowsCount = source.RowsCount;
            UniqueIdentifier = source.UniqueIdentifier;
            ParentPackingItemId = source.ParentPackingItemId;
            Qty = source.Qty;
            QtyCasePack = source.QtyCasePack;
            CasePack = source.CasePack;
            InventoryLocationId = source.InventoryLocationId;
            InventoryLocation = source.InventoryLocation;
            FreightPackingId = source.FreightPackingId;
            FreightPacking = source.FreightPacking;
            PalletId = source.PalletId;
            Pallet = source.Pallet;
            CaseIndex = source.CaseIndex;
            OrderCaseIndex = source.OrderCaseIndex;
            Weight = source.Weight;
            Height = source.Height;
            Width = source.Width;
            Length = source.Length;
            ExpirationDate = source.ExpirationDate;
            ParentPackingItem = source.ParentPackingItem;
            OrderItemId = source.OrderItemId;
            OrderItemUniqueIdentifier = source.OrderItemUniqueIdentifier;
            ShipOrderId = source.ShipOrderId;
            LtlPackage = source.LtlPackage;
            UnitOfMeasure = source.UnitOfMeasure;
            IsReserveLabel = source.IsReserveLabel;
            ChildItemsAreSimpleItems = source.ChildItemsAreSimpleItems;
        }

        public long ShipOrderId { get; set; }
        public bool LtlPackage { get; set; }

        /// <summary>
        /// The unit the line is counted in; a fee unit is not a physical package.
        /// </summary>
        public UnitOfMeasureDto UnitOfMeasure { get; set; }

        /// <summary>
        /// True when the case was packed for a reserve label (printed before any quantity is in it).
        /// </summary>
        public bool? IsReserveLabel { get; set; }

        /// <summary>
        /// True when the packages under this one are plain item cases (no further packages inside).
        /// </summary>
        public bool ChildItemsAreSimpleItems { get; set; }

        /// <summary>
        /// True when one of the direct children of this package in items matches the predicate.
        /// </summary>
        public bool HasChild(IList<ShipOrderPackingItemDto> items, Func<ShipOrderPackingItemDto, bool> predicate)
        {
            return items.Any(item => item.ParentPackingItem != null
                                     && item.ParentPackingItem.UniqueIdentifier == UniqueIdentifier
                                     && predicate(item));
        }

        /// <summary>
        /// Returns every descendant found in items. Direct children come first, then each child's
        /// subtree. A parent cycle among items would recurse without end.
        /// </summary>
        public IList<ShipOrderPackingItemDto> GetChildren(IList<ShipOrderPackingItemDto> items)
        {
            var children = new List<ShipOrderPackingItemDto>();

            // Matches on the parent's UniqueIdentifier. An item whose ParentPackingItem is null is
            // never a child.
            var itemChildren = items
                .Where(item => item.ParentPackingItem != null && item.ParentPackingItem.UniqueIdentifier == UniqueIdentifier)
                .ToList();

            children.AddRange(itemChildren);

            foreach (var itemChild in itemChildren)
            {
                children.AddRange(itemChild.GetChildren(items));
            }

            return children;
        }
    }
}
