/*
 * Pairs an item id with the list of related item DTOs for that item.
 */
namespace OMS.Domain.Models.RelatedItem
{
    using OMS.Models.Shared.Item.ItemRelatedItem;
    using OMS.Shared.Common.Enums.Item;
    using System.Collections.Generic;

    public class RelatedItemModel
    {
        public long? ItemId { get; set; }

        public IList<ItemRelatedItemDto> RelatedItems { get; set; }
    }
}
