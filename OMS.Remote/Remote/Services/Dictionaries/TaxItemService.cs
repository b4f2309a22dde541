/*
 * Gives access to tax items either through the server's Dictionaries/TaxItem actions or, when
 * IOfflineManager reports offline, through the local ITaxItemRepository. The two-argument Search,
 * Get and Load check IsOffline first. When offline, they open a repository through the factory
 * with a null scope, and the using disposes it when the method ends. The remaining methods always
 * call the server.
 */
using OMS.Client.Data.Entities;
using OMS.Client.Data.Entities.Base;
using OMS.Client.Data.Repositories;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Core.Base;
using OMS.Core.Base.Offline;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Taxes;
using OMS.Remote.Services.Interfaces;
using Scope = SimpleInjector.Scope;

namespace OMS.Remote.Services.Dictionaries;

public class TaxItemService : ISearchService<TaxItemDto, TaxItemFilter>
{
    private readonly HttpApiClient _httpClient;
    private readonly IOfflineManager _offlineManager;
    private readonly IRepositoryFactory _repositoryFactory;

    public TaxItemService(
        HttpApiClient httpClient,
        IOfflineManager offlineManager,
        IRepositoryFactory repositoryFactory)
    {
        _offlineManager = offlineManager;
        _repositoryFactory = repositoryFactory;
        _httpClient = httpClient;
        _httpClient.SetRootSegments("Dictionaries", "TaxItem");
    }

    public async Task<IList<TaxItemDto>> Search(TaxItemFilter filter)
    {
        var result = await _httpClient.PostList<TaxItemFilter, TaxItemDto>("Search", filter);

        return result.List;
    }

    public async Task<IList<TaxItemDto>> Search(TaxItemFilter filter, bool includeNonTaxItemOption)
    {
        IList<TaxItemDto> taxItems;

        if (_offlineManager.IsOffline)
        {
            using var factoryResult = _repositoryFactory.CreateInstance<ITaxItemRepository>((Scope)null);
            // ToList makes a fresh mutable list, so the extra option below can be appended without
            // touching the repository's or the server's list.
            taxItems = (await factoryResult.Instance.Search(filter)).ToList();
        }
        else
        {
            var result = await _httpClient.PostList<TaxItemFilter, TaxItemDto>("Search", filter);
            taxItems = result.List.ToList();
        }

        // The added "Tax Exempt" entry has no Id, has IsNonTaxOption set, and goes last: for
        // example, two found items yield three entries.
        if (includeNonTaxItemOption)
            taxItems.Add(new TaxItemDto { Name = "Tax Exempt", IsNonTaxOption = true });

        return taxItems;
    }

    public async Task<TaxItemDto> Get(long id)
    {
        if (_offlineManager.IsOffline)
        {
            using var factoryResult = _repositoryFactory.CreateInstance<ITaxItemRepository>((Scope)null);
            // The offline lookup reuses the id-list query with a single id. When nothing matches,
            // FirstOrDefault and ?. give null; otherwise the result is the stored entity's
            // JsonObject().
            return ((ClientBaseEntity<TaxItemDto>)(await factoryResult.Instance.GetByRemoteIds(new List<long> { id })).FirstOrDefault())?.JsonObject();
        }

        return await _httpClient.Get<object, TaxItemDto>("Get", new { id });
    }

    /// <summary>
    /// Unlike Get, this skips the offline check and always asks the server, and id may be null.
    /// </summary>
    public async Task<TaxItemDto> GetByIdAsync(long? id) => await _httpClient.Get<object, TaxItemDto>("Get", new { id });

    public async Task<IList<TaxItemDto>> Load(IList<long> ids)
    {
        // Null or empty ids return an empty list without touching the server or the repository.
        if (ids == null || ids.Count == 0) return new List<TaxItemDto>();

        if (_offlineManager.IsOffline)
        {
            using var factoryResult = _repositoryFactory.CreateInstance<ITaxItemRepository>((Scope)null);
            var clientEntities = await factoryResult.Instance.GetByRemoteIds(ids);
            return clientEntities.Select((Func<TaxItemEntity, TaxItemDto>)(x => ((ClientBaseEntity<TaxItemDto>)x).JsonObject()))
                .ToList();
        }

        var result = await _httpClient.PostList<IdsModel, TaxItemDto>("Load", new IdsModel { Ids = ids });

        // A null list from the server becomes an empty one, so callers of Load never receive null.
        return result.List ?? new List<TaxItemDto>();
    }

    public async Task<TaxItemDto> SaveAsync(TaxItemDto model)
    {
        // The vendor is sent only as its id, which is null when model.Vendor is null.
        var contract = new SaveTaxItemContract
        {
            Id = model.Id,
            Name = model.Name,
            TaxRate = model.TaxRate,
            VendorId = model.Vendor?.Id,
            IsInactive = model.IsInactive,
            TaxType = model.TaxType,
            TaxLevel = model.TaxLevel
        };

        return await _httpClient.Post<SaveTaxItemContract, TaxItemDto>("Save", contract);
    }

    public async Task<bool> TryDeleteAsync(IList<long> ids)
    {
        var model = new IdsModel(ids);
        return await _httpClient.Post<IdsModel, bool>("TryDelete", model);
    }

    public async Task<bool> NameUnique(long? id, string name)
    {
        return await _httpClient.Get<object, bool>("NameUnique", new { id, name });
    }

    public async Task<bool> BulkCreateAsync(BulkCreateTaxItemsDto model)
    {
        return await _httpClient.Post<BulkCreateTaxItemsDto, bool>("BulkCreate", model);
    }
}
