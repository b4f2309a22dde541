using System.Collections.Generic;
using System.Linq;

namespace OMS.Models.Shared.Packing
{
    public class ShipOrderPackingItemDto : PackingItemBase
    {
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
