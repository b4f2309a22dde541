/*
 * Wraps the remote ECommerce/ECommerceChannel endpoints for channel lists, channel counts and sync
 * settings. Two search interfaces share one filter type. The public Search posts a name filter and
 * returns channel list items. The explicit sync-settings Search ignores its filter and loads every
 * setting. Each list call unwraps the response's List into a new list.
 */
using OMS.Core.Base;
using OMS.ECommerce.Models.Channel;
using OMS.ECommerce.Models;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services.ECommerce;

public class ECommerceChannelService : ISearchService<ECommerceChannelListItemDto, SearchFilterModel>,
    ISearchService<ECommerceSyncSettingsDto, SearchFilterModel>
{
    private readonly HttpApiClient _httpClient;

    public ECommerceChannelService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        // All endpoint names below are appended to these segments on the injected client.
        _httpClient.SetRootSegments("ECommerce", "ECommerceChannel");
    }

    public async Task<IList<ECommerceChannelListItemDto>> Search(SearchFilterModel filter)
    {
        // Only the name filter derived from the search model is sent, so other fields of the model
        // are dropped.
        var models = await _httpClient.PostList<NameFilter, ECommerceChannelListItemDto>("Search", filter.GetNameFilter());
        return models.List.ToList();
    }

    public async Task<IList<ECommerceChannelListItemDto>> GetList(ECommerceChannelListRequestModel request)
    {
        var models = await _httpClient.PostList<ECommerceChannelListRequestModel, ECommerceChannelListItemDto>("GetList", request);
        return models.List.ToList();
    }

    public async Task<bool> UpdateSyncFromSettings(DateTime syncFrom)
    {
        var result = await _httpClient.Post<DateTime, bool>("UpdateSyncFromSettings", syncFrom);
        return result;
    }

    public async Task<IList<ECommerceChannelCountListItemDto>> GetChannelsCountByItem(IdsModel model)
    {
        var result = await _httpClient.PostList<IdsModel, ECommerceChannelCountListItemDto>("GetChannelsCountByItem", model);
        return result.List.ToList();
    }

    /// <summary>
    /// This posts to the same endpoint as the DateTime overload. The server gets either a single
    /// date or a list of settings under one name.
    /// </summary>
    public async Task<bool> UpdateSyncFromSettings(IList<ECommerceSyncSettingsDto> models)
    {
        var result = await _httpClient.Post<IList<ECommerceSyncSettingsDto>, bool>("UpdateSyncFromSettings", models);
        return result;
    }

    async Task<IList<ECommerceSyncSettingsDto>> ISearchService<ECommerceSyncSettingsDto, SearchFilterModel>.Search(SearchFilterModel filter)
    {
         // The filter is not used here, and the body-less post returns all sync settings.
         var models = await _httpClient.PostList<ECommerceSyncSettingsDto>("LoadAllSyncSettings");
        return models.List.ToList();
    }   
    
    public async Task<IList<NameDto>> LoadShortChannels()
    {
        // This call uses GET, unlike the other calls in this service.
        var result = await _httpClient.GetList<NameDto>("LoadShortChannels");
        return result.List.ToList();
    }
}
