/*
 * Bundles an item id with the list of items related to it.
 */
namespace OMS.Models.Shared.Item.ItemRelatedItem
{
    public class ItemRelatedItemContract
    {
        public long? ItemId { get; set; }
        public IList<ItemRelatedItemDto>? RelatedItems { get; set; }
    }
}
