using System.Collections.Generic;
using OMS.Shared.Common;

namespace OMS.Models.Shared.ShipOrder.Save
{
    /// <summary>
    /// The payload of the report job the server runs after a ship order is saved: the lines'
    /// report data as JSON.
    /// </summary>
    public class OrderReportJobPayloadDto
    {
        public OrderReportJobPayloadDto()
        {
        }

        public OrderReportJobPayloadDto(string json)
        {
            Json = json;
        }

        public string Json { get; set; }
    }

    /// <summary>
    /// A ship order save that also queues the order's report job, with what the server needs to
    /// know to finish the save: pallets and payment collection to assign, whether the company is a
    /// gateway, whether a cash register session is open and whether the shipped notice changed.
    /// </summary>
    public class SaveShipOrderWithReportJobContract
    {
        public UpdateShipOrderContract ShipOrder { get; set; }

        public bool NeedPalletsAssignment { get; set; }

        public bool IsGatewayCompany { get; set; }

        public bool HasOpenCashRegisterSession { get; set; }

        public OrderReportJobPayloadDto ReportJobPayload { get; set; }

        public bool NeedPaymentBoardCollectionAssignment { get; set; }

        public bool OutboundNotificationChanged { get; set; }
    }

    /// <summary>
    /// The orders a pallet shipment splits a ship order into, created partially shipped.
    /// </summary>
    public class CreatePartiallyShippedOrdersContract
    {
        public long? ShipOrderId { get; set; }

        public IList<OrderDto[]> Orders { get; set; }

        public bool IsGatewayCompany { get; set; }

        public bool OutboundNotificationChanged { get; set; }
    }
}
