/*
 * Gives the order number, customer name and email, creator and warehouse needed to notify a
 * customer about a sale order.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.SaleOrder
{
    public class SaleOrderCustomerNotificationInfo : IdModel
    {
        public string Number { get; set; }
        public string CustomerName { get; set; }
        public string CustomerEmail { get; set; }
        public long CreatedBy { get; set; }
        public long? WarehouseId { get; set; }
    }
}
