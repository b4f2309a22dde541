/*
 * Pairs an item and a warehouse with the quantity sold there.
 */
namespace OMS.Models.Shared.PurchaseOrder.Suggest
{
    public class SuggestPoItemSalesDto
    {
        public long ItemId { get; set; }

        public long WarehouseId { get; set; }

        public decimal SoldQty { get; set; }
    }
}
