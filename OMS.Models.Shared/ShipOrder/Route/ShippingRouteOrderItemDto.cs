/*
 * One item line of a route stop: item id, name and description, ordered and shipped quantities,
 * case pack values, and the id and business object type of its order.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.ShipOrder.Route
{
    public class ShippingRouteOrderItemDto : BaseDto
    {
        public long ItemId { get; set; }
        public string ItemName { get; set; }
        public string ItemDescription { get; set; }
        public decimal OrderQty { get; set; }
        public decimal ShipQty { get; set; }
        public decimal QtyCasePack { get; set; }
        public decimal CasePack { get; set; }
        public long OrderId { get; set; }
        public BusinessObjectType OrderType { get; set; }
    }
}
