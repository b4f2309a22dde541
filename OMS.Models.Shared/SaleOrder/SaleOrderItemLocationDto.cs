/*
 * Holds a sale order line id, its order id and the deleted flags of the line and order.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.SaleOrder
{
    public class SaleOrderItemLocationDto
    {
        public long SaleOrderItemId { get; set; }
        public long? SaleOrderId { get; set; }
        public bool Deleted { get; set; }
        public bool SaleOrderDeleted { get; set; }
    }
}
