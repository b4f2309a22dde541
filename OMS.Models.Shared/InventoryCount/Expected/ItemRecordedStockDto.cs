/*
 * Pairs an item id with its recorded in-stock quantity.
 */
namespace OMS.Models.Shared.InventoryCount.Expected
{
    public class ItemRecordedStockDto
    {
        public long ItemId { get; set; }
        public decimal InStock { get; set; }
    }
}
