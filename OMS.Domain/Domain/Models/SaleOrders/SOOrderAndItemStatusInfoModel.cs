/*
 * Pairs an order's status with an optional item's status and id. Only the order status is
 * non-nullable.
 */
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Domain.Models.SaleOrders
{
    public class SOOrderAndItemStatusInfoModel
    {
        public long? SaleOrderId { get; set; }

        public SaleOrderStatus SaleOrderStatus { get; set; }

        public long? SaleOrderItemId { get; set; }

        public SaleOrderItemStatus? SaleOrderItemStatus { get; set; }
    }
}
