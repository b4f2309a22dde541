using System.Collections.Generic;
using System.Linq;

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
        }

        public long ShipOrderId { get; set; }
        public bool LtlPackage { get; set; }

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
