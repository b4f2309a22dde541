/*
 * A tracking number with its package delivery status and a failure flag.
 */
using OMS.Shared.Common.Enums.ShipOrders;

namespace OMS.Models.Shared.EcommerceShippingSchedule
{
    public class TrackingInfoModel
    {
        public string TrackingNumber { get; set; }

        public ShipOrderItemPackageDeliveryStatus DeliveryStatus { get; set; }

        public bool Failed { get; set; }
    }
}
