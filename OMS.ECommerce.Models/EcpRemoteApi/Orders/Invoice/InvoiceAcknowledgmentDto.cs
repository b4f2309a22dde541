/*
 * Records whether an invoice reached a channel: a nullable sent date and a nullable error text on
 * top of BaseDto.
 */
using OMS.Models.Shared.Base;

namespace OMS.ECommerce.Models.EcpRemoteApi.Orders.Invoice
{
    public class InvoiceAcknowledgmentDto : BaseDto
    {
        public long? ChannelId { get; set; }
        public DateTime? InvoiceSentDate { get; set; }
        public string? InvoiceError { get; set; }
    }
}
