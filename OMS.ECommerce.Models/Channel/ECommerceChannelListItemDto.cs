/*
 * Gives a compact view of a channel for lists: customer id and name flattened, plus type, store
 * type, EDI and deleted flags.
 */
using OMS.ECommerce.Models.Enums;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.ECommerce.Models.Channel;

public class ECommerceChannelListItemDto : NameDto
{
    public string Description { get; set; }

    public long? CustomerId { get; set; }

    public string CustomerName { get; set; }

    public ECommerceChannelType ChannelType { get; set; }

    public ECommerceChannelStoreType StoreType { get; set; }

    public bool IsEdi { get; set; }

    public bool Deleted { get; set; }
}
