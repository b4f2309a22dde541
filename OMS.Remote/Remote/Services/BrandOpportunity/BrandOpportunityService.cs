/*
 * Wraps the BrandOpportunity endpoints: search and counters for the list, loading and saving one
 * opportunity, turning it into a sale order and sending its price sheet. All calls share one
 * HttpApiClient rooted at BrandOpportunity.
 */
using OMS.Core.Base;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter.BrandOpportunity;
using OMS.Models.Shared.BrandOpportunity;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services.BrandOpportunity;

public class BrandOpportunityService : ISearchService<BrandOpportunityListItemDto, BrandOpportunityFilter>
{
    private readonly HttpApiClient _httpClient;

    public BrandOpportunityService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        _httpClient.SetRootSegments("BrandOpportunity");
    }

    public async Task<IList<BrandOpportunityListItemDto>> Search(BrandOpportunityFilter filter)
    {
        // Only the List part of the paged answer is returned, copied into a new list.
        return (await _httpClient.PostList<BrandOpportunityFilter, BrandOpportunityListItemDto>("Search", filter))
            .List.ToList();
    }

    public async Task<BrandOpportunityDto> GetById(long id)
    {
        return await _httpClient.Get<object, BrandOpportunityDto>("GetById", new { id });
    }

    public async Task<bool> Save(BrandOpportunityDto model)
    {
        return await _httpClient.Post<BrandOpportunityDto, bool>("Save", model);
    }

    /// <summary>
    /// The answer is the id of the sale order the server created.
    /// </summary>
    public async Task<long> CreateSaleOrder(long brandOpportunityId)
    {
        var idModel = new IdModel { Id = brandOpportunityId };
        return await _httpClient.Post<IdModel, long>("CreateSaleOrder", idModel);
    }

    public async Task<bool> SendPriceSheet(SendOpportunityPriceSheetModel model)
    {
        return await _httpClient.Post<SendOpportunityPriceSheetModel, bool>("SendPriceSheet", model);
    }

    public async Task<BrandOpportunityCountersDto> LoadCounters(BrandOpportunityFilter filter)
    {
        // Counter loads use the filter's own counter cancellation token when one exists, otherwise
        // none.
        return await _httpClient.Post<BrandOpportunityFilter, BrandOpportunityCountersDto>("LoadCounters", filter, false,
            filter.GetCounterCancellationToken()?.Token ?? default);
    }
}
