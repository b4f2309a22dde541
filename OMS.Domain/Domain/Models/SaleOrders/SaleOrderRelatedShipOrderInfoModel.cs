/*
 * Carries a related ship order's optional bucket and whether that ship order is on hold.
 */
using OMS.Shared.Common.Enums.ShipOrders;

namespace OMS.Domain.Models.SaleOrders
{
    public class SaleOrderRelatedShipOrderInfoModel
    {
        public ShipOrderBucket? RelatedShipOrderBucket { get; set; }

        public bool IsHoldOnRelatedShipOrder { get; set; }
    }
}
