/*
 * Client for the production-request HTTP actions, also serving as the ISearchService used for
 * searching production request lists. Both CreateRequests overloads post to the same
 * "CreateRequests" action. One first converts ProductionRequestModel items through the mapper,
 * while the other sends already built create models. LoadByIds reuses the "Search" action with an
 * id filter. Empty input short-circuits LoadByIds and LoadNumbersByAssemblyOrderItems without a
 * request.
 */
using OMS.Core.Base;
using OMS.Domain.Models.ProductionRequest;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.ProductionRequest;
using OMS.Remote.Mappers;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services.Production;

public class ProductionRequestService : ISearchService<ProductionRequestListDto, ProductionRequestListFilter>
{
    private readonly ProductionRequestMapper _productionRequestMapper;
    private readonly HttpApiClient _httpClient;

    public ProductionRequestService(ProductionRequestMapper productionRequestMapper, HttpApiClient httpApiClient)
    {
        _productionRequestMapper = productionRequestMapper;
        _httpClient = httpApiClient;
        _httpClient.SetRootSegments("ProductionRequest");
    }

    public async Task<IList<NameDto>> CreateRequests(IList<ProductionRequestModel> models)
    {
        // The mapper turns each ProductionRequestModel into a create model, and ToArray
        // materializes them before posting.
        var request = new CreateProductionRequestListModel
        {
            CreateProductionRequestModels = models.Select(_productionRequestMapper.Map).ToArray()
        };

        var result = await _httpClient.PostList<CreateProductionRequestListModel, NameDto>("CreateRequests", request);

        return result.List.ToList();
    }

    public async Task<IList<NameDto>> CreateRequests(IList<CreateProductionRequestModel> models)
    {
        var result = await _httpClient.PostList<CreateProductionRequestListModel, NameDto>("CreateRequests", new CreateProductionRequestListModel
        {
            CreateProductionRequestModels = models
        });

        return result.List.ToList();
    }


    public async Task<IList<ProductionRequestListDto>> Search(ProductionRequestListFilter filter)
    {
        // Returns the response list itself, not a copy as the CreateRequests overloads make.
        return (await _httpClient.PostList<ProductionRequestListFilter, ProductionRequestListDto>("Search", filter)).List;
    }

    public async Task<IList<AssemblyOrderItemProductionRequestDto>> LoadNumbersByAssemblyOrderItems(IList<long> assemblyOrderItemIds)
    {
        // A null or empty id list returns a new empty list without calling the server.
        if (assemblyOrderItemIds == null || assemblyOrderItemIds.Count == 0)
        {
            return new List<AssemblyOrderItemProductionRequestDto>();
        }

        // Distinct drops repeated ids before sending, so [5, 5, 7] is posted as [5, 7].
        return (await _httpClient.PostList<IdsModel, AssemblyOrderItemProductionRequestDto>("LoadNumbersByAssemblyOrderItems", new IdsModel(assemblyOrderItemIds.Distinct().ToList()))).List.ToList();
    }
    
    /// <summary>
    /// Loads the schedule rows of the given production requests; each row carries in Ids every
    /// request merged into it.
    /// </summary>
    public async Task<IList<OMS.Schedule.Production.Models.ProductionScheduleListModel>> GetListDto(IList<long> ids)
    {
        return (await _httpClient.PostList<IdsModel, OMS.Schedule.Production.Models.ProductionScheduleListModel>("GetListDto", new IdsModel(ids))).List;
    }

    public async Task<IList<ProductionRequestListDto>> LoadByIds(IList<long> ids)
    {
        // An empty list returns at once without a request.
        if (ids.Count == 0)
            return new List<ProductionRequestListDto>();

        // Skip 0 and Take int.MaxValue request every match in a single page, so paging does not
        // cut off any of the given ids.
        var filter = new ProductionRequestListFilter { Ids = ids, Skip = 0, Take = int.MaxValue };
        return (await _httpClient.PostList<ProductionRequestListFilter, ProductionRequestListDto>("Search", filter)).List;
    }
}
