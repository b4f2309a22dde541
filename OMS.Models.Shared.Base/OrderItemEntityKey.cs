/*
 * Identifies an order item together with its order, each with its own business object type.
 * Neither Equals nor GetHashCode is overridden, so two keys holding identical values are still
 * distinct in a dictionary or set.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Base
{
    public class OrderItemEntityKey
    {
        public OrderItemEntityKey()
        {
        }

        public OrderItemEntityKey(long orderItemId,
        BusinessObjectType orderItemType,
        long orderId,
        BusinessObjectType orderType)
        {
            OrderItemId = orderItemId;
            OrderItemType = orderItemType;
            OrderId = orderId;
            OrderType = orderType;
        }
        public long OrderItemId { get; set; }
        public BusinessObjectType OrderItemType { get; set; }
        public long OrderId { get; set; }
        public BusinessObjectType OrderType { get; set; }
    }
}
