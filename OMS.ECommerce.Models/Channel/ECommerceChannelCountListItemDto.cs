/*
 * Holds a named entry together with a count, as one row of a count list.
 */
using OMS.Models.Shared.Base;

namespace OMS.ECommerce.Models.Channel;

public class ECommerceChannelCountListItemDto : NameDto
{
    public long Count { get; set; }
}
