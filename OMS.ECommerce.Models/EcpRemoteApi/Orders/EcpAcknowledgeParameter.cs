/*
 * Adds a channel id to BaseDto for order acknowledgement calls.
 */
using OMS.Models.Shared.Base;

namespace OMS.ECommerce.Models.EcpRemoteApi.Orders
{
    public class EcpAcknowledgeParameter : BaseDto
    {
        public long ChannelId { get; set; }
    }
}
