/*
 * Extends the acknowledge parameter with the order's date and its requested ship date.
 */
namespace OMS.ECommerce.Models.EcpRemoteApi.Orders
{
    public class EcpAcknowledgedOrderDto : EcpAcknowledgeParameter
    {
        public DateTime? Date { get; set; }

        public DateTime? RequestedShipDate { get; set; }
    }
}
