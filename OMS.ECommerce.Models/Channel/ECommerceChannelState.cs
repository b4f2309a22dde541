namespace OMS.ECommerce.Models.Channel;

/// <summary>
/// State of an e-commerce channel, as read by the channel list request.
/// </summary>
public enum ECommerceChannelState
{
    ProductionReady = 1
}
