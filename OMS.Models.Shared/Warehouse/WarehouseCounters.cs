/*
 * Pairs two long counts, one of warehouses and one of sales, in a single object.
 */
namespace OMS.Models.Shared.Warehouse
{
    public class WarehouseCounters
    {
        public long WarehouseCount { get; set; }

        public long SalesCount { get; set; }
    }
}
