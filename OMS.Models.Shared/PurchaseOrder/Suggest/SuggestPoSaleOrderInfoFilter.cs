/*
 * Filters by one item and a set of warehouses, with an integer Type.
 */
namespace OMS.Models.Shared.PurchaseOrder.Suggest
{
    public class SuggestPoSaleOrderInfoFilter
    {
        public long ItemId { get; set; }

        public IList<long> WarehouseIds { get; set; }

        public int Type { get; set; }
    }
}
