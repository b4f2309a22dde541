/*
 * Names a channel and the ids of the orders to update in it.
 */
namespace OMS.ECommerce.Models.EcpRemoteApi.Orders;

public class EcpUpdateOrdersByIdsDto
{
    public long ChannelId { get; set; }

    public IList<long>? OrderIds { get; set; }
}
