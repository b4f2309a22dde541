namespace OMS.ECommerce.Models.Channel;

/// <summary>
/// Request for the channel list: NoPaging asks for every match in one call, State narrows the list
/// to channels in that state (all states when null).
/// </summary>
public class ECommerceChannelListRequestModel
{
    public bool NoPaging { get; set; }

    public ECommerceChannelState? State { get; set; }
}
