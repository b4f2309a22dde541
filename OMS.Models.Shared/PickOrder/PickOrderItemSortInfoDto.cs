/*
 * Carries a pick order item's id, its item id and its quantity.
 */
namespace OMS.Models.Shared.PickOrder
{
    public class PickOrderItemSortInfoDto
    {
        public long Id { get; set; }

        public long ItemId { get; set; }

        public decimal Qty { get; set; }
    }
}
