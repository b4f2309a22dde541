/*
 * Groups listing creation models under one channel id and one Guid action identifier.
 */
using System;
using System.Collections.Generic;

namespace OMS.ECommerce.Models.ChannelListing;

public class CreateECommerceChannelListingContainerModel
{
    public long ChannelId { get; set; }

    public Guid ActionIdentifier { get; set; }

    public IList<CreateECommerceChannelListingModel> Models { get; set; }
}
