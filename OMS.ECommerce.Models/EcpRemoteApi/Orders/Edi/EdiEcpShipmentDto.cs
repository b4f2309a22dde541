/*
 * Carries one tracking number for an EDI order shipment on top of BaseDto.
 * EdiEcpOrderDto.Shipments holds a list of these.
 */
using OMS.Models.Shared.Base;

namespace OMS.ECommerce.Models.EcpRemoteApi.Orders.Edi
{
    public class EdiEcpShipmentDto : BaseDto
    {
        public string TrackingNumber { get; set; }
    }
}
