/*
 * Carries an item's stock figures at one location next to its ExpectedOnShelf value; nothing in
 * this class computes that value from the other figures.
 */
namespace OMS.Models.Shared.InventoryCount.Expected
{
    /// <summary>
    /// Expected-on-shelf for one Item on one location.
    /// </summary>
    public class ExpectedOnShelfDto
    {
        public long ItemId { get; set; }
        public long InventoryLocationId { get; set; }
        public decimal InStock { get; set; }
        public decimal Allocated { get; set; }
        public decimal PickedNotPosted { get; set; }
        public decimal ExpectedOnShelf { get; set; }
        public long? WarehouseId { get; set; }
    }
}
