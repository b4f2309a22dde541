/*
 * Looks up service types for a carrier through the remote ECommerce/ECommerceServiceType
 * endpoints. It searches either by name or by a suggestion filter that is passed through
 * unchanged.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.ServiceType;

namespace OMS.Remote.Services.ECommerce;

public class ECommerceServiceTypeService
{
    private readonly HttpApiClient _httpClient;

    public ECommerceServiceTypeService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        _httpClient.SetRootSegments("ECommerce", "ECommerceServiceType");
    }

    public async Task<IList<ECommerceServiceTypeDto>> Search(NameFilter filter, long carrierId, long? warehouseId = null)
    {
        // Name, query, ordering and paging come from the name filter, and carrierId is always set.
        // warehouseId stays null when the caller omits it.
        var models = await _httpClient.PostList<ServiceTypeFilter, ECommerceServiceTypeDto>("Search",
            new ServiceTypeFilter
            {
                Name = filter.Name,
                OrderBy = filter.OrderBy,
                OrderDirection = filter.OrderDirection,
                Query = filter.Query,
                Skip = filter.Skip,
                Take = filter.Take,
                CarrierId = carrierId,
                WarehouseId = warehouseId
            });

        return models.List.ToList();
    }

    /// <summary>
    /// The endpoint name comes from nameof, so renaming this method changes the route it calls.
    /// </summary>
    public async Task<IList<ECommerceServiceTypeDto>> SuggestServiceType(ECommerceSuggestedServiceTypeFilterDto filter) =>
        (await _httpClient.PostList<ECommerceSuggestedServiceTypeFilterDto, ECommerceServiceTypeDto>(nameof(SuggestServiceType), filter)).List.ToList();
}
