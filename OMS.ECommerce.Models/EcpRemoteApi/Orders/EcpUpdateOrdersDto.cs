/*
 * Names a channel and a list of listing ids for an order update.
 */
namespace OMS.ECommerce.Models.EcpRemoteApi.Orders;

public class EcpUpdateOrdersDto
{
    public long ChannelId { get; set; }

    public IList<long>? ListingIds { get; set; }
}
