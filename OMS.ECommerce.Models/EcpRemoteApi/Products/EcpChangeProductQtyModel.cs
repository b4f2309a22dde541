/*
 * Sets a new quantity for a product in an optional channel.
 */
using OMS.Models.Shared.Base;

namespace OMS.ECommerce.Models.EcpRemoteApi.Products;

public class EcpChangeProductQtyModel : BaseDto
{
    public long? ChannelId { get; set; }

    public decimal NewQty { get; set; }
}
