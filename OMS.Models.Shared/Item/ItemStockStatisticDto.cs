namespace OMS.Models.Shared.Item
{
    /// <summary>
    /// The stock figures of an item, across all warehouses or in one of them (WarehouseName).
    /// </summary>
    public class ItemStockStatisticDto
    {
        public long ItemId { get; set; }

        public string ItemName { get; set; }

        public long? WarehouseId { get; set; }

        public string WarehouseName { get; set; }

        public decimal InStock { get; set; }

        public decimal Available { get; set; }

        public decimal Allocated { get; set; }

        public decimal Incoming { get; set; }
    }
}
