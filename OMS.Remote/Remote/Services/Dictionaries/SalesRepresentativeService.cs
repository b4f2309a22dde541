/*
 * Client for the server's sales-representative endpoints that can also answer searches from a
 * local repository when the offline manager reports offline. Search with a
 * SalesRepresentativeFilter is the single branching point. The NameFilter overload, GetAllDto and
 * GetAllDtoWithNoRep all funnel into it and inherit the offline fallback, while the remaining
 * methods call the server directly. GetAllDto can also prepend a placeholder "NO Rep" entry.
 */
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Core.Base;
using OMS.Core.Base.Offline;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.SalesRepresentative;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services.Dictionaries;

public class SalesRepresentativeService : ISearchService<SalesRepresentativeDto, SalesRepresentativeFilter>
{
    private readonly HttpApiClient _httpClient;
    private readonly IOfflineManager _offlineManager;
    private readonly IRepositoryFactory _repositoryFactory;

    public SalesRepresentativeService(
        HttpApiClient httpClient,
       IOfflineManager offlineManager,
        IRepositoryFactory repositoryFactory)
    {
        _offlineManager = offlineManager;
        _repositoryFactory = repositoryFactory;

        _httpClient = httpClient;
        _httpClient.SetRootSegments("Dictionaries", "SalesRepresentative");
    }

    public async Task<IList<NameDto>> GetAll()
    {
        var names = await _httpClient.GetList<NameDto>("GetAll");
        return names.List;
    }

    public async Task<IList<SalesRepresentativeDto>> Search(SalesRepresentativeFilter filter)
    {
        // Offline, the search runs against a repository created through the factory. The using
        // declaration disposes that wrapper when the method returns, after the awaited search
        // finishes.
        if (_offlineManager.IsOffline)
        {
            using var saleRepositoryFactory = _repositoryFactory.CreateInstance<ISaleRepresentativeRepository>();
            // The local repository receives the filter typed as NameFilter.
            return await saleRepositoryFactory.Instance.Search((NameFilter)filter);
        }

        var reps = await _httpClient.PostList<SalesRepresentativeFilter, SalesRepresentativeDto>("Search", filter);
        return reps.List;
    }

    public async Task<IList<SalesRepresentativeDto>> Search(NameFilter filter, bool showInactive = false)
    {
        // Passing a SalesRepresentativeFilter picks the other Search overload, so this call does
        // not recurse. Each paging, sorting and date field is copied across, and ShowInactive
        // comes from the parameter rather than the filter.
        return await Search(new SalesRepresentativeFilter
        {
            Name = filter.Name,
            ShowInactive = showInactive,

            CurrentId = filter.CurrentId,
            IsExtendedSearch = filter.IsExtendedSearch,
            OrderBy = filter.OrderBy,
            OrderDirection = filter.OrderDirection,
            Query = filter.Query,
            Skip = filter.Skip,
            Take = filter.Take,
            UpdatedFrom = filter.UpdatedFrom,
            UpdatedTo = filter.UpdatedTo,
            UtcHourOffSet = filter.UtcHourOffSet
        });
    }

    public Task<IList<SalesRepresentativeDto>> GetAllDtoWithNoRep(bool showInactive = false)
    {
        return GetAllDto(withNoRep: true, showInactive);
    }

    public async Task<IList<SalesRepresentativeDto>> GetAllDto(bool withNoRep = false, bool showInactive = false)
    {
        // Searches with NameFilter.Empty(), which goes through the offline check like any other
        // search.
        var reps = await Search(NameFilter.Empty(), showInactive);

        if (withNoRep)
        {
            // The placeholder has Id -1 and goes first: for a result of A and B, the list becomes
            // NO Rep, A, B.
            reps.Insert(0, new SalesRepresentativeDto { Id = -1, Name = "NO Rep" });
        }

        return reps;
    }

    public async Task<SalesRepresentativeDto> Get(long id)
    {
        return await _httpClient.Get<object, SalesRepresentativeDto>("Get", new { id });
    }

    public async Task<SalesRepresentativeDto> GetByUser(long userId)
    {
        return await _httpClient.Get<object, SalesRepresentativeDto>("GetByUser", new { userId });
    }

    /// <summary>
    /// Calls the same Get action as Get(long).
    /// </summary>
    public async Task<SalesRepresentativeDto> GetAsync(long id)
    {
        return await _httpClient.Get<object, SalesRepresentativeDto>("Get", new { id });
    }

    public async Task<bool> NameUnique(long? id, string name)
    {
        return await _httpClient.Get<object, bool>("NameUnique", new { id, name });
    }

    public async Task<SalesRepresentativeDto> Save(SalesRepresentativeDto model)
    {
        return await _httpClient.Post<SalesRepresentativeDto, SalesRepresentativeDto>("Save", model);
    }

    public async Task<bool> IsInUse(long id)
    {
        return await _httpClient.Get<object, bool>("IsInUse", new { id });
    }

    public async Task<bool> Delete(long id)
    {
        // Unlike the other dictionary deletes, the id goes in an anonymous object to the Delete
        // action, not in an IdModel to DeleteById.
        return await _httpClient.Post<object, bool>("Delete", new { id });
    }

    public async Task<LoadOrderSalesRepsResultModel> LoadForSaleOrder(long? customerId, long? userId)
    {
        // Both ids are optional and are sent together in one LoadSalesRepForSaleOrderModel.
        var model = new LoadSalesRepForSaleOrderModel
        {
            CustomerId = customerId,
            UserId = userId
        };

        return await _httpClient.Post<LoadSalesRepForSaleOrderModel, LoadOrderSalesRepsResultModel>(
            "LoadForSaleOrder", model);
    }
}
