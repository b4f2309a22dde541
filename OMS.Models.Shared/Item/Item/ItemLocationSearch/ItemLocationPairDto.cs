/*
 * Pairs an item id with an inventory location id. It declares no parameterless constructor, so
 * both ids are passed when it is created.
 */
namespace OMS.Models.Shared.Item.Item.ItemLocationSearch
{
    public class ItemLocationPairDto
    {
        public ItemLocationPairDto(long itemId, long inventoryLocationId)
        {
            ItemId = itemId;
            InventoryLocationId = inventoryLocationId;
        }

        public long ItemId { get; set; }
        public long InventoryLocationId { get; set; }
    }
}
