/*
 * A packaging weight line for one ship order item: quantity, optional item and package weights,
 * and a required total weight.
 */
namespace OMS.Models.Shared.EcommerceShippingSchedule.Packaging
{
    public class ItemPackagingInfo
    {
        public long ShipOrderItemId { get; set; }
        public decimal Qty { get; set; }
        public decimal? ItemWeight { get; set; }
        public decimal TotalWeight { get; set; }
        public decimal? PackageWeight { get; set; }
    }
}
