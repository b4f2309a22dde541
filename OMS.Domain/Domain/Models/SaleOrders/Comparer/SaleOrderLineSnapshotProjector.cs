/*
 * Turns sale order lines into OrderLineSnapshotDto records so two versions of an order can be
 * compared line by line. Each snapshot keeps the line id, a client-side id for unsaved lines, the
 * item id, an item name picked by the display mode, the default description, the quantity and the
 * index.
 */
using System.Collections.Generic;
using System.Linq;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Shared.Common.Comparer.OrderLines;
using OMS.Shared.Common.Enums.Settings;

namespace OMS.Domain.Models.SaleOrders.Comparer
{
    public class SaleOrderLineSnapshotProjector
    {
        public IList<OrderLineSnapshotDto> Project(
            IList<SaleOrderItemModel> items,
            ItemNameDisplayMode itemNameDisplayMode)
        {
            // A null list yields an empty snapshot list rather than null.
            if (items == null)
            {
                return new List<OrderLineSnapshotDto>();
            }

            // Unsaved lines have no Id, so their InternalUniqueId becomes ClientLineId; saved
            // lines get null there. A null Qty becomes 0.
            return items.Select(item => new OrderLineSnapshotDto
            {
                LineId = item.Id,
                ClientLineId = item.Id == null ? item.InternalUniqueId : null,

                ItemId = item.ItemId,
                ItemNumber = GetItemName(item.Item, itemNameDisplayMode),
                Description = GetDescription(item),

                Qty = item.Qty ?? 0,
                Index = item.Index
            }).ToList();
        }

        private string GetItemName(SellingItemModel item, ItemNameDisplayMode itemNameDisplayMode)
        {
            var itemNumber = string.Empty;

            switch (itemNameDisplayMode)
            {
                case ItemNameDisplayMode.Default:
                    itemNumber = (item as OMS.Models.Shared.Base.NameDto)?.Name;
                    break;
                case ItemNameDisplayMode.MillNumber:
                    itemNumber = item?.AdditionalInfo?.SKUNumber;
                    break;
                case ItemNameDisplayMode.ItemNumberAndMillNumber:
                    // String concatenation turns null into empty text, so a name "A100" with no
                    // SKU gives "A100, ".
                    itemNumber = (item as OMS.Models.Shared.Base.NameDto)?.Name + ", " + item?.AdditionalInfo?.SKUNumber;
                    break;
            }

            // Modes not handled by the switch return an empty string; a missing item, name or SKU
            // returns null.
            return itemNumber;
        }

        private string GetDescription(SaleOrderItemModel orderItemModel)
        {
            // Text of the first description flagged ShowAsDefault; null when there is none or
            // Descriptions is null.
            return
                orderItemModel.Descriptions?.FirstOrDefault(c => c.ShowAsDefault)
                    ?.Text;
        }
    }
}
