/*
 * Client for offer catalogs under the OfferCatalog root, covering search, create, duplicate,
 * lifecycle changes and the loading and editing of catalog lines. Header and lines load through
 * separate calls keyed by the same catalog id. Lifecycle, line and pricing changes return an
 * OfferCatalogMutationResult, while Create and Duplicate return a long from the server. Each
 * method is one HTTP round trip, and no state is held beyond the configured client.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Crm.OfferCatalog;
using OMS.Models.Shared.Filter.Crm;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services.Crm;

public class OfferCatalogService : ISearchService<OfferCatalogListItemDto, OfferCatalogFilter>
{
    private readonly HttpApiClient _httpClient;

    public OfferCatalogService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        _httpClient.SetRootSegments("OfferCatalog");
    }

    public async Task<IList<OfferCatalogListItemDto>> Search(OfferCatalogFilter filter)
        => (await _httpClient.PostList<OfferCatalogFilter, OfferCatalogListItemDto>("Search", filter)).List;

    /// <summary>
    /// Returns the long from the reply as is; nothing here checks that it is nonzero.
    /// </summary>
    public async Task<long> Create(CreateOfferCatalogModel model)
        => await _httpClient.Post<CreateOfferCatalogModel, long>("Create", model);

    public async Task<long> Duplicate(DuplicateOfferCatalogModel model)
        => await _httpClient.Post<DuplicateOfferCatalogModel, long>("Duplicate", model);

    /// <summary>
    /// Archive, Restore and Delete each wrap only the id in an OfferCatalogLifecycleModel and
    /// differ only by action name.
    /// </summary>
    public async Task<OfferCatalogMutationResult> Archive(long id)
        => await _httpClient.Post<OfferCatalogLifecycleModel, OfferCatalogMutationResult>("Archive", new OfferCatalogLifecycleModel { Id = id });

    public async Task<OfferCatalogMutationResult> Restore(long id)
        => await _httpClient.Post<OfferCatalogLifecycleModel, OfferCatalogMutationResult>("Restore", new OfferCatalogLifecycleModel { Id = id });

    public async Task<OfferCatalogMutationResult> Delete(long id)
        => await _httpClient.Post<OfferCatalogLifecycleModel, OfferCatalogMutationResult>("Delete", new OfferCatalogLifecycleModel { Id = id });

    /// <summary>
    /// LoadHeader and LoadLines both send the catalog id in an IdModel, so a full catalog view
    /// takes both calls.
    /// </summary>
    public async Task<OfferCatalogDto> LoadHeader(long id)
        => await _httpClient.Post<IdModel, OfferCatalogDto>("LoadHeader", new IdModel { Id = id });

    public async Task<IList<OfferCatalogLineDto>> LoadLines(long id)
        => (await _httpClient.PostList<IdModel, OfferCatalogLineDto>("LoadLines", new IdModel { Id = id })).List;

    /// <summary>
    /// SaveLines, AddLines and RemoveLines each take their own model type, so the shape of each
    /// edit is set by that model, not by this client.
    /// </summary>
    public async Task<OfferCatalogMutationResult> SaveLines(SaveOfferCatalogLinesModel model)
        => await _httpClient.Post<SaveOfferCatalogLinesModel, OfferCatalogMutationResult>("SaveLines", model);

    public async Task<OfferCatalogMutationResult> AddLines(AddOfferCatalogLinesModel model)
        => await _httpClient.Post<AddOfferCatalogLinesModel, OfferCatalogMutationResult>("AddLines", model);

    public async Task<OfferCatalogMutationResult> RemoveLines(RemoveOfferCatalogLinesModel model)
        => await _httpClient.Post<RemoveOfferCatalogLinesModel, OfferCatalogMutationResult>("RemoveLines", model);

    /// <summary>
    /// Pricing refresh has its own action but returns the same mutation result type as the line
    /// edits.
    /// </summary>
    public async Task<OfferCatalogMutationResult> RefreshPricing(RefreshOfferCatalogPricingModel model)
        => await _httpClient.Post<RefreshOfferCatalogPricingModel, OfferCatalogMutationResult>("RefreshPricing", model);
}
