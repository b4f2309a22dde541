/*
 * Reads shipping types from the server's Dictionaries/ShippingType actions, either as a search
 * filtered by ShippingTypeFilter or as an unfiltered GetAll. Both results are copied into a new
 * list with ToList.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Dictionaries.ShippingType;
using OMS.Models.Shared.Filter;

namespace OMS.Remote.Services.Dictionaries;

public class ShippingTypeService
{
    private readonly HttpApiClient _httpClient;

    public ShippingTypeService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        _httpClient.SetRootSegments("Dictionaries", "ShippingType");
    }

    public async Task<IList<ShippingTypeDto>> Search(ShippingTypeFilter filter)
    {
        return (await _httpClient.PostList<ShippingTypeFilter, ShippingTypeDto>("Search", filter)).List.ToList();
    }

    public async Task<IList<ShippingTypeDto>> GetAll()
    {
        return (await _httpClient.GetList<ShippingTypeDto>("GetAll")).List.ToList();
    }
}
