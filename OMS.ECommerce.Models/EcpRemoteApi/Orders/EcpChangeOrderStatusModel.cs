/*
 * Carries a target EcpOrderStatus and an optional channel id on top of BaseDto.
 */
using OMS.Models.Shared.Base;

namespace OMS.ECommerce.Models.EcpRemoteApi.Orders;

public class EcpChangeOrderStatusModel : BaseDto
{
    public long? ChannelId { get; set; }

    public EcpOrderStatus NewStatus { get; set; }
}
