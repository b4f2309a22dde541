/*
 * Links an order made by a carrier split back to the order it was split from, with a deleted flag.
 */
namespace OMS.Models.Shared.SaleOrder
{
    public class CarrierSplitGeneratedSaleOrderDto
    {
        public long SaleOrderId { get; set; }
        public long OriginalSaleOrderId { get; set; }
        public bool Deleted { get; set; }
    }
}
