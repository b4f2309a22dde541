/*
 * Calls the remote ECommerce/ECommerceChannelListing endpoints to search channel listings, create
 * them in one batch and read their states. Each of the three calls posts its argument as the body
 * unchanged.
 */
using OMS.Core.Base;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services.ECommerce;

using OMS.ECommerce.Models.ChannelListing;
using OMS.ECommerce.Models.Filter;
using OMS.Models.Shared.Ecommerce;

public class EcommerceChannelListingService : ISearchService<ECommerceChannelListingListItemDto, ECommerceChannelListingFilter>
{
    private readonly HttpApiClient _httpClient;

    public EcommerceChannelListingService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        _httpClient.SetRootSegments("ECommerce", "ECommerceChannelListing");
    }

    public async Task<IList<ECommerceChannelListingListItemDto>> Search(ECommerceChannelListingFilter filter)
    {
        var models = await _httpClient.PostList<ECommerceChannelListingFilter, ECommerceChannelListingListItemDto>("Search", filter);
        return models.List.ToList();
    }

    public async Task<bool> CreateListings(CreateECommerceChannelListingContainerModel container)
    {
        var result = await _httpClient.Post<CreateECommerceChannelListingContainerModel, bool>("CreateListings", container);
        return result;
    }

    public async Task<IList<EcommerceListingStateDto>> LoadListingStatus(Tuple<long, IList<long>> listings)
    {
        // This uses Post rather than PostList, so the deserialized list is returned directly
        // instead of being unwrapped from a List property. The tuple's long and id list are sent
        // as given.
        var result = await _httpClient.Post<Tuple<long, IList<long>>, IList<EcommerceListingStateDto>>("LoadListingStatus", listings);
        return result;
    }
}
