/*
 * Links one invoice id to one ship order id.
 */
namespace OMS.Models.Shared.Reports.ShipOrder
{
    public class InvoiceShipOrderDto
    {
        public long InvoiceId { get; set; }
        public long ShipOrderId { get; set; }
    }
}
